/*
 * Declares the enumerations the game uses as identifiers and option sets, and holds no logic of
 * its own. Members without an explicit value number from zero in declaration order, so inserting
 * or reordering one shifts every later number, while members given explicit values keep them.
 * Several enums repeat names found in others at different numbers, so converting between two of
 * them by integer cast lands on a different member than converting by name. A field or array slot
 * of any of these types starts at zero, the first declared member, until it is assigned.
 */
using UnityEngine;

/// <summary>
/// Row order of the AchievementsData sheet: a member's number is its row index.
/// </summary>
public enum AchievementID {
	NumeroUnoFan,
	ProfessionalNumismatist,
	BiggestJumbleSaleEver,
	MansionDecorator,
	SweetBeekeeper,
	SolitaireMania,
	TreasureHunt,
	HomeMakeoverGuru,
	MaterialGirl,
	HiddenObjectJedi
}

public enum AdsID {
	Interstitial,
	Helper,
	SuccessLevelComplete,
	SuccessLevelUp
}

/// <summary>
/// Numbers follow the _Idx column of the BoosterData sheet. Its ExpressPass2 row shares _Idx 27 with
/// ExpressPass and has no member here.
/// </summary>
public enum AmuletID {
	/// <summary>
	/// Values run from 0 to 37 with no gap, so any int in that range cast to AmuletID names a
	/// member; 38 or a negative number yields an unnamed value that Enum.IsDefined rejects.
	/// </summary>
	Magnifier = 0,
	Thermometer = 1,
	Compass = 2,
	Binocular = 3,
	Magnet = 4,
	Candy = 5,
	Chocolate = 6,
	Hamburger = 7,
	RorysSandwich = 8,
	RorysLunchbox = 9,
	TortoiseToken = 10,
	PhoenixToken = 11,
	StaminaDrink = 12,
	FairyPendant = 13,
	Chronograph = 14,
	Hourglass = 15,
	FirstGradeOcha = 16,
	ManekiNeko = 17,
	CoinBox = 18,
	ToyRabbitsFoot = 19,
	SheepToken = 20,
	BiggerSocks = 21,
	SuperLoup = 22,
	NanoBatteries = 23,
	OwlToken = 24,
	Picturesque = 25,
	GraduationCap = 26,
	ExpressPass = 27,
	IsotonicDrink = 28,
	Bomb = 29,
	Detonator = 30,
	ShuffleOrb = 31,
	FourLeafClover = 32,
	/// <summary>
	/// RegularPass is 33 here but 1 in LimitedItemID, and ExpertTicket below is 34 here but 24 in
	/// CooldownID, so these shared names link the enums only as text.
	/// </summary>
	RegularPass = 33,
	ExpertTicket = 34,
	BigCrate = 35,
	GiantCrate = 36,
	EpicCrate = 37
}

/// <summary>
/// The _Type texts of the BoosterData sheet, parsed ignoring case.
/// </summary>
public enum AmuletType {
	/// <summary>
	/// Helper through Crate are 0 to 3; NotificationsID repeats the same four names in the same
	/// order at 20 to 23, so a cast between the two enums is off by 20.
	/// </summary>
	Helper,
	Consumable,
	Booster,
	Crate
}

/// <summary>
/// Customers 1 to 24 carry the _ID of the CharacterData sheet; None (0) is no character.
/// </summary>
public enum CharacterID {
	/// <summary>
	/// None is the default value, so a CharacterID field that was never assigned reads as no
	/// character.
	/// </summary>
	None = 0,
	LittleBoy = 1,
	Actor = 2,
	BusinessWoman = 3,
	BusinessMan = 4,
	Grandma = 5,
	Scientist = 6,
	LittleGirl = 7,
	AfricanAmerican = 8,
	RichWoman = 9,
	RichMan = 10,
	Korean = 11,
	Sportsman = 12,
	Emma = 13,
	Mary = 14,
	Willy = 15,
	Benji = 16,
	Ryan = 17,
	Gyl = 18,
	Rory = 19,
	Attorney = 20,
	FamousModel = 21,
	Mayor = 22,
	Novelist = 23,
	RichPrince = 24,
	FoodCritic = 25
}

