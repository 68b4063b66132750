/*
 * Makes a Toggle look like a sliding switch. On start and on each value change, it moves the
 * yellow knob to one end and shows the matching on or off text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvevan.UI
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleController : MonoBehaviour
    {
        public Toggle toggle;
        public GameObject yellowButton;
        public GameObject offText;
        public GameObject onText;

        // Start is called before the first frame update
        void Start()
        {
            if (toggle == null)
            {
                toggle = GetComponent<Toggle>();
            }

            // The current state is applied before listening, so the visuals match the toggle
            // before any change happens.
            GetComponent<ToggleController>().handleToggle(toggle.isOn);
            toggle.onValueChanged.AddListener(handleToggle);
        }

        public void handleToggle(bool isOn) {
            float wSize = GetComponent<RectTransform>().sizeDelta.x;
            float yBtSize = yellowButton.GetComponent<RectTransform>().sizeDelta.x;

            if (isOn == false)
            {   
                yellowButton.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                offText.SetActive(true);
                onText.SetActive(false);
            }
            else
            {
                // Only the left offset moves, pushing the knob's left edge toward the right end.
                // For example, a 200-wide toggle with an 80-wide knob gives an offset of 120.
                yellowButton.GetComponent<RectTransform>().offsetMin = new Vector2(wSize - yBtSize, 0);
                offText.SetActive(false);
                onText.SetActive(true);
            }
        }
    }
}
