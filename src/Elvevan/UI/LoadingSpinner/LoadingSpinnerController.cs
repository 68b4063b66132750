/*
 * Spins an image around z at spinnerSpeed degrees per second while isLoading is true. If no image
 * is assigned, it looks for a child named "img_spinner".
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Elvevan.UI.LoadingSpinner
{
    public class LoadingSpinnerController : MonoBehaviour
    {
        public Image imgSpinner;

        public float spinnerSpeed = 180.0f;

        public bool isLoading = true;

        // Start is called before the first frame update
        void Start()
        {
            if (imgSpinner == null) {
                Transform trans = transform.Find("img_spinner");
                if (trans != null) {
                    imgSpinner = trans.GetComponent<Image>();
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (isLoading && imgSpinner != null) {
                // A negative z rotation turns the image clockwise, and at the default 180 it makes
                // a half turn each second.
                imgSpinner.transform.Rotate(0, 0, -spinnerSpeed*Time.deltaTime);
            }
        }
    }
}
