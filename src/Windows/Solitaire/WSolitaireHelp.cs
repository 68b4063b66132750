/*
 * A two-page help window. The arrow buttons swap which item containers are visible by finding
 * child objects by path, and "ok" or "close" shuts the window. The left page shows the wood, tool
 * and stone containers, and the right page shows sand and water. Each arrow hides itself and shows
 * the other, so only the opposite direction is offered.
 */
using DG.Tweening;
using Lean.Localization;
using UnityEngine;

namespace Windows.Solitaire
{
    public class WSolitaireHelp : MonoBehaviour
    {
        private void Start()
        {
        }

        public void OnButtonClick(string btnName)
        {
            SoundManager.PlaySFX("button_click");

            switch (btnName)
            {
                // Both button names take the same close path.
                case "ok":
                case "close":
                    GetComponent<WindowController>().CloseWindow();
                    break;
                // These names must match the child hierarchy exactly. Transform.Find returns null
                // on a mismatch, and the SetActive call would then throw.
                case "left_arrow":
                    transform.Find("Left Arrow").gameObject.SetActive(false);
                    transform.Find("Right Arrow").gameObject.SetActive(true);
                    transform.Find("Item Container/Wood Container").gameObject.SetActive(true);
                    transform.Find("Item Container/Tool Container").gameObject.SetActive(true);
                    transform.Find("Item Container/Stone Container").gameObject.SetActive(true);
                    transform.Find("Item Container/Sand Container").gameObject.SetActive(false);
                    transform.Find("Item Container/Water Container").gameObject.SetActive(false);
                    break;
                // The mirror of the left-arrow case: every container flips visibility and the
                // arrows swap.
                case "right_arrow":
                    transform.Find("Left Arrow").gameObject.SetActive(true);
                    transform.Find("Right Arrow").gameObject.SetActive(false);
                    transform.Find("Item Container/Wood Container").gameObject.SetActive(false);
                    transform.Find("Item Container/Tool Container").gameObject.SetActive(false);
                    transform.Find("Item Container/Stone Container").gameObject.SetActive(false);
                    transform.Find("Item Container/Sand Container").gameObject.SetActive(true);
                    transform.Find("Item Container/Water Container").gameObject.SetActive(true);
                    break;
            }
        }

        private void OnWindowClosed()
        {
        }
    }
}
