/// <summary>
/// Holds shared string constants: lowercase currency keys, a display title and hashtag text,
/// store-page URIs for Android and iOS, and a large set of GA_ labels. Every member is a const
/// string, so each value is copied into the code that reads it when that code is compiled, and
/// changing a value means recompiling every assembly that uses it.
/// </summary>
public class Constants
{
	/// <summary>
	/// These lowercase keys are separate values from the capitalised GA_MONEY and GA_GEM labels
	/// below, so the two sets cannot be swapped for each other.
	/// </summary>
	public const string MONEY = "money";
	public const string GEM = "gem";

	public const string HM4_TITLE = "美女侦探历险记";
	public const string HM4_HASHTAG = "#homemakeover4 #hm4levelup #hm4decor #HM4 #homemakeovergame #emma";
	/// <summary>
	/// The market scheme opens the Android store app, and the itms-apps scheme on the next line
	/// opens the iOS store app.
	/// </summary>
	public const string HM4_STORE_LINK_ANDROID = "market://details?id=air.com.meldazo.hmfourfree";
	public const string HM4_STORE_LINK_IOS = "itms-apps://itunes.apple.com/app/home-makeover-4-hidden-object/id1207153773";

	public const string MORE_GAMES_LINK_ANDROID = "market://details?id=com.meldazo.homedesigner";
	/// <summary>
	/// A GA_ constant's value does not always match its name: GA_PREFERENCE is plural, and some
	/// values contain spaces.
	/// </summary>
	public const string GA_MONEY = "Money";
	public const string GA_GEM = "Gem";
	public const string GA_ENERGY = "Energy";
	public const string GA_TICKET = "Ticket";
	public const string GA_WOOD = "Wood";
	public const string GA_NAIL = "Nail";
	public const string GA_BRICK = "Brick";
	public const string GA_PAINT = "Paint";
	public const string GA_IRON = "Iron";
	public const string GA_BOOSTER = "Booster";
	public const string GA_PLAY = "Play";
	public const string GA_SKIP = "Skip";
	public const string GA_DECOR = "Decor";
	public const string GA_BLUEPRINT = "Blueprint";
	public const string GA_TRADE = "Trade";
	public const string GA_IAP = "IAP";
	public const string GA_STORAGE = "Storage";
	public const string GA_PETNAME = "PetName";
	public const string GA_HELPER = "Helper";
	public const string GA_REWARD = "Reward";
	public const string GA_SELL = "Sell";
	public const string GA_HOGAME = "HOGame";
	public const string GA_M3GAME = "M3Game";
	public const string GA_M3HEXGAME = "M3HexGame";
	public const string GA_SOLITAIREGAME = "SolitaireGame";
	public const string GA_ONETGAME = "OnetGame";
	public const string GA_TUTORIAL = "Tutorial";
	public const string GA_PREFERENCE = "Preferences";
	public const string GA_EVENTS = "Events";
	public const string GA_FRIENDDECOR = "FriendDecor";
	public const string GA_STORE = "Store";
	public const string GA_FBACCOUNT = "FBAccount";
	public const string GA_MUSIC = "Music";
	public const string GA_SOUND = "Sound";
	public const string GA_CHEST = "Chest";
	public const string GA_ACHIEVEMENT = "Achievement";
	public const string GA_MINIGAME = "Minigame";
	public const string GA_MATERIALS = "Materials";
	public const string GA_HONEY = "Honey";
	public const string GA_SOLITAIRE = "Solitaire";
	/// <summary>
	/// The value here differs from the constant's name.
	/// </summary>
	public const string GA_ONET = "Tiles Connect";
	public const string GA_DROPCOIN = "Drop Coin";
}
