// Stand-in for UnityEngine.UI.Extensions.HorizontalScrollSnap: pages a ScrollRect with next/previous buttons.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public GameObject NextButton;
        public GameObject PrevButton;
        public int pagesOffset;
        /// <summary>
        /// UseFastSwipe is kept but never read, because there is no drag or swipe handling here,
        /// unlike the UI Extensions component.
        /// </summary>
        public bool UseFastSwipe;

        ScrollRect scrollRect;
        Button nextButton, prevButton;

        // The pages are the active children of the scroll content; the last pagesOffset of them
        // are already in view when the scroll is at its end.
        int Steps
        {
            get
            {
                if (scrollRect == null)
                    return 0;
                Transform container = scrollRect.content != null ? scrollRect.content : scrollRect.transform;
                int pages = 0;
                for (int i = 0; i < container.childCount; i++)
                    if (container.GetChild(i).gameObject.activeSelf)
                        pages++;
                return Mathf.Max(0, pages - pagesOffset);
            }
        }

        public int CurrentPage
        {
            get
            {
                int steps = Steps;
                return steps == 0 ? 0 : Mathf.Clamp(Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * steps), 0, steps);
            }
        }

        void Start()
        {
            scrollRect = GetComponent<ScrollRect>();
            if (NextButton != null)
            {
                nextButton = NextButton.GetComponent<Button>();
                if (nextButton != null)
                    nextButton.onClick.AddListener(NextScreen);
            }
            if (PrevButton != null)
            {
                prevButton = PrevButton.GetComponent<Button>();
                if (prevButton != null)
                    prevButton.onClick.AddListener(PreviousScreen);
            }
        }

        void OnDestroy()
        {
            if (nextButton != null)
                nextButton.onClick.RemoveListener(NextScreen);
            if (prevButton != null)
                prevButton.onClick.RemoveListener(PreviousScreen);
        }

        public void NextScreen()
        {
            GoToScreen(CurrentPage + 1);
        }

        public void PreviousScreen()
        {
            GoToScreen(CurrentPage - 1);
        }

        public void GoToScreen(int page)
        {
            int steps = Steps;
            if (steps == 0)
                return;
            // The scroll position jumps to the page at once; the UI Extensions component moves
            // toward it over later frames.
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp(page, 0, steps) / (float)steps;
            UpdateButtonVisibility();
        }

        public void UpdateButtonVisibility()
        {
            if (scrollRect == null)
                scrollRect = GetComponent<ScrollRect>();
            int steps = Steps;
            int page = CurrentPage;
            if (PrevButton != null)
                PrevButton.SetActive(page > 0);
            if (NextButton != null)
                NextButton.SetActive(page < steps);
        }
    }
}
