/*
 * Sizes and places two cover images that fill the bars left around a 1024x600 layout. They are
 * recomputed when the active scene changes or when UpdateSideCover is called. Each update first
 * asks the canvas matcher to refresh and resets both covers. On wider screens it rotates them onto
 * the left and right edges. On taller screens it places them at the top and bottom. The second
 * cover's negative Y scale mirrors it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SideCoverController : MonoBehaviour
{
    [HideInInspector]
    public GameObject sideCover;
    [HideInInspector]
    public GameObject sideCover2;

    public CanvasMatchScreen canvasMatchScreen;

    private float sideCoverImgWidth = 150;

    void Awake()
    {
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    void OnDestroy()
    {
        SceneManager.activeSceneChanged -= OnSceneChanged;
    }

    void Update()
    {
        
    }

    void OnSceneChanged(Scene arg0, Scene arg1)
    {
        UpdateSideCover();
    }

    public void UpdateSideCover()
    {
        canvasMatchScreen.UpdateCanvas();

        sideCover.transform.rotation = Quaternion.identity;
        sideCover2.transform.rotation = Quaternion.identity;
        sideCover.transform.localScale = Vector2.one;
        sideCover2.transform.localScale = Vector2.one;

        float scaledSideCoverImgWidth = sideCoverImgWidth * Screen.height / 600f;
        float canvasScaleFactorH = Screen.height / 600f;
        float canvasScaleFactorW = Screen.width / 1024f;

        if ((float)Screen.width / (float)Screen.height > (1024f / 600f))
        {
            scaledSideCoverImgWidth = sideCoverImgWidth * Screen.width / 1024f;

            // The bar is the width left after the layout scales to screen height, halved, then
            // divided by the scaled image width; e.g. 2048x600 gives (2048 - 1024) / 2 / 300 ≈
            // 1.71.
            float sideCoverScaleFactor = ((Screen.width - ((1024f * (Screen.height / 600f)))) / 2f) / scaledSideCoverImgWidth;

            sideCover.transform.localScale = new Vector2(1, sideCoverScaleFactor);
            sideCover2.transform.localScale = new Vector2(1, -sideCoverScaleFactor);

            sideCover.transform.Rotate(0, 0, 90);

            sideCover.GetComponent<RectTransform>().localPosition = new Vector2(-Screen.width / 2f / canvasScaleFactorW, 0);
            sideCover2.transform.Rotate(0, 0, 90);
            sideCover2.GetComponent<RectTransform>().localPosition = new Vector2(Screen.width / 2f / canvasScaleFactorW, 0);
        }
        else
        {
            // Taller screens use the height left after fitting the width, halved, then divided by
            // the image width scaled by screen height.
            float sideCoverScaleFactor = ((Screen.height - ((600 * (Screen.width / 1024f)))) / 2f) / scaledSideCoverImgWidth;

            sideCover.transform.localScale = new Vector2(1, sideCoverScaleFactor);
            sideCover2.transform.localScale = new Vector2(1, -sideCoverScaleFactor);

            sideCover.GetComponent<RectTransform>().localPosition = new Vector2(0, Screen.height / 2f / canvasScaleFactorH);
            sideCover2.GetComponent<RectTransform>().localPosition = new Vector2(0, -Screen.height / 2f / canvasScaleFactorH);
        }
    }
}
