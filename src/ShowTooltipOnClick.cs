/*
 * Shows a tooltip through the core tooltip manager when its button is clicked. It hides the
 * tooltip when the button loses selection or is destroyed. The text comes from one of two sources.
 * The first is an assigned Image, whose sprite name is parsed into an item record that supplies
 * title and description. The second is the title and description fields, which are looked up as
 * translation keys unless marked raw. Start falls back to the button's own Image when no source is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Lean.Localization;

[RequireComponent(typeof(Button))]
public class ShowTooltipOnClick : MonoBehaviour, IDeselectHandler
{
    [Tooltip("Assign this only if you want to show tooltip based on texture name")]
    public Image imageContainingTextureForTooltip;

    [Tooltip("Assign this only if you want to assign tooltip title manually")]
    public string tooltipTitleText;

    [Tooltip("Assign this only if you want to assign tooltip description manually")]
    public string tooltipDescriptionText;

    [Tooltip("Set to true if Tooltip Text is not translation phrase name")]
    public bool isRawText = false;

    public TooltipArrow tooltipArrowPosition;
    public float tooltipOffsetY = 0.5f;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => OnClick());

        // With nothing assigned, the button's own Image becomes the source, so its sprite name
        // drives the tooltip.
        if (imageContainingTextureForTooltip == null && string.IsNullOrEmpty(tooltipTitleText) && string.IsNullOrEmpty(tooltipDescriptionText))
        {
            imageContainingTextureForTooltip = GetComponent<Image>();
        }
    }

    void OnClick()
    {
        SoundManager.PlaySFX("button_click", false);

        // An active Image with a sprite takes priority over the text fields. A disabled Image, or
        // one without a sprite, falls through to the text fields.
        if (imageContainingTextureForTooltip != null && imageContainingTextureForTooltip.sprite != null && imageContainingTextureForTooltip.isActiveAndEnabled)
        {
            // Underscores become spaces before parsing, and only the first parsed record is used.
            RegularData rd = Utilities.ParseRegular(imageContainingTextureForTooltip.sprite.name.Replace('_', ' '))[0];
            string tooltipTitle = Utilities.ToTitleCase(rd.name);

            // Chests and crates get a suffix on the raw name, replacing the title-cased one. The
            // result is then snake-cased to look up the translated title.
            if (rd.type == RegularType.Chest)
            {
                tooltipTitle = rd.name + " Chest";
            }
            else if (rd.type == RegularType.Crate)
            {
                tooltipTitle = rd.name + " Crate";
            }
            rd.name = tooltipTitle;

            string tooltipDesc = rd.GetDescription();

            Singleton<Core>.Instance.tooltipManager.ShowTooltip(
                LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(tooltipTitle)),
                tooltipDesc,
                transform.position,
                tooltipArrowPosition,
                200f,
                tooltipOffsetY
            );
        }
        else if (!string.IsNullOrEmpty(tooltipDescriptionText) || !string.IsNullOrEmpty(tooltipTitleText))
        {
            if (!isRawText)
            {
                Singleton<Core>.Instance.tooltipManager.ShowTooltip(
                    LeanLocalization.GetTranslationText(tooltipTitleText),
                    LeanLocalization.GetTranslationText(tooltipDescriptionText),
                    transform.position,
                    tooltipArrowPosition,
                    200f,
                    tooltipOffsetY
                );
            }
            else
            {
                Singleton<Core>.Instance.tooltipManager.ShowTooltip(
                    tooltipTitleText,
                    tooltipDescriptionText,
                    transform.position,
                    tooltipArrowPosition,
                    200f,
                    tooltipOffsetY
                );
            }
        }
    }

    public void OnDeselect(BaseEventData data)
    {
        if (Core.isQuitting) return;

        Singleton<Core>.Instance.tooltipManager.HideTooltipImmediately();
    }

    void OnDestroy()
    {
        if (Core.isQuitting) return;

        Singleton<Core>.Instance.tooltipManager.HideTooltipImmediately();
    }
}