/// <summary>
/// Row order of the TreasureChest sheet: a member's number is its row index. The lower-case name
/// plus "_chest" or "_crate" names the chest's icon and skeleton.
/// </summary>
public enum ChestID {
	/// <summary>
	/// Halloween, Thanksgiving, Christmas and Valentine sit at 4 to 7, and Big, Giant and Epic at 8
	/// to 10 share their names with BigCrate, GiantCrate and EpicCrate, which are 35 to 37 in
	/// AmuletID.
	/// </summary>
	Wood,
	Silver,
	Gold,
	Platinum,
	Halloween,
	Thanksgiving,
	Christmas,
	Valentine,
	Big,
	Giant,
	Epic
}

public enum CooldownID {
	/// <summary>
	/// Counting from Energy at 0 gives TortoiseToken 7, UnlimitedEnergy 20 and ExpertTicket 24.
	/// Casting AmuletID.TortoiseToken (10) to CooldownID gives ManekiNeko, because 10 is ManekiNeko
	/// here.
	/// </summary>
	Energy,
	Ticket,
	SocialEnergy,
	Chest1,
	Chest2,
	Chest3,
	DailyBonus,
	TortoiseToken,
	PhoenixToken,
	FairyPendant,
	ManekiNeko,
	CoinBox,
	SheepToken,
	OwlToken,
	GraduationCap,
	FourLeafClover,
	TortoiseTokenRefill,
	PhoenixTokenRefill,
	DailyLimitedReset,
	MonthlyLimitedReset,
	/// <summary>
	/// UnlimitedEnergy through DoubleExp (20 to 23) keep the CustomBoosterID order, each exactly 20
	/// above its CustomBoosterID number.
	/// </summary>
	UnlimitedEnergy,
	DoubleMaterials,
	DoubleMinigameReward,
	DoubleExp,
	ExpertTicket
}

public enum CurrencyID {
	/// <summary>
	/// Money 0 and Gem 1 match the first two GlobalPanelType members, but RegularType numbers them
	/// 1 and 2 because its None takes 0.
	/// </summary>
	Money,
	Gem
}

/// <summary>
/// The sub-tabs of the shop's currency pack tab, in WShop.subTabNames order.
/// </summary>
public enum CurrencyPackSubTabType {
	/// <summary>
	/// Gems here is spelled Gem in NotificationsID, where Special, Money, Gem and Item run 25 to
	/// 28. A lookup by name between the two enums must account for that spelling.
	/// </summary>
	Special,
	Money,
	Gems,
	Item
}

public enum CustomBoosterID {
	UnlimitedEnergy,
	DoubleMaterials,
	DoubleMinigameReward,
	DoubleExp
}

public enum DecorID {
    /// <summary>
    /// Thirty-six upper-case members, STAIRS at 0 to MUSIC_INSTRUMENT at 35. ToString gives text
    /// such as TV_SET, and Enum.Parse that does not ignore case accepts only that exact spelling.
    /// </summary>
    STAIRS,
	SOFA,
	STAIRS_HANDRAIL,
	SMALL_PLANT,
	CAT_BED,
	ROCKING_CHAIR,
	WINDOW,
	CURTAIN,
	FIREPLACE,
	CARPET,
	DOOR,
	TV_SET,
	BOOKSHELF,
	CERAMIC,
	FLOOR,
	LOWER_WALL,
	PILLAR,
	RUGS,
	TELEPHONE,
	FLOOR_LAMP,
	AQUARIUM,
	SMALL_STATUE,
	WALL_LAMP,
	UPPER_WALL,
	TALL_PLANT,
	WALL_DECORATION,
	BIRD_CAGE,
	STATUE_BASE,
	DECO_PLANT,
	LOBBY_FLOOR,
	FOUNTAIN,
	GRANDFATHER_CLOCK,
	BARTENDER_PLACE,
	BARTENDER_STOOL,
	STATUE,
	MUSIC_INSTRUMENT
}

