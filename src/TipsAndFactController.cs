/*
 * On Start, maps the inspector location string to a tip location, fetches a tip from the manager,
 * and splits it on '|' into a title and a body.
 */
using UnityEngine;
using TMPro;

public class TipsAndFactController : MonoBehaviour
{

	public TextMeshProUGUI txtTitle;
	public TextMeshProUGUI txtContent;

	public string locationString;

	private void Start()
	{
		TipsLocation location = TipsLocation.SummaryAll;


		// Trimming lets " ho " match "ho".
		locationString = locationString.Trim();
		switch (locationString)
		{
			case (""):
			case ("all"):
				location = TipsLocation.SummaryAll;
				break;
			case ("ho"):
				location = TipsLocation.SummaryHO;
				break;
			default:
				Debug.LogError("TipsAndFactController: location " + locationString + " not being handled, defaulted to all");
				location = TipsLocation.SummaryAll;
				break;
		}
		


		string tips = Core.Instance.tipsAndFactsManager.GetTips(location);
		string[] splitted = tips.Split('|');

		// "Title|Body" sets both fields. Text without '|' leaves the title empty, and any pieces
		// after the second are dropped.
		if (splitted.Length > 1)
		{
			txtTitle.text = splitted[0];
			txtContent.text = splitted[1];
		}
		else
		{
			txtTitle.text = string.Empty;
			txtContent.text = splitted[0];
		}
	}
}
