/*
 * Sends game events to both Unity Analytics and AppsFlyer. The constructor initializes AppsFlyer
 * in every build, but each Track method returns at once in development builds, so only release
 * builds report. TrackEvent goes to both services, with its object values turned into strings for
 * AppsFlyer. The level, tutorial and first-interaction helpers use Unity's experimental standard
 * events, and some of them add an AppsFlyer event as well.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnalyticsManager
{

    public AnalyticsManager()
    {
		//Load AppsFlyer
		
		if(Debug.isDebugBuild) {
			// Logs the init only in development builds; the setup calls below run in every build.
			Debug.Log("Init APPS FLYER!");
		}
		
		string appsflyerKey = "YOUR_APPSFLYER_DEV_KEY"; // This is your AppsFlyer Dev Key
		AppsFlyer.setAppsFlyerKey(appsflyerKey);
		AppsFlyer.setAppID("YOUR_APP_ID");
		AppsFlyer.init(appsflyerKey);
    }

    public void TrackEvent(string eventName, Dictionary<string, object> eventData = null) {

        if(Debug.isDebugBuild) {
            return;
        }

        // Unity receives the original object values; the loop below builds a string-only copy
        // because trackRichEvent takes string values.
        Analytics.CustomEvent(eventName, eventData);
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		if(eventData != null) {
			foreach(KeyValuePair<string, object> data in eventData) {
				dic[data.Key] = data.Value.ToString();
			}
		}
		
		AppsFlyer.trackRichEvent(eventName, dic);
    }

    public void TrackLevelComplete(int level) {
		if(Debug.isDebugBuild) {
			return;
		}

		AppsFlyer.trackRichEvent("Complete level " + level, new Dictionary<string, string>());
		UnityEngine.Analytics.Experimental.AnalyticsEvent.LevelComplete("level_complete_" + level);
    }

    public void TrackLevelUp(int level)
    {
        if (Debug.isDebugBuild)
        {
            return;
        }

		AppsFlyer.trackRichEvent("Level up " + level, new Dictionary<string, string>());
		UnityEngine.Analytics.Experimental.AnalyticsEvent.LevelUp(level);
    }
	
	public void TrackRevenue(string currencyCode, float price, string productID) {
		if(Debug.isDebugBuild) {
			return;
		}
		
		
		Dictionary<string, string> param = new Dictionary<string,string>();

		param.Add("af_currency", currencyCode);
		// The invariant culture always writes a '.' as the decimal separator, whatever the device
		// locale.
		param.Add("af_revenue", price.ToString(System.Globalization.CultureInfo.InvariantCulture));
		param.Add("af_content_id", productID);
		
		AppsFlyer.trackRichEvent("af_purchase", param);

		// Also logs a second event whose name holds the price in hundredths, truncated by the int
		// cast; a price of 2.5 gives "purchase 250".
		AppsFlyer.trackRichEvent("purchase " + ((int)(price * 100)), new Dictionary<string, string>());

		Analytics.CustomEvent("Chinese Purchase", new Dictionary<string, object> {
			{"Product", productID},
			{"Price", price}
		});

	}

	public void TrackFirstInteraction() {
		if (Debug.isDebugBuild) {
			return;
		}
		
		UnityEngine.Analytics.Experimental.AnalyticsEvent.FirstInteraction("First Pressed Play");
	}

	public void TrackTutorialStart(string tutorialName) {
		if (Debug.isDebugBuild) {
			return;
		}

		UnityEngine.Analytics.Experimental.AnalyticsEvent.TutorialStart(tutorialName);
	}

	public void TrackTutorialStep(string tutorialName, int step) {
		if (Debug.isDebugBuild) {
			return;
		}

		UnityEngine.Analytics.Experimental.AnalyticsEvent.TutorialStep(step,tutorialName);
	}

	public void TrackTutorialComplete(int dialogueID) {
		if (Debug.isDebugBuild) {
			return;
		}
		// Only dialogue 4 also sends the "Finished Tutorial" custom event through TrackEvent,
		// which applies its own debug-build check.
		if (dialogueID == 4) { //is it the end of the tutorial?
			Core.Instance.analyticsManager.TrackEvent("Finished Tutorial");
		}
		// dialogueID is used directly as a row index into DialogueEventData, so it must be within
		// the table's range.
		UnityEngine.Analytics.Experimental.AnalyticsEvent.TutorialComplete(Google2u.DialogueEventData.Instance.Rows[dialogueID]._Events);
	}

	public void TrackTutorialSkip(string tutorialName) {
		if (Debug.isDebugBuild) {
			return;
		}

		UnityEngine.Analytics.Experimental.AnalyticsEvent.TutorialSkip(tutorialName);
	}
	
}