public enum DialogueID {
	/// <summary>
	/// Numbers follow declaration order only: HOG_Tutorial_1 is 0, Game_Opening 1, and the seasonal
	/// groups start at Halloween_Intro, 22.
	/// </summary>
	HOG_Tutorial_1,
	Game_Opening,
	Map_Tutorial,
	HOG_Tutorial_2,
	Decor_Tutorial_1,
	Decor_Tutorial_2,
	MaterialsM3_Tutorial,
	Mastery_Tutorial,
	Ryan_Events_1,
	Ryan_Events_2,
	PetEvent_1,
	PetEvent_2,
	PetEvent_3,
	Match3Hex_Tutorial,
	Solitaire_Tutorial,
	M3Drop_Tutorial,
	Onet_Tutorial,
	Storage_Tutorial,
	Hint_Purchase_Tutorial,
	Energy_Purchase_Tutorial,
	IAP_Promo,
	Hint_Promo,
	Halloween_Intro,
	Halloween_Costume,
	Halloween_Candy,
	Halloween_Tree,
	Halloween_EventComplete,
	Thanksgiving_Intro,
	Rory_Meetup,
	Complete_Rory_Task,
	Thanksgiving_Dinner,
	Thanksgiving_EventComplete,
	Christmas_Intro,
	Christmas_Ticket_Info,
	Christmas_Ending
}

public enum Direction {
    /// <summary>
    /// None is last (4), so a default Direction is Up rather than None; no direction has to be
    /// assigned explicitly.
    /// </summary>
    Up,
    Down,
    Left,
    Right,
    None
}

public enum EmmaOutfitID {
    Normal,
	Halloween,
	Christmas,
	Independence
}

public enum EventItemID {
	HalloweenCandy,
	ThanksgivingSpice,
	CandyCane,
	ValentineChocolate
}

public enum FeaturesID {
	/// <summary>
	/// Numbered 0 to 17 in order. QuestFlagID reuses several of these names with its own sparse
	/// numbers, for example ItemCollection is 0 here and 7 there, so the two do not convert by
	/// cast.
	/// </summary>
	ItemCollection,
	Storage,
	HOCoin,
	HOLogo,
	ObserveMode,
	DailyQuest,
	Achievement,
	DailyBonus,
	Chest,
	NPC,
	Cat,
	Shop,
	M3Materials,
	M3Honey,
	Solitaire,
	Onet,
	M3Drop,
	/// <summary>
	/// The trailing comma is legal in C# and adds no member.
	/// </summary>
	SendMagnifier,
}

public enum FindSeparating {
	/// <summary>
	/// NONE is 0, so an unset FindSeparating field means no separation.
	/// </summary>
	NONE,
	HORIZONTAL,
	VERTICAL
}

public enum GameDifficulty {
	Casual,
	Normal,
	Challenge
}

public enum GameState{
	/// <summary>
	/// Map is 0, so a GameState field holds Map until something assigns it.
	/// </summary>
	Map,
	PrepareGame,
	Playing,
	Highscore,
	GameOver,
	Pause,
	PreWinAnimations,
	Win,
	WaitForPopup,
	WaitAfterClose,
	BlockedGame,
	Tutorial,
	PreTutorial,
	WaitForPotion,
	PreFailed,
	RegenLevel
}

public enum GlobalPanelType{
	Money,
	Gem,
	Experience,
	Energy,
	Ticket,
	SocialEnergy,
	Storage,
	Influence
}

public enum HOGameMode {
	/// <summary>
	/// Sixteen modes, Classic at 0 through MagicLens at 15.
	/// </summary>
	Classic,
	Memory,
	Survival,
	OneByOne,
	ItemHunt,
	MemoryFlash,
	Express,
	MultiExpress,
	ClueSearch,
	PuzzleFill,
	Difference,
	UpsideDown,
	Monochrome,
	Mirror,
	Night,
	MagicLens
}

public enum HOObjectType {
	Normal,
	Background,
	BackgroundNotTouchable,
	Coin,
	Logo,
	Shadow,
	Cookies,
	Freeze,
	Animation,
	Event
}

public enum HOSearchMode {
	Picture,
	Silhouette,
	Tint,
	Word,
	Anagram,
	HalfBaked,
	Mystery,
	NegativeFilm
}

public enum Ingredients{
	/// <summary>
	/// None is 0 and the default for an unset field.
	/// </summary>
	None,
	Ingredient1,
	Ingredient2
}

