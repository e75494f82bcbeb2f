/*
 * Game-wide settings asset, grouped by inspector headers. VeltenixFlow reads the scene name, coin
 * cheat, audio prefab, rate threshold and store target from it. Ads reads the banner position,
 * interstitial frequency and ad ids, and CharacterManager reads the character list. Several
 * consumers copy values in their Awake or Start, so edits made at runtime are not seen afterwards.
 */
using UnityEngine;

/// <summary>
/// Holds all game settings in one asset. VeltenixFlow reads it in Awake through
/// ConfigurationReference and throws if it is missing.
/// </summary>
public class VeltenixFlowConfiguration : ScriptableObject {
    /// <summary>
    /// VeltenixFlow.Start unloads this scene, loads it additively and makes it active. It must
    /// contain a VeltenixFlowImplementation, or initialize throws.
    /// </summary>
    [Header("VeltenixFlow")]
    [Tooltip("The name of the game main scene")]
    public string gameScene = "main";

    /// <summary>
    /// FRENCH_PREMIUM suppresses the banner in Ads.Start and the rate popup in setState. It also
    /// makes CharacterManager change any negative price to 100.
    /// </summary>
    [Header("Build Target")]
    [Tooltip("Sets the build target")]
    public StoreTarget storeTarget;

    [Tooltip("Makes black strings white in some screens")]
    public bool useWhiteLabels;

    [Tooltip("Game Icon for rate popup and other uses.")]
    public Texture2D icon;

    [Tooltip("Logo texture to be displayed in the screenshot and menus.")]
    public Texture2D gameLogoTexture;

    /// <summary>
    /// When above 0, VeltenixFlow.initialize sets the coin total to this value on every launch,
    /// replacing the saved total rather than adding to it. With 500, the player starts each session
    /// with exactly 500 coins.
    /// </summary>
    [Header("Cheats (set to 0 for release!)")]
    [Tooltip("Starting amount of coins. Set to 0 for release!")]
    public int moneyCheat;

    [Tooltip("Enables characters in game")]
    public bool charactersEnabled = true;
    /// <summary>
    /// CharacterManager sets each element's id to its index here, so reordering the array changes
    /// which character a saved id points to. The ids and the FRENCH_PREMIUM price changes are
    /// written into the shared Character assets themselves.
    /// </summary>
    [Header("Characters")]
    [Tooltip("Array of Characters, or a subclass of Character specific for the game")]
    public Character[] characters;
    [Tooltip("Amount of coins from which the Tier 2 characters start")]
    public int characterTier2Start = 0;
    [Tooltip("Amount of coins from which the Tier 3 characters start")]
    public int characterTier3Start = 0;

    // ads ids
    public string bundleIdIos;
    public string androidTrackingCode;
    public string iosTrackingCode;
    /// <summary>
    /// Ads.Start copies this into its own field.
    /// </summary>
    [Header("Ads")]
    [Tooltip("Turn test mode on or off. Turn off for release!")]
    public bool testMode;
    
    [Tooltip("Displays the score ingame")]
    public bool displayScoreIngame = true;

    [Header("In-app purchase products")]
    [Tooltip("Products purchasable from in-game, 'noads' product is used by VeltenixFlow")]
    public VeltenixProduct[] products;

    [Header("Language")]
    [Tooltip("The reference font to be used everywhere by NGUI")]
    public UIFont[] referenceFonts;
    [Tooltip("The NGUI bitmap font to be used if there aren't strange characters")]
    public UIFont[] bitmapFonts;
    [Tooltip("The NGUI truetype font to be used if the language contains strange characters")]
    public UIFont[] dynamicFonts;
    [Tooltip("Force english language, to be used during testing")]
    public bool forceEnglish;
    
    [Header("Audio")]
    [Tooltip("A gameObject that contains child gameObjects with an AudioSource each. These can then be triggered using Audio.instance.playName(\"clipName\")")]
    public GameObject gameAudio;

    [Tooltip("Enables or disables the whole coin functionality altogether")]
    public bool enableCoins = true;
    [Tooltip("Displays the coins ingame (only works if enableCoins is activated)")]
    public bool displayCoinsIngame = true;

    [HideInInspector]
    public int scoreForBronze = int.MaxValue - 3;
    [HideInInspector]
    public int scoreForSilver = int.MaxValue - 3;
    [HideInInspector]
    public int scoreForGold = int.MaxValue - 3;
    [HideInInspector]
    public int bronzeCoins = 0;
    [HideInInspector]
    public int silverCoins = 0;
    [HideInInspector]
    public int goldCoins = 0;
    [HideInInspector]
    public int noMedalVideoReward;
    
    [Tooltip("Enable revive (only works if enableCoins is activated)")]
    public bool enableRevive = true;

