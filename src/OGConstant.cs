using System.Collections.Generic;

/// <summary>
/// The game's settings that the plugin kit reads. ZenneRoMgr must come first in the Script Execution
/// Order, so that its InitPlugins runs before anything else. The analytics keys and ad ids are
/// left empty: no keys are kept in the source.
/// </summary>
public static class OGConstant
{
	public const int GameFps = 60;

	public const string Sku = "springjump";
	public const string AppleAppId = "";
	public const string AndroidPackageName = "com.example.springjump";

	// No fixed address: the kit's server is looked for on this machine.
	public const string OGServerHostName = "localhost";

	public const string OGAnalyticsGameKeyIOS = "";
	public const string OGAnalyticsSecretKeyIOS = "";
	public const string OGAnalyticsGameKeyAndroid = "";
	public const string OGAnalyticsSecretKeyAndroid = "";
	public static readonly string[] OGAnalyticsCustomDimension01 = { "Editor", "Device" };
	public static readonly string[] OGAnalyticsResourceCurrencies = { "Coin", "Character", "CrossSellApp" };
	public static readonly string[] OGAnalyticsResourceItemTypes = { "CoinEarn", "CoinSpent", "CharacterReward", "CharacterBuy", "AppCrossed" };
	public const string OGAnalyticsLevelUnit = "Platform";
	public static readonly int[] OGAnalyticsEndlessLevelIntervals = { 5, 10, 25, 50, 75, 100 };
	public static readonly List<int> OGAnalyticsTuningIntervalsInMinutes = new List<int> { 1, 3, 5, 10, 15, 30, 60 };

	public const string MMediaAdIOSBannerApId = "";
	public const string MMediaAdIOSRectangleApId = "";
	public const string MMediaAdIOSInterstitialApId = "";
	public const string MMediaAdAndroidBannerApId = "";
	public const string MMediaAdAndroidRectangleApId = "";
	public const string MMediaAdAndroidInterstitialApId = "";

	// One name for each skin in SCharacter.m_listCharacterSkins, in the same order.
	public static readonly string[] CharacterNames = { "Chick", "Parrot", "Crow" };

	public const string AskTitle = "Enjoying the game?";
	public const string AskMessage = "Would you rate it in the store?";
	public const string ThankTitle = "Thank you!";
	public const string ThankMessage = "Your rating helps us a lot.";
	public const string AskTitleIncent = "Free {0} coins!";
	public const string AskMessageIncent = "Rate the game in the store and get {0} coins.";
	public const string ThankTitleIncent = "Thank you!";
	public const string ThankMessageIncent = "Here are your {0} coins.";
}