public enum ItemCollectionID {
	AmericanBreakfast,
	Angklung,
	AntiqueVase,
	BambooOrnament,
	BeddingSet,
	AntiqueDocuments,
	BuildingTools,
	ClassicPainting,
	ClassicalMap,
	ClassicalMusic,
	ClassicalUrn,
	DeerHeadDecoration,
	DeskLamp,
	Desserts,
	DetectiveKit,
	DiningSet,
	DollHouse,
	EnglishBreakfast,
	ExoticPlantReplica,
	ExoticPlantSeeds,
	FlowerArrangement,
	FortuneCat,
	GardeningTools,
	GrandpaChair,
	HistoryBooks,
	HoneyJar,
	HouseMiniature,	
	JadeOrnament,
	JewelryStash,
	Jukebox,
	Kaleidoscope,
	KitchenSet,
	LadyOfTheLake,
	LibraryManager,
	StillLifePainting,
	PortraitPainting,
	LionStatue,
	LuckyCoin,
	PhantomMask,
	MiningTools,
	CrystalGuitar,
	MusicPlayer,	
	NewYorkLife,
	ObservationTools,
	OfficeTools,
	OutdoorRecording,
	Pattiserie,
	PersianCandle,
	PhoneRepairKit,
	RarePlants,
	SecretRecipe,
	ShipInBottle,
	SummerVacation,	
	Thanksgiving,
	TimeCapsule,
	ToolboxKit,
	VintagePurse,
	WinterEssentials,
	BreakfastFood,
	FormalWear,
	BusinessTrip,
	HalloweenParty,
	PumpkinMakeover,
	PumpkinTreats,
	FloralOverload,
	ThankfulTree,
	ConrucopiaAplenty,
	ChristmasWreath,
	ChristmasGiftCard,
	ChristmasCookiesSet,
	SnowmanOutfit,
	AncientStatue,
	WineCollection,
	TravelKit,
	CookingSpecial,
	WinterAccessories,
	SecurityCube,
	MovieTime,
	UniqueDragonSculpt,
	GoldEmblemMemoir,
	ExerciseCourse,
	GearModifiedSculpt,
	MasterChefTrophy,
	LovelyBouquetSet,
	ValentineDinnerCooking,
	ValentineSweetsPack,
	SweetPresent,
	CasualOutfit,
	TheaterPlay,
	BestService,
	SportsClubCheer,
	MedicalTrainer,
	BeautyKit,
	OrientalLife,
	SeasideVacation,
	SportFestival,
	FashionPlan,
	DanceParty,
	KidsDream,
	DesignCreator,
	ClassicLiterature,
	CarnivalHoliday,
	LimitedFilateliAlbums,
	TimeConstructHistory,
	HistoricalAncientFigure,
	HomeInspire,
	GardenPlanner,
	AnimalCare,
	PlaygroundMiniature,
	FloralEncyclopedia
}