    [Header("Game Services")]
    [Tooltip("Leaderboard IDs for Google Play Games")]
    public string[] GoogleLeaderboards = new string[] { "YOUR_GOOGLE_LEADERBOARD_ID" };
    [Tooltip("Leaderboard IDs for Game Center")]
    public string[] iOSLeaderboards = new string[] { "artikflow.ranking" };
    [Tooltip("Leaderboard IDs for Playphone")]
    public string[] playphoneLeaderboards = new string[] { "11000" };
    [Tooltip("Achievement IDs for Google Play Games")]
    public string[] GoogleAchievements = new string[] { "YOUR_GOOGLE_ACHIEVEMENT_ID_1", "YOUR_GOOGLE_ACHIEVEMENT_ID_2", "YOUR_GOOGLE_ACHIEVEMENT_ID_3", "YOUR_GOOGLE_ACHIEVEMENT_ID_4", "YOUR_GOOGLE_ACHIEVEMENT_ID_5" };
    [Tooltip("Achievement IDs for Game Center")]
    public string[] iOSAchievements = new string[] { "artikflow.achievement1", "artikflow.achievement2", "artikflow.achievement3", "artikflow.achievement4", "artikflow.achievement5" };
    [Tooltip("Achievement IDs for Playphone")]
    public string[] playphoneAchievements = new string[] { "12000", "12001", "12002", "12003", "12004" };

    [Header("Sharing")]
    [Tooltip("Text displayed during sharing dialogs")]
    public string sharingText = "I made a score of % in this wonderful game!";
    [Tooltip("Turn on to show the banner at the bottom, off to show at the top")]
    public bool bannerAtBottom = true;
    [Tooltip("Every how many games an intestitial is shown")]
    public int interstitialFrequency = 5;

    [Header("FlowButtons")]
    [Tooltip("URL to forward in the rate panel, Android. % gets replaced with bundle id.")]
    public string Android_StarUrl = "https://play.google.com/store/apps/details?id=%";
    [Tooltip("URL to forward in the rate panel, Playphone. % gets replaced with bundle id.")]
    public string Playphone_StarUrl = "psgn://getgames.info/?jump_to=gamedetails&id=YOUR_PLAYPHONE_ID";
    [Tooltip("URL to forward in the rate panel, iOS. % gets replaced with bundle id.")]
    public string iOS_StarUrl = "http://www.appstore.com/";
    
    [Header("StartScreen")]
    [Tooltip("Daily reward times in minutes. The last one loops.")]
    public int[] timeForRewards = new int[] { 3, 6, 30, 60, 360 };
    [Tooltip("Coins given with the daily reward.")]
    public int dailyPrize = 100;

    [Header("Shop")]
    [Tooltip("URL opened when the with FB Buy characters")]
    public string Facebook_buy_Url = "http://www.facebook.com/examplestudio";
    [Tooltip("URL opened when the with Twitter Buy characters")]
    public string Twitter_buy_Url = "https://twitter.com/examplestudio";
    [Tooltip("URL opened when the with Instagram Buy characters")]
    public string Instagram_buy_Url = "https://www.instagram.com/example.studio/";
    [Tooltip("Height of the character in the char selection and death screens.")]
    public float characterHeight = 117f;

    [Header("GameplayScreen")]
    [Tooltip("How many coins does it cost to revive")]
    public int coinsToRevive = 20;
    [Tooltip("Is the revive close button available?")]
    public bool canCancel = true;
    [Tooltip("How many seconds the revive popup appears")]
    public int timeToRevive = 10;

    [Header("LostScreen")]
    [Tooltip("Linked URL in the more games button for Android")]
    public string Android_MoreURL = "https://play.google.com/store/search?q=pub:Example%20Studio";
    [Tooltip("Linked URL in the more games button for Playphone")]
    public string Playphone_MoreURL = "psgn://getgames.info/?jump_to=gamesbydeveloper&id=YOUR_PLAYPHONE_ID";
    [Tooltip("Linked URL in the more games button for iOS")]
    public string iOS_MoreURL = "http://www.appstore.com/";
    [Tooltip("How many coins to give with the rewarded video")]
    public int videoReward = 80;
    [Tooltip("Every how many games the rewarded video should be shown")]
    public int videoAdFrequency = 2;

    [Header("Popup Rate")]
    [Tooltip("After how many deaths to show the rate popup")]
    public int gameToShowRate = 7;

    [Header("Popup IAP")]
    [Tooltip("Only in the first session, after how many games show the IAPs")]
    public int gameToShowIAP = 6;

    [Header("Ads")]
    public string HeyzapId = "YOUR_HEYZAP_PUBLISHER_ID";
    /// <summary>
    /// Passed, together with the iOS id, to Vungle.init in Ads.Start.
    /// </summary>
    public string VungleAndroidId = "YOUR_VUNGLE_ANDROID_APP_ID";
    public string VungleIosId = "YOUR_VUNGLE_IOS_APP_ID";

    [Header("WelbeVel and Google Analytics")]
    public string productName = "Veltenix Flow";
    public string bundleVersion = "1";

    /// <summary>
    /// DEFAULT_STORE is the first member, so a newly created asset targets it unless this is
    /// changed.
    /// </summary>
    public enum StoreTarget {
        DEFAULT_STORE, PLAYPHONE, FRENCH_PREMIUM
    }
}
