/*
 * Runs at startup: initializes Core, builds the side cover canvas once per run, then two seconds
 * later loads whichever scene nextSceneId names and resets it to the title scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitSceneController : MonoBehaviour
{
    /// <summary>
    /// Read once by LoadNextScene and reset to TitleScene there, so an override set before this
    /// scene loads applies to only one pass through it.
    /// </summary>
    public static SceneID nextSceneId = SceneID.TitleScene;

    public Sprite sideCoverSpr;
    public Canvas uiCanvas;
    
    /// <summary>
    /// Static so the flag outlives scene loads: the cover is kept by DontDestroyOnLoad, and another
    /// pass through this scene would otherwise build a second one.
    /// </summary>
    public static bool alreadyInitSideCover = false;

    void Awake ()
    {
        Core.Instance.Init();
        InitSideCover();
        // Invoke finds the method by name, so renaming LoadNextScene means changing this string
        // too; the delay is two seconds.
        Invoke("LoadNextScene", 2);
    }

    void InitSideCover()
    {
        if (!alreadyInitSideCover)
        {
            alreadyInitSideCover = true;
            GameObject sideCoverGO = Instantiate(Resources.Load<GameObject>("InitScene/Side Cover Canvas"));
            DontDestroyOnLoad(sideCoverGO);
            
            GameObject sideCoverChild1 = new GameObject();
            Image sideCoverChild1Image = sideCoverChild1.AddComponent<Image>();
            sideCoverChild1Image.sprite = sideCoverSpr;
            sideCoverChild1Image.SetNativeSize();
            sideCoverChild1.transform.SetParent(sideCoverGO.transform);
            sideCoverChild1.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
            sideCoverChild1.name = "Side Cover";
            
            GameObject sideCoverChild2 = new GameObject();
            Image sideCoverChild2Image = sideCoverChild2.AddComponent<Image>();
            sideCoverChild2Image.sprite = sideCoverSpr;
            sideCoverChild2Image.SetNativeSize();
            sideCoverChild2.transform.SetParent(sideCoverGO.transform);
            sideCoverChild2.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
            sideCoverChild2.name = "Side Cover 2";

            // Both children must be handed to the controller before UpdateSideCover is called.
            SideCoverController sideCoverController = sideCoverGO.GetComponent<SideCoverController>();
            sideCoverController.sideCover = sideCoverChild1;
            sideCoverController.sideCover2 = sideCoverChild2;

            sideCoverController.UpdateSideCover();
        }
    }

    void LoadNextScene()
    {
        HomeSceneController.showMainMenu = true;
        SceneID sceneId = nextSceneId;
        nextSceneId = SceneID.TitleScene;
        Core.Instance.LoadScene(sceneId);
    }
	
    void LoadGDPR()
    {
        GameObject GDPRGO = Instantiate(Resources.Load<GameObject>("InitScene/Meldazo GDPR"), uiCanvas.transform, false);
        DontDestroyOnLoad(GDPRGO);
    }
}