public enum ItemID {
	/// <summary>
	/// The trailing comma after FurBall is allowed. Appending new members after it keeps every
	/// existing number, while inserting one earlier renumbers everything after it.
	/// </summary>
	ActionCam,
	Album,
	WaterproofCase,
	Bagel,
	Bamboo,
	OreBucket,
	BeachBall,
	BedLinen,
	Bee,
	Bell,
	Binoculars,
	Bolster,
	Bolt,
	Book,
	Bottle,
	Bowl,
	Box,
	Brooch,
	Brush,
	LightBulb,
	Candle,
	Cat,
	Microphone,
	Clay,
	Cleaver,
	Coat,
	Coffee,
	OldCoins,
	ColoredBeads,
	Cookies,
	Computer,
	Cracker,
	Cup,
	Decoder,
	Discs,
	DisplayCase,
	Doll,
	EarMuff,
	Flower,
	Fork,
	Frame,
	FryingPan,
	Crystal,
	GingerTea,
	Gingerbread,
	Glasses,
	Glove,
	GoldenThread,
	Gramophone,
	Hammer,
	Hanger,
	RigidFoam,
	Hat,
	Headphone,
	Helmet,
	Honeycomb,
	HotDog,
	Ink,
	Jacket,
	Jade,
	KeyLimePie,
	Knife,
	Ladle,
	Lamp,
	LibraryCard,
	Loupe,
	Timber,
	Magazine,
	Map,
	Mask,
	Matchbox,
	Microscope,
	Mirror,
	Monocular,
	Net,
	Notebook,
	Notes,
	Oil,
	Palette,
	Paper,
	Papyrus,
	Pen,
	Photo,
	Pickaxe,
	Pillow,
	SmokingPipe,
	MonkeyWrench,
	Pizza,
	Plant,
	Plate,
	Pot,
	PotatoChips,
	Pouch,
	Pudding,
	Rake,
	Ribbon,
	Ruler,
	Saw,
	Scissors,
	Screwdriver,
	Scroll,
	Scythe,
	Seed,
	Shades,
	Ship,
	Shovel,
	Sickle,
	Smoothie,
	SolderingIron,
	SpareBatteries,
	Spoon,
	Stone,
	SugarCube,
	Sunblock,
	Sword,
	Tea,
	Toaster,
	Toys,
	Tripod,
	Tube,
	Turkey,
	Tweezers,
	Umbrella,
	Waffle,
	WateringCan,
	Weeds,
	Wire,
	Wrench,
	Balloon,
	BandAid,
	CatEar,
	CookHat,
	DrillBit,
	Duster,
	Eraser,
	Feather,
	Glue,
	Headband,
	Horn,
	Juice,
	LemonSlice,
	Padlock,
	Pasta,
	Pencil,
	Pipe,
	Plier,
	RabbitEar,
	Razor,
	Recorder,
	RubberBand,
	Sandals,
	Scarf,
	Stylus,
	Teapot,
	Watch,
	Dough, 
	Hoe,
	Mixer,
	Passport,
	Suitcase,
	Cereal,
	Milk,
	Bracelet,
	Shoes,
	Belt,
	Trousers,
	Dress,
	Sock,
	AlmondOwlShortbread,
	BatCookies,
	CreepyBranch,
	Cutter,
	DarkCandyApple,
	GhostTartlets,
	Pumpkin,
	RedWine,
	Skeleton,
	SpookyCandle,
	SpookyGlasses,
	WitchHat,
	WitchCupcake,
	GreenBean,
	Cheese,
	Pepper,
	Salt,
	OliveOil,
	Nuts,
	Fruits,
	Wheats,
	Basket,
	ThankfulCard,
	Leaves,
	Branch,
	Ornament,
	Vase,
	Baubles,
	Santa,
	Card,
	FirTree,
	SnowmanButton,
	SnowmanEarmuff,
	SnowmanHat,
	SnowmanMittens,
	SnowmanScarf,
	Dragon,
	Dumbbell,
	Egg,
	Gears,
	GoldBar,
	GoldChain,
	Locket,
	Marbles,
	Medal,
	Napkin,
	Necklace,
	RecipeBook,
	SculptKnife,
	Spray,
	Stopwatch,
	Towel,
	Wings,
	GoldenBowl,
	Sweets,
	LovelyWrapper,
	Wine,
	ValentineCard,
	Perfume,
	Cakes,
	Polaroid,
	Lollipop,
	Hairpin,
	Fan,
	Gown,
	MakeupSet,
	CarbonateDrink,
	FrenchFries,
	NamePlate,
	Tray,
	Megaphone,
	Cap,
	Popcorn,
	MovieTicket,
	PomPoms,
	Flashlight,
	AidKit,
	Lotion,
	CurlingIron,
	MeatBun,
	Chopsticks,
	Lantern,
	Pareo,
	Sunglasses,
	Baton,
	Trophy,
	Purse,
	InvitationCard,
	Guitar,
	Wok,
	Mitten,
	Sand,
	Pail,
	Heels,
	RainbowHourglass,
	Liquid,
	WindingKey,
	Blocks,
	DigitalClock,
	StoryBook,
	Kite,
	CottonCandy,
	Headlamp,
	ClownFigure,
	Paintbrush,
	Parchment,
	Stamp,
	Sundial,
	Gift,
	Totem,
	Artifact,
	Catalogue,
	AlbumCase,
	Pitchfork,
	Planks,
	Hay,
	NoticeBoard,
	Syringe,
	Clipper,
	Quill,
	Disinfectant,
	Boots,
	Stand,
	Sandbox,
	FurBall,
}

