/*
 * Builds and runs one hidden-object round. Awake chooses the scene and item pack. Start resets and
 * sets the static mode flags, loads the XML item data and sprite atlas, and places items through
 * ReadItems. It then shuffles items of similar size, picks the listed items and adds overlays for
 * each mode. Taps go through OnTouch to ClickedItem, then after tweens to ClickedItemAction and
 * ClickedItemComplete, which update the shared hoItems table and the customers held by
 * hoSceneController. Drag and pinch gestures pan or zoom this container, or move the thermometer,
 * night quad or lens inside clamped bounds. Hints reveal random items taken from
 * GetAllAvailableCorrectItems.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EZObjectPools;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;

/// <summary>
/// Sits on the items container. OnEnable expects a TapGesture on this object and a TransformGesture
/// on its parent. Every placed item becomes a child of this transform, and ReadItems and the
/// difference-mode code find items by walking or searching those children.
/// </summary>
public class HOSystem : MonoBehaviour
{
    /// <summary>
    /// When this is null, Start returns right after ReadItems: no shuffle, no customers,
    /// thermometer or mode overlays are set up.
    /// </summary>
    public HiddenObjectSceneController hoSceneController;
    public SpriteRenderer backgroundSR;
    public EZObjectPool foundParticlePool, hintParticlePool;

    /// <summary>
    /// Sprite name to sprite, filled in Start from Resources before ReadItems runs. ReadItems
    /// indexes it with each XML item name, so every XML entry needs a matching sprite.
    /// </summary>
    public Dictionary<string, Sprite> hoAtlas;
    /// <summary>
    /// Keyed by the cleaned item name. Each HOObjectRequest groups every copy of that name in
    /// items, and the indices of customers waiting for it in custIndex. Clicks, hints and
    /// completion logic all read and change these two lists.
    /// </summary>
    public Dictionary<string, HOObjectRequest> hoItems;
    public XML_HOItemsData itemsXML;
    /// <summary>
    /// When non-empty, SetListedItems lists exactly these indices into itemNormal instead of
    /// picking at random, then sets the field to null so the preset is used once.
    /// </summary>
    public List<int> itemsPreset;

    public static int totalListedItems;
    /// <summary>
    /// itemNormal holds the names a customer can ask for. listedItems holds the names picked for
    /// this round. unlistedItems holds the eligible names that stayed visible; VIP customers draw
    /// replacements from it. usedHint gets the lower-case amulet name on each successful UseHint.
    /// </summary>
    public List<string> itemNormal,
                    listedItems,
                    unlistedItems,
                    usedHint;
    /// <summary>
    /// Parallel lists: entry i of shadingBounds is a shaded area in world space, and entry i of
    /// shadingValues is its darkening factor, used to lerp item colour from white toward black.
    /// </summary>
    public List<Bounds> shadingBounds;
    public List<float> shadingValues;
    public List<GameObject> memoryToSearchObjects;
    public string currentScenePack, currentSceneName;
    public int goalTarget;
    public bool differenceModeLeftSide;
    /// <summary>
    /// Items grouped by similar size and equal sticky flag. GetItemsReady only swaps items inside
    /// one group, so an item always lands in a slot that fits its size.
    /// </summary>
    public List<List<HOObject>> sizeGroups;
    private Image memoryFlashWhiteImg;
    [HideInInspector]
    public GameObject memoryFlashStartTextGO;
    private Material monochromeSharedMaterial;
    /// <summary>
    /// HintCircleMovement measures angles in turns, so it multiplies by this to get radians.
    /// </summary>
    private float twoPi = Mathf.PI * 2;

    private GameObject nightModeQuad;
    private SpriteRenderer magicLensSprite;
    private GameObject differenceModeItemsContainer;
    private SpriteRenderer differenceModeBGSR;
    public int flashlightSize;

    private Image thermometer;
    private ThermometerController thermometerController;

    public bool thermometerActivated;
    /// <summary>
    /// compassShowCount caps automatic compass arrows at four per round. listedCount is how many
    /// items to list; SetListedItems lowers it when fewer candidates exist.
    /// </summary>
    public int compassShowCount, listedCount;
    public ChestID rewardedChestID;
    public int coinScatteredFound, chainBonusCount;
    /// <summary>
    /// Picks the found sound item_found_1 to item_found_8. It rises on every find and drops to 0
    /// after 10 seconds without a find or on a wrong click.
    /// </summary>
    public int soundCombo;
    /// <summary>
    /// Counts wrong clicks since the last correct one. A correct click resets it, and WrongClick
    /// shows the penalty text when it reaches 10.
    /// </summary>
    public int penaltyCounter;
    public GameObject penaltyText;

    // SCENE OPTIONS
    public static int numberOfCoinsShowed, customerCount;
    /// <summary>
    /// These flags are static, so they outlive a scene. Start calls ResetOptions before
    /// SetOptionsByMode, because SetOptionsByMode mostly switches flags on and relies on the reset
    /// for every other flag.
    /// </summary>
    public static bool
        useText,
        showCoins,
        showLogos,
        tweenItemToCustomer,
        hideAllNormalItems,
        randomSearchMode,
        cannotFailLevel,
        oneByOneMode,
        allItemsTo1Customer,
        listSequentially,
        differenceMode,
        clueSearchMode,
        puzzleFillMode,
        magicLensMode,
        nightMode,
        mirrorObjects,
        largeScaleHO,
        upsideDownScene,
        rewardChest;

    /// <summary>
    /// Vertical shift used in upside-down scenes. The background moves down by this amount and each
    /// item's y becomes -y minus this amount, so the flipped items stay on the flipped picture.
    /// </summary>
    public const float ITEMS_OFFSET_Y = 1.6f;

    // GESTURES
    private TapGesture tapGesture;
    /// <summary>
    /// Pan and pinch source. OnEnable takes it from the parent, and Start makes the difference-mode
    /// tap gesture friendly with it.
    /// </summary>
    private TransformGesture transformGesture;
    private TapGesture differenceModeTapGesture;

    /// <summary>
    /// World positions that the background's edges must stay beyond. MoveHandler pushes the
    /// container back whenever an edge of the background comes inside these limits.
    /// </summary>
    private Vector2 zoomMax, zoomMin;
    /// <summary>
    /// The same screen area in two units: camBounds is in UI anchored units for the thermometer,
    /// and camBoundsWorld is in world units, one hundredth as large. Centre y is -80 against -0.8,
    /// and size is 1064×480 against 10.64×4.8.
    /// </summary>
    private Bounds camBounds, camBoundsWorld;
    /// <summary>
    /// Number of hint reveals still animating. Zoom is blocked and UseHint refuses while this is
    /// above zero. Magnet callbacks, ClickedItem's hint cleanup and HintCircleMovement each
    /// decrement it.
    /// </summary>
    public int totalHintShowing;
    /// <summary>
    /// True while UseHint waits for the zoom-out tween to end, so a second hint cannot start
    /// meanwhile.
    /// </summary>
    private bool calledUseHint;

    /// <summary>
    /// Runs before Start. It allocates the collections that ReadItems and SetListedItems fill, and
    /// it decides currentScenePack, plus the scene index outside story mode.
    /// </summary>
    void Awake()
    {
        hoItems                 = new Dictionary<string, HOObjectRequest>();
        shadingBounds           = new List<Bounds>();
        shadingValues           = new List<float>();
        itemNormal              = new List<string>();
        listedItems             = new List<string>();
        unlistedItems           = new List<string>();
        sizeGroups              = new List<List<HOObject>>();
        usedHint                = new List<string>();
        #region FTUE HACK + SCENE HACKS
        // On first play or in the opening scene, tutorials force one fixed scene and pack in
        // Classic picture mode. Customers are held back so the tutorial can run first.
        if (Elvevan.HM4.Settings.showTutorials)
        {
            if (HOUtilities.GetHOPlayedCount() == 0 || SceneManager.GetActiveScene().name == "OpeningScene")
            {
                HOGameplayManager.storyMode = false;
                currentSceneName = "HM3 Kitchen";
                currentScenePack = "A";
                HOGameplayManager.HOGameMode = HOGameMode.Classic;
                HOGameplayManager.HOSearchMode = HOSearchMode.Picture;
                if (hoSceneController != null) hoSceneController.holdCustomers = true;
            }
        }
        #endregion
        #region SET SCENE PACK
        // Story mode alternates packs between plays of a scene. At level 0 the pack is A when the
        // last set was empty or B, and B otherwise. At higher levels it is C or D in the same way.
        if (HOGameplayManager.storyMode)
        {
            if (SaveManager.playerData.sceneCurrentLevel[HOGameplayManager.HOSceneIdx] == 0)
            {
                if (string.IsNullOrEmpty(HOUtilities.GetLastSetPlayed(HOGameplayManager.HOSceneIdx))
                || HOUtilities.GetLastSetPlayed(HOGameplayManager.HOSceneIdx) == "B")
                {
                    currentScenePack = "A";
                }
                else currentScenePack = "B";
            }
            else
            {
                if (string.IsNullOrEmpty(HOUtilities.GetLastSetPlayed(HOGameplayManager.HOSceneIdx))
                || HOUtilities.GetLastSetPlayed(HOGameplayManager.HOSceneIdx) == "D")
                {
                    currentScenePack = "C";
                }
                else currentScenePack = "D";

                // With 9 or more stars, any of the four packs can come up: 65 is the code for 'A',
                // and Random.Range(0, 4) returns 0 to 3, giving 'A' to 'D'.
                if (SaveManager.playerData.sceneCurrentStars[HOGameplayManager.HOSceneIdx] >= 9)
                {
                    currentScenePack = ((char)(65 + Random.Range(0, 4))).ToString();
                }
            }
        }
        else
        {
            // Outside story mode a random unlocked scene is chosen. With no unlocked scenes,
            // Random.Range(0, 0) returns 0, so scene index 0 is used.
            var visibleSceneIdx = new List<int>();
            for (int i = 0; i < SaveManager.playerData.sceneUnlocked.Count; i++)
            {
                if (SaveManager.playerData.sceneUnlocked[i])
                    visibleSceneIdx.Add(i);
            }
            int idx = Random.Range(0, visibleSceneIdx.Count);
            HOGameplayManager.HOSceneIdx = visibleSceneIdx.Count > 0 ? visibleSceneIdx[idx] : idx;
            // Only packs A or B are drawn here, and only when the tutorial branch above has not
            // already set one.
            if (string.IsNullOrEmpty(currentScenePack))
            {
                currentScenePack = ((char)(65 + Random.Range(0, 2))).ToString();
            }
        }
        #endregion
    }


    /// <summary>
    /// Order matters throughout. Options are set before data is loaded, the monochrome material is
    /// loaded before ReadItems uses it, and ReadItems runs before shuffling, listing and the
    /// thermometer and overlay setup that need hoSceneController.
    /// </summary>
    void Start()
    {
        #region PREPARATION
        ResetOptions();
        SetOptionsByMode(HOGameplayManager.HOGameMode, HOGameplayManager.HOSearchMode);
        totalListedItems = coinScatteredFound = compassShowCount = 0;
        // ItemHunt always lists a single item, whatever HOUtilities.GetTotalItems returns.
        listedCount = HOUtilities.GetTotalItems();
        if (HOGameplayManager.HOGameMode == HOGameMode.ItemHunt)
        {
            listedCount = 1;
        }
        if (differenceMode)
        {
            // A coin flip decides which half of the background is playable. ReadItems, the
            // clipping, the offsets and MoveHandler all read this value.
            differenceModeLeftSide = Random.value < 0.5f;
        }
        if (hoSceneController != null)
            hoSceneController.customersLeft = allItemsTo1Customer ? 1 : listedCount;

        // Chest tier comes from the scene's star rating. At level 0, stars 0–1 give Wood, 2–3
        // Silver and 4–5 Gold; later levels give one tier higher, up to Platinum. Any other star
        // value leaves rewardedChestID as it was.
        if (rewardChest)
        {
            int star = HOUtilities.GetSceneLevelStar(HOGameplayManager.HOSceneIdx, false);
            if (SaveManager.playerData.sceneCurrentLevel[HOGameplayManager.HOSceneIdx] == 0)
            {
                switch (star)
                {
                    case 0:
                    case 1:
                        rewardedChestID = ChestID.Wood;
                        break;
                    case 2:
                    case 3:
                        rewardedChestID = ChestID.Silver;
                        break;
                    case 4:
                    case 5:
                        rewardedChestID = ChestID.Gold;
                        break;
                }
            }
            else
            {
                switch (star)
                {
                    case 0:
                    case 1:
                        rewardedChestID = ChestID.Silver;
                        break;
                    case 2:
                    case 3:
                        rewardedChestID = ChestID.Gold;
                        break;
                    case 4:
                    case 5:
                        rewardedChestID = ChestID.Platinum;
                        break;
                }
            }
        }

        if (string.IsNullOrEmpty(currentSceneName))
        {
            // Looks up the scene name by index in the spreadsheet table when Awake has not already
            // set it.
            currentSceneName = Google2u.SceneInfo.Instance.Rows[HOGameplayManager.HOSceneIdx]._Name;
        }

        if (Debug.isDebugBuild)
        {
            Debug.Log("SCENE: " + currentSceneName + "\n PACK: " + currentScenePack);
        }
        // The data path keeps spaces, for example "HO/HM3 Kitchen_data_A". The sprite folder below
        // replaces spaces with underscores.
        itemsXML = XML_HOItemsData.Load("HO/" + currentSceneName + "_data_" + currentScenePack);
        #endregion

        #region PRE-LOADING

        hoAtlas = new Dictionary<string, Sprite>();
        // Dictionary.Add throws if two sprites share a name, so sprite names in a pack must be
        // unique.
        Sprite[] loadedSprites = Resources.LoadAll<Sprite>("HiddenObjectScene/HO Item/" + currentSceneName.Replace(' ', '_') + "_" + currentScenePack);
        foreach (Sprite sprite in loadedSprites)
        {
            hoAtlas.Add(sprite.name, sprite);
        }
        // Only clears the local array. The dictionary still holds every sprite.
        System.Array.Clear(loadedSprites, 0, loadedSprites.Length);
        // Load also the BG
        backgroundSR.sprite = Resources.Load<Sprite>("HiddenObjectScene/BG/" + currentSceneName + "_BG");

        // An else-if chain, so only one background treatment applies. In each mode
        // SetOptionsByMode sets at most one of these flags.
        if (upsideDownScene)
        {
            backgroundSR.flipY = true;
            backgroundSR.gameObject.transform.Translate(0, -ITEMS_OFFSET_Y, 0);
        }
        else if (mirrorObjects)
        {
            backgroundSR.flipX = true;
        }
        else if (HOGameplayManager.HOGameMode == HOGameMode.Monochrome)
        {
            // The shared grayscale material is loaded once here. ReadItems reuses it for every
            // item in Monochrome mode, so this must come before ReadItems.
            if (!monochromeSharedMaterial)
            {
                monochromeSharedMaterial = Resources.Load<Material>("Materials/Grayscale2dFx Shared");
            }
            var grayscale = backgroundSR.gameObject.AddComponent<_2dxFX_GrayScale>();
            grayscale.ForceMaterial = monochromeSharedMaterial;
        }

        // The background is 10.24×6 world units centred on the origin, since ReadItems maps
        // 1024×600 pixels through /100 - 5.12 and -3. Upside-down scenes are shifted down by 1.6:
        // 3 - 1.6 = 1.4 and -3 - 1.6 = -4.6.
        zoomMax = new Vector2(5.12f, 3f);
        zoomMin = new Vector2(-5.12f, -3f);
        if (upsideDownScene)
        {
            zoomMax = new Vector2(5.12f, 1.4f);
            zoomMin = new Vector2(-5.12f, -4.6f);
        }

        // camBounds spans x from -532 to 532 and y from -320 to 160. camBoundsWorld spans the same
        // region in world units.
        camBounds = new Bounds(new Vector3(0, -80, 0), new Vector3(1064, 480, 1));
        camBoundsWorld = new Bounds(new Vector3(0, -0.8f, 0), new Vector3(10.64f, 4.8f, 1));
        #endregion

        #region DIFFERENCE MODE SET-ON
        // The items container is moved 5.12 to the right and gets its own tap gesture, so taps on
        // the duplicated right-hand copies reach OnTouch. transformGesture is already set, because
        // OnEnable runs before Start.
        if (differenceMode)
        {
            var differenceModeGOContainer = new GameObject("Difference Mode Game Object");

            differenceModeItemsContainer = new GameObject("Difference Mode Items Container");
            differenceModeItemsContainer.transform.Translate(5.12f, 0, 0);
            differenceModeTapGesture = differenceModeItemsContainer.AddComponent<TapGesture>();
            differenceModeTapGesture.AddFriendlyGesture(transformGesture);
            differenceModeTapGesture.TimeLimit = 1f;
            differenceModeTapGesture.DistanceLimit = 1f;
            differenceModeTapGesture.Tapped += OnTouch;

            differenceModeItemsContainer.transform.SetParent(differenceModeGOContainer.transform, true);
            // A mask 5.12×6 with its pivot at the left edge covers world x from 0 to 5.12, the
            // right half of the screen where the copies are shown.
            var spriteMask = differenceModeGOContainer.AddComponent<SpriteMask>();
            spriteMask.size = new Vector2(5.12f, 6);
            spriteMask.pivot = new Vector2(0, 0.5f);

            // The container becomes a sibling of this object, so it does not follow pan or zoom on
            // its own. MoveHandler and UseHint copy this object's scale and position onto it.
            differenceModeGOContainer.transform.SetParent(transform.parent, true);
        }
        #endregion

        #region ITEMS SET-UP
        // ReadItems must run before GetItemsReady, because it fills sizeGroups and hoItems. Scenes
        // without a controller stop here.
        ReadItems();
        #region ITEM SHUFFLE
        if (hoSceneController == null) return;
        GetItemsReady();
        hoSceneController.ItemsReady();
        #endregion
        #endregion

        #region MODE SPECIALS DESIGN
        #region THERMOMETER
        // The thermometer is made a child of the customers container and placed first among its
        // siblings, so later siblings draw over it.
        var obj = (Instantiate(Resources.Load("HiddenObjectScene/Thermometer"), hoSceneController.customersContainer.transform, false)) as GameObject;
        obj.transform.SetAsFirstSibling();
        thermometerController = obj.GetComponent<ThermometerController>();
        thermometerController.hoSceneController = hoSceneController;
        thermometerController.hoSystem = this;
        thermometer = obj.GetComponent<Image>();
        #endregion
        #region DIFFERENCE MODE
        // Both backgrounds clip away about half their width, so the playable half appears twice,
        // side by side and 5.14 units apart. On the left-side choice the copy moves right. On the
        // right-side choice the original moves left, matching ReadItems' -5.14 shift on items.
        if (differenceMode)
        {
            var BGRight = new GameObject("Background Right");
            differenceModeBGSR = BGRight.AddComponent<SpriteRenderer>();
            differenceModeBGSR.sprite = backgroundSR.sprite;
            BGRight.transform.SetParent(differenceModeItemsContainer.transform);
            differenceModeBGSR.sortingOrder = 100;
            var clippingBG = backgroundSR.gameObject.AddComponent<_2dxFX_Clipping>();
            var clippingBGRight = BGRight.AddComponent<_2dxFX_Clipping>();
            if (differenceModeLeftSide)
            {
                clippingBG._ClipRight = 0.502f;
                clippingBGRight._ClipRight = 0.502f;
                BGRight.transform.Translate(5.14f, 0, 0);
            }
            else
            {
                clippingBG._ClipLeft = 0.502f;
                clippingBGRight._ClipLeft = 0.502f;
                backgroundSR.transform.Translate(-5.14048f, 0, 0);
            }

            var gap = new GameObject("Middle Gap");
            Image gapImg = gap.AddComponent<Image>();
            gap.transform.SetParent(hoSceneController.customersContainer.transform, false);
            gapImg.rectTransform.sizeDelta = new Vector2(4, 600);
            // This container now only shows its left pane, so its right limit becomes 0. 0.02048
            // is the gap 5.14048 - 5.12 by which the original background moved left on the
            // right-side choice.
            zoomMax = new Vector2(0, 3f);
            zoomMin = new Vector2(-5.12f, -3f);
            if (!differenceModeLeftSide)
            {
                zoomMax.x -= 0.02048f;
                zoomMin.x -= 0.02048f;
            }
        }
        #endregion
        #region MEMORY FLASH MODE
        // A fully transparent full-screen image, which FlashScene fades to opaque and back.
        // Customers stay held until the player taps the blinking start text.
        if (HOGameplayManager.HOGameMode == HOGameMode.MemoryFlash)
        {
            GameObject whiteImgGO = new GameObject("Memory Flash White Img");
            whiteImgGO.transform.SetParent(hoSceneController.customersContainer.transform, false);
            memoryFlashWhiteImg = whiteImgGO.AddComponent<Image>();
            memoryFlashWhiteImg.color = new Color(0, 0, 0, 0);
            memoryFlashWhiteImg.rectTransform.sizeDelta = new Vector2(1024, 600);
            hoSceneController.holdCustomers = true;

            // start memory flash info
            memoryFlashStartTextGO = new GameObject("Start Text");
            // The tap handler tweens customers in, stops the text's endless fade loop, destroys
            // the text and starts the first flash.
            memoryFlashStartTextGO.transform.SetParent(hoSceneController.uiCanvas.transform, false);
            var startText = memoryFlashStartTextGO.AddComponent<TextMeshProUGUI>();
            startText.fontSize = 22;
            startText.rectTransform.sizeDelta = new Vector2(180, 90);
            startText.rectTransform.anchoredPosition = new Vector2(-406, 196);
            startText.alignment = TextAlignmentOptions.Midline;
            startText.color = Color.green;
            startText.SetText(LeanLocalization.GetTranslationText("memory_flash_start_info"));
            startText.DOFade(0.5f, 1).SetEase(Ease.InExpo).SetLoops(-1, LoopType.Yoyo);
            var tapGesture = memoryFlashStartTextGO.AddComponent<TapGesture>();
            tapGesture.Tapped += (object sender, System.EventArgs e) => {
                hoSceneController.TweenInAllCustomers();
                DOTween.Kill(startText);
                Destroy(memoryFlashStartTextGO);
                FlashScene();
            };
        }
        #endregion
        #region NIGHT MODE
        // A large black sprite with a circular hole from the CircleFade effect forms the torch.
        // Each of the two amulets raises _Offset by 0.03, from -0.05 up to 0.01. MoveHandler drags
        // the quad.
        if (nightMode)
        {
            nightModeQuad = new GameObject("Night Mode Quad");
            var quadSR = nightModeQuad.AddComponent<SpriteRenderer>();
            nightModeQuad.transform.Translate(0, -1, 0);
            quadSR.sortingOrder = 500;
            quadSR.sprite = Resources.Load<Sprite>("AllScene/black quad");
            quadSR.color = Color.black;
            nightModeQuad.transform.localScale = new Vector3(10f, 10f, 1f);
            var circleFade = nightModeQuad.AddComponent<_2dxFX_CircleFade>();
            circleFade._InOut = 1;
            circleFade._Offset = -0.05f;
            circleFade._Alpha = 0.9f;
            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.NanoBatteries))
                circleFade._Offset += 0.03f;
            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.OwlToken))
                circleFade._Offset += 0.03f;
        }
        #endregion
        #region CHALLENGE MODE
        if (magicLensMode)
        {
            // The lens shows the hint frame sprite. A child SpriteMask of 2×2 is registered
            // against this container, and each amulet adds 0.25 to the scale, giving 1, 1.25 or
            // 1.5.
            GameObject magicLensMask = new GameObject("Magic Lens");
            magicLensSprite = magicLensMask.AddComponent<SpriteRenderer>();
            magicLensSprite.sprite = hoSceneController.gameAtlas["hint_frame"];
            magicLensSprite.sortingOrder = 500;
            GameObject magicLensFrame = new GameObject("Magic Lens Mask");
            magicLensFrame.transform.SetParent(magicLensMask.transform, false);
            SpriteMask magicLensMaskImg = magicLensFrame.AddComponent<SpriteMask>();
            magicLensMaskImg.size = new Vector2(2, 2);
            magicLensMask.transform.Translate(0, -1, 0);
            magicLensMaskImg.maskedObjects.Add(transform);
            float scale = 1f;
            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.SuperLoup))
                scale += 0.25f;
            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.OwlToken))
                scale += 0.25f;
            magicLensMask.transform.localScale = Vector3.one * scale;
        }
        #endregion
        #region PUZZLE FILL
        // Cuts listedCount rectangles of 85×60 pixels from the background texture. Positions are
        // drawn again until a rectangle overlaps none already chosen. Random.Range is exclusive at
        // the top, so x runs 0–939 and y runs 0–380, and y + 60 never reaches the top 160 rows of
        // the 600-row texture.
        if (clueSearchMode || puzzleFillMode)
        {
            int wPiece = 85;
            int hPiece = 60;
            var startingPt = new List<Vector2>();
            for (int i = 0; i < listedCount; i++)
            {
                bool overlap;
                Vector2 start = new Vector2();
                do
                {
                    overlap = false;
                    start.x = Random.Range(0, 1024 - wPiece + 1);
                    start.y = Random.Range(0, 600 - hPiece - 160 + 1);
                    var rect = new Rect(start.x, start.y, wPiece, hPiece);
                    for (int j = 0; j < startingPt.Count; j++)
                    {
                        var otherRect = new Rect(startingPt[j].x, startingPt[j].y, wPiece, hPiece);
                        if (rect.Overlaps(otherRect))
                        {
                            overlap = true;
                            break;
                        }

                    }
                } while (overlap);
                startingPt.Add(start);
            }

            var img = backgroundSR.sprite.texture;
            for (int i = 0; i < listedCount; i++)
            {
                Sprite piece = Sprite.Create(img, new Rect(startingPt[i].x, startingPt[i].y, wPiece, hPiece), new Vector2(.5f, .5f));
                GameObject go = new GameObject("Clue Search Piece " + i);
                SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
                sr.sprite = piece;
                // Converts the piece's pixel centre to world units. A start of (100, 50) gives
                // centre (142.5, 80) and world position (-3.695, -2.2).
                go.transform.position = new Vector3((startingPt[i].x + wPiece / 2f) / 100 - 5.12f, (startingPt[i].y + hPiece / 2f) / 100 - 3f, 0);
                go.transform.SetParent(transform);
                // Puzzle fill shows the piece as a black silhouette. Clue search shows it in
                // colour.
                if (puzzleFillMode) sr.color = Color.black;


                // Each piece becomes a Normal item named "clue" plus its index, with a single
                // copy. ReadItems left itemNormal empty in these modes, so listing picks only
                // among clues, and that is why SetListedItems is called here rather than in
                // ReadItems.
                var hoObj = go.AddComponent<HOObject>();
                var clue = "clue" + i;
                var hoObjReq = new HOObjectRequest();
                hoItems[clue] = hoObjReq;
                hoObj.itemName = clue;
                hoObj.sprite = piece;
                hoObjReq.items.Add(hoObj);
                itemNormal.Add(clue);
                hoObjReq.type = HOObjectType.Normal;
                go.AddComponent<BoxCollider2D>();
                hoObj.type = hoObjReq.type;
            }
            SetListedItems();
            startingPt.Clear();
        }
        #endregion
        #endregion
    }

    void OnEnable()
    {
        // Runs before Start. The opening scene gets no tap or pan handlers at all.
        tapGesture = GetComponent<TapGesture>();
        if (!SceneManager.GetActiveScene().name.Equals("OpeningScene"))
        {
            tapGesture.Tapped += OnTouch;
            transformGesture = transform.parent.GetComponent<TransformGesture>();
            // Zoom and move share the same event. ZoomHandler runs first, then MoveHandler pulls
            // the scaled background back inside its limits.
            transformGesture.Transformed += ZoomHandler;
            transformGesture.Transformed += MoveHandler;
            
        }
    }

    void OnDisable()
    {
        if (!SceneManager.GetActiveScene().name.Equals("OpeningScene"))
        {
            tapGesture.Tapped -= OnTouch;
            transformGesture.Transformed -= ZoomHandler;
            transformGesture.Transformed -= MoveHandler;
        }
        // The difference tap gesture exists only after Start, and only in difference mode.
        if (differenceMode)
            differenceModeTapGesture.Tapped -= OnTouch;
    }

    /// <summary>
    /// Default values for every static option. tweenItemToCustomer defaults to true and
    /// customerCount to 5.
    /// </summary>
    public static void ResetOptions()
    {
        magicLensMode = false;
        nightMode = false;
        mirrorObjects = false;
        useText = false;
        showCoins = false;
        numberOfCoinsShowed = 0;
        showLogos = false;
        tweenItemToCustomer = true;
        hideAllNormalItems = false;
        randomSearchMode = false;
        cannotFailLevel = false;
        customerCount = 5;
        oneByOneMode = false;
        allItemsTo1Customer = false;
        listSequentially = false;
        differenceMode = false;
        clueSearchMode = false;
        puzzleFillMode = false;
        largeScaleHO = false;
        upsideDownScene = false;
        rewardChest = false;
    }

    /// <summary>
    /// Sets the static flags for one game mode and search mode, after ResetOptions.
    /// </summary>
    public static void SetOptionsByMode(HOGameMode HOMode, HOSearchMode searchMode)
    {
        if (HOGameplayManager.storyMode)
        {
            // Determine the amount of coins shown
            if (!Core.Instance.questManager.IsLocked(10))
            {
                // Random.Range(2, 4) returns 2 or 3 coins. Outside story mode the count stays at 0
                // from ResetOptions.
                numberOfCoinsShowed = Random.Range(2, 4);
            }
            else numberOfCoinsShowed = 0;

            // Determine if there's chance to show a logo
            if (!Core.Instance.questManager.IsLocked(14) || HOGameplayManager.oriLogoQuestTaskCount > 0)
            {
                // Logos can appear once quest 14 is unlocked or while a logo quest task is
                // pending.
                showLogos = true;
            }
            else showLogos = false;

            cannotFailLevel = false;
        }

        switch (HOMode)
        {
            case HOGameMode.Classic:
                showCoins = true;
                break;
            case HOGameMode.OneByOne:
                oneByOneMode = true;
                customerCount = 1;
                // OneByOne is rewritten to Classic here. From then on the rest of the code treats
                // it as Classic with oneByOneMode set.
                HOGameplayManager.HOGameMode = HOGameMode.Classic;
                break;
            case HOGameMode.Express:
                randomSearchMode = true;
                customerCount = 1;
                break;
            case HOGameMode.MultiExpress:
                randomSearchMode = true;
                customerCount = 5;
                break;
            case HOGameMode.Memory:
                allItemsTo1Customer = true;
                customerCount = 1;
                useText = true;
                rewardChest = searchMode == HOSearchMode.Picture;
                break;
            case HOGameMode.MemoryFlash:
                allItemsTo1Customer = true;
                customerCount = 1;
                tweenItemToCustomer = false;
                hideAllNormalItems = true;
                useText = true;
                numberOfCoinsShowed = 0;
                showLogos = false;
                rewardChest = true;
                break;
            case HOGameMode.ItemHunt:
                showCoins = true;
                customerCount = 1;
                useText = true;
                break;
            case HOGameMode.MagicLens:
                showCoins = true;
                magicLensMode = true;
                break;
            case HOGameMode.Mirror:
                showCoins = true;
                mirrorObjects = true;
                break;
            case HOGameMode.Night:
                showCoins = true;
                nightMode = true;
                break;
            case HOGameMode.Difference:
                // Difference mode lists several items for one customer and turns off coins and
                // logos. ReadItems also skips those item kinds in this mode.
                differenceMode = true;
                // This mode has to have the item name shown as a reference
                useText = true;
                allItemsTo1Customer = true;
                customerCount = 1;
                numberOfCoinsShowed = 0;
                showLogos = false;
                rewardChest = true;
                break;
            case HOGameMode.ClueSearch:
                showCoins = true;
                clueSearchMode = true;
                showLogos = false;
                numberOfCoinsShowed = 0;
                break;
            case HOGameMode.PuzzleFill:
                puzzleFillMode = true;
                showLogos = false;
                numberOfCoinsShowed = 0;
                break;
            case HOGameMode.UpsideDown:
                upsideDownScene = true;
                showCoins = true;
                break;
            case HOGameMode.Monochrome:
                showCoins = true;
                break;
        }

        // Word, anagram and mystery searches show names instead of pictures, so they need text on
        // customers.
        switch (searchMode)
        {
            case HOSearchMode.Word:
            case HOSearchMode.Anagram:
            case HOSearchMode.Mystery:
                useText = true;
                break;
        }

        // Turn off coins for extras mode
        if (!HOGameplayManager.storyMode)
        {
            // Extras modes never show coins, except on the very first play, which turns them back
            // on below.
            showCoins = false;
        }

        if (HOUtilities.GetHOPlayedCount() == 0)
            showCoins = true;
    }

    /// <summary>
    /// Item names have the form name,detail. The detail is everything after the first comma, or the
    /// whole name when there is no comma, since IndexOf gives -1 and -1 + 1 = 0. Flags are tested
    /// with Contains, so more specific tests must come first: "bg2" before "bg", and "nm,coin" and
    /// the other "nm," kinds before plain "nm".
    /// </summary>
    void ReadItems()
    {	// READ through XML File and set items on its appropriate location.
        int length = itemsXML.item.Length;
        for (int i = 0; i < length; i++)
        {
            string itemName = itemsXML.item[i].name;
            var detail = itemName.Substring(itemName.IndexOf(",") + 1);
            #region DIFFERENCE MODE PRE-CONDITIONS
            if (differenceMode)
            {
                // This is to validate if item met condition:
                // "Should there be 2 objects when merged stay at the middle of the curtain".
                // This check only happen when the mode is Difference Mode
                if (!CheckDifferenceModePositionValidity(itemsXML.item[i].locX + hoAtlas[itemName].bounds.extents.x * 100)) continue;
            }
            #endregion

            #region PUZZLE FILL/CLUE SEARCH CHECK
            // Clue and puzzle modes skip every "nm" item, because their findable items are the cut
            // pieces.
            if ((clueSearchMode || puzzleFillMode) && detail.Contains("nm")) continue;
            #endregion
            if ((clueSearchMode || puzzleFillMode || differenceMode) &&
                (detail.Contains("nm,coin") || detail.Contains("nm,logo") || detail.Contains("anim") || detail.Contains("nm,event")))
            {
                continue;
            }
            GameObject itemGO = new GameObject(itemName);
            var hoObjSR = itemGO.AddComponent<SpriteRenderer>();
            HOObject hoObj = itemGO.AddComponent<HOObject>();

            Transform itemGOTransform = itemGO.transform;
            itemGOTransform.SetParent(transform);

            hoObjSR.sprite = hoObj.sprite = hoAtlas[itemName];
            // XML positions are pixel top-left corners with y pointing down. x = locX/100 - 5.12 +
            // half width, and y = 3 - locY/100 - half height. For locX 0, locY 0 and a 1×1-unit
            // sprite, that gives (-4.62, 2.5).
            itemGOTransform.position = new Vector2((itemsXML.item[i].locX / 100) - 5.12f + hoObjSR.bounds.extents.x,
                                            6f - ((itemsXML.item[i].locY / 100) + 3 + hoObjSR.bounds.extents.y));
            // Later XML entries draw on top. Found items get 100 added to their sorting order
            // while they animate.
            hoObjSR.sortingOrder = i;
            if (mirrorObjects)
            {
                // Mirror mode reflects x about 0 and flips the sprite. Rotation values are
                // sign-flipped further down.
                itemGOTransform.position = new Vector2(-itemGOTransform.position.x, itemGOTransform.position.y);
                hoObjSR.flipX = true;
            }
            if (upsideDownScene)
            {
                // Matches the background, which was flipped and moved down by ITEMS_OFFSET_Y in
                // Start.
                itemGOTransform.position = new Vector2(itemGOTransform.position.x, -itemGOTransform.position.y - ITEMS_OFFSET_Y);
                hoObjSR.flipY = true;
            }
            if (HOGameplayManager.HOGameMode == HOGameMode.Monochrome)
            {
                var grayscale = itemGO.AddComponent<_2dxFX_GrayScale>();
                grayscale.ActiveChange = false;
                grayscale.ForceMaterial = monochromeSharedMaterial;
            }
            // oriPos is taken after mirror and flip, and the difference shift below changes it
            // too, so it always equals the item's final placed position.
            hoObj.oriPos = itemGOTransform.position;
            if (differenceMode)
            {
                if (!differenceModeLeftSide)
                {
                    itemGOTransform.Translate(-5.14f, 0, 0);
                    hoObj.oriPos.x -= 5.14f;
                }
            }

            string name;
            int index = itemName.IndexOf(",");
            // The name is the text before the first comma. Coins, logos, events and "mul" items
            // are numbered copies, so they are cut at the first underscore; "coin_3" and "coin_7"
            // both become "coin" and share one HOObjectRequest.
            name = itemName.Substring(0, index >= 0 ? index : itemName.Length);
            if (detail.Contains("nm,mul") || detail.Contains("nm,coin") || detail.Contains("nm,logo") || detail.Contains("nm,event"))
            {

                // A clean item name is required here.
                name = name.Substring(0, name.IndexOf("_"));
            }

            if (detail.Contains("bg2"))
            {
                // "bg2" pieces are scenery that is never clickable. "bg" pieces below are
                // touchable background. Neither kind gets an entry in hoItems or a collider.
                hoObj.type = HOObjectType.BackgroundNotTouchable;
            }
            else if (detail.Contains("bg"))
            {			// Touchable background
                hoObj.type = HOObjectType.Background;
            }
            else if (detail.IndexOf("anim") != -1)
            {				// Animated background
                hoObj.type = HOObjectType.Animation;
                hoObj.itemName = name;
            }
            else if (detail.IndexOf("rect") != -1)
            {		// Shading (rect) 
                //Get the intensity
                var shade = System.Convert.ToSingle(detail.Substring(detail.IndexOf(",") + 1));

                // Save the shade's bounds and intensity
                shadingBounds.Add(hoObjSR.bounds);
                // The shade's intensity is the text after the detail's first comma; "rect,0.5"
                // gives 0.5. Shades only darken items read after them, since SetItemBrightness
                // checks the lists as they are at that moment, so XML order matters.
                shadingValues.Add(shade);

                // Destroy the shade
                Destroy(itemGO);

                // A collider is added to avoid false clicks in areas covered by shades
                var boxColl = gameObject.AddComponent<BoxCollider2D>();
                // The collider's offset and size come from the world bounds of the destroyed shade
                // sprite.
                boxColl.offset = shadingBounds[shadingBounds.Count - 1].center;
                boxColl.size = shadingBounds[shadingBounds.Count - 1].size;
            }
            else
            {	// Regular Item
                // Several XML entries with the same cleaned name become copies in one request.
                HOObjectRequest objReq;
                if (!hoItems.ContainsKey(name))
                {
                    objReq = new HOObjectRequest();
                    hoItems[name] = objReq;
                }
                else objReq = hoItems[name];

                hoObj.itemName = name;
                objReq.items.Add(hoObj);
                hoObj.spriteRenderer = hoObjSR;
                bool addCollider = false;
                // Coins are clickable only when some are to be shown; otherwise they are hidden
                // for the round. The code after the loop later hides the extra coins.
                if (detail.Contains("nm,coin"))
                {
                    SetItemBrightness(hoObjSR);
                    objReq.type = HOObjectType.Coin;
                    if (numberOfCoinsShowed > 0) addCollider = true;
                    else
                    {
                        itemGO.SetActive(false);
                    }
                }
                else if (detail.Contains("nm,logo"))
                {
                    // Logos, cookies, freeze and event items start inactive but get a collider, so
                    // they can be clicked once activated. The logo code after the loop may enable
                    // one logo.
                    objReq.type = HOObjectType.Logo;
                    addCollider = true;
                    itemGO.SetActive(false);
                    SetItemBrightness(hoObjSR);
                }
                else if (detail.Contains("nm,cookies"))
                {
                    objReq.type = HOObjectType.Cookies;
                    addCollider = true;
                    itemGO.SetActive(false);
                }
                else if (detail.Contains("nm,freeze"))
                {
                    objReq.type = HOObjectType.Freeze;
                    addCollider = true;
                    itemGO.SetActive(false);
                }
                else if (detail.Contains("nm,event"))
                {
                    objReq.type = HOObjectType.Event;
                    addCollider = true;
                    itemGO.SetActive(false);
                }
                else if (detail.Contains("nm"))
                {
                    // Plain "nm" marks a findable normal item. Its name is recorded once in
                    // itemNormal, except in clue and puzzle modes. ",s" makes it sticky, which
                    // keeps it in a separate size group.
                    if (!clueSearchMode && !puzzleFillMode && !itemNormal.Contains(name))
                    {
                        itemNormal.Add(name);
                    }
                    objReq.type = HOObjectType.Normal;
                    if (detail.Contains(",s"))
                        hoObj.sticky = true;
                    // Items whose detail contains ",fix" stay out of sizeGroups, so they are never
                    // shuffled. They also skip the shading tint that PrepareItems applies.
                    if (!detail.Contains(",fix"))
                    {
                        PrepareItems(hoObj);
                    }
                    if (detail.Contains(",rot"))
                    {		// Item to be rotated
                        // The rotation is the number after the first underscore in the detail,
                        // negated unless mirrored. "nm,rot_15" gives -15 normally and 15 in mirror
                        // mode.
                        hoObj.rotValue = System.Convert.ToInt32(detail.Substring(detail.IndexOf("_") + 1)) * (mirrorObjects ? 1 : -1);
                    }
                    else
                    {
                        hoObj.rotValue = 0;
                    }
                    // Renames the GameObject to the clean name. Difference mode later finds items
                    // with transform.Find(itemName), which needs this.
                    hoObj.name = name;
                    addCollider = true;
                    if (hideAllNormalItems) itemGO.SetActive(false);
                }

                if (addCollider)
                {
                    // The collider takes the sprite's size. A side under 0.25 grows by 0.1 so
                    // small items stay tappable; 0.2×0.5 becomes 0.3×0.5.
                    var bCollider = itemGO.AddComponent<BoxCollider2D>();
                    if (bCollider.size.x < 0.25f) bCollider.size += new Vector2(0.1f, 0);
                    if (bCollider.size.y < 0.25f) bCollider.size += new Vector2(0, 0.1f);
                }

                // The request's type is whatever the last copy read set, and each copy takes it.
                hoObj.type = objReq.type;
            }
        }

        #region HIDE Some COINS
        // Set available coin (based on requirement)
        if (numberOfCoinsShowed > 0)
        {
            // Keeps numberOfCoinsShowed random coins and deactivates the rest. Five coins with 2
            // shown hides 3 random ones. This needs a "coin" entry whenever the count is above
            // zero.
            var coinIdxList = Enumerable.Range(0, hoItems["coin"].items.Count).ToList();
            int numOfCoinsHidden = coinIdxList.Count - numberOfCoinsShowed;
            if (numOfCoinsHidden > 0)
            {
                coinIdxList = Utilities.GetRandomIndex(coinIdxList, numOfCoinsHidden, null);
                for (int i = 0; i < numOfCoinsHidden; i++)
                {
                    hoItems["coin"].items[coinIdxList[i]].gameObject.SetActive(false);
                }
            }
        }
        #endregion
        #region ADD LOGO
        if (showLogos)
        {
            // Random.Range(1, 100) returns 1 to 99, so a chance of 50 succeeds on 50 of 99 values.
            // A chance of 100 always succeeds.
            int chance = 50;
            if (HOGameplayManager.oriLogoQuestTaskCount > 0)
                chance = 100;
            if (Random.Range(1, 100) <= chance)
            {
                int randomIdx = Random.Range(0, hoItems["elvevanlogo"].items.Count);
                hoItems["elvevanlogo"].items[randomIdx].gameObject.SetActive(true);
            }
        }
        #endregion
        #region MEMORY FLASH
        if (HOGameplayManager.HOGameMode == HOGameMode.MemoryFlash)
        {
            // Every normal item started hidden. Five random names get their first copy shown and
            // are removed from itemNormal, so they can never be listed. The loop needs at least
            // five names.
            for (int i = 0; i < 5; i++)
            {
                int randIdx = Random.Range(0, itemNormal.Count);
                hoItems[itemNormal[randIdx]].items[0].gameObject.SetActive(true);
                itemNormal.RemoveAt(randIdx);
            }
        }
        #endregion

        // Clue and puzzle modes list items in Start, after their pieces exist.
        if (!clueSearchMode && !puzzleFillMode)
        {
            SetListedItems();
        }

        #region DIFFERENCE MODE
        if (differenceMode)
        {
            // Copies each active, enabled child except coins and logos into the right-hand
            // container. The copy is moved 0.02 and draws 100 orders higher.
            for (int i = 0; i < transform.childCount; i++)
            {
                var go = transform.GetChild(i).gameObject;
                HOObject hoObj = go.GetComponent<HOObject>();
                if (!hoObj || !hoObj.isActiveAndEnabled) continue;
                if (hoObj.type != HOObjectType.Logo && hoObj.type != HOObjectType.Coin && go.activeSelf)
                {
                    GameObject dupe = Instantiate(go, differenceModeItemsContainer.transform);
                    dupe.transform.Translate(0.02f, 0f, 0f);
                    var sr = dupe.GetComponent<SpriteRenderer>();
                    sr.sortingOrder += 100;
                    if (hoObj.listed && hoObj.type == HOObjectType.Normal)
                    {
                        // Instantiate appends "(Clone)", so the copy gets the original's name back
                        // for the transform.Find lookups in ClickedItemAction.
                        dupe.name = go.name;
                        // Randomize item maintained in one side
                        if (Random.value < 0.5f)
                        {
                            // One copy of each listed item turns fully transparent at random, and
                            // that missing copy is the difference. hoItems keeps only the copy
                            // that stays visible: when the original is hidden, its entry is
                            // replaced with the duplicate.
                            var itemSR = go.GetComponent<SpriteRenderer>();
                            var itemCol = itemSR.color;
                            itemSR.color = new Color(itemCol.r, itemCol.g, itemCol.b, 0f);
                            hoItems[hoObj.itemName].items.Clear();
                            hoItems[hoObj.itemName].items.Add(dupe.GetComponent<HOObject>());
                        }
                        else
                        {
                            var dupeSR = dupe.GetComponent<SpriteRenderer>();
                            var dupeCol = dupeSR.color;
                            dupeSR.color = new Color(dupeCol.r, dupeCol.g, dupeCol.b, 0f);
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// An item joins the first group whose first member is of similar size, within the 0.13
    /// tolerance passed to Utilities.SimilarSize, and has the same sticky flag. Otherwise it starts
    /// a new group at the end. The first item ever seen starts group 0.
    /// </summary>
    void PrepareItems(HOObject hoObj)
    {
        SetItemBrightness(hoObj.spriteRenderer);
        int i = 0;
        int groupCount = sizeGroups.Count;
        if (groupCount < 1)
        {
            sizeGroups.Add(new List<HOObject>());
            sizeGroups[i].Add(hoObj);
        }
        else
        {
            for (; i < groupCount; i++)
            {
                if (Utilities.SimilarSize(hoObj, sizeGroups[i][0], 0.13f)
                    && hoObj.sticky == sizeGroups[i][0].sticky)
                {
                    if (sizeGroups.Count < i)
                        sizeGroups.Add(new List<HOObject>());
                    sizeGroups[i].Add(hoObj);
                    break;
                }
                else
                {
                    if (i == groupCount - 1)
                    {
                        sizeGroups.Add(new List<HOObject>());
                        sizeGroups[i + 1].Add(hoObj);
                        break;
                    }
                }
            }
        }
    }


    public void GetItemsReady(bool random = true)
    {
        // Puzzle fill never shuffles. Difference and clue modes keep XML positions, because the
        // duplicates and pieces were placed from them.
        if (puzzleFillMode) return;
        if (differenceMode || clueSearchMode) random = false;

        int groupCount = sizeGroups.Count;

        // Shuffle item positions
        if (random)
        {
            for (int i = 0; i < groupCount; i++)
            {
                int slotCount = sizeGroups[i].Count;
                if (slotCount > 1)
                {
                    // A group of n items gets n/2 swap attempts; 5 items get 2. Each attempt picks
                    // two different indices and is skipped when Random.Range(0, 3) returns 1, a
                    // one-in-three chance.
                    int swapCount = slotCount / 2;

                    while (swapCount > 0)
                    {
                        int idxA = Random.Range(0, slotCount),
                            idxB;
                        do idxB = Random.Range(0, slotCount); while (idxA == idxB);
                        swapCount--;

                        if (Random.Range(0, 3) == 1)
                        {
                            continue;
                        }

                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("SWAP: " + sizeGroups[i][idxA].itemName + " WITH " + sizeGroups[i][idxB]);
                        }

                        // Position, colour, rotation and sorting order are all swapped. Shading
                        // and draw order belong to the slot, so the moved item looks right in its
                        // new place.
                        var posB = sizeGroups[i][idxB].transform.position;
                        sizeGroups[i][idxB].transform.position = sizeGroups[i][idxA].transform.position;
                        sizeGroups[i][idxA].transform.position = posB;

                        var tempCol = sizeGroups[i][idxB].spriteRenderer.color;
                        sizeGroups[i][idxB].spriteRenderer.color = sizeGroups[i][idxA].spriteRenderer.color;
                        sizeGroups[i][idxA].spriteRenderer.color = tempCol;

                        int temp = sizeGroups[i][idxB].rotValue;
                        sizeGroups[i][idxB].rotValue = sizeGroups[i][idxA].rotValue;
                        sizeGroups[i][idxA].rotValue = temp;

                        temp = sizeGroups[i][idxB].spriteRenderer.sortingOrder;
                        sizeGroups[i][idxB].spriteRenderer.sortingOrder = sizeGroups[i][idxA].spriteRenderer.sortingOrder;
                        sizeGroups[i][idxA].spriteRenderer.sortingOrder = temp;
                    }
                }
            }
        }
    }

    void SetItemBrightness(SpriteRenderer itemSR)
    {
        // Any shade covering at least 40% of the item, as measured by
        // Utilities.IntersectionPercentage, tints it. A value of 0.3 gives grey (0.7, 0.7, 0.7)
        // with full alpha. A later shade overwrites an earlier one.
        int shadingCount = shadingBounds.Count;
        if (shadingCount < 1) return;
        for (int i = 0; i < shadingCount; i++)
        {
            if (itemSR.bounds.Intersects(shadingBounds[i]))
            {
                float percentage = Utilities.IntersectionPercentage(itemSR.bounds, shadingBounds[i]);
                if (percentage >= 40f)
                {
                    itemSR.color = Color.Lerp(Color.white, Color.black, shadingValues[i]);
                }
            }
        }
    }

    public void SetListedItems()
    {
        // Store the indices of the items that can be listed
        var itemsAvailable = new List<int>();
        // Sequential listing only looks at the first listedCount names in itemNormal. Random
        // listing looks at all of them.
        int loopCount = listSequentially ? listedCount : itemNormal.Count;
        for (int i = 0; i < loopCount; i++)
        {
            #region HALF BAKE
            // Half-baked search skips a fixed set of names in every scene and a few names in
            // specific scenes and packs.
            if (HOGameplayManager.HOSearchMode == HOSearchMode.HalfBaked)
            {
                if (itemNormal[i] == "lollipop")
                    continue;
                if (HOGameplayManager.HOSceneIdx == 13 && itemNormal[i] == "rake")
                    continue;
                if (HOGameplayManager.HOSceneIdx == 0 && itemNormal[i] == "vacuum cleaner")
                    continue;
                if (HOGameplayManager.HOSceneIdx == 3
                    && currentScenePack == "A"
                    && itemNormal[i] == "cane")
                    continue;
                if (itemNormal[i] == "broom")
                    continue;
            }
            #endregion
            // Normally only names with a single copy can be listed. ItemHunt, and Classic word
            // search, also allow names with several copies.
            if (hoItems[itemNormal[i]].items.Count < 2 || HOGameplayManager.HOGameMode == HOGameMode.ItemHunt
                            || (HOGameplayManager.HOGameMode == HOGameMode.Classic && HOGameplayManager.HOSearchMode == HOSearchMode.Word))
            {
                itemsAvailable.Add(i);
            }
        }

        // The unlisted items are the ones not randomly selected for listed items.
        // Presetted items are not included
        var unlistedItemsTemp = new List<int>();

        // The listed count cannot exceed the available items
        if (listedCount > itemsAvailable.Count)
        {
            // Caps the count, so at most the number of candidates are listed.
            listedCount = itemsAvailable.Count;
        }

        // Get random items for Listed Item selections
        var listedItemsIdxTemp = listSequentially ? itemsAvailable : Utilities.GetRandomIndex(itemsAvailable, listedCount, unlistedItemsTemp);

        // In case presets are not empty
        if (itemsPreset.Count > 0)
        {
            // Presets replace the random pick. Every candidate not in the preset becomes unlisted.
            listedItemsIdxTemp.Clear();
            listedItemsIdxTemp.AddRange(itemsPreset);

            unlistedItemsTemp = Utilities.DeepCopy(itemsAvailable);
            unlistedItemsTemp.RemoveAll(dat => itemsPreset.Contains(dat));
            itemsPreset.Clear();
            itemsPreset = null;
        }

        // Populate items for:
        // 1. listedItems[]
        for (int i = 0; i < listedItemsIdxTemp.Count; i++)
        {
            // Every copy is marked listed, so difference mode and hints treat all copies of the
            // name alike.
            for (int j = 0; j < hoItems[itemNormal[listedItemsIdxTemp[i]]].items.Count; j++)
            {
                hoItems[itemNormal[listedItemsIdxTemp[i]]].items[j].listed = true;
            }

            listedItems.Add(itemNormal[listedItemsIdxTemp[i]]);
            #region MEMORY SPECIAL
            // Memory mode builds one UI object per listed item, as a picture or as localized text
            // in word search. "_QUOTE_" in names becomes an apostrophe before the localization
            // lookup.
            if (HOGameplayManager.HOGameMode == HOGameMode.Memory)
            {
                var go = new GameObject("memory objects " + i);
                if (HOGameplayManager.HOSearchMode != HOSearchMode.Word)
                {
                    var uiImage = go.AddComponent<Image>();
                    uiImage.sprite = hoItems[itemNormal[listedItemsIdxTemp[i]]].items[0].sprite;
                    memoryToSearchObjects.Add(go);
                    HOCustomer.FitImageToCust(uiImage);
                }
                else
                {
                    var tmProUGUI = go.AddComponent<TextMeshProUGUI>();
                    tmProUGUI.fontSize = 22;
                    tmProUGUI.color = Color.white;
                    tmProUGUI.alignment = TextAlignmentOptions.Midline;
                    tmProUGUI.rectTransform.sizeDelta = new Vector2(200, 50);
                    tmProUGUI.text = HOUtilities.GetItemLocalizationText(itemNormal[listedItemsIdxTemp[i]].Replace(
                        "_QUOTE_", "'"), currentSceneName, currentScenePack);
                    memoryToSearchObjects.Add(go);
                }
            }
            #endregion
        }

        #region DISABLE OTHER ITEMS
        // 2. Disable other items
        int visibleItemsCount = int.MaxValue;
        // Story levels limit how many candidate names stay visible. With 20 candidates and 15
        // visible, 5 random unlisted names have all their copies deactivated. Outside story mode
        // the limit is int.MaxValue, so nothing is hidden.
        if (HOGameplayManager.storyMode)
        {
            visibleItemsCount = HOUtilities.GetSceneVisibleItems(HOGameplayManager.HOSceneIdx,
                SaveManager.playerData.sceneCurrentLevel[HOGameplayManager.HOSceneIdx]);
        }
        int count = Mathf.Max(0, itemsAvailable.Count - visibleItemsCount);
        while (count-- > 0)
        {
            int idx = Random.Range(0, unlistedItemsTemp.Count);
            for (int i = 0; i < hoItems[itemNormal[unlistedItemsTemp[idx]]].items.Count; i++)
            {
                hoItems[itemNormal[unlistedItemsTemp[idx]]].items[i].gameObject.SetActive(false);
            }

            unlistedItemsTemp.RemoveAt(idx);
        }

        // 3. unlistedItems[]
        for (int i = 0; i < unlistedItemsTemp.Count; i++)
        {
            // The names left over stay visible and become the pool that VIP customers draw from.
            unlistedItems.Add(itemNormal[unlistedItemsTemp[i]]);
        }
        #endregion
    }

    #region USE ITEM

    void OnTouch(object sender, System.EventArgs e)
    {
        // Taps with no collider are ignored. A tap on the object named "HO Items Container" counts
        // as a miss. Any other hit is passed on with its world point, so ClickedItem can look for
        // overlapping items.
        var ht = (sender as TapGesture).GetScreenPositionHitData();
        var col = ht.RaycastHit2D.collider;
        if (!col) return;

        GameObject clickedObj = col.gameObject;
        if (Debug.isDebugBuild)
        {
            Debug.Log("Clicked item: " + clickedObj.name);
        }
        if (clickedObj.name.Equals("HO Items Container"))
        {
            WrongClick();
        }
        else
        {
            ClickedItem(clickedObj.GetComponent<HOObject>(), ht.RaycastHit2D.point);
        }
    }

    void ZoomHandler(object sender, System.EventArgs e)
    {
        // Zoom is frozen while hints animate. Scale is multiplied by the pinch delta and clamped
        // uniformly to between 1 and 1.5.
        if (totalHintShowing > 0) return;
        transform.localScale *= transformGesture.DeltaScale;
        if (transform.localScale.x < 1f) transform.localScale = Vector3.one;
        else if (transform.localScale.x > 1.5f) transform.localScale = Vector3.one * 1.5f;
        Core.Instance.decorManager.TriggerZoomUsed();
    }

    public void MoveHandler(object sender, System.EventArgs e)
    {
        // When a thermometer, night quad or lens is active, the drag moves that overlay. The scene
        // pans, in the opposite direction, only while the moved overlay is not fully inside the
        // screen bounds, so pushing it against an edge scrolls the picture instead.
        bool useTransform = true;
        bool isDeltaPositionInverted = false;
        if (thermometerActivated)
        {
            isDeltaPositionInverted = true;
            thermometer.rectTransform.Translate(transformGesture.DeltaPosition);
            // The test uses the thermometer's bounds after the move and before clamping, so the
            // frame that pushes it past an edge also pans the scene.
            Bounds thermoBounds = new Bounds(thermometer.rectTransform.anchoredPosition, thermometerController.thermometerSize);
            bool thermometerCheck = camBounds.Contains(thermoBounds.min) && camBounds.Contains(thermoBounds.max);
            if (thermometerCheck) useTransform = false;
            thermometer.rectTransform.anchoredPosition = new Vector2(
                Mathf.Clamp(thermometer.rectTransform.anchoredPosition.x, camBounds.min.x + thermoBounds.extents.x, camBounds.max.x - thermoBounds.extents.x),
                Mathf.Clamp(thermometer.rectTransform.anchoredPosition.y, camBounds.min.y + thermoBounds.extents.y, camBounds.max.y - thermoBounds.extents.y));
            thermometerController.UpdateThermometer();
        }

        if (nightMode)
        {
            isDeltaPositionInverted = true;
            nightModeQuad.transform.Translate(transformGesture.DeltaPosition);
            // The quad is treated as 2×2 world units when checking and clamping, not at its 10×
            // scaled size.
            Bounds quadBounds = new Bounds(nightModeQuad.transform.position, new Vector3(2, 2, 2));
            bool quadCheck = camBoundsWorld.Contains(quadBounds.min) && camBoundsWorld.Contains(quadBounds.max);
            if (quadCheck) useTransform = false;
            nightModeQuad.transform.position = new Vector2(
                Mathf.Clamp(nightModeQuad.transform.position.x, camBoundsWorld.min.x + quadBounds.extents.x, camBoundsWorld.max.x - quadBounds.extents.x),
                Mathf.Clamp(nightModeQuad.transform.position.y, camBoundsWorld.min.y + quadBounds.extents.y, camBoundsWorld.max.y - quadBounds.extents.y));
        }

        if (magicLensMode)
        {
            isDeltaPositionInverted = true;
            magicLensSprite.transform.Translate(transformGesture.DeltaPosition);
            Bounds lensBounds = magicLensSprite.bounds;
            bool lensCheck = camBoundsWorld.Contains(lensBounds.min) && camBoundsWorld.Contains(lensBounds.max);
            if (lensCheck) useTransform = false;
            magicLensSprite.transform.position = new Vector2(
                Mathf.Clamp(magicLensSprite.transform.position.x, camBoundsWorld.min.x + lensBounds.extents.x, camBoundsWorld.max.x - lensBounds.extents.x),
                Mathf.Clamp(magicLensSprite.transform.position.y, camBoundsWorld.min.y + lensBounds.extents.y, camBoundsWorld.max.y - lensBounds.extents.y));
        }

        if (HOCustomer.compassActive > 0)
        {
            // While a compass is active, every customer's arrow is refreshed after each drag.
            for (int i = 0; i < customerCount; i++)
            {
                hoSceneController.customers[i].ShowCompassArrow(true);
            }
        }

        if (useTransform)
            transform.Translate(
            (isDeltaPositionInverted ? -1 : 1) *
            (Vector3)transformGesture.DeltaPosition
            );

        #region Check if avail scene should be moved
        // If an edge of the background comes inside its limit, the container is pushed back by the
        // gap. A right edge at 4.8 against a limit of 5.12 moves the container right by 0.32. In
        // difference mode only half the background shows here, so the bounds lose 5.12 times the
        // current scale on the hidden side.
        var sceneBounds = backgroundSR.bounds;
        // In difference mode only one half of the background is visible
        if (differenceMode)
        {
            if (differenceModeLeftSide)
                sceneBounds.max = new Vector3(sceneBounds.max.x - 5.12f * transform.localScale.x,
                    sceneBounds.max.y, 0.1f);
            else
                sceneBounds.min = new Vector3(sceneBounds.min.x + 5.12f * transform.localScale.x,
                    sceneBounds.min.y, -0.1f);
        }
        if (sceneBounds.max.x < zoomMax.x) transform.position = new Vector3(transform.position.x + (zoomMax.x - sceneBounds.max.x), transform.position.y, transform.position.z);

        if (sceneBounds.max.y < zoomMax.y) transform.position = new Vector3(transform.position.x, transform.position.y + (zoomMax.y - sceneBounds.max.y), transform.position.z);

        if (sceneBounds.min.x > zoomMin.x) transform.position = new Vector3(transform.position.x  - (sceneBounds.min.x - zoomMin.x), transform.position.y, transform.position.z);

        if (sceneBounds.min.y > zoomMin.y) transform.position = new Vector3(transform.position.x, transform.position.y - (sceneBounds.min.y - zoomMin.y), transform.position.z);
        if (differenceMode)
        {
            // Keeps the duplicate side at the same zoom, 5.12 units to the right.
            differenceModeItemsContainer.transform.localScale = transform.localScale;
            differenceModeItemsContainer.transform.position = new Vector3(transform.position.x + 5.12f, transform.position.y, differenceModeItemsContainer.transform.position.z);
        }
        #endregion
    }

    void ClickedItem(HOObject item, Vector2 clickPos = default(Vector2))
    {
        #region CHECK CORRECT CUSTOMER
        // Get the index of the customer approriate for the item
        // make sure that the clicked item is correct
        int i = 0;
        if (item.type == HOObjectType.Normal)
        {
            // A normal item counts only if some customer in its custIndex is active; the loop
            // stops at the first one, at index i. With no match, a real tap tries an overlapping
            // item or counts a miss. Automatic clicks pass a zero position and just return, with
            // no penalty.
            for (; i <= hoItems[item.itemName].custIndex.Count; i++)
            {
                #region WRONG ITEM CLICK
                if (i == hoItems[item.itemName].custIndex.Count)
                {
                    if (clickPos != Vector2.zero && !GetAlternativeItem(item, clickPos))
                    {
                        WrongClick();
                    }
                    return;
                }
                #endregion

                #region CORRECT ITEM CLICK
                if (hoSceneController.customers[hoItems[item.itemName].custIndex[i]].active)
                {
                    break;
                }
                #endregion
            }
        }
        // Stops the same item from being counted twice, for example by a magnet click and a tap
        // together.
        if (item.found) return;
        #endregion

        item.found = true;
        hoSceneController.correctClicks++;
        HOCustomer.chainBonus = 0;
        penaltyCounter = 0;

        #region FEEDBACK

        #region SFX
        if (item.type == HOObjectType.Logo)
        {
            SoundManager.PlaySFX(SoundManager.LoadFromGroup("logo_found"));
        }
        else
        {
            // soundCombo 0 plays item_found_1, 7 plays item_found_8, and anything higher stays at
            // 8. The 10-second reset timer restarts on every find.
            SoundManager.PlaySFX("item_found_" + ((soundCombo > 7) ? 8 : soundCombo + 1));
        }

        soundCombo++;
        CancelInvoke("ResetSoundComboTimer");
        Invoke("ResetSoundComboTimer", 10f);
        #endregion

        // Stays -1 for bonus items. ClickedItemAction and ClickedItemComplete only use it for
        // Normal items.
        int custIdx = -1;
        if (item.type == HOObjectType.Coin || item.type == HOObjectType.Logo || item.type == HOObjectType.Cookies
            || item.type == HOObjectType.Freeze || item.type == HOObjectType.Event)
        {
            string text = string.Empty;
            if (item.type == HOObjectType.Coin || item.type == HOObjectType.Logo || item.type == HOObjectType.Cookies)
            {
                // Coin, logo and cookies map to keys such as "found_coin". Freeze uses
                // "found_snowflake". Event items show a fixed English text.
                text = LeanLocalization.GetTranslationText("found_" + item.type.ToString().ToLower());
            }
            else if (item.type == HOObjectType.Freeze)
            {
                text = LeanLocalization.GetTranslationText("found_snowflake");
            }
            else if (item.type == HOObjectType.Event)
            {
                text = "Found " + item.itemName + "!";
            }

            Core.Instance.tooltipManager.ShowGotSomethingText(text, item.transform.position, Color.green);

        }
        else if (item.type == HOObjectType.Normal)
        {
            hoSceneController.itemsFound++;
            Core.Instance.dialogueManager.DialogueEvent.Invoke("found_ho_item");
            // The customer index is taken out here. ClickedItemComplete puts it back while other
            // copies of the name remain.
            custIdx = hoItems[item.itemName].custIndex[i];
            hoItems[item.itemName].custIndex.RemoveAt(i);
        }

        if (item.hintPS)
        {
            // The hint particle is stopped. After 1.5 seconds of scaled time (ignoreTimeScale is
            // false), the hint count drops and the particle and its circle coroutine are released.
            if (item.hintPS.isPlaying) hoSceneController.CheckForHintPurchaseTutorial();
            item.hintPS.Stop();
            DOVirtual.DelayedCall(1.5f, () =>
            {
                if (totalHintShowing > 0) totalHintShowing--;
                if (item.hintPS == null) return;
                DOTween.Kill(item.hintPS.transform);
                item.hintPS.gameObject.SetActive(false);
                item.hintPS = null;
                if (item.hintCircleCor == null) return;
                StopCoroutine(item.hintCircleCor);
            }, false);
        }

        // Get Found Particle
        GameObject popupGO;
        // The pool may have no free particle. foundPS is then left unassigned, and later code
        // checks it before use.
        if (foundParticlePool.TryGetNextObject(item.transform.position, Quaternion.identity, out popupGO))
        {
            item.foundPS = popupGO.GetComponent<ParticleSystem>();
        }
        SpriteRenderer itemSR = item.spriteRenderer;
        // Draws the item 100 orders higher during the punch. The non-flying and difference paths
        // in ClickedItemAction take the 100 back off.
        itemSR.sortingOrder = itemSR.sortingOrder + 100;
        if (!differenceMode)
        {
            item.spriteRenderer.color = Color.white;
        }
        // The chain continues only after the 0.4-second punch: ClickedItemAction runs, then
        // ClickedItemComplete after its own tween.
        item.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 1), 0.4f, 0).OnComplete(() =>
        {
            ClickedItemAction(item, custIdx);
        });

        if (item.type == HOObjectType.Normal)
        {
            // Express timers pause during the fly animation. ClickedItemComplete resumes them 0.2
            // seconds after the item lands.
            if (HOGameplayManager.HOGameMode == HOGameMode.Express || HOGameplayManager.HOGameMode == HOGameMode.MultiExpress)
                hoSceneController.timerManager.paused = true;
            if (HOGameplayManager.HOGameMode == HOGameMode.Memory || HOGameplayManager.HOGameMode == HOGameMode.MemoryFlash
                || HOGameplayManager.HOGameMode == HOGameMode.ItemHunt || HOGameplayManager.HOGameMode == HOGameMode.Difference)
            {
                if (!rewardChest)
                {
                    if (HOGameplayManager.HOGameMode == HOGameMode.MemoryFlash || HOGameplayManager.HOGameMode == HOGameMode.Difference)
                    {
                        // Pays one money modifier's worth of coins per find in these modes when no
                        // reward chest is given.
                        double amt = HOUtilities.GetMoneyModifier();
                        hoSceneController.coinsManager.Add(amt);
                    }
                }
            }
            if (thermometerActivated) thermometerController.UpdateThermometer();
        }
        #endregion
    }

    void ClickedItemAction(HOObject item, int custIdx)
    {
        // Normal items fly to their customer's wanted picture when tweening is on, and coins fly
        // to the coin panel. Flight time is 0.5 + distance/30; a distance of 6 takes 0.7 seconds.
        if ((tweenItemToCustomer && item.type == HOObjectType.Normal) || item.type == HOObjectType.Coin)
        {
            Vector2 toPos;
            if (item.type == HOObjectType.Normal)
            {
                toPos = new Vector2(hoSceneController.customers[custIdx].itemWantedImage.transform.position.x,
                    hoSceneController.customers[custIdx].itemWantedImage.transform.position.y);
            }
            else
            {
                toPos = hoSceneController.coinsManager.panel.transform.position;
            }

            Vector3 fromPos = item.transform.position;
            float distance = Vector2.Distance(fromPos, toPos);
            float speedIdx = 0.5f + (distance / 30f);

            if (item.foundPS)
            {
                // ADD RANDOM PATH FOR ITEM TO CUST FLIGH PATH
                float dir = Random.value < 0.5f ? 1 : -1;
                // The particle arcs up or down at random. Items low on screen (y < -2) always arc
                // up, and items high on screen (y > 1) always arc down, so the path stays on
                // screen.
                if (fromPos.y < -2f) dir = 1;
                else if (fromPos.y > 1f) dir = -1;
                float distFromX = fromPos.x - toPos.x;
                item.foundPS.transform.DOPath(new Vector3[] {
                    new Vector2(fromPos.x + (distFromX/ 6), fromPos.y + dir),
                    new Vector2(toPos.x - (Random.value < 0.5f ? 1 : -1), toPos.y + (dir/3)),
                    new Vector2(toPos.x, toPos.y) },
                    speedIdx,
                    PathType.CatmullRom, PathMode.Full3D);
            }

            if (!differenceMode)
            {
                // The item spins a full turn and fades while the particle flies, then completes.
                item.transform.DORotate(new Vector3(0f, 0f, 360f), speedIdx, RotateMode.FastBeyond360)
                .OnComplete(() =>
                {
                    ClickedItemComplete(item, custIdx);
                });

                item.spriteRenderer.DOFade(0f, speedIdx);
            }
            else
            {
                // Difference mode restores both copies to full alpha, revealing the missing one,
                // instead of moving the item away.
                var realItemTr = transform.Find(item.itemName);
                var dupeItemTr = differenceModeItemsContainer.transform.Find(item.itemName);
                realItemTr.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).OnComplete(() => {
                    ClickedItemComplete(item, custIdx);
                });
                dupeItemTr.GetComponent<SpriteRenderer>().DOFade(1, 0.5f);

                SpriteRenderer itemSR = item.spriteRenderer;
                itemSR.sortingOrder = itemSR.sortingOrder - 100;
            }
        }
        else
        {
            Vector3 tweenVal = Vector3.one;

            // Logos and events shrink away to nothing. Other non-flying items only tween back to
            // normal scale.
            if (item.type == HOObjectType.Logo || item.type == HOObjectType.Event)
            {
                tweenVal = Vector3.zero;
            }

            SpriteRenderer itemSR = item.spriteRenderer;
            itemSR.sortingOrder = itemSR.sortingOrder - 100;

            item.transform.DOScale(tweenVal, 0.4f)
                .OnComplete(() =>
                {
                    ClickedItemComplete(item, custIdx);
                });
        }
    }

    void ClickedItemComplete(HOObject item, int custIdx)
    {
        if (item.foundPS)
        {
            item.foundPS.Stop();

            // The particle is disabled 1.5 seconds after stopping, so it can fade out before
            // returning to the pool.
            DOVirtual.DelayedCall(1.5f, () =>
            {
                item.foundPS.gameObject.SetActive(false);
            }, false);
        }

        if (tweenItemToCustomer && item.type == HOObjectType.Normal)
        {
            HOCustomer cust = hoSceneController.customers[custIdx];
            if (HOGameplayManager.HOGameMode == HOGameMode.Express ||
                HOGameplayManager.HOGameMode == HOGameMode.MultiExpress)
            {
                if (item.type == HOObjectType.Normal)
                    DOVirtual.DelayedCall(0.2f, () =>
                    {
                        hoSceneController.timerManager.paused = false;
                    });
            }
            // Difference mode removes the first entry. After ReadItems each listed name keeps only
            // one copy there.
            if (!differenceMode) hoItems[item.itemName].items.Remove(item);
            else hoItems[item.itemName].items.RemoveAt(0);

            #region SCORING THROUGH COINS
            // These modes show coins earned on the customer: story Memory, both Express modes and
            // one-by-one.
            if ((!HOGameplayManager.extrasMode && HOGameplayManager.HOGameMode == HOGameMode.Memory)
                    || (HOGameplayManager.HOGameMode == HOGameMode.Express
                    || HOGameplayManager.HOGameMode == HOGameMode.MultiExpress || oneByOneMode))
            {
                cust.ShowCoinsGot();
            }
            #endregion
            // While other copies of this name remain, the customer index goes back into custIndex
            // and the name stays wanted. Once none remain, the name is dropped, but the customer
            // still waits for other wanted names.
            if (hoItems[item.itemName].items.Count > 0 || cust.itemsWanted.Count > 1)
            {
                bool showCompass = allItemsTo1Customer
                    && cust.compass.activeSelf
                    && compassShowCount < 4;
                float newScale = differenceMode ? 1 : 0;
                if (hoItems[item.itemName].items.Count > 0)
                {
                    hoItems[item.itemName].custIndex.Add(custIdx);
                }
                else
                {
                    cust.itemsWanted.Remove(item.itemName);
                }
                item.transform.DOScale(newScale, 0.4f)
                .OnComplete(() =>
                {
                    // The customers may already have been destroyed
                    if (hoSceneController.customers.Count == 0) return;

                    hoSceneController.customers[custIdx].UpdateWantedText();
                    if (showCompass)
                    {
                        hoSceneController.customers[custIdx].ShowCompassArrow(false);
                        compassShowCount++;
                    }
                    // Difference mode keeps the copy, which the scale tween just set to 1, so both
                    // halves match.
                    if (!differenceMode) Destroy(item.gameObject);
                });
            }
            else
            {
                // A VIP customer with items left gets a new request: the first unlisted name with
                // one copy. The picture or text is swapped, the counter updated, the customer
                // registered on that name, the name marked listed and taken from the pool, and
                // patience raised.
                if (cust.isVipCustomer && --cust.vipCustomerItemsLeft > 0)
                {
                    // Pick the first unlisted item that has a single copy
                    int idx = 0;
                    while (hoItems[unlistedItems[idx]].items.Count > 1) idx++;
                    cust.itemsWanted[0] = unlistedItems[idx];

                    if (!useText)
                    {
                        var img = cust.itemWantedImage;
                        img.transform.localScale = Vector3.one;
                        img.transform.rotation = Quaternion.identity;

                        // Change Item Image
                        img.sprite = hoItems[unlistedItems[idx]].items[0].sprite;
                        HOCustomer.FitImageToCust(img);
                        Destroy(item.gameObject);
                        img.transform.DOShakeScale(0.4f, 0.5f);
                    }
                    else
                    {
                        Destroy(item.gameObject);
                        cust.UpdateWantedText();
                    }

                    cust.vipPaperText.text = cust.vipCustomerItemsLeft.ToString();
                    cust.vipPaper.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.4f, RotateMode.FastBeyond360);
                    hoItems[cust.itemsWanted[0]].custIndex.Add(custIdx);
                    hoItems[cust.itemsWanted[0]].items[0].listed = true;
                    unlistedItems.RemoveAt(idx);
                    cust.IncreasePatience(10);
                }
                else
                {
                    // In text mode the wanted text is refreshed only if the customer still has
                    // something to show.
                    if (useText)
                    {
                        if (hoSceneController.customers[custIdx].totalItemsWanted > 1
                            || (hoSceneController.customers[custIdx].itemsWanted.Count > 0 && hoItems[hoSceneController.customers[custIdx].itemsWanted[0]].items.Count > 1))
                        {
                            hoSceneController.customers[custIdx].UpdateWantedText();
                        }
                    }

                    // The compass hint on leaving is counted against the four-per-round cap.
                    bool showCompass = (allItemsTo1Customer || customerCount == 1)
                        && cust.compass.activeSelf
                        && compassShowCount < 4;

                    if (showCompass)
                    {
                        compassShowCount++;
                    }

                    // Remove wanted item from customer's order
                    cust.itemsWanted.Remove(item.itemName);

                    // Difference mode passes no item to TweenOut, because its copy stays in the
                    // scene.
                    DOVirtual.DelayedCall(0.2f, () =>
                    {
                        cust.TweenOut(differenceMode ? null : item, showHint: showCompass);
                    });
                }
            }

            if (cust.compass.activeSelf) cust.HideCompassArrow();
        }
        #region MEMORY FLASH MODE
        else if (!tweenItemToCustomer && item.type == HOObjectType.Normal)
        {
            // Without tweening, a find updates the list. If names remain, the next is flashed
            // after 1 second; otherwise the customer leaves after 0.2 seconds.
            HOCustomer cust = hoSceneController.customers[custIdx];
            if (HOGameplayManager.HOGameMode == HOGameMode.Memory || HOGameplayManager.HOGameMode == HOGameMode.MemoryFlash)
            {
                // WIN
                cust.itemsWanted.Remove(item.itemName);
                cust.UpdateWantedText();
                if (cust.itemsWanted.Count > 0)
                {
                    DOVirtual.DelayedCall(1f, FlashScene, false);
                }
                else
                {
                    DOVirtual.DelayedCall(0.2f, () =>
                    {
                        cust.TweenOut(null, showHint: false);
                    });
                }
                bool showCompass = allItemsTo1Customer
                    && cust.compass.activeSelf
                    && compassShowCount < 4;

                if (showCompass)
                {
                    cust.ShowCompassArrow(false);
                    compassShowCount++;
                }
                else cust.HideCompassArrow();
            }
        }
        #endregion
        #region LOGO HANDLING
        else if (item.type == HOObjectType.Logo)
        {
            // Logos raise the saved total and an achievement counter, and send a quest message
            // with the scene index.
            SaveManager.playerData.totalLogoCollected++;

            // Achievements
            Core.Instance.achievementsManager.IncreaseCounter(AchievementID.NumeroUnoFan, 1);

            // Quest Increase
            Core.Instance.messageBus.Send("ORI_LOGO_FOUND", 1, HOGameplayManager.HOSceneIdx);
        }
        #endregion
        #region COIN HANDLING
        else if (item.type == HOObjectType.Coin)
        {
            // Coin value is ceil(0.2 × (modifier + tier)). A modifier of 10 and tier 3 give
            // ceil(2.6) = 3.
            var moneyGot = Mathf.Ceil(0.2f * (HOUtilities.GetMoneyModifier() + HOUtilities.GetMoneyBonusTier()));
            hoSceneController.coinsManager.Add(moneyGot);
            hoSceneController.moneyGotFromCoins += moneyGot;
            coinScatteredFound++;
            Core.Instance.achievementsManager.IncreaseCounter(AchievementID.ProfessionalNumismatist, 1);
            Core.Instance.tooltipManager.ShowGotSomethingText("+" + Utilities.GetIcon("money") + moneyGot, item.foundPS.transform.position );
            Destroy(item.gameObject);
        }
        #endregion
    }

    public List<HOObject> GetAllAvailableCorrectItems()
    {
        // For each of the first customerCount customers, each wanted name whose first waiting
        // customer is active adds every unfound copy that is active. A name wanted by two
        // customers adds its copies twice, which weights the random pick in hints.
        var compItems = new List<HOObject>();
        // for loop for current customer count
        for (int i = 0; i < customerCount; i++)
        {
            // for loop for each customers wanted items
            for (int j = 0; j < hoSceneController.customers[i].itemsWanted.Count; j++)
            {
                // item is still wanted by an active customer
                if (hoItems[hoSceneController.customers[i].itemsWanted[j]].custIndex.Count > 0
                    && hoSceneController.customers[hoItems[hoSceneController.customers[i].itemsWanted[j]].custIndex[0]].active)
                {
                    // for loop for each identical items
                    for (int k = 0; k < hoItems[hoSceneController.customers[i].itemsWanted[j]].items.Count; k++)
                    {
                        // item found, ignore
                        // item game object not active, ignore
                        if (!hoItems[hoSceneController.customers[i].itemsWanted[j]].items[k].found
                            && hoItems[hoSceneController.customers[i].itemsWanted[j]].items[k].gameObject.activeSelf)
                        {
                            // found
                            compItems.Add(hoItems[hoSceneController.customers[i].itemsWanted[j]].items[k]);
                        }
                    }
                }
            }
        }
        return compItems;
    }
    #endregion

    #region HINTS
    /// <summary>
    /// Reveals correct items for the customers using the given amulet.
    /// </summary>
    /// <returns>true if amulet is successfully used, false if amulet cannot be used (for instance no available objects left)</returns>
    public bool UseHint(AmuletID type = AmuletID.Magnifier)
    {

        #region DECIDE IF HINT CAN BE USED
        // Disable some hint if the other is already appled
        if (calledUseHint || totalHintShowing > 0) return false;
        // A hint is refused while another hint is waiting or animating, when the thermometer is
        // already on, when a compass is already shown, or when nothing is left to find.
        if (type == AmuletID.Thermometer && thermometerActivated) return false;
        if (type == AmuletID.Compass && HOCustomer.compassActive > 0) return false;

        var available = GetAllAvailableCorrectItems();
        if (available.Count <= 0)
        {
            return false;
        }

        #endregion

        Core.Instance.dialogueManager.DialogueEvent.Invoke("used_ho_hint");

        usedHint.Add(type.ToString().ToLower());
        // Zoom out first when zoomed in
        if (transform.localScale.x > 1f)
        {
            // When zoomed in, the view first tweens back to scale 1 at the origin over 0.2
            // seconds, with the difference container following, and HintReady runs after the move.
            // UseHint returns true before the reveal happens.
            transform.DOScale(1, 0.2f);
            calledUseHint = true;
            transform.DOMove(Vector3.zero, 0.2f).OnComplete(() =>
            {
                HintReady(type, available);
            });

            if (differenceMode)
            {
                differenceModeItemsContainer.transform.DOScale(1, 0.2f);
                differenceModeItemsContainer.transform.DOMove(new Vector3(5.12f, 0, 0), 0.2f);
            }
        }
        else
        { // NORMAL HINT
            HintReady(type, available);
        }
        return true;
    }

    private void HintReady(AmuletID type, List<HOObject> available)
    {

        calledUseHint = false;
        // The Magnifier reveals one item. Any amulet with a higher enum value reveals up to 5 in
        // single-customer modes, or one per customer otherwise. The Thermometer only switches on
        // the gauge and reveals nothing.
        int max = 1;
        if (type > AmuletID.Magnifier)
        {
            if (allItemsTo1Customer) max = 5;
            else
                max = customerCount;
        }

        if (type == AmuletID.Thermometer)
        {

            // The thermometer starts at the lens or night quad when present, so it sits where the
            // player is already looking.
            if (magicLensMode)
                thermometer.transform.position = magicLensSprite.transform.position;
            else if (nightMode)
                thermometer.transform.position = nightModeQuad.transform.position;
            else
                thermometer.transform.position = new Vector3(0, -0.7f, 0);

            thermometerActivated = true;
            thermometer.gameObject.SetActive(true);
            thermometerController.UpdateThermometer();

            max = 0;
        }

        for (int i = 0; i < max; i++)
        {
            if (available.Count <= 0) break;

            if (type == AmuletID.Compass)
            {
                // clear first to allow re-randomized new compass
                compassShowCount = 0;
                // Compass hints reset the cap and show an arrow on each customer in turn.
                if (i < hoSceneController.customers.Count)
                    hoSceneController.customers[i].ShowCompassArrow(false);
            }
            else
            { // Hint = NON Compass
                // Each reveal removes its item from the list, so an item is never revealed twice
                // in one hint.
                int idx = Random.Range(0, available.Count);
                var revealedItem = available[idx];
                available.RemoveAt(idx);

                // With a single reveal, the lens or night quad glides to the item, clamped inside
                // the screen, and the thermometer follows each frame. The quad's bounds have zero
                // size, so it is clamped to the screen bounds themselves.
                if(magicLensMode && max == 1)
                {
                    var lensBounds = magicLensSprite.bounds;
                    magicLensSprite.transform.DOMove(new Vector2(
                    Mathf.Clamp(revealedItem.transform.position.x, camBoundsWorld.min.x + lensBounds.extents.x, camBoundsWorld.max.x - lensBounds.extents.x),
                    Mathf.Clamp(revealedItem.transform.position.y, camBoundsWorld.min.y + lensBounds.extents.y, camBoundsWorld.max.y - lensBounds.extents.y)),
                    0.5f)
                        .OnUpdate(() =>
                        {
                            UpdateThermoPosition(magicLensSprite.transform);
                        });
                }
                else if(nightMode && max == 1)
                {
                    var quadBounds = new Bounds(nightModeQuad.transform.position, default(Vector3));
                    nightModeQuad.transform.DOMove(new Vector2(
                        Mathf.Clamp(revealedItem.transform.position.x, camBoundsWorld.min.x + quadBounds.extents.x, camBoundsWorld.max.x - quadBounds.extents.x),
                        Mathf.Clamp(revealedItem.transform.position.y, camBoundsWorld.min.y + quadBounds.extents.y, camBoundsWorld.max.y - quadBounds.extents.y)),
                        0.5f)
                        .OnUpdate(() =>
                        {
                            UpdateThermoPosition(nightModeQuad.transform);
                        });
                    
                }

                totalHintShowing++;

                if (type == AmuletID.Magnet)
                {
                    // Magnet reveals click the item automatically, 0.5 seconds apart: the third (i
                    // = 2) fires at 2.5 seconds.
                    DOVirtual.DelayedCall(1.5f + (0.5f * i), () =>
                    {
                        if (totalHintShowing > 0) totalHintShowing--;
                        ClickedItem(revealedItem);
                    }, false);
                }
                else
                {
                    // hintButtons is indexed by the amulet's enum value. The particle flies along
                    // a curve from the button and ends one sprite height below the item, with each
                    // reveal starting 0.5 seconds after the previous one. It then circles the
                    // item.
                    var hintAmuletPos = (Vector2)hoSceneController.hintButtons[(int)type].transform.position;
                    GameObject popupGO;
                    if (hintParticlePool.TryGetNextObject(hintAmuletPos, Quaternion.identity, out popupGO))
                    {
                        revealedItem.hintPS = popupGO.GetComponent<ParticleSystem>();
                    }
                    var itemPos = (Vector2)revealedItem.transform.position;
                    revealedItem.hintPS.transform.DOPath(
                        new Vector3[] { new Vector2(hintAmuletPos.x, hintAmuletPos.y + Random.Range(0.2f, 0.5f)),
                        new Vector2(itemPos.x - Random.Range(0.5f, 1.5f), itemPos.y + (itemPos.y > 0 ? -0.5f : 0.5f)),
                        new Vector2(itemPos.x, itemPos.y - revealedItem.sprite.bounds.size.y) },
                        2f, PathType.CatmullRom, PathMode.Full3D, 10).SetDelay(i * 0.5f)
                        .OnComplete(() =>
                        {
                            revealedItem.hintCircleCor = StartCoroutine(
                        HintCircleMovement(revealedItem, itemPos, revealedItem.sprite.bounds.size));
                        });
                }
            }
        }

        if (type == AmuletID.Magnifier)
            SoundManager.PlaySFX("hint_1");
        else if (type == AmuletID.Binocular)
            SoundManager.PlaySFX("hint_2");
        else if (type == AmuletID.Magnet)
        {
            SoundManager.PlaySFX("hint_3", false, 1f);
            // Besides revealing items, the Magnet also collects every visible coin.
            StartCoroutine(CollectAllCoins());
            Instantiate(Resources.Load<GameObject>("HiddenObjectScene/Magnet"));
        }

        // Clears the list that UseHint passed in.
        available.Clear();
    }

    IEnumerator CollectAllCoins()
    {
        // Clicks each active, unfound coin, 0.5 seconds apart, after a 1-second delay. Coins
        // destroyed after collection stay in the list, but Unity's overloaded equality makes them
        // compare equal to null, so they are skipped.
        yield return new WaitForSeconds(1f);
        if (hoItems.ContainsKey("coin") && hoItems["coin"] != null)
        {
            for (int i = 0; i < hoItems["coin"].items.Count; i++)
            {
                if (hoItems["coin"].items[i] != null && hoItems["coin"].items[i].gameObject.activeSelf
                     && !hoItems["coin"].items[i].found)
                {
                    yield return new WaitForSeconds(0.5f);
                    ClickedItem(hoItems["coin"].items[i]);
                }
            }
        }
    }

    IEnumerator HintCircleMovement(HOObject item, Vector2 center, Vector2 radius, float speed = 0.03f)
    {
        // The angle is in turns, from -0.25 to 1.75: two full ellipses starting at the bottom
        // point, the centre minus radius.y. Steps of 0.03 every 0.05 seconds make about 67 steps,
        // roughly 3.3 seconds. The radius is the sprite's full size.
        float currentAngle = -0.25f;
        while (currentAngle < 1.75f)
        {
            currentAngle += speed;
            item.hintPS.transform.position = new Vector2(center.x + (Mathf.Cos(twoPi * currentAngle) * radius.x), center.y + (Mathf.Sin(twoPi * currentAngle) * radius.y));
            yield return new WaitForSeconds(0.05f);
        }

        // The hint purchase tutorial check runs if the particle was still playing. The particle is
        // disabled one second after stopping, and only then does the hint count drop.
        if (item.hintPS.isPlaying) hoSceneController.CheckForHintPurchaseTutorial();
        item.hintPS.Stop();
        yield return new WaitForSeconds(1f);
        item.hintPS.gameObject.SetActive(false);
        item.hintPS = null;
        if (totalHintShowing > 0) totalHintShowing--;
    }

    #endregion

    public bool GetAlternativeItem(HOObject item = null, Vector2 pos = default(Vector2))
    {
        #region OVERLAPPING ITEM POSSIBILITIES
        // A zero position stands for an automatic click with no tap point, so there is nothing to
        // test.
        if (pos == Vector2.zero)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("GetAlternativeItem: POSITION ZERO!, abort..");
            }
            return false;
        }
        // Casts with a zero direction at the tap point on all layers, so every collider under the
        // point is returned. The first item other than the one tapped is clicked without a
        // position, which stops a second overlap search; the method returns true even if that item
        // was not wanted.
        var hits = Physics2D.RaycastAll(pos, Vector2.zero, 100f, -1);
        foreach (RaycastHit2D hit in hits)
        {
            HOObject alternativeItem = hit.collider.gameObject.GetComponent<HOObject>();
            if (alternativeItem == null) continue;
            if (item != null && alternativeItem == item) continue;
            if (Debug.isDebugBuild)
            {
                Debug.Log("Check Is Alternative items: " + alternativeItem.name);
            }
            ClickedItem(alternativeItem);
            return true;
        }
        #endregion
        return false;
    }

    void WrongClick()
    {
        // DEBUG MESSAGE
        if (Debug.isDebugBuild)
        {
            Debug.Log("WRONG CLICK!");
        }
        // Misses count toward the miss total and also reset the sound combo.
        hoSceneController.missClicks++;
        ResetSoundComboTimer();
        // Wrong Click SFX
        SoundManager.PlaySFX("wrong_click");

        penaltyCounter++;
        // Ten misses in a row show the penalty text for 3 seconds, unless a dialogue is showing.
        if (penaltyCounter >= 10 && Core.Instance.dialogueManager.currentDialogueId < 0) ShowPenalty();
    }

    public void ShowPenalty()
    {
        penaltyCounter = 0;
        penaltyText.SetActive(true);
        Invoke("HidePenalty", 3f);
    }

    public void HidePenalty()
    {
        penaltyText.SetActive(false);
    }


    bool CheckDifferenceModePositionValidity(float x)
    {
        // 512 pixels is the middle of the 1024-pixel background. A centre exactly on 512 passes
        // for either side.
        if (differenceModeLeftSide)
        {
            if (x > 512f)
            {
                return false;
            }
        }
        else
        {
            if (x < 512f)
            {
                return false;
            }
        }
        return true;
    }

    public void FlashScene()
    {
        // Hides the screen behind an opaque fade of 0.4 seconds, shows the first copy of the first
        // customer's first wanted name, then fades back. The item seems to appear during the
        // flash.
        if (hoSceneController.customers[0].itemsWanted.Count > 0)
        {
            memoryFlashWhiteImg.DOFade(1, 0.4f).OnComplete(() =>
            {
                hoItems[hoSceneController.customers[0].itemsWanted[0]].items[0].gameObject.SetActive(true);
                memoryFlashWhiteImg.DOFade(0, 0.4f);
            });
        }
    }

    void UpdateThermoPosition(Transform tr)
    {
        // Keeps the thermometer on the lens or quad while either glides toward a revealed item.
        if (thermometerActivated)
        {
            thermometer.transform.position = tr.position;
            thermometerController.UpdateThermometer();
        }
    }

    public void AutoClickCorrectItem()
    {
        // Clicks one random correct item without a tap position, so no overlap check or miss can
        // follow.
        var comp = GetAllAvailableCorrectItems();
        if (comp.Count <= 0) return;

        int idx = Random.Range(0, comp.Count);
        var compItem = comp[idx];
        comp.RemoveAt(idx);
        ClickedItem(compItem);
    }

    public void ResetSoundComboTimer()
    {
        // Invoke and CancelInvoke call this by its string name, so renaming it breaks the
        // 10-second reset.
        soundCombo = 0;
    }
}
