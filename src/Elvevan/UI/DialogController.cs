/*
 * Shows and hides a dialog object by scaling its window child up from zero on show and down to
 * zero on close, then runs an optional callback when each animation ends. Hiding deactivates the
 * object and reopens a linked previous dialog if one is set. It then fires closedEvent and finally
 * the callback. Escape closes the dialog while closableByPressingBack is true. With no window,
 * show and close take effect at once without animation.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace Elvevan.UI
{
    public class DialogController : MonoBehaviour
    {
        public GameObject window;
        public DialogController prevDialogController;
        public float showDuration = 0.2f;
        public float closeDuration = 0.2f;
        public bool closableByPressingBack = true;
        public UnityEvent openEvent = new UnityEvent();
        public UnityEvent closedEvent = new UnityEvent();

        void Awake()
        {
            // When nothing is assigned in the inspector, a direct child named "window" is used
            // instead.
            if (window == null)
            {
                //get Background and window
                Transform windowTransform = transform.Find("window");
                if (windowTransform != null)
                {
                    window = windowTransform.gameObject;
                }
            }
            if (window == null)
            {
                Debug.LogError("DialogController : No Window to be found, there wont be any animation");
            }
        }

        void Start()
        {
            
        }
        
        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape) && closableByPressingBack) {
                this.Close();
            }
        }

        public void Show(){
            Show(null);
        }

        public void Show(UnityAction action)
        {
            

            // openEvent fires before the object is activated and before the scale-up starts.
            openEvent.Invoke();
            gameObject.SetActive(true);

            if (window != null) {
                // Resetting to zero makes the tween grow the window from nothing to full size over
                // showDuration seconds.
                window.transform.localScale = new Vector3(0f,0f,0f);
                window.transform.DOScale(new Vector3(1f,1f,1f), showDuration).OnComplete(() =>
                {
                    if (action != null)
                        action.Invoke();
                });
            }else{
                if (action != null)
                    action.Invoke();
            }
        }

        public void setPrevious(DialogController prevDialogController) {
            this.prevDialogController = prevDialogController;
        }

        public void SetClosableByPressingBack(bool closeable) {
            closableByPressingBack = closeable;
        }

        public void Close()
        {
            Close(null);
        }
        public void Close(UnityAction action)
        {
            


            //Store scale
            Vector3 currentScale = window != null ? window.transform.localScale : Vector3.one;

            if (window != null)
            {
                window.transform.DOScale(new Vector3(0f, 0f, 0f), closeDuration).OnComplete(() =>
                {
                    Hide(action);

                    //Set back scale
                    window.transform.localScale = currentScale;
                });
            }
            else
            {
                Hide(action);
            }
        }

        private void Hide(UnityAction action) {
            gameObject.SetActive(false);

            // The previous dialog is shown without a callback, and its animation begins before
            // closedEvent and this dialog's callback run.
            if (prevDialogController != null) {
                prevDialogController.Show();
            }

            closedEvent.Invoke();
            
            if (action != null)
                action.Invoke();
        }
    }
}
