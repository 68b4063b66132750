/*
 * Picks one random tip or fun fact for a summary screen from the TipsAndFacts rows. It returns
 * localized text made of a heading and the body, joined by a pipe.
 */
using Google2u;
using Lean.Localization;
using System.Linq;
using UnityEngine;

public class TipsAndFactsManager : MonoBehaviour
{
    public string GetTips(TipsLocation location = TipsLocation.SummaryAll)
    {
        // SummaryHO selects the HO summary rows, and any other location uses the all rows.
        var filteredData = (location == TipsLocation.SummaryHO) ?
            TipsAndFacts.Instance.Rows.Where(data => data._Location == "Summary_HO").ToList() :
            TipsAndFacts.Instance.Rows.Where(data => data._Location == "Summary_ALL").ToList();

        //check requirements
        filteredData = filteredData.Where(data => Utilities.CheckRequirements(data._Requirements)).ToList();

        //= RANDOM TIP/FACT
        int index = Random.Range(0, filteredData.Count);
        // At least one row must pass the filters. With none, index 0 is read from an empty list
        // and throws.
        TipsAndFactsRow stuff = filteredData [index];
        int rowIndex = TipsAndFacts.Instance.Rows.IndexOf(stuff);

		string tip;
		if (stuff._Category == "Fun Facts")
		{
			// The key uses the index of the chosen row within the full list.
			tip = LeanLocalization.GetTranslationText ("fun_facts") + "|" + LeanLocalization.GetTranslationText ("tips_facts_" + rowIndex);
		}
		else
		{
			tip = LeanLocalization.GetTranslationText ("tips") + "|" + LeanLocalization.GetTranslationText ("tips_facts_" + rowIndex);
		}

        return tip;
    }
}