public enum ItemRarityID {
	/// <summary>
	/// Ordinary 0 up to Epic 3, so comparing values with &lt; or &gt; ranks rarity in declaration
	/// order.
	/// </summary>
	Ordinary,
	Uncommon,
	Rare,
	Epic
}

public enum ItemsTypes
{
    /// <summary>
    /// NONE is 0, the value of an unset ItemsTypes field.
    /// </summary>
    NONE,
    VERTICAL_STRIPPED,
    HORIZONTAL_STRIPPED,
    PACKAGE,
    BOMB,
    INGREDIENT
}

/// <summary>
/// Gold is the normal star count, Emerald the mastery stars above it.
/// </summary>
public enum LevelStarType {
	Gold,
	Emerald
}

public enum LIMIT
{
    MOVES,
    TIME
}

public enum LimitedItemID {
	/// <summary>
	/// ExpressPass2 is 0 here, the member that AmuletID lacks. RegularPass is 1 here.
	/// </summary>
	ExpressPass2,
	RegularPass,
	MonthlyIAP1,
	MonthlyIAP2,
	MonthlyIAP3,
	HintPack1,
	HintPack2,
	HintPack3,
	Special_Booster_1,
	Special_Booster_2,
	WishlistItemPack,
	AnniversaryPack,
	EnergyShareBonus
}

public enum LimitedItemType {
	Daily,
	Monthly,
	Forever,
	SeasonalEvent
}

public enum LocalNotificationID {
	/// <summary>
	/// The numbers are positions 0 to 4, not the day counts in the names: Day29 is 4.
	/// </summary>
	Day1,
	Day3,
	Day6,
	Day14,
	Day29,
	EnergyFull,
	TicketFull,
	ChestUnlocked,
	DailyBonusAvailable
}

public enum MailType {
	TITLE_NEWS,
	SOCIAL_HELP,
	APPREQUEST_ITEMS,
	REFERRAL,
	IAP_TREAT
}

public enum Match3Mode
{
    Drop,
    Flower,
    Material,
    Clear,
    Cooking
}

public enum MaterialType
{
    /// <summary>
    /// The five materials are 0 to 4 and AllCombined comes after them at 5, so looping 0 to 4
    /// covers the single materials only.
    /// </summary>
    Lumber,
    Nails,
    Brick,
    Iron,
    Paint,
    AllCombined
}

public enum MiniDialogArrow
{
	AUTO,
	BOTTOM_LEFT,
	BOTTOM_RIGHT,
	TOP_LEFT,
	TOP_RIGHT
}

public enum NotificationsID {
	/// <summary>
	/// Thirty-one members, MG_Material at 0 through IAPTreat at 30.
	/// </summary>
	MG_Material,
	MG_Honey,
	MG_Solitaire,
	MG_Onet,
	MG_DropCoin,
	Minigames,
	Mailbox,
	Achievement,
	Chest,
	DailyBonus,
	ItemCollection,
	DailyQuest,
	CheckInReward,
	Blueprint1,
	Blueprint2,
	Blueprint3,
	MainQuest,
	Shop,
	ShopTab,
	MarketTab,
	Helper,
	Consumable,
	Booster,
	Crate,
	EventMarket,
	Special,
	Money,
	Gem,
	Item,
	EventShop,
	IAPTreat
}

/// <summary>
/// The shop's tabs, in WShop.subTabNames order.
/// </summary>
public enum PageDisplayTabType {
	Shop,
	CurrencyPack
}

public enum PanelDirection{
    UP,
    DOWN,
    LEFT,
    RIGHT
}

public enum ParseRegularFormat {
	/// <summary>
	/// The explicit values equal what implicit numbering would give. The trailing comma after Quest
	/// adds no member.
	/// </summary>
	Normal = 0,
	NormalWithAmount = 1,
	NormalWithAmountPlus = 2,
	Chest = 3,
	ItemCollection = 4,
	Quest = 5,
}

