/*
 * Shows the player's amulets as a row of item slots refreshed every second. Amulets with a running
 * cooldown get a gold background and a countdown, and pending ones from playerData get a silver
 * background with no countdown. Slots are pooled copies of amuletFirstItem that are added on
 * demand and hidden rather than destroyed. GetAmuletDisplayPosition finds a shown slot by its icon
 * sprite name and returns its screen position.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class AmuletsDisplayManager : MonoBehaviour
{
    public GameObject amuletFirstItem;

    public List<GameObject> amuletItemGOs;

    /// <summary>
    /// The list is rebuilt here, discarding any Inspector contents, with amuletFirstItem as slot 0.
    /// UpdateDisplay then runs at once and every second after.
    /// </summary>
    private void Awake()
    {
        amuletItemGOs = new List<GameObject>();
        amuletItemGOs.Add(amuletFirstItem);

        InvokeRepeating("UpdateDisplay", 0f, 1f);
    }

    public void UpdateDisplay()
    {
        int currentItemIdx = 0;

        // Walks the CooldownID values from TortoiseToken to FourLeafClover, so those amulets must
        // stay contiguous in that enum. Each of their names must also parse as an AmuletID.
        for(int i = (int)CooldownID.TortoiseToken; i <= (int)CooldownID.FourLeafClover; i++)
        {
            CooldownID cooldownID = (CooldownID)i;
            if (Core.Instance.cooldownManager.IsOnCooldown(cooldownID))
            {
                AmuletID currentAmuletId = Utilities.ParseEnum<AmuletID>(cooldownID.ToString());
                GameObject amuletItem = GetAmuletItemGO(currentItemIdx);

                Image bgImage = amuletItem.transform.Find("BG").GetComponent<Image>();
                bgImage.sprite = Core.Instance.windowAtlas["item_gold_bg"];

                Image itemImage = amuletItem.transform.Find("BG/Item").GetComponent<Image>();
                itemImage.sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(Core.Instance.amuletsManager.GetName(currentAmuletId))];

                TextMeshProUGUI cooldownText = amuletItem.transform.Find("Cooldown Text").GetComponent<TextMeshProUGUI>();
                cooldownText.text = Core.Instance.cooldownManager.GetCooldownString(cooldownID);
                cooldownText.gameObject.SetActive(true);

                currentItemIdx++;
            }
        }

        for (int i = 0; i < SaveManager.playerData.pendingAmulets.Count; i++)
        {
            AmuletID currentAmuletId = SaveManager.playerData.pendingAmulets[i];
            GameObject amuletItem = GetAmuletItemGO(currentItemIdx);

            Image bgImage = amuletItem.transform.Find("BG").GetComponent<Image>();
            bgImage.sprite = Core.Instance.windowAtlas["item_silver_bg"];

            Image itemImage = amuletItem.transform.Find("BG/Item").GetComponent<Image>();
            itemImage.sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(Core.Instance.amuletsManager.GetName(currentAmuletId))];

            GameObject cooldownText = amuletItem.transform.Find("Cooldown Text").gameObject;
            cooldownText.SetActive(false);

            currentItemIdx++;
        }

        // Shows only the slots filled in this pass. Two running amulets and one pending amulet
        // leave slots 0 to 2 active and every later slot hidden.
        for(int i = 0; i < amuletItemGOs.Count; i++)
        {
            amuletItemGOs[i].SetActive(i < currentItemIdx);
        }
    }

    /// <summary>
    /// Reuses the slot at idx when it exists, otherwise clones amuletFirstItem under this
    /// transform. Slots are requested in increasing order, so a new clone always lands at idx.
    /// </summary>
    private GameObject GetAmuletItemGO(int idx)
    {
        if(amuletItemGOs.Count > idx)
        {
            return amuletItemGOs[idx];
        }

        GameObject result = Instantiate(amuletFirstItem, transform, false);
        amuletItemGOs.Add(result);

        return result;
    }

    /// <summary>
    /// Compares each shown icon's sprite name with the amulet's snake-case name, so atlas sprite
    /// names must equal their keys. Falls back to this object's own position when nothing matches.
    /// </summary>
    public Vector3 GetAmuletDisplayPosition(AmuletID id)
    {
        for (int i = 0; i < amuletItemGOs.Count; i++)
        {
            if(amuletItemGOs[i].activeSelf)
            {
                Image itemImage = amuletItemGOs[i].transform.Find("BG/Item").GetComponent<Image>();
                if(itemImage.sprite.name == Utilities.TitleCaseToSnakeCase(Core.Instance.amuletsManager.GetName(id)))
                {
                    return itemImage.transform.position;
                }
            }
        }

        return transform.position;
    }
}
