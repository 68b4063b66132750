/*
 * Shared base for the on-screen resource counters, covering coins, gems, experience, energy and
 * others. Add and Subtract find or spawn the counter panel. They write the change to the saved
 * player data and save at once, or to the local totalValue when isGlobal is false. Add then flies
 * pooled icons to the panel, and each landing refreshes it. Subtract refreshes after a short delay
 * and shows a red tooltip. Init must run before an animated global Add because it builds the icon
 * pool. SetPanel and SetPanelToNull swap panels and remember a replaced permanent panel as a
 * fallback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class GlobalPanelBase : MonoBehaviour
{
    /// <summary>
    /// All three arrays are indexed by the GlobalPanelType value, so their order must match that
    /// enum. "CUSTOM" marks a type whose icon comes from customIconName instead.
    /// </summary>
    public static string[] objectPoolingNames = {"Coin Image", "Gem Image", "Exp Image", "Energy Image", "Ticket Image", "Social Energy Image", "Storage Image", "Influence Image"};
    public static string[] prefabNames = {"Coins Panel", "Gems Panel", "Experience Panel", "Energy Panel", "Ticket Panel", "Social Energy Panel", "Storage Panel", "Influence Panel"};
    public static string[] iconNames = {"money", "gem", "experience", "energy", "ticket", "social_energy", "CUSTOM", "influence"};

    public GlobalPanelType type;
    public GameObject panel;

    public EZObjectPools.EZObjectPool imagePool;
    public double totalValue;
    public bool isGlobal = true;
    public string customIconName = string.Empty;

    /// <summary>
    /// Holds icons in flight in the order they started. TweenObjComplete always takes the front
    /// one, which works because every flight lasts the same 0.8 seconds.
    /// </summary>
    List<GameObject> tweenedImages;

    public UnityAction OnDisplayUpdated;
    public UnityAction OnValueUpdated;

    public void Init()
    {
        int typeValue = (int)type;

        // Builds a hidden half-scale sprite template drawn in the overlay layer, plus a pool of
        // its copies. A CUSTOM type gets no sprite here because Add assigns one to each icon when
        // it spawns.
        GameObject globalImageTemplate = new GameObject(objectPoolingNames[typeValue]);
        SpriteRenderer rd = globalImageTemplate.AddComponent<SpriteRenderer>();
        
        string iconName = iconNames[typeValue];
        if(!iconName.Equals("CUSTOM"))
        {
            rd.sprite = Core.Instance.iconsAtlas[iconNames[typeValue]];
        }
        
        rd.sortingLayerName = "Overlay Canvas";
        rd.sortingOrder = 100;
        
        globalImageTemplate.transform.localScale = new Vector2(0.5f, 0.5f);
        globalImageTemplate.transform.SetParent(Core.Instance.templatesContainer);
        
        imagePool = EZObjectPools.EZObjectPool.CreateObjectPool(globalImageTemplate, objectPoolingNames[typeValue] + " Pool", 1, true, true, true);
        imagePool.transform.SetParent(Core.Instance.templatesContainer, false);
        globalImageTemplate.SetActive(false);

        tweenedImages = new List<GameObject>();
    }

    public virtual void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        // A change within 0.001 of zero does nothing: no animation, no save and no OnValueUpdated.
        if(Utilities.Approximately(amount, 0, 0.001f))
        {
            return;
        }

        Vector3 targetWidgetPosition = Vector3.zero;
        GlobalPanelController panelWC = null;
        if(useAnimation)
        {
            // A temporary panel is spawned when none is assigned, or when a window is open and the
            // current panel is not flagged as above the black background.
            if(panel == null || (!panel.GetComponent<GlobalPanelController>().isAboveBlackBG && Core.Instance.windowManager.currentActiveWindow != null))
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("AllScene/" + prefabNames[(int)type]), Core.Instance.topLayerCanvas.transform, false);
                go.transform.SetAsFirstSibling();

                // The call is forced, so a previous temporary panel is destroyed and a previous
                // permanent one becomes fallbackPanel.
                SetPanel(go, true);

                targetWidgetPosition = panel.transform.position;

                PanelController pc = panel.AddComponent<PanelController>();
                pc.isGlobal = true;
                pc.TweenIn();

                panelWC = panel.GetComponent<GlobalPanelController>();
                panelWC.isTemporaryWidget = true;
                panelWC.isAboveBlackBG = true;
                panelWC.globalPanelBase = this;
            }
            else
            {
                targetWidgetPosition = panel.transform.position;
                panelWC = panel.GetComponent<GlobalPanelController>();
                panelWC.globalPanelBase = this;

                // Stops any tween running on the panel's text so it cannot overwrite the new
                // value. globalTweens also drops the text when one was killed.
                int killedCount = DOTween.Kill(panelWC.text);
                if(killedCount > 0)
                {
                    Core.Instance.globalTweens.Remove(panelWC.text);
                }
            }
            
            if(isGlobal)
            {
                string resourceKey = iconNames[(int)type];
                if(resourceKey.Equals("CUSTOM"))
                {
                    resourceKey = customIconName;
                }
                if(panelWC.useFloatingPoint)
                    Core.Instance.tooltipManager.ShowGotSomethingText(Utilities.GetIcon(resourceKey) + "+" + Utilities.AddCommas(amount), fromPosition, Color.green);
                else
                    Core.Instance.tooltipManager.ShowGotSomethingText(Utilities.GetIcon(resourceKey) + "+" + Utilities.AddCommas((int)amount), fromPosition, Color.green);

                int killedCount = DOTween.Kill(panelWC.text);
                if(killedCount > 0)
                {
                    Core.Instance.globalTweens.Remove(panelWC.text);
                }
            }
        }

        bool questIncrement = true;
        // Storage changes are only animated. Nothing is saved or added to totalValue for them.
        if(type == GlobalPanelType.Storage)
            questIncrement = false;

        double originalAmount = amount;
        if(questIncrement)
        {
            if(type == GlobalPanelType.Experience)
            {
                int expNeeded = Google2u.PlayerLevel.Instance.Rows[SaveManager.playerData.playerLevel - 1]._Exp;

                // The gain is clipped so it exactly fills the last level before the cap, and it
                // becomes zero at the cap. With cap 80, at level 79 holding 900 of 1000, adding
                // 300 stores 100. The tooltip above and the icon count below still use the
                // unclipped amount.
                if(SaveManager.playerData.playerLevel == Core.Instance.expManager.maxLevelCap - 1 &&
                    SaveManager.playerData.experience + (int)amount > expNeeded)
                {
                    amount = expNeeded - SaveManager.playerData.experience;
                }
                else
                {
                    if(Core.Instance.expManager.IsMaxLevel())
                        amount = 0;
                }
            }
            else if(type == GlobalPanelType.SocialEnergy)
            {
                // Caps social energy at maxSocialEnergy: holding 8 of 10, adding 5 stores 2.
                if(SaveManager.playerData.socialEnergy + (int)amount > SaveManager.playerData.maxSocialEnergy)
                    amount = SaveManager.playerData.maxSocialEnergy - SaveManager.playerData.socialEnergy;
            }
            else if(type == GlobalPanelType.Influence)
            {
                // Influence follows the same cap rule as experience, using the social level table
                // and influenceManager's cap.
                int totalExpNeeded = Google2u.SocialLevel.Instance.Rows[SaveManager.playerData.socialLevel - 1]._InfluenceNeeded;
                
                if(SaveManager.playerData.socialLevel == Core.Instance.influenceManager.maxLevelCap - 1 &&
                    SaveManager.playerData.socialExp + (int)amount > totalExpNeeded)
                {
                    amount = totalExpNeeded - SaveManager.playerData.socialExp;
                }
                else
                {
                    if(Core.Instance.influenceManager.IsMaxLevel())
                        amount = 0;
                }
            }

            if(isGlobal)
            {
                // Saved values take the amount truncated to int, while totalValue keeps the
                // double.
                if(type == GlobalPanelType.Money)
                    SaveManager.playerData.totalCoins += (int)amount;
                else if(type == GlobalPanelType.Gem)
                    SaveManager.playerData.totalGems += (int)amount;
                else if(type == GlobalPanelType.Experience)
                    SaveManager.playerData.experience += (int)amount;
                else if(type == GlobalPanelType.Energy)
                    SaveManager.playerData.energy += (int)amount;
                else if(type == GlobalPanelType.Ticket)
                    SaveManager.playerData.currentTicket += (int)amount;
                else if(type == GlobalPanelType.SocialEnergy)
                    SaveManager.playerData.socialEnergy += (int)amount;
                else if(type == GlobalPanelType.Influence)
                    SaveManager.playerData.socialExp += (int)amount;

                SaveManager.SaveGame(true);
            }
            else
            {
                totalValue += amount;
            }
        }

        if(useAnimation)
        {
            if(isGlobal)
            {
                // One icon per whole unit up to 2, otherwise three. So 1 gives one icon, 2.5 gives
                // three and 0.4 gives none.
                int numOfObj = (originalAmount <= 2) ? (int)originalAmount : 3;

                for(int i = 0; i < numOfObj; i++)
                {
                    imagePool.TryGetNextObject(fromPosition, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f)), out GameObject tmpGO);
                    tmpGO.SetActive(true);
                    // The icon is named after the target panel's instance id. TweenObjComplete can
                    // then ignore icons whose panel was replaced mid-flight.
                    tmpGO.name = panelWC.gameObject.GetInstanceID().ToString();

                    if (iconNames[(int)type].Equals("CUSTOM"))
                    {
                        tmpGO.GetComponent<SpriteRenderer>().sprite = Core.Instance.iconsAtlas[customIconName];
                    }

                    // SetUpdate(true) runs the flight on unscaled time, so it still plays while
                    // timeScale is 0.
                    Tweener tmpGOTween = tmpGO.transform.DOMove(targetWidgetPosition, 0.8f).SetEase(Ease.InQuart).SetUpdate(true).SetId("global");
                    tmpGOTween.OnComplete(TweenObjComplete);
                    tweenedImages.Add(tmpGO);

                    // Counts icons still flying to this panel. SetPanelToNull defers while this
                    // count is above zero.
                    panelWC.objTweenedToThisWidget++;

                    // Shifts the next spawn point by up to 0.3 units in each direction.
                    fromPosition.x = fromPosition.x - 0.3f + UnityEngine.Random.Range(0f, 0.6f);
                    fromPosition.y = fromPosition.y - 0.3f + UnityEngine.Random.Range(0f, 0.6f);
                }
            }
            else
            {
                // Non-global counters spawn no icons and refresh straight away.
                TweenObjComplete();
            }
        }
        else
        {
            if(panel != null)
            {
                panelWC = panel.GetComponent<GlobalPanelController>();
                // If the panel's value is mid-tween, the refresh is flagged to run after the tween
                // instead of cutting in.
                if(panelWC.tweeningValue)
                {
                    panelWC.needUpdateAfterTween = true;
                }
                else
                {
                    panelWC.UpdateValue();
                }
            }
        }

        if(OnValueUpdated != null)
            OnValueUpdated();
    }

    public virtual void Subtract(double amount, bool useAnimation = true)
    {
        if(Utilities.Approximately(amount, 0, 0.001f))
        {
            return;
        }

        GlobalPanelController panelWC = null;
        bool panelExisted = false;
        if(useAnimation)
        {
            if(panel == null || (!panel.GetComponent<GlobalPanelController>().isAboveBlackBG && Core.Instance.windowManager.currentActiveWindow != null))
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("AllScene/" + prefabNames[(int)type]), Core.Instance.topLayerCanvas.transform, false);
                go.transform.SetAsFirstSibling();

                SetPanel(go, true);

                PanelController pc = panel.AddComponent<PanelController>();
                pc.isGlobal = true;
                pc.TweenIn();

                panelWC = panel.GetComponent<GlobalPanelController>();
                panelWC.isTemporaryWidget = true;
                panelWC.isAboveBlackBG = true;
                panelWC.globalPanelBase = this;
            }
            else
            {
                panelWC = panel.GetComponent<GlobalPanelController>();
                panelWC.globalPanelBase = this;
                panelExisted = true;
            }
        }
        
        if(isGlobal)
        {
            // Each saved value is clamped at zero instead of going negative: with 30 coins,
            // subtracting 50 leaves 0. Experience, storage and influence have no branch, so for
            // them only the save and the animation run.
            if(type == GlobalPanelType.Money)
                SaveManager.playerData.totalCoins -= (SaveManager.playerData.totalCoins < (int)amount)?
                SaveManager.playerData.totalCoins : (int)amount;
            else if(type == GlobalPanelType.Gem)
                SaveManager.playerData.totalGems -= (SaveManager.playerData.totalGems < (int)amount)?
                SaveManager.playerData.totalGems : (int)amount;
            else if(type == GlobalPanelType.Energy)
                SaveManager.playerData.energy -= (SaveManager.playerData.energy < (int)amount)?
                SaveManager.playerData.energy : (int)amount;
            else if(type == GlobalPanelType.Ticket)
                SaveManager.playerData.currentTicket -= (SaveManager.playerData.currentTicket < (int)amount)?
                SaveManager.playerData.currentTicket : (int)amount;
            else if(type == GlobalPanelType.SocialEnergy)
                SaveManager.playerData.socialEnergy -= (SaveManager.playerData.socialEnergy < (int)amount)?
                SaveManager.playerData.socialEnergy : (int)amount;

            SaveManager.SaveGame(true);
        }
        else
        {
            // Local totals clamp the same way: 3 minus 5 leaves 0.
            totalValue -= ((totalValue - amount < 0)? totalValue : amount);
        }

        if(useAnimation)
        {
            // The refresh waits 0.5 seconds when the panel was just spawned, the same moment its
            // TweenIn started, and none otherwise. It runs on unscaled time unless the panel is
            // time-scale dependent.
            DOVirtual.DelayedCall((panelExisted)? 0f : 0.5f, delegate(){
                panelWC.UpdateValue();
                if(panelWC.useFloatingPoint)
                    Core.Instance.tooltipManager.ShowGotSomethingText(Utilities.GetIcon(iconNames[(int)type]) + "-" + Utilities.AddCommas(amount), panel.transform.position, Color.red);
                else
                    Core.Instance.tooltipManager.ShowGotSomethingText(Utilities.GetIcon(iconNames[(int)type]) + "-" + Utilities.AddCommas((int)amount), panel.transform.position, Color.red);
            }, !panelWC.timeScaleDependent).SetId("global");

            int killedCount = DOTween.Kill(panelWC.text);
            if(killedCount > 0)
            {
                Core.Instance.globalTweens.Remove(panelWC.text);
            }
        }

        if(OnValueUpdated != null)
            OnValueUpdated();
    }

    public virtual int GetMaxValue()
    {
        return int.MaxValue;
    }

    public virtual int GetValue()
    {
        return 0;
    }

    /// <summary>
    /// Runs when a flying icon lands, or directly for non-global counters. It hides the oldest icon
    /// in flight. It refreshes the panel only if that panel is still the one the icon was aimed at.
    /// </summary>
    void TweenObjComplete()
    {
        string instId = string.Empty;
        if(isGlobal)
        {
            tweenedImages[0].SetActive(false);
            instId = tweenedImages[0].name;
            tweenedImages.RemoveAt(0);
        }

        if(panel == null || (isGlobal && panel.GetInstanceID().ToString() != instId))
            return;

        GlobalPanelController panelWC = panel.GetComponent<GlobalPanelController>();
        if(isGlobal)
            panelWC.objTweenedToThisWidget--;

        panelWC.UpdateValue();
    }

    public GameObject newPanelToSet;
    public GameObject fallbackPanel;
    /// <summary>
    /// Without force, an existing panel stays and newPanel is only parked in newPanelToSet. With
    /// force, a temporary current panel is destroyed. A permanent one is remembered as
    /// fallbackPanel unless it is newPanel itself or setFallbackPanelIfForce is false. The new
    /// panel then calls UpdateValueToActualTotalValue.
    /// </summary>
    public void SetPanel(GameObject newPanel, bool force = false, bool setFallbackPanelIfForce = true)
    {
        if(panel != null && !force)
        {
            newPanelToSet = newPanel;
        }
        else
        {
            if(panel != null && force && panel.GetComponent<GlobalPanelController>().isTemporaryWidget)
            {
                Destroy(panel);
            }

            if(panel != null && force && !panel.GetComponent<GlobalPanelController>().isTemporaryWidget && setFallbackPanelIfForce && newPanel != panel)
            {
                fallbackPanel = panel;
            }

            panel = newPanel;
            GlobalPanelController panelWC = panel.GetComponent<GlobalPanelController>();
            panelWC.UpdateValueToActualTotalValue();
        }
    }

    public bool setToNull;
    /// <summary>
    /// If icons are still flying to the panel or its text is tweening, an unforced call only sets
    /// setToNull and leaves the panel in place. Otherwise fallbackPanel is restored through a
    /// forced SetPanel, which destroys a temporary current panel, or panel is cleared. A parked
    /// newPanelToSet is dropped either way.
    /// </summary>
    public void SetPanelToNull(bool force = false)
    {
        GlobalPanelController panelWC = null;
        if(panel != null)
        {
            panelWC = panel.GetComponent<GlobalPanelController>();
        }

        bool deferred = false;
        if(panelWC != null && panelWC.text != null && (panelWC.objTweenedToThisWidget > 0 || DOTween.IsTweening(panelWC.text)))
        {
            if(!force)
            {
                setToNull = true;
                deferred = true;
            }
        }
        
        if(!deferred)
        {
            if(fallbackPanel != null)
            {
                SetPanel(fallbackPanel, true);
                fallbackPanel = null;
            }
            else
            {
                panel = null;
            }
        }

        if(newPanelToSet != null)
        {
            newPanelToSet = null;
        }
    }
}
