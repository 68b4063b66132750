/*
 * Keeps game-wide configuration in one class: writable static flags and counts that any code can
 * read or change at run time, plus compile-time string constants and a static array of ID strings.
 */
using UnityEngine;

namespace Elvevan.HM4
{
    public class Settings
    {
        /// <summary>
        /// Being static and not readonly, a value set here can be changed anywhere, and every later
        /// reader sees the change.
        /// </summary>
        public static bool showDebugPanel = true;
        public static bool showTutorials = true;
        public static bool unlockAllFeatures = false;
        public static bool testIapAndAds = false;
        public static bool enablePurchaseCoins = true;
        public static bool enableCrossPromo = true;
        public static int totalAvailableScenes = 16;
		public static int gemToMoneyValue = 100;
        public static bool enableLeaderboardBtn = false;
        public static bool enableMoregamesBtn = true;
        public static bool enableQuitBtn = true;

		/// <summary>
		/// The compiler folds these concatenated literals into one string, so this remains a
		/// constant.
		/// </summary>
		public const string FB_APP_ID = "Set this in " + "Facebook" + " -> " + "Edit Settings" + " -> " + "App Id";
		public const string GOOGLE_APP_ID = "Set this in " + "Window -> Stan's Asset -> Android Native" + " -> " + "Edit Settings" + " -> " + "Play Service API Settings -> App ID";
		public const string HM4_FACEBOOK_PAGE_URL = "https://page.example/game";
		public const string FB_SEND_ITEM_OBJECT_ID = "YOUR_FB_SEND_ITEM_OBJECT_ID";
		public const string GOOGLE_APPLICATION_ID = "YOUR_GOOGLE_APPLICATION_ID";
		public const string GOOGLE_LEADERBOARD_ID = "YOUR_GOOGLE_LEADERBOARD_ID";
		/// <summary>
		/// Ten entries; unlike the constants, the field and its elements can be replaced at run
		/// time.
		/// </summary>
		public static string[] ACHIEVEMENT_ID_IN_GOOGLE_PLAY = new string[]
		{
			"YOUR_ACHIEVEMENT_ID_1",
			"YOUR_ACHIEVEMENT_ID_2",
			"YOUR_ACHIEVEMENT_ID_3",
			"YOUR_ACHIEVEMENT_ID_4",
			"YOUR_ACHIEVEMENT_ID_5",
			"YOUR_ACHIEVEMENT_ID_6",
			"YOUR_ACHIEVEMENT_ID_7",
			"YOUR_ACHIEVEMENT_ID_8",
			"YOUR_ACHIEVEMENT_ID_9",
			"YOUR_ACHIEVEMENT_ID_10",
		};
		public const string APPSFLYER_DEV_KEY_AND = "YOUR_APPSFLYER_DEV_KEY_ANDROID";
		public const string APPSFLYER_DEV_KEY_IOS = "YOUR_APPSFLYER_DEV_KEY_IOS";
	}
}
