/*
 * Runs the countdown bar of a timed scene. Init applies amulet bonuses and sets the totals, Update
 * drains the time each frame unless play is blocked and fires the time's-up action once, and
 * UpdateTimerEffect maps the remaining fraction to the fill and to the position, sprite and alpha
 * of two edge effects. ResetTimer refills the bar to a share of the total and rearms the time's-up
 * call. Init must run first, because Update does nothing until it has.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class TimerManager : MonoBehaviour
{
	// ---------------------
	// Public Variables
	// ---------------------

	public Sprite redEffect;
	public Sprite yellowEffect;
	public Sprite greenEffect;
	public Image timerFill;
	public Image timerEffect1;//effect at the left
	public Image timerEffect2;//effect at the right
	public HOSystem hoSystem;
	public bool yellowRed;

	public bool paused;
	public bool disabled;
	/// <summary>
	/// timeLeft drives the bar display, while actualTimeLeft decides when time is up.
	/// </summary>
	public float timeLeft;
	public float actualTimeLeft;
	public float totalTime;
	public UnityAction timesUpAction;
	public bool timesUp; //unused
	/// <summary>
	/// Makes the time's-up action run at most once, until ResetTimer clears it.
	/// </summary>
	public bool calledTimesUp;
	public float timeScale;
	public float timerWidth;

	//other purpose
	public float timeElapsed;

	// ---------------------
	// Private Variables
	// ---------------------

	bool initialized;

	// ---------------------
	// Unity Methods
	// ---------------------

	/// <summary>
	/// Init timer
	/// </summary>
	/// <param name="totalTime">Total time.</param>
	/// <param name="timesUpAction">Functions to call if time's up.</param>
	/// <param name="timeScale">Time scale.</param>
	public void Init(float totalTime, UnityAction timesUpAction, float timeScale = 1f)
	{
		//============== AMULETS APPLY ============

		if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.Chronograph))
		{
			//express
			if (HOGameplayManager.HOGameMode == HOGameMode.Express || HOGameplayManager.HOGameMode == HOGameMode.MultiExpress)
			{
				// In Express modes the 60 bonus seconds are split across the listed items, so 6
				// items add 10 seconds. Other modes add a flat 60.
				int itemCount = GameObject.FindGameObjectWithTag ("GameController").GetComponent<HiddenObjectSceneController> ().hoSystem.listedCount;
				totalTime += 60f / itemCount;
			}
			else
			{
				totalTime += 60f;
			}
		}

		if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.Hourglass))
		{
			// This overrides the timeScale argument. Half scale halves the drain, so a 60 second
			// timer lasts 120 real seconds.
			timeScale = 0.5f;
		}

		//============== AMULETS APPLY ============

		if (Debug.isDebugBuild)
			Debug.Log ("Total Time: " + totalTime);

		//------------------------------------
		//reset timer effect
		//------------------------------------

		UpdateTimerEffect();

		// timerWidth is read from the fill image once here, and UpdateTimerEffect places both
		// effects from it.
		this.totalTime = timeLeft = actualTimeLeft = totalTime;
		this.timesUpAction = timesUpAction;
		this.timeScale = timeScale;
		this.timerWidth = timerFill.preferredWidth;
		initialized = true;
	}

	/// <summary>
	/// Tick timer
	/// </summary>
	void Update()
	{
		if (!initialized)
			return;
		
		bool free = false;
		//===============
		//time decrement
		//===============
		if (actualTimeLeft > 0f)
		{
			// Time stands still while paused or disabled, while a hint is showing, while a
			// dialogue is open, or while any window is active.
			if (!(paused || disabled || hoSystem.totalHintShowing > 0 
				|| Singleton<Core>.Instance.dialogueManager.currentDialogueId >= 0 || Singleton<Core>.Instance.windowManager.currentActiveWindow != null))
			{
				if ((!free) || (HOGameplayManager.HOGameMode == HOGameMode.Express || HOGameplayManager.HOGameMode == HOGameMode.MultiExpress || HOSystem.oneByOneMode || !HOGameplayManager.storyMode))
				{
					timeLeft -= Time.deltaTime * timeScale;
				}

				actualTimeLeft -= Time.deltaTime * timeScale;

				//------------------------------------
				//update timer effect
				//------------------------------------

				UpdateTimerEffect();
			}
			
			// Reached only on the frame the count crosses zero, because later frames fail the
			// outer test.
			if (actualTimeLeft <= 0f)
			{
				UpdateTimerEffect();
				if (!calledTimesUp)
				{
					if ((!free) || (HOGameplayManager.HOGameMode == HOGameMode.Express || HOGameplayManager.HOGameMode == HOGameMode.MultiExpress || HOSystem.oneByOneMode || !HOGameplayManager.storyMode))
					{
						timesUpAction.Invoke ();
						calledTimesUp = true;
					}
				}
				// Runs only if the first check did not already fire the action.
				if (!calledTimesUp)
				{
					if (SceneManager.GetActiveScene ().name.Equals (SceneID.SolitaireScene.ToString ()))
					{
						timesUpAction.Invoke ();
						calledTimesUp = true;
					}
				}
			}
		}

		// Counts unscaled real time on every frame after Init, even while paused or after time is
		// up.
		timeElapsed += Time.deltaTime;
	}

	//==================================
	// Method
	//==================================
	public void ResetTimer(float percent = 1f)
	{
		// percent is a share of totalTime: 0.5 of 120 puts 60 seconds on both counters.
		actualTimeLeft = timeLeft = percent * totalTime;

		timerEffect1.sprite = greenEffect;
		timerEffect2.sprite = yellowEffect;
		timerEffect2.color = new Color (1f, 1f, 1f, 0);
		timesUp = false;
		calledTimesUp = false;
	}

	public void UpdateTimerEffect()
	{
		if (totalTime <= 0.01f)
			return;

		// With a width of 200, a value of 0.5 puts effect1 at x = -100 + 100 = 0, the middle of
		// the bar.
		float value = timeLeft / totalTime;
		timerFill.fillAmount = value;
		float halfWidth = timerWidth / 2f;
		timerEffect1.transform.localPosition = new Vector3 (-halfWidth + value * timerWidth, -3f, 0);

		//= EFFECTS =
		if (value > 0.99f)//100%
		{
			timerEffect2.color = timerEffect1.color = new Color (1f, 1f, 1f, 0f);
		}
		else if (value > 0.28f && value <= 0.99f)//0.28-0.99
		{
			yellowRed = false;
			timerEffect1.sprite = greenEffect;
			timerEffect1.color = Color.white;
			timerEffect2.color = new Color (1f, 1f, 1f, 0);
		}
		else if (value > 0.055f && value <= 0.28f)//0.055-0.28
		{
			timerEffect2.transform.localPosition = new Vector3 (-halfWidth + value * timerWidth, -3f, 0);
			// Green fades as the value falls: at 0.2 the alpha is 0.2, and it reaches 0 at 0.1.
			timerEffect1.color = new Color (1f, 1f, 1f, (value - 0.1f) * 2f);
			timerEffect2.color = Color.white;
		}
		else if (value < 0.005f)//0.5% and below
		{
			timerEffect2.color = timerEffect1.color = new Color (1f, 1f, 1f, 0f);
		}
		else//0.5% - 0.055
		{
			timerEffect2.transform.localPosition = new Vector3 (-halfWidth + value * timerWidth, -3f, 0);
			// yellowRed makes the swap to red happen once. The 0.28-0.99 band clears it again
			// after a refill.
			if (!yellowRed)
			{
				yellowRed = true;
				timerEffect1.sprite = redEffect;
				timerEffect1.color = Color.white;
				timerEffect2.transform.SetAsFirstSibling ();
			}

            // Alpha equals the value here, so it is at most 0.055.
            timerEffect2.color = new Color(1f, 1f, 1f, value);
		}
	}
}