public enum QuestFlagID {
	/// <summary>
	/// Values are sparse (2, 4, 7 up to 43). Casting an int between them, such as 3, gives an
	/// unnamed QuestFlagID that Enum.IsDefined rejects, and the default 0 is not a named member.
	/// </summary>
	MasteryStar = 2,
	Observe = 4,
	ItemCollection = 7,
	Storage = 8,
	HOCoin = 10,
	DailyQuest = 12,
	HOLogo = 14,
	Achievement = 15,
	DailyBonus = 16,
	Chest = 17,
	NPC = 21,
	M3Honey = 29,
	Cat = 35,
	Shop = 37,
	Solitaire = 43
}

public enum QuestTaskLabel {
	/// <summary>
	/// Numbered by position from JUMBLE_SALE_NO_TERMINATE_AT at 0. ToString yields these upper-case
	/// names, so text lookups match only this exact spelling unless case is ignored.
	/// </summary>
	JUMBLE_SALE_NO_TERMINATE_AT,
	CUSTOMERS_MOOD,
	DECOR_BUY,
	OBSERVE_MODE,
	USE_HINT_AT,
	ITEM_DROP_AT,
	STORAGE_VIEW,
	ZOOM_IN,
	ZOOM_OUT,
	COIN_FIND,
	ORI_LOGO,
	ACHIEVEMENT_VIEW,
	SHOP_BUY,
	USE_HINT_AT_WHAT,
	MASTERY_STAR_COUNT,
	TRADE_ITEM_NPC,
	SERVE_CUSTOMERS_AT,
	STORAGE_EXPAND,
	ITEM_COLLECTION_FIND,
	CONSUME_ITEM,
	BOOSTER_USE,
	LOGIN_DAY_ROW,
	COLLECT_HONEY,
	DAILY_BONUS_GET,
	TREASURE_CHEST_OPEN,
	FACEBOOK_CONNECT,
	DECOR_OWN_COUNT,
	SYSTEM_SUGGESTGAME,
	FACEBOOK_SHARE_LEVEL,
	LEVEL_UP,
	EARN_MONEY,
	GATHER_MATERIALS,
	FACEBOOK_INVITE,
	BENJI_CHALLENGE,
	FACEBOOK_VISIT,
	SOCIAL_HELP,
	ITEM_COLLECTION_COMPLETE,
	JUMBLE_SALE_NOHINTS,
	ITEM_COLLECTION_COLLECT,
	ACHIEVEMENT_UNLOCK,
	SYSTEM_RATING,
	SELL_ITEMS_AT,
	SERVICE_SPEED_AT,
	DECOR_SET_OWN,
	SATISFACTION_AT,
	SOCIAL_GIFTING,
	CHANGE_DECOR,
	CHAIN_BONUS_AT,
	PLAY_SOLITAIRE,
	HARVEST_FLOWER,
	ACHIEVEMENT_STAR,
	FACEBOOK_SHARE_ACHIEVEMENT,
	DAILY_QUEST_DONE,
	DAILY_QUEST_COMPLETE,
	DECOR_VARIANT,
	FACEBOOK_SHARE_LEVELUP,
	PLAY_M3COIN,
	PLAY_TILECONNECT,
	CHECK_VIP,
	FIND_HALLOWEEN_CANDY,
	COLLECT_HONEY_AMOUNT,
	COMPLETE_CAT_COSTUME,
	CONTRIBUTE,
	CHECK_OUT_HALLOWEEN_IAP,
	RYAN_HALLOWEEN_DECOR,
	BEN_HALLOWEEN_DECOR,
	MASTERY_STAR_AT,
	COMPLETE_EMMA_COSTUME,
	TRADE_HALOWEEN_CANDY,
	TRADE_HONEY,
	ITEM_DROP_SCENE_EVENT,
	MASTERY_AT_EVENT,
	TRADE_NAIL,
	FIND_THANKSGIVING_SPICE,
	TRADE_THANKSGIVING_SPICE,
	TRY_THANKSGIVING_STATUE,
	CHECK_OUT_THANKSGIVING_IAP,
	SATISFACTION_EVENT,
	HAPPY_FACE,
	COIN_FIND_AT,
	ORI_LOGO_AT,
	JUMBLE_SALE_NOHINTS_AT,
	ITEM_COLLECTION_GIVE,
	FIND_CANDY_CANE,
	HONEY_TRADE_MINIGAME,
	VISIT_FRIENDS,
	GIVE_CANDY_CANE,
	TRADE_ITEM_WITH_STAR,
	TRY_CHRISTMAS_TREE,
	JUMBLE_SALE_EVENT_TYPE,
	SOCIAL_SEND_ENERGY,
	SCREENSHOT_TAKE,
	GET_COIN_MINIGAME_M3COIN,
	TRY_CHRISTMAS_TREE_2,
	SCREENSHOT_SHARE,
	ITEM_COLLECTION_CRAFT,
	COLLECT_CHEST,
	TRADE_WOOD,
	TRADE_MAGNIFIER,
	QUEST_COMPLETE,
	SERVE_CUSTOMERS_NO_TERMINATE,
	JUMBLE_SALE_SCENE,
	BOOSTER_USE_COUNT,
	REFILL_ENERGY,
	FIND_VALENTINE_CHOCOLATE,
	TRY_VALENTINE_TREE,
	FB_LIKE,
	REPUTATION_COUNT,
	BOOSTER_USE_SPECIFIC_COUNT,
	HINT_USE_SPECIFIC_COUNT
}

