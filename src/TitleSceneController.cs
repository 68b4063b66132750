/*
 * Drives the title screen. On start it refreshes the welcome text, and 0.4 s later it starts both
 * the UI animator and a tweened build-up of the house artwork. OnButtonClicked routes each button
 * by name, and for play it picks the scene from which dialogues have been shown, or first opens a
 * name window when there is no player name. UpdateText is passed to the name windows as their
 * callback, and when autoPressStartIfChangeName is set it continues into play. Update maps Escape
 * to closing credits or exiting, and Return to confirming the name window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TouchScript;
using TouchScript.Gestures;
using DG.Tweening;

public class TitleSceneController : MonoBehaviour
{
    public Button changePlayerButton, changeNameButton, exitButton, moreGamesButton;

    public GameObject winterEffect;
    public GameObject uiCanvas;
    public GameObject welcomeText;
    private GameObject creditsPanel;

    public Image home, floor, pillars, roof, makeover, four;
    public Image[] bushAr;
    public Image[] flowerAr;

    /// <summary>
    /// Built in StartTitleAnimation, then appended to again by ShowTitleElement.
    /// </summary>
    Sequence tweenSequence;

    Animator uiAnimator;
    TitleCharacterController titleCharacter;

    /// <summary>
    /// Set when play is pressed without a name, so that the next UpdateText call (made by the name
    /// window) presses play automatically.
    /// </summary>
    public bool autoPressStartIfChangeName;

    /// <summary>
    /// Holds the most recent window opened here, used only to attach UpdateText as its callback.
    /// </summary>
    private GameObject tmpWindow;

    private static bool alreadyCheckedNewVersion;

    /// <summary>
    /// Core is initialised before anything here uses it. The animator stays disabled until
    /// StartUIAnimation, so the UI animation waits for the delay.
    /// </summary>
    private void Awake()
    {
        Core.Instance.Init();

        uiAnimator = uiCanvas.GetComponent<Animator>();
        uiAnimator.enabled = false;
    }

    private void OnEnable()
    {
        Core.Instance.versionManager.OnNewestVersionUpdated += CheckForNewVersion;
    }

    private void OnDisable()
    {
        // Unsubscribing is skipped while the app is quitting.
        if (Core.isQuitting) return;

        Core.Instance.versionManager.OnNewestVersionUpdated -= CheckForNewVersion;
    }

    private void Start()
    {
        winterEffect.gameObject.SetActive(false);

        Core.Instance.ASCManager.Initialize();

        UpdateText();

        // Both animations start 0.4 s later, and the true argument makes each delay ignore
        // Time.timeScale.
        DOVirtual.DelayedCall(0.4f, StartUIAnimation, true);
        DOVirtual.DelayedCall(0.4f, StartTitleAnimation, true);

        CheckForNewVersion();
    }

    public void CheckForNewVersion()
    {

    }

    void StartUIAnimation()
    {
        uiAnimator.enabled = true;
        uiAnimator.Play("UI Animation");
    }

    /// <summary>
    /// Appended tweens play back to back: floor fades in from 0 to 1 s, pillars drop from 1.0 to
    /// 1.5 s, the roof drops from 1.5 to 2.0 s, and home drops and then tilts, ending near 2.9 s.
    /// </summary>
    void StartTitleAnimation()
    {
        tweenSequence = DOTween.Sequence();

        tweenSequence.Append(floor.DOColor(new Color(1, 1, 1, 1), 1));
        tweenSequence.Append(pillars.transform.DOLocalMoveY(-382, 0.5f, true).SetEase(Ease.InExpo));
        // The delayed scale tweens are timed against the sequence. The pillars start scaling at
        // 1.2 s, in the middle of their drop, and the roof starts at 1.9 s, near the end of its
        // drop.
        DOVirtual.DelayedCall(1.2f, () =>
        {
            pillars.transform.DOScaleY(1, 0.4f).SetEase(Ease.OutBounce);
        }, true);
        tweenSequence.Append(roof.transform.DOLocalMoveY(-192, 0.5f).SetEase(Ease.InExpo));
        DOVirtual.DelayedCall(1.9f, () =>
        {
            roof.transform.DOScaleX(1, 0.4f).SetEase(Ease.OutBounce);
        }, true);
        tweenSequence.Append(home.transform.DOLocalMoveY(-360, 0.5f, true).SetEase(Ease.OutBounce));
        tweenSequence.Append(home.transform.DORotate(new Vector3(0, 0, -12), 0.4f, RotateMode.Fast).SetEase(Ease.OutBounce, 1.7f, -1f));
        // ShowTitleElement is reached both through OnComplete, after about 2.9 s of appended
        // tweens, and through the separate 2.8 s delayed call below.
        tweenSequence.OnComplete(ShowTitleElement);
        DOVirtual.DelayedCall(2.8f, ShowTitleElement, true);
    }

    /// <summary>
    /// Requires at least five entries in both bushAr and flowerAr.
    /// </summary>
    void ShowTitleElement()
    {
        var fr = 0f;
        for (var i = 0; i < 5; i++)
        {
            // fr alternates 1, -1, 1, -1, 1, so odd-indexed bushes and flowers grow mirrored
            // horizontally.
            fr = i % 2 != 0 ? -1 : 1;
            // Each bush starts 0.35 s after the previous one, and its flower starts 0.5 s later.
            // For example, at i = 2 the bush starts at 0.7 s and the flower at 1.2 s.
            bushAr[i].transform.DOScaleX(fr, 1).SetEase(Ease.OutBack).SetDelay(i * 0.35f);
            bushAr[i].transform.DOScaleY(1, 1).SetEase(Ease.OutBack).SetDelay(i * 0.35f);
            flowerAr[i].transform.DOScaleX(fr, 1).SetEase(Ease.OutBack).SetDelay(0.5f + i * 0.35f);
            flowerAr[i].transform.DOScaleY(1, 1).SetEase(Ease.OutBack).SetDelay(0.5f + i * 0.35f);
        }
        tweenSequence.Append(makeover.transform.DOScaleY(1, 0.4f));

        tweenSequence.Append(home.transform.DOLocalMoveY(-300, 0.45f, false));
        tweenSequence.Append(home.transform.DORotate(new Vector3(0, 0, -15), 0.35f, RotateMode.Fast));
        // These delayed tweens settle the house on their own timers: it moves to -310 and turns to
        // 5 degrees at 0.4 s, the four fades in at 0.3 s, and the rotation goes back to 0 at 0.8
        // s.
        DOVirtual.DelayedCall(0.4f, () =>
        {
            home.transform.DOLocalMoveY(-310, 0.45f);
        }, true);
        DOVirtual.DelayedCall(0.4f, () =>
        {
            home.transform.DORotate(new Vector3(0, 0, 5), 0.45f);
        }, true);
        DOVirtual.DelayedCall(0.3f, () =>
        {
            four.DOColor(new Color(1, 1, 1, 1), 1.05f);
        }, true);
        DOVirtual.DelayedCall(0.8f, () =>
        {
            home.transform.DORotate(new Vector3(0, 0, 0), 0.45f);
        }, true);
    }

    /// <summary>
    /// Only a null name counts as a guest, which shows the guest greeting and hides both change
    /// buttons. An empty name takes the greeting branch instead.
    /// </summary>
    public void UpdateText()
    {
        if (SaveManager.playerData.playerName == null)
        {
            string defaultPlayerNameLabel = Lean.Localization.LeanLocalization.GetTranslationText("welcome_guest");
            welcomeText.GetComponent<TMPro.TextMeshProUGUI>().SetText(defaultPlayerNameLabel);

            changePlayerButton.gameObject.SetActive(false);
            changeNameButton.gameObject.SetActive(false);
        }
        else
        {
            string welcomePlayerNameLabel = Lean.Localization.LeanLocalization.GetTranslationText("hello") + ", " + SaveManager.playerData.playerName + "!";
            welcomeText.GetComponent<TMPro.TextMeshProUGUI>().SetText(welcomePlayerNameLabel);

            changePlayerButton.gameObject.SetActive(true);
            changeNameButton.gameObject.SetActive(true);
        }

        // Runs when the name window opened by play reports a new name, continuing straight into
        // play.
        if (autoPressStartIfChangeName)
        {
            OnButtonClicked("play");
        }

        // This is cleared after the play call, so a flag set again inside that call (because the
        // name is still null) also ends up false.
        autoPressStartIfChangeName = false;
    }

    public void OnButtonClicked(string btnName)
    {
        // Every button name, unknown ones included, plays the click sound before the switch.
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "play":

                // The ASC login is requested before the name check, so it happens on every play
                // press.
                Core.Instance.ASCManager.LoginASC();

                if (SaveManager.playerData.playerName != null)
                {
                    // Loads the scene for the first unfinished step, checked in order:
                    // hidden-object tutorial, opening, then decoration tutorial. Once all three
                    // have been shown, the home scene loads.
                    System.Action normalLoadAction = () =>
                    {
                        if (!Core.Instance.dialogueManager.IsDialogueShown(DialogueID.HOG_Tutorial_1))
                        {
                            Core.Instance.LoadScene(SceneID.HiddenObjectScene);
                        }
                        else if (!Core.Instance.dialogueManager.IsDialogueShown(DialogueID.Game_Opening))
                        {
                            Core.Instance.LoadScene(SceneID.OpeningScene);
                        }
                        else if (!Core.Instance.dialogueManager.IsDialogueShown(DialogueID.Decor_Tutorial_1))
                        {
                            Core.Instance.LoadScene(SceneID.LevelSelectScene);
                        }
                        else
                        {
                            Core.Instance.LoadScene(SceneID.HomeScene);
                        }
                    };

                    // A cloud login runs first only when Facebook is logged in and PlayFab is not.
                    // Three of the four result callbacks load the scene, and the third does
                    // nothing here. The error callback logs out of Facebook before loading.
                    if (Core.Instance.facebookManager.IsLoggedIn && !PlayfabManager.IsLoggedIn)
                    {
                        Core.Instance.playfabManager.LoginWithCloudChecking((loginResult) =>
                        {
                            normalLoadAction();
                        }, (loginResult) =>
                        {
                            normalLoadAction();
                        }, (loginResult) =>
                        {

                        }, (loginResult) =>
                        {
                            normalLoadAction();
                        },
                        (error) =>
                        {
                            Core.Instance.facebookManager.Logout();
                            normalLoadAction();
                        });
                    }
                    else
                    {
                        normalLoadAction();
                    }
                }
                else
                {
                    // With no name yet, play opens the name window instead and sets the flag, so
                    // that entering a name continues into play through UpdateText.
                    tmpWindow = Core.Instance.windowManager.ShowWindow("Title/WChangeName");
                    tmpWindow.GetComponent<WChangeName>().OnChangeNameHandler = UpdateText;

                    autoPressStartIfChangeName = true;
                    Core.Instance.analyticsManager.TrackFirstInteraction();
                }
                break;
            case "moregames":
                Application.OpenURL("market://details?id=com.example.homedesigner");
                break;
            case "credits":
                // The credits panel is loaded from Resources under the UI canvas on first use, and
                // reused after that.
                if (!creditsPanel)
                {
                    creditsPanel = Instantiate(Resources.Load("TitleScene/Credits Panel"), uiCanvas.transform, false) as GameObject;
                }
                creditsPanel.GetComponent<CreditsController>().Show();
                break;
            case "exit":
                Core.Instance.ASCManager.CallExitApp();
                break;
            case "help":
                Application.OpenURL("http://www.gamestudio.example/faq");
                break;
            case "fb":
                Application.OpenURL("http://social.gamestudio.example/page");
                break;
            case "changeName":
                // Renaming is offered only when a non-empty name exists.
                if (!String.IsNullOrEmpty(SaveManager.playerData.playerName))
                {
                    tmpWindow = Core.Instance.windowManager.ShowWindow("Title/WChangeName");
                    tmpWindow.GetComponent<WChangeName>().OnChangeNameHandler = UpdateText;
                }
                break;
            case "changePlayer":
                if (SaveManager.playerData.playerName == null)
                {
                    return;
                }

                // While logged in to Facebook, switching players shows a localized info message
                // instead of the new-player warning window.
                if (Core.Instance.facebookManager.IsLoggedIn)
                {

                    string warningMessage = Lean.Localization.LeanLocalization.GetTranslationText("change_player_when_logged_in_warning");
                    string warningWindowTitle = Lean.Localization.LeanLocalization.GetTranslationText("info");

                    Core.Instance.windowManager.ShowInfo(
                        warningMessage,
                        warningWindowTitle, 
                        true);
                }
                else
                {
                    tmpWindow = Core.Instance.windowManager.ShowWindow("Title/WNewPlayerWarning");
                    tmpWindow.GetComponent<WNewPlayerWarning>().OnChangeNameHandler = UpdateText;
                }
                break;
            case "settings":
                Core.Instance.windowManager.ShowWindow("AllScene/WSettings");
                break;
            default:
                break;
        }
    }

    private static bool hasCalledGoogleSignIn = false;

    private void Update()
    {
        // Keys are ignored while Core blocks input.
        if (!Core.Instance.blockInput)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape acts only when no window is open. It hides the credits if they are
                // showing, and otherwise exits the app.
                if (Core.Instance.windowManager.currentActiveWindow == null)
                {
                    if (creditsPanel && creditsPanel.GetComponent<CreditsController>().isShowing)
                    {
                        creditsPanel.GetComponent<CreditsController>().Hide();
                    }
                    else
                    {
                        Core.Instance.ASCManager.CallExitApp();
                    }
                }
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                // Return confirms the name entry only when the open window's object is named
                // exactly WChangeName, by broadcasting CompleteEnterName to it.
                if (Core.Instance.windowManager.currentActiveWindow != null && Core.Instance.windowManager.currentActiveWindow.name == "WChangeName")
                {
                    Core.Instance.windowManager.currentActiveWindow.BroadcastMessage("CompleteEnterName");
                }
            }
        }
    }
}
