/*
 * When the selectable loses selection, hides the assigned item-collection tooltip immediately, or
 * the shared tooltip manager's tooltip when none is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HideTooltipOnDeselect : MonoBehaviour, IDeselectHandler {

    public ItemCollectionTooltip itemColTooltip;

    public void OnDeselect (BaseEventData data) {
        Debug.Log ("Deselected");
        
        if (itemColTooltip == null) {
            Core.Instance.tooltipManager.HideTooltipImmediately ();
        }
        else {
            itemColTooltip.HideTooltipImmediately ();
        }
    }
}
