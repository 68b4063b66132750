/*
 * Shows a speech bubble above its GameObject with localized, name-substituted text, then hides it
 * after a delay that grows with the text length. Show sets the text, scales the canvas in and
 * starts a once-per-second repositioning loop; Hide stops both timers. When the shown text came
 * from an EmmaDecorMovementRow, Hide uses that row's linkage to decide between chaining into
 * another row's Show and raising OnDialogEnded. The arrow and pivot corner are picked in
 * UpdateTextboxPosition, either fixed by the caller or chosen from the world position.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Google2u;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MiniDialogManager : MonoBehaviour
{
	public Canvas textboxCanvas;
	public TextMeshProUGUI textbox;
	public Image textboxBG;

	private RectTransform rectTransform;

	/// <summary>
	/// Arrow requested by the caller; AUTO lets UpdateTextboxPosition choose from the position.
	/// displayedArrow is the corner currently applied.
	/// </summary>
	private MiniDialogArrow arrow;
	private MiniDialogArrow displayedArrow;
	public float xOffset;
	public float yOffset;
	public bool isShowing;

	public Action OnDialogEnded;

	public EmmaDecorMovementRow currentDialogRow;

	/// <summary>
	/// The canvas starts hidden, so nothing is visible until Show is called.
	/// </summary>
	private void Awake()
	{
		rectTransform = textboxCanvas.gameObject.GetComponent<RectTransform>();
		textboxCanvas.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows a localized dialogue row; the row is stored after the text so Hide can look up its linkage and
	/// chain the next row.
	/// </summary>
	public float Show(EmmaDecorMovementRow text, bool overrideOther = true, MiniDialogArrow arrow = MiniDialogArrow.AUTO)
	{
		if (!overrideOther && isShowing)
			return 0;

		var shownTime = Show(LeanLocalization.GetTranslationText("emma_dialogue_"+text._No), overrideOther, arrow);
		currentDialogRow = text;
		return shownTime;
	}

	public float Show(string text, bool overrideOther = true, MiniDialogArrow arrow = MiniDialogArrow.AUTO)
	{
		if (!overrideOther && isShowing)
			return 0;

		// Cleared here because the row overload calls this method and sets the row only
		// afterwards; plain string calls therefore never chain in Hide.
		currentDialogRow = null;

		// Cancelling first restarts both timers, so a new Show replaces the old text instead of
		// being hidden early by the earlier Invoke.
		CancelInvoke("Hide");
		CancelInvoke("UpdateTextboxPosition");

		this.arrow = arrow;
		displayedArrow = arrow;
		text = text.Replace("(player_name)", SaveManager.playerData.playerName).Replace("(cat_name)", SaveManager.playerData.petName);
		textbox.SetText(text);
		InvokeRepeating("UpdateTextboxPosition", 0, 1);
		textboxCanvas.transform.localScale = Vector3.zero;
		textboxCanvas.gameObject.SetActive(true);
		textboxCanvas.transform.DOScale(Vector3.one * 0.01f, 0.2f);

		isShowing = true;

		// The duration uses the length after name substitution, with a 3 second floor: 20
		// characters give 1.6 s, so 3 s is used; 50 characters give 4 s.
		var timeShown = Mathf.Max(3, text.Length*0.08f);
		Invoke("Hide", timeShown);
		return timeShown;
	}

	public void Hide()
	{
		CancelInvoke("Hide");
		CancelInvoke("UpdateTextboxPosition");

		textboxCanvas.gameObject.SetActive(false);
		isShowing = false;

		// The linkage of the row just shown ("start" or "next") marks that another row follows.
		// The follow-up row is looked up at index _No of the current row, and its own Show starts
		// a new timer, so OnDialogEnded fires only once the chain ends.
		if (currentDialogRow != null && CheckLinkage(currentDialogRow._Linkage, false))
		{
			Show(EmmaDecorMovement.Instance.Rows[currentDialogRow._No]);
		}
		else
		{
			OnDialogEnded?.Invoke();
		}
	}

	public void UpdateTextboxPosition()
	{
		var currentPosition = (Vector2)transform.position;
		currentPosition.y += yOffset;

		var newArrow = arrow;

		if (arrow == MiniDialogArrow.AUTO)
		{
			// yOffset has already been added, so the threshold is tested at the bubble's height,
			// not at the transform's.
			if (currentPosition.y > 2.7f) // top
			{
				// A right arrow that is already displayed stays right even after x drops below 2.
				// This keeps the bubble from flipping each second near the boundary.
				if (currentPosition.x < 2f && displayedArrow != MiniDialogArrow.TOP_RIGHT)
				{
					newArrow = MiniDialogArrow.TOP_LEFT;
				}
				else
				{
					newArrow = MiniDialogArrow.TOP_RIGHT;
				}
			}
			else
			{
				if (currentPosition.x < 2f && displayedArrow != MiniDialogArrow.BOTTOM_RIGHT)
				{
					newArrow = MiniDialogArrow.BOTTOM_LEFT;
				}
				else
				{
					newArrow = MiniDialogArrow.BOTTOM_RIGHT;
				}
			}
		}
		// Each branch sets the pivot to the corner the arrow sits on, mirrors xOffset for
		// right-side arrows and flips the background with negative scale, so a single sprite
		// serves all four corners.
		if (newArrow == MiniDialogArrow.BOTTOM_LEFT)
		{
			rectTransform.pivot = new Vector2(0, 0);
			textboxCanvas.transform.localPosition = new Vector2(xOffset, yOffset);
			textboxBG.transform.localScale = new Vector2(-1, 1);
		}
		else if (newArrow == MiniDialogArrow.BOTTOM_RIGHT)
		{
			rectTransform.pivot = new Vector2(1, 0);
			textboxCanvas.transform.localPosition = new Vector2(-xOffset, yOffset);
			textboxBG.transform.localScale = new Vector2(1, 1);
		}
		else if (newArrow == MiniDialogArrow.TOP_LEFT)
		{
			rectTransform.pivot = new Vector2(0, 1);
			textboxCanvas.transform.localPosition = new Vector2(xOffset, yOffset);
			textboxBG.transform.localScale = new Vector2(-1, -1);
		}
		else if (newArrow == MiniDialogArrow.TOP_RIGHT)
		{
			rectTransform.pivot = new Vector2(1, 1);
			textboxCanvas.transform.localPosition = new Vector2(-xOffset, yOffset);
			textboxBG.transform.localScale = new Vector2(1, -1);
		}
		displayedArrow = newArrow;
	}

	public bool CheckCondition(List<string> conditions)
	{
		return conditions.CheckRequirements();
	}

	/// <summary>
	/// At dialog start, only a non-null empty string or "start" qualifies. For continuation, only
	/// "start" or "next" qualify, and null falls to the default false.
	/// </summary>
	public bool CheckLinkage(string linkage, bool isDialogStart = true)
	{
		if (isDialogStart)
		{
			return linkage != null && (linkage == string.Empty || linkage == "start");
		}
		else
		{
			switch (linkage)
			{
				case "start":
				case "next":
					return true;
				default:
					return false;
			}
		}
	}
}
