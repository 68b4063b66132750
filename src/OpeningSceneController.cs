/*
 * Drives the opening scene from dialogue actions: it tweens in the mails, shows a pulsing
 * instruction, slides the photo panel, swaps to the travel map and loads level select. It also
 * counts "mail_is_outside" events to hide the instruction. Listeners are added on enable and
 * removed on disable.
 */
using UnityEngine;
using DG.Tweening;
using Lean.Localization;
using TMPro;

public class OpeningSceneController : MonoBehaviour
{
	public TextMeshProUGUI instructionText;
    public GameObject worldMapBG;
    public GameObject decorBG;
	public OpenMailController openMailController;
	public SlideInOut photoPanelSlide;

	int mailDestroyedCount;

	void OnEnable()
	{
		Singleton<Core>.Instance.dialogueManager.DialogueEvent.AddListener(OnDialogueEventTriggered);
		Singleton<Core>.Instance.dialogueManager.DialogueActionEvent.AddListener(OnDialogueActionTriggered);
	}

	void OnDisable()
	{
		if(Core.isQuitting) return;
		Singleton<Core>.Instance.dialogueManager.DialogueEvent.RemoveListener(OnDialogueEventTriggered);
		Singleton<Core>.Instance.dialogueManager.DialogueActionEvent.RemoveListener(OnDialogueActionTriggered);
	}

    void Start()
    {
		Singleton<Core>.Instance.dialogueManager.CheckForAvailableTutorial(false);

        instructionText.gameObject.SetActive(false);
    }

	void Update()
	{
		// Pressing A slides the photo panel in directly.
		if(Input.GetKeyDown(KeyCode.A))
		{
			photoPanelSlide.SlideIn();
		}
	}

	void OnDestroy()
	{
	}

	void OnDialogueEventTriggered(string evt)
	{
		if(evt.Equals("mail_is_outside"))
		{
			// The instruction hides after four "mail_is_outside" events, each sent by a thrown
			// item leaving the view.
			if(++mailDestroyedCount >= 4)
			{
				HideInstruction();
			}
		}
	}

	void OnDialogueActionTriggered(string action)
	{
		if (action == "tween_in_mails")
		{
			// Every object tagged Dummy gets TweenIn. DontRequireReceiver lets objects without
			// that method pass silently.
			GameObject[] dummies = GameObject.FindGameObjectsWithTag("Dummy");
			foreach (var go in dummies) {
				go.SendMessage("TweenIn", SendMessageOptions.DontRequireReceiver);
			}

			ShowInstruction (LeanLocalization.GetTranslationText ("swipe_to_continue"));
			SoundManager.PlaySFX(SoundManager.Load("paper_open"));
		}
		else if (action == "show_travel_anim")
		{
			ShowTravelAnim();
		}
		else if (action == "slide_in_photo")
		{
			photoPanelSlide.SlideIn();
			SoundManager.PlaySFX(SoundManager.Load("paper_open"));
		}
		else if (action == "slide_out_photo")
		{
			photoPanelSlide.SlideOut();
		}
		else if (action == "load_level_select")
		{
			// The played count is raised only from zero, so entering level select leaves it at
			// least 1.
			if(HOUtilities.GetHOPlayedCount () == 0)
                HOUtilities.IncreaseHOPlayedCount ();
			Singleton<Core>.Instance.LoadScene(SceneID.LevelSelectScene);
		}
	}

	public void ShowInstruction(string instruction)
	{
		// Old fade tweens are killed first so the pulses don't stack. The alpha then loops yoyo
		// toward 0.4 forever.
		instructionText.DOKill();
		instructionText.DOFade(0.4f, 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InCubic);

		instructionText.gameObject.SetActive(true);
		instructionText.SetText(instruction);
	}

	public void HideInstruction()
	{
		// Tolerates an unassigned or already destroyed text.
		if(instructionText != null) 
		{
			instructionText.gameObject.SetActive(false);
			instructionText.DOKill();
		}
	}

    /// <summary>
    /// Hides every part of the mail and shows the world map; DecorBG isn't touched here.
    /// </summary>
    public void ShowTravelAnim()
    {
        openMailController.letter.gameObject.SetActive(false);
        openMailController.coverMail.gameObject.SetActive(false);
        openMailController.coverShadow.gameObject.SetActive(false);
		openMailController.photo.gameObject.SetActive(false);
		openMailController.mailFrame.gameObject.SetActive(false);
		openMailController.mailBack.gameObject.SetActive(false);
        worldMapBG.SetActive(true);
    }
}
