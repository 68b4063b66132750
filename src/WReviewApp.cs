/*
 * Drives a star rating panel. RenderStar repaints only the stars between the old count and the new
 * one, then stores the new count. OnButtonClick reports that count on every click; on "submit" it
 * opens a store page for more than three stars, or a prefilled mail draft otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WReviewApp : MonoBehaviour {

	public Sprite starImage;
	public Sprite blankStarImage;

	const string subject = "Home Makeover 4 - Rating ";
	const string messageBody = "Our aim is to provide the best for our players. Please tell us what you dislike from our game. We would also be very pleased if you also provide us improvements and features we can add to this game.";

	public List<GameObject> stars = new List<GameObject>(5);
	/// <summary>
	/// Starts at 5, so all star images must start filled for RenderStar's difference-only repaint
	/// to match what is shown.
	/// </summary>
	int currentStarCount = 5;

	// Use this for initialization
	void Start () {
		foreach(GameObject star in stars) {
			star.tag = "star";
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void RenderStar(int starCount){
		// Example: going from 5 to 2 blanks stars[4], stars[3] and stars[2]; going from 2 to 4
		// fills stars[2] and stars[3]; an equal count changes nothing. starCount must stay within
		// 0 to stars.Count.
		if (currentStarCount > starCount) {
			for (int i = currentStarCount; i > starCount; i--) {
				stars[i-1].GetComponent<Image>().sprite = blankStarImage;
			}
		} else {
			for (int i = currentStarCount +1; i <= starCount; i++) {
				stars[i-1].GetComponent<Image>().sprite = starImage;
			}
		}

		currentStarCount = starCount;
	}

	public int GetCurrentStar(){
		return currentStarCount;
	}

	public void OnButtonClick (string message) {
		SoundManager.PlaySFX("button_click");
        // This is sent before the switch, so clicks with any message, not only "submit", report
        // the current rating.
        Core.Instance.messageBus.Send("RATE_APP", currentStarCount);
        switch (message) {
			case "submit":
				// Ratings of 4 or 5 go to the store page. Ratings of 1 to 3 open a mail draft
				// whose subject ends with the rating and a star sign.
				if (GetCurrentStar () > 3) {
                    Application.OpenURL("market://details?id=com.example.gameapp");
				}else {					
					string email = "support@studio.example";
                    Application.OpenURL("mailto:" + email + "?subject=" + subject + GetCurrentStar() + "★" + "&body=" + messageBody);
				}
				break;
			
		}
	}

}