public enum RegularType {
	/// <summary>
	/// Explicit values run 0 to 26 with no gap. None at 0 is what an unset RegularType field holds.
	/// </summary>
	None = 0,
	Money = 1,
	Gem = 2,
	Energy = 3,
	MaxEnergy = 4,
	Experience = 5,
	SocialEnergy = 6,
	MaxSocialEnergy = 7,
	Ticket = 8,
	Influence = 9,
	Material = 10,
	Item = 11,
	ItemCollection = 12,
	EventItem = 13,
	Amulet = 14,
	Chest = 15,
	Storage = 16,
	PetItem = 17,
	Crate = 18,
	CustomBooster = 19,
	SeasonalItem = 20,
	DecorItem = 21,
	SpecialDecor = 22,
	ExtraItemPreview = 23,
	BackupsToken = 24,
	CheatsToken = 25,
	Costume = 26
}

public enum RewardedAdsType {
	GetLifes,
	GetGems,
	GetGoOn
}

public enum SceneID {
	InitScene,
	HomeScene,
	LevelSelectScene,
	HiddenObjectScene,
	Match3Scene,
	Match3HexScene,
	TitleScene,
    OpeningScene,
	OnetScene,
	SolitaireScene
}

public enum ServerTimeStatus {
	/// <summary>
	/// NotAvailable is 0, so a fresh field reads as not available until it is set to Fetching or
	/// Available.
	/// </summary>
	NotAvailable,
	Fetching,
	Available
}

public enum SoundDuckingSetting {
    /// <summary>
    /// Plain values without a Flags attribute: DuckAll is its own member, 3, rather than a
    /// combination to test bit by bit.
    /// </summary>
    DoNotDuck,
    OnlyDuckSFX,
    OnlyDuckMusic,
    DuckAll
};

public enum SoundPocketType {
    Additive,
    Subtractive
};

public enum SquareTypes
{
    /// <summary>
    /// NONE is 0 and the default; EMPTY is a separate value, 1.
    /// </summary>
    NONE,
    EMPTY,
    BLOCK,
    WIREBLOCK,
    SOLIDBLOCK,
    DOUBLEBLOCK,
    UNDESTROYABLE,
    THRIVING
}

public enum StorageItemType {
	Booster,
	Hint,
	WishlistItem,
	ItemCollection,
	EventItem,
	Material,
	PetItem
}

public enum Target
{
    SCORE,
    COLLECT,
    INGREDIENT,
    BLOCKS
}

public enum TipsLocation {
	SummaryHO,
	SummaryAll
}

public enum TooltipArrow {
	/// <summary>
	/// AUTO is 0 and the default. MiniDialogArrow also starts with AUTO, but TOP_LEFT is 3 there
	/// and 2 here, so the two enums do not convert by cast.
	/// </summary>
	AUTO,
	TOP,
	TOP_LEFT,
	TOP_RIGHT,
	BOTTOM,
	BOTTOM_LEFT,
	BOTTOM_RIGHT,
	LEFT,
	LEFT_TOP,
	LEFT_BOTTOM,
	RIGHT,
	RIGHT_TOP,
	RIGHT_BOTTOM
}
