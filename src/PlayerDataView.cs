/*
 * Fills a panel with totals from one PlayerData snapshot and wires its use button. Awake looks up
 * every child widget by path, so RenderData, SetState and ShowMessage depend on it having run.
 * RenderData derives mastery, material, storage and decor counts from the data and switches the
 * panel to its data state. The caller can then switch to a loading spinner or a text message. The
 * use button runs the caller's action, first through a localized confirmation window when a phrase
 * is set.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class PlayerDataView : MonoBehaviour
{
    /// <summary>
    /// Localization key for the confirmation text. When it is null or empty, the use button runs
    /// the action right away.
    /// </summary>
    public string confirmationMessagePhrase;

    TextMeshProUGUI txtCaption;
    TextMeshProUGUI txtTimestamp;

    GameObject iconMoney;
    TextMeshProUGUI txtMoney;

    GameObject iconGem;
    TextMeshProUGUI txtGem;

    GameObject iconLevel;
    TextMeshProUGUI txtLevel;

    GameObject iconMastery;
    TextMeshProUGUI txtMastery;

    GameObject iconMaterials;
    TextMeshProUGUI txtMaterials;

    GameObject iconStorage;
    TextMeshProUGUI txtStorage;

    GameObject iconDecor;
    TextMeshProUGUI txtDecor;

    Button btnUse;
    GameObject loadingSpinner;
    TextMeshProUGUI txtMessage;

    /// <summary>
    /// Paths are relative to this object. A renamed or missing child makes Find return null, and
    /// the following GetComponent or gameObject access then throws.
    /// </summary>
    void Awake()
    {
        txtCaption = transform.Find("caption/txtCaption").GetComponent<TextMeshProUGUI>();

        txtTimestamp = transform.Find("caption/txtTimestamp").GetComponent<TextMeshProUGUI>();

        iconMoney = transform.Find("iconMoney").gameObject;
        txtMoney = transform.Find("txtMoney").GetComponent<TextMeshProUGUI>();

        iconGem = transform.Find("iconGem").gameObject;
        txtGem = transform.Find("txtGem").GetComponent<TextMeshProUGUI>();

        iconLevel = transform.Find("iconLevel").gameObject;
        txtLevel = transform.Find("txtLevel").GetComponent<TextMeshProUGUI>();

        iconMastery = transform.Find("iconMastery").gameObject;
        txtMastery = transform.Find("txtMastery").GetComponent<TextMeshProUGUI>();

        iconMaterials = transform.Find("iconMaterials").gameObject;
        txtMaterials = transform.Find("txtMaterials").GetComponent<TextMeshProUGUI>();

        iconStorage = transform.Find("iconStorage").gameObject;
        txtStorage = transform.Find("txtStorage").GetComponent<TextMeshProUGUI>();

        iconDecor = transform.Find("iconDecor").gameObject;
        txtDecor = transform.Find("txtDecor").GetComponent<TextMeshProUGUI>();

        btnUse = transform.Find("btnUse").GetComponent<Button>();
        loadingSpinner = transform.Find("loadingSpinner").gameObject;
        txtMessage = transform.Find("txtMessage").GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// timestamp is shown as given, with no formatting. Calling this again replaces every value and
    /// the button handler.
    /// </summary>
    public void RenderData(string timestamp, PlayerData data, Action useAction)
    {
        SetState(0);

        txtTimestamp.text = timestamp;

        txtMoney.text = Utilities.AddCommas(data.totalCoins);

        txtGem.text = data.totalGems.ToString();

        txtLevel.text = data.playerLevel.ToString();

        // Mastery is the sum of the star counts for all scenes; for example, stars of 3, 2 and 0
        // give 5.
        int mastery = 0;
        foreach (int eachStar in data.sceneCurrentStars)
        {
            mastery += eachStar;
        }
        txtMastery.text = mastery.ToString();

        int materials = 0;
        int storage = 0;
        // Storage counts every item, and materials count only the Material type, so materials
        // never exceed storage. For example, 4 material and 6 other items show 4 and 10.
        foreach (var item in data.storageItems)
        {
            storage += item.count;
            if (item.type == StorageItemType.Material)
            {
                materials += item.count;
            }
        }
        txtMaterials.text = materials.ToString();
        txtStorage.text = storage.ToString();

        int decor = 0;
        // The decor total adds Utilities.BitCount of each entry in decorItemBought.
        for (int i = 0, n = data.decorItemBought.Count; i < n; i++)
        {
            decor += Utilities.BitCount(data.decorItemBought[i]);
        }
        txtDecor.text = decor.ToString();

        // Old listeners are cleared first so that repeated RenderData calls don't make one click
        // run several actions.
        btnUse.onClick.RemoveAllListeners();
        btnUse.onClick.AddListener(() =>
        {
            if (!string.IsNullOrEmpty(confirmationMessagePhrase))
            {
                string message = LeanLocalization.GetTranslationText(confirmationMessagePhrase);
                var confirmationData = new WConfirmationData(string.Empty, message, delegate
                {
                    // useAction may be null; the button then does nothing beyond showing any
                    // confirmation.
                    if (useAction != null)
                    {
                        useAction();
                    }
                }, null);
                Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", confirmationData, true, null);
            }
            else
            {
                if (useAction != null)
                {
                    useAction();
                }
            }
        });
    }

    /// <summary>
    /// State 0 shows the data and the use button, 1 shows only the spinner, and 2 shows only the
    /// message. Any other value hides all of them. The caption text is never toggled here.
    /// </summary>
    public void SetState(int state)
    {
        txtTimestamp.gameObject.SetActive(state == 0);

        iconMoney.SetActive(state == 0);
        txtMoney.gameObject.SetActive(state == 0);

        iconGem.SetActive(state == 0);
        txtGem.gameObject.SetActive(state == 0);

        iconLevel.SetActive(state == 0);
        txtLevel.gameObject.SetActive(state == 0);

        iconMastery.SetActive(state == 0);
        txtMastery.gameObject.SetActive(state == 0);

        iconMaterials.SetActive(state == 0);
        txtMaterials.gameObject.SetActive(state == 0);

        iconStorage.SetActive(state == 0);
        txtStorage.gameObject.SetActive(state == 0);

        iconDecor.SetActive(state == 0);
        txtDecor.gameObject.SetActive(state == 0);

        btnUse.gameObject.SetActive(state == 0);

        loadingSpinner.SetActive(state == 1);
        txtMessage.gameObject.SetActive(state == 2);
    }

    /// <summary>
    /// The text is set before switching to state 2, so the message label never becomes visible with
    /// stale text.
    /// </summary>
    public void ShowMessage(string message)
    {
        txtMessage.text = message;
        SetState(2);
    }
}
