/*
 * Wires up a set of game-service plugins at startup and offers scene hooks that the game calls
 * when its home, level and result screens appear. Awake sets the frame rate and runs InitPlugins,
 * which initialises each plugin in a fixed order, each inside its own try/catch, and subscribes
 * this object's handlers to their delegates. Two private flags carry state between hooks within
 * one scene pass. The cross-sell flag lets the home banner step aside for a cross-sell popup, and
 * the rate-us flag stops the interstitial on a result screen that has offered the incentive
 * prompt. HomeScene_OnEnable and ResultScene_AfterScoreSavedToDb bundle the per-plugin hooks in
 * the order these flags need, and a debug menu drives every plugin and hook by hand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
using GameAnalyticsSDK.EventValidator;

/// <summary>
/// Used through Singleton&lt;ZenneRoMgr&gt;. Nearly all behaviour runs either from Awake or from
/// plugin callbacks subscribed during InitPlugins. The startup log below expects this script to run
/// before other scripts log anything.
/// </summary>
public class ZenneRoMgr : Singleton<ZenneRoMgr> {

    /// <summary>
    /// Name of the holder object that InstantiatePrefab parents new prefab instances under. The
    /// holder is looked up by this name, so an object with a different name is not found and a new
    /// holder gets created.
    /// </summary>
    public const string OGTechnologiesGameObjectName             = "OGTechnologies";

    // OGCrossSell
    private bool isShowingCrossSellInHomeScene;

    // OGRateUs
    private bool isShowingRateUsIncentInResultScene;

    public ZenneRoMgr() {
    }

    void Awake() {
        Application.targetFrameRate = OGConstant.GameFps;
        // Awake fires once per component, so the subscriptions happen once. Calling InitPlugins
        // again would add every delegate subscription a second time, and each handler would then
        // run twice per event.
        InitPlugins();
    }

    /// <summary>
    /// Please do NOT change the sequence of Init.
    /// </summary>
    public void InitPlugins() {
        // Later steps depend on earlier ones. OGStatsInit must come before OGAnalyticsInit, whose
        // handler subscribes to OG.Stats.onEveryMinuteDelegate. OGRemoteInit must come before
        // OGBackdoorInit, OGCrossSellInit and OGRateUsInit, which subscribe to its refresh
        // delegate or read OG.Remote.Config. Because each step catches its own exceptions, a
        // failing plugin is logged and the next step still runs.
        Debug.Log("========== ZenneRoMgr Init START! ==========\n(THIS MUST BE YOUR FIRST LOG MESSAGE!)\nIf not, please change your Script Execution Order. See OGConstant.cs.");

        OGDatastoreInit();
        OGStatsInit();
        OGNativeHelperInit();
        OGRemoteInit();
        OGBackdoorInit();
        OGAnalyticsInit();
        OGMmediaAdInit();
        OGCrossSellInit();
        OGRateUsInit();
        OGMatInit();

        Debug.Log("========== ZenneRoMgr Init DONE! ==========\n\n");
    }

    void OGDatastoreInit() {
        try {
            // Every plugin here follows this pattern: logging is on only in debug builds, and the
            // debug menu later forces it on.
            OG.Datastore.LogEnabled = Debug.isDebugBuild;
            OG.Datastore.Init(); // it will automatically save the database when the app is paused or quitted.
    
            // Runs inside the same try as Init, so if Init throws, the patch is skipped and only
            // the error is logged.
            GameDb.PatchDb();
        }
        catch (Exception e) {
            Debug.LogError("Exception caught: " + e.ToString());
        }
    }

    void OGStatsInit() {
        try {
            OG.Stats.LogEnabled = Debug.isDebugBuild;
            OG.Stats.Init(); // it will automatically save the db when the app is paused or quitted.

            // Advanced Usage - start
            OG.Stats.onEverySecondDelegate += OnEverySecond;
            // Both stats handlers are attached here; OGAnalyticsInit later adds a second minute
            // handler to the same delegate.
            OG.Stats.onEveryMinuteDelegate += OnEveryMinute;
            // Advanced Usage - End
        }
        catch (Exception e) {
            Debug.LogError("Exception caught: " + e.ToString());
        }
    }

    void OGNativeHelperInit() {
        try {
            // Advanced Usage - start
            OGNativeAppStore.Instance.onAppStoreCloseDelegate                      += OGNativeAppStore_OnInAppAppStoreClosed;
            // Advanced Usage - end
        }
        catch (Exception e) {
            Debug.LogError("Exception caught: " + e.ToString());
        }
    }

    void OGRemoteInit() {
        try {
            OG.Remote.LogEnabled = Debug.isDebugBuild;
            // Later reads of OG.Remote.Config in this class (thresholds, intervals, coin amounts)
            // use whatever the config holds at the moment they run, not a copy taken here.
            OG.Remote.Init(OGConstant.Sku, OGConstant.OGServerHostName);

            // Advanced Usage - start
            OG.Remote.onRemoteConfigRefreshedDelegate += OGRemote_OnRemoteConfigRefreshed;
            // Advanced Usage - end
        }
        catch (Exception e) {
            Debug.LogError("Exception caught: " + e.ToString());
        }
    }

    void OGBackdoorInit() {
        try {
            OG.Backdoor.LogEnabled = Debug.isDebugBuild;
            OG.Backdoor.Init(isLongPressRequired: false);

            // Advanced Usage - start
            OG.Backdoor.onShowBackdoorDelegate += OGBackdoor_OnShowBackdoor;
            // Subscribes to the remote plugin's delegate, which is why OGRemoteInit has to run
            // first.
            OG.Remote.onRemoteConfigRefreshedDelegate += OGBackdoor_OnRemoteConfigRefreshed;

            // Debug builds show the backdoor knob right away instead of waiting for the settings
            // screen to call OGBackdoor_SettingScene_OnEnable.
            if (Debug.isDebugBuild) {
                OGBackdoor_SettingScene_OnEnable();
            }
            // Advanced Usage - end
        }
        catch (Exception e) {
            Debug.LogError("Exception caught: " + e.ToString());
        }
    }

    void OGAnalyticsInit() {
        try {
            OG.Analytics.LogEnabled = Debug.isDebugBuild;
            // OGAnalytics_OnEveryMinute is subscribed only after this call returns, so if Init
            // throws, no per-minute snapshots are ever sent.
            OG.Analytics.Init(OGConstant.OGAnalyticsGameKeyIOS, OGConstant.OGAnalyticsSecretKeyIOS, OGConstant.OGAnalyticsGameKeyAndroid, OGConstant.OGAnalyticsSecretKeyAndroid, OGConstant.OGAnalyticsCustomDimension01, resourceCurrencies:OGConstant.OGAnalyticsResourceCurrencies, resourceItemTypes:OGConstant.OGAnalyticsResourceItemTypes);

            // Advanced Usage - start
            OG.Stats.onEveryMinuteDelegate += OGAnalytics_OnEveryMinute;
            // Advanced Usage - end
        }
        catch (Exception e) {
            Debug.LogError("Exception caught: " + e.ToString());
        }
    }

    void OGCrossSellInit() {
        try {
            OG.CrossSell.LogEnabled = Debug.isDebugBuild;

            // The download delay in hours is 0 in debug builds; release builds use the
            // remote-configured hours. The value is read once here, so a later remote refresh does
            // not change the delay passed to Init.
            OG.CrossSell.Init(OGConstant.Sku, OGConstant.OGServerHostName, "live", Debug.isDebugBuild ? 0 : OG.Remote.Config.OGCrossSellDownloadConfigOnlyAfterXHours, shouldDownloadConfigAfterOpenApp:true);

            // Advanced Usage - start
            OG.CrossSell.onAdPopupDelegate += OnCrossSellAdPopup;
            // The popup handler hides the banner and the cross button restores it. The tick and
            // install handlers only record analytics.
            OG.CrossSell.onCrossButtonClickedDelegate += OnCrossSellCrossButtonClicked;
            OG.CrossSell.onTickButtonClickedDelegate += OnCrossSellTickButtonClicked;
            OG.CrossSell.onAppInstalledDelegate += OnCrossSellAppInstalled;
            // Advanced Usage - end
        }
        catch (Exception e) {
            Debug.LogError("Exception caught: " + e.ToString());
        }
    }

    void OGRateUsInit() {
        try {
            OGRateUs.Instance.LogEnabled = Debug.isDebugBuild;
            // Each incent prompt text is built by formatting the remote coin amount into an
            // OGConstant template. The amount shown is therefore fixed at startup, while
            // OnRateUsAlertClosed awards the value current when the alert closes.
            OGRateUs.Instance.Init(OGConstant.Sku, OGConstant.AppleAppId, OGConstant.AndroidPackageName, OGConstant.OGServerHostName, OG.Remote.Config.OGRateUsMaxNumOfFeedbackPrompt, OGConstant.AskTitle, OGConstant.AskMessage, OGConstant.ThankTitle, OGConstant.ThankMessage, string.Format(OGConstant.AskTitleIncent, OG.Remote.Config.OGRateUsIncentCoins), string.Format(OGConstant.AskMessageIncent, OG.Remote.Config.OGRateUsIncentCoins), string.Format(OGConstant.ThankTitleIncent, OG.Remote.Config.OGRateUsIncentCoins), string.Format(OGConstant.ThankMessageIncent, OG.Remote.Config.OGRateUsIncentCoins));

            // Advanced Usage - start
            OGRateUs.Instance.onRateUsAlertClosedDelegate                          += OnRateUsAlertClosed;
            OGRateUs.Instance.onRateUsAlertShownDelegate                           += OnRateUsAlertShown;
            OGRateUs.Instance.onRateUsTutorialClosedDelegate                       += OnRateUsTutorialClosed;
            // Advanced Usage - end
        }
        catch (Exception e) {
            Debug.LogError("Exception caught: " + e.ToString());
        }
    }

    void OGMmediaAdInit() {
        try {
            OG.MmediaAd.LogEnabled = Debug.isDebugBuild;
            OG.MmediaAd.Init(OGConstant.MMediaAdIOSBannerApId, OGConstant.MMediaAdIOSRectangleApId, OGConstant.MMediaAdIOSInterstitialApId, OGConstant.MMediaAdAndroidBannerApId, OGConstant.MMediaAdAndroidRectangleApId, OGConstant.MMediaAdAndroidInterstitialApId, isAdProductionLive:false, adRefreshIntervalAndroidInSeconds:45);

            // Advanced Usage - start
            MmediaAdAgent.OnLeaveApplication                                       += OnBannerClickedLeavingApp;
            // A banner opening a full screen is handled the same way as a banner leaving the app,
            // and OnDismissScreen is the matching return, so both paths reach the same pair of
            // handlers.
            MmediaAdAgent.OnPresentScreen                                          += OnBannerClickedLeavingApp;
            MmediaAdAgent.OnDismissScreen                                          += OnBannerClickedReturningToApp;
            MmediaAdAgent.OnPresentScreenInterstitial                              += OnInterstitialShowFullPageAd;
            MmediaAdAgent.OnDismissScreenInterstitial                              += OnInterstitialCloseFullPageAd;

            // Requests the bottom-centred banner and one interstitial at startup. The scene hooks
            // later only show, hide or refresh these ads.
            OG.MmediaAd.LoadBannerAd(MmediaAd.AdLayout.Bottom_Centered);
            OG.MmediaAd.LoadInterstitialAd();
            // Advanced Usage - end
        }
        catch (Exception e) {
            Debug.LogError("Exception caught: " + e.ToString());
        }
    }

    void OGMatInit() {
        try {
            OG.Mat.LogEnabled = Debug.isDebugBuild;
            OG.Mat.Init();
        }
        catch (Exception e) {
            Debug.LogError("Exception caught: " + e.ToString());
        }
    }

    public void LevelScene_OnEnable() {
        // FPS recording runs only in debug builds. The on-screen display is explicitly turned off,
        // so the recorder records without drawing.
        if (Debug.isDebugBuild) {
            // Optional
            OGFpsRecorder.Instance.EnableOnScreenDisplay(display:false);
            OGFpsRecorder.Instance.BeginRecording(); 
        }
    }

    public void LevelScene_OnDisable() {
        if (Debug.isDebugBuild) {
            // Pairs with LevelScene_OnEnable and is also debug-only, so release builds never start
            // or stop the recorder.
            OGFpsRecorder.Instance.StopRecording();
        }
    }

    void OGDatastore_ResultScene_AfterScoreSavedToDb() {
        // Forces a disk write right after the score is stored instead of waiting for the
        // pause/quit auto-save. It is the last step of ResultScene_AfterScoreSavedToDb.
        OG.Datastore.SaveDbToDisk();
    }

    #region Callback / Events

    void OnEverySecond(int appTimeInSecond) {
    }

    void OnEveryMinute(int appTimeInMinute) {
    }

    void OGNativeAppStore_OnInAppAppStoreClosed() {
    }

    private void OGRemote_OnRemoteConfigRefreshed(bool isNewVersion) {
    }

    #endregion // Callback / Events

    public void OGBackdoor_SettingScene_OnEnable() {
        OG.Backdoor.ShowKnob();
    }

    public void OGBackdoor_SettingScene_OnDisable() {
        OG.Backdoor.HideKnob();
    }

    #region Callback / Events

    void OGBackdoor_OnRemoteConfigRefreshed(bool isNewVersion) {
        if (isNewVersion) {
            // Only a refresh that brings a new version updates the source and version shown in the
            // backdoor; refreshes of the same version are ignored.
            OG.Backdoor.SetRemoteConfigVersion(Singleton<OGRemote>.Instance.Config.ConfigSource, Singleton<OGRemote>.Instance.Config.ConfigVersion);
        }
    }

    void OGBackdoor_OnShowBackdoor() {
        // Explicityly specified log
        OG.Backdoor.LogEnabled = true;

        // Rebuilds the menu each time the backdoor opens. Before each section it forces that
        // plugin's logging on, and nothing here turns it back off, so opening the menu leaves
        // logging enabled even in builds that started with it off.
        OG.Backdoor.AddTitle("[ OGStarterKit ]");
        OG.Backdoor.AddButton("Print OGConstant", OGConstantUtil._PrintOGConstant);

        // Explicityly specified log
        OG.Datastore.LogEnabled = true;
        OG.Stats.LogEnabled = true;

        OG.Backdoor.AddTitle("[ OGDatastore ]");
        OG.Backdoor.AddButton("Print all Db", OG.Datastore._PrintAllData);
        OG.Backdoor.AddButton("Print OG Stats", Singleton<OGStats>.Instance.PrintStats);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Reset all Data", OG.Datastore._DeleteAllData);

        OG.Remote.LogEnabled = true;
        OG.Backdoor.AddTitle("[ OGRemoteConfig ]");
        OG.Backdoor.AddButton("Load Local", OG.Remote.LoadLocalConfig);
        OG.Backdoor.AddButton("Download Staging", OG.Remote._DownloadStagingConfig);
        OG.Backdoor.AddButton("Download Live", OG.Remote._DownloadLiveConfig);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Print My App's Remote Config", OG.Remote._PrintDiskConfig);
        OG.Backdoor.AddButton("Print Current Config", OG.Remote._PrintConfig);
        OG.Backdoor.AddButton("Reset Data", OG.Remote._ClearData);

        // Explicityly specified log
        OG.Analytics.LogEnabled = true;


        // Explicityly specified log
        OG.CrossSell.LogEnabled = true;
        OG.Backdoor.AddTitle("[ OGCrossSell ]");
        OG.Backdoor.AddButton("Popup CrossSell Ad", OG.CrossSell._ShowFullAd);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Download Staging Config", OG.CrossSell._DownloadStagingConfig);
        OG.Backdoor.AddButton("Download Live Config", OG.CrossSell._DownloadLiveConfig);
        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Print My App's CrossSell Config", OG.CrossSell._PrintMyCsConfig);

        OG.Backdoor.AddButton("Test MyApp's DeepLink", OG.CrossSell._TestThisAppDeepLinkSetup);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Print Priority Summary", OG.CrossSell._PrintPriority);
        OG.Backdoor.AddButton("Print Priority Config", OG.CrossSell._PrintPriorityConfig);
        OG.Backdoor.AddButton("Print OGServer Config", OG.CrossSell._PrintCrossSellConfig);
        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Re-Initialize Data", OG.CrossSell._ClearData);
        
        // Explicityly specified log
        OG.RateUs.LogEnabled = true;
        OG.Backdoor.AddTitle("[ OGRateUs ]");
        OG.Backdoor.AddButton("Show Incent", Singleton<OGRateUs>.Instance._ShowIncentRateUs);
        OG.Backdoor.AddButton("Show Incent (with conditions)", Singleton<OGRateUs>.Instance._ShowIncentRateUsWithConditions);
        OG.Backdoor.AddButton("Show Non-Incent", Singleton<OGRateUs>.Instance._ShowNonincentRateUs);
        OG.Backdoor.AddButton("Feedback", Singleton<OGRateUs>.Instance._ShowFeedback);
        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Reset Data", Singleton<OGRateUs>.Instance._ClearData);

        // Explicityly specified log
        OG.MmediaAd.LogEnabled = true;
        OG.Backdoor.AddTitle("[ OGMmedia Ads ]");
        OG.Backdoor.AddButton("Show Banner Ad", OG.MmediaAd.ShowBannerAd);
        OG.Backdoor.AddButton("Hide Banner Ad", OG.MmediaAd.HideBannerAd);
        OG.Backdoor.AddButton("Refresh Banner Ad", OG.MmediaAd._RefreshBannerAd);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Show Interstitial Ad", OG.MmediaAd._ShowInterstitialAd);

        // Explicityly specified log
        OG.Mat.LogEnabled = true;
        OG.Backdoor.AddTitle("[ OGMat ]");
        OG.Backdoor.AddButton("Init", OG.Mat.Init);
        OG.Backdoor.AddButton("Send Integration Test Event", OG.Mat._SendIntegrationMeasureEvent);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddTitle("[ OGNativeHelper ]");
        OG.Backdoor.AddButton("Open InApp AppStore (Tough2)", OGNativeAppStore.Instance._OpenInAppAppStore);
        OG.Backdoor.AddButton("Open Device AppStore (Tough2)", OGNativeAppStore.Instance._OpenDeviceAppStore);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Detect App Installed (Tough2)", OGNativeDeepLink.Instance._DetectAppInstall);
        OG.Backdoor.AddButton("Open App (Tough2)", OGNativeDeepLink.Instance._OpenApp);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Take Screenshot", OGNativeShare.Instance._TakeScreenshot);
        OG.Backdoor.AddButton("Share", OGNativeShare.Instance._Share);
        OG.Backdoor.AddButton("Take Screenshot & Share", OGNativeShare.Instance._TakeScreenshotAndShare);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Show Alert", OGNativeAlert.Instance._ShowAlert);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("Show Keyboard", OGNativeKeyboard.Instance._ShowKeyboard);

        OG.Backdoor.AddTitle("[ Game Simulator ]");

        OG.Backdoor.AddButton("LevelScene OnEnable", LevelScene_OnEnable);
        OG.Backdoor.AddButton("LevelScene OnDisable", LevelScene_OnDisable);

        OG.Backdoor.AddSpacing();
        // These simulator buttons pass fixed sample values: 20 coins earned from "InGame", 10
        // spent on "Character01", and character index 1. Index 1 must therefore exist in
        // OGConstant.CharacterNames.
        OG.Backdoor.AddButton("OGAnalytics CoinEarned", () => { OGAnalytics_OnCoinEarned(20, "InGame"); });
        OG.Backdoor.AddButton("OGAnalytics CoinSpent", () => { OGAnalytics_OnCoinSpent(10, "Character01"); });
        OG.Backdoor.AddButton("OGAnalytics AfterRewardedCharacter", () => { OGAnalytics_Result_AfterRewardedCharacter(1); });
        OG.Backdoor.AddButton("OGAnalytics AfterBuyingCharacter", () => { OGAnalytics_CharShop_AfterBuyingCharacter(10, 1); });

        OG.Backdoor.AddButton("OGAnalytics ResultScene AfterScoreSavedToDb", OGAnalytics_ResultScene_AfterScoreSavedToDb);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("OGRateUs ResultScene AfterScoreSavedToDb", OGRateUs_ResultScene_AfterScoreSavedToDb);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("OGCrossSell HomeScene OnEnable", OGCrossSell_HomeScene_OnEnable);

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("OGMmediaAd HomeScene OnEnable", OGMmediaAd_HomeScene_OnEnable);
        OG.Backdoor.AddButton("OGMmediaAd ResultScene AfterScoreSavedToDb", OGMmediaAd_ResultScene_AfterScoreSavedToDb);

        OG.Backdoor.AddTitle("[ Add Coins ]");
        // These buttons change the currency directly, bypassing OGAnalytics_OnCoinEarned and the
        // stats totals, so no analytics event records them.
        OG.Backdoor.AddButton("Add 10 Coins", () => { OGDatastore.Instance.db.currency += 10; });
        OG.Backdoor.AddButton("Add 50 Coins", () => { OGDatastore.Instance.db.currency += 50; });
        OG.Backdoor.AddButton("Add 100 Coins", () => { OGDatastore.Instance.db.currency += 100; });
        OG.Backdoor.AddButton("Add 1000 Coins", () => { OGDatastore.Instance.db.currency += 1000; });

        OG.Backdoor.AddSpacing();
        OG.Backdoor.AddButton("HomeScene OnEnable", HomeScene_OnEnable);
        OG.Backdoor.AddButton("ResultScene AfterScoreSavedToDb", ResultScene_AfterScoreSavedToDb);

        // Five trailing spacers pad the end of the menu.
        for (int i = 0; i < 5; i++) {
            OG.Backdoor.AddSpacing();
        }
    }

    #endregion // Callback / Events

    // Call this method when a coin is rewarded
    public void OGAnalytics_OnCoinEarned(int coinsEarned, string earningSource) {
        // Zero or negative amounts send nothing. For example, coinsEarned 20 with source "InGame"
        // sends a Source event of 20 "Coin" under item type "CoinEarn" with item id "InGame".
        if (coinsEarned > 0) {
            // Resource Events
            // Reward item level currency
            OG.Analytics.ResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Coin", coinsEarned, "CoinEarn", earningSource);
        }
    }

    // Call this method when someone bought an item using Coin
    public void OGAnalytics_OnCoinSpent(int coinsSpent, string itemPurchased) {
        // The same guard applies on the sink side: coinsSpent 10 for "Character01" sends a Sink
        // event of 10 "Coin" under "CoinSpent", and 0 sends nothing.
        if (coinsSpent > 0) { 
            // Resource Events
            // Purchase item with level currency
            OG.Analytics.ResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "Coin", coinsSpent, "CoinSpent", itemPurchased);
        }
    }

    /// <summary>
    /// Compares LastScore with secondLastHighscore from the stats db, so it has to run after the
    /// result's score is stored; ResultScene_AfterScoreSavedToDb calls it first.
    /// </summary>
    void OGAnalytics_ResultScene_AfterScoreSavedToDb() {
        // Highscore Progress
        OG.Analytics.EndlessProgressEvent(OG.Stats.db.LastScore, OG.Stats.db.secondLastHighscore, OGConstant.OGAnalyticsLevelUnit, OGConstant.OGAnalyticsEndlessLevelIntervals);    
    }

    // Call this method when a character is rewarded
    public void OGAnalytics_Result_AfterRewardedCharacter(int rewardedCharacterIndex) {
        // Resource Events
        // Reward item level currency
        OG.Analytics.ResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Character", 1, "CharacterReward", "Character" + OGConstant.CharacterNames[rewardedCharacterIndex]);

        // Desgin Events
        OG.Analytics.DesignEventOnlyOnce("CharacterShop.RewardCharacter." + rewardedCharacterIndex, "CharacterShop", "RewardCharacter", "Character" + OGConstant.CharacterNames[rewardedCharacterIndex], OG.Stats.AppTimeInSeconds);
        // rewardedCharacterIndex must be a valid index into OGConstant.CharacterNames. The key
        // passed to DesignEventOnlyOnce is built from the index, so index 2 yields
        // "CharacterShop.RewardCharacter.2" and "CharacterShop.Own.2". Each character's reward and
        // ownership are therefore keyed separately.
        OG.Analytics.DesignEventOnlyOnce("CharacterShop.Own." + rewardedCharacterIndex, "CharacterShop", "Own", "Character" + OGConstant.CharacterNames[rewardedCharacterIndex], OG.Stats.AppTimeInSeconds);
    }

    // Call this method right after your game has bought the Character item.
    public void OGAnalytics_CharShop_AfterBuyingCharacter(int coinSpent, int boughtCharacterIndex) {
        // Resource Events
        OG.Analytics.ResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "Coin", coinSpent, "CoinSpent", "Character" + OGConstant.CharacterNames[boughtCharacterIndex]);
        // A purchase is recorded as two resource events: coinSpent leaves as a Coin sink and one
        // Character enters as a source, both tagged "Character" plus the name. There is no
        // positive-amount guard here, so a coinSpent of 0 is still sent.
        OG.Analytics.ResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Character", 1, "CharacterBuy", "Character" + OGConstant.CharacterNames[boughtCharacterIndex]);

        // Design Events
        OG.Analytics.DesignEventOnlyOnce("CharacterShop.BuyCharacter." + boughtCharacterIndex, "CharacterShop", "BuyCharacter", "Character" + OGConstant.CharacterNames[boughtCharacterIndex], OG.Stats.AppTimeInSeconds);
        // Ownership on the buy path goes through DesignEventSplitNTimes with no key, while the
        // reward path records "Own" under a per-character once-only key.
        OG.Analytics.DesignEventSplitNTimes("CharacterShop", "Own", "Character" + OGConstant.CharacterNames[boughtCharacterIndex], OG.Stats.AppTimeInSeconds);
    }

    #region Callback / Events

    void OGAnalytics_OnEveryMinute(int appTimeInMinute) {
        // Snapshots go out only at minutes listed in OGAnalyticsTuningIntervalsInMinutes; other
        // minute ticks do nothing. The category joins "AfterMin" with the minute passed through
        // PadZero(3), and five stats-db totals are sent under it.
        if (OGConstant.OGAnalyticsTuningIntervalsInMinutes.Contains(appTimeInMinute)) {
            string tuningCatgory = "AfterMin" + appTimeInMinute.PadZero(3);
            OG.Analytics.DesignEvent(tuningCatgory, "Character", "TotalCharactersBuy", OG.Stats.db.totalCharactersBuy);
            OG.Analytics.DesignEvent(tuningCatgory, "Character", "TotalCharactersReward", OG.Stats.db.totalCharactersRewarded);
            OG.Analytics.DesignEvent(tuningCatgory, "Coin", "TotalCoinsEarn", OG.Stats.db.totalCoinsEarned);
            OG.Analytics.DesignEvent(tuningCatgory, "Coin", "TotalCoinsSpent", OG.Stats.db.totalCoinsSpent);
            OG.Analytics.DesignEvent(tuningCatgory, "Score", "HighscoreReach", OG.Stats.db.highscore);
        }
    }

    void OGCrossSell_HomeScene_OnEnable() {
        // Reset on every home visit so the flag reflects only a popup from this visit.
        // OGMmediaAd_HomeScene_OnEnable reads it immediately afterwards when both are called
        // through HomeScene_OnEnable.
        isShowingCrossSellInHomeScene = false;

        // CrossSell - so that Full Ad will not be popup in every Scene
        if (OG.Stats.AppTimeInSeconds >= (Debug.isDebugBuild ? 10 : OG.Remote.Config.OGCrossSellShowFirstFullAdAfterXSeconds)) {
            // There are two gates: app time must reach the first-show threshold, then the plugin
            // applies the popup interval. Debug builds use 10 and 5 seconds, so at app time 8
            // nothing happens and at 12 ShowFullAdIfLongerThan(5) is called. Release builds take
            // both numbers from remote config.
            OG.CrossSell.ShowFullAdIfLongerThan(Debug.isDebugBuild ? 5 : OG.Remote.Config.OGCrossSellFullAdPopupIntervalInSeconds);
        }
    }

    void OnCrossSellAdPopup() {
        // Marks the popup for this home visit and hides the banner while the popup is up.
        isShowingCrossSellInHomeScene = true;
        Singleton<OGMmediaAd>.Instance.HideBannerAd();
    }

    void OnCrossSellCrossButtonClicked() {
        // Dismissing restores the banner hidden in OnCrossSellAdPopup and counts a "No"; the tick
        // path leaves the banner hidden.
        Singleton<OGMmediaAd>.Instance.ShowBannerAd();
        Singleton<OGAnalytics>.Instance.DesignEventSplitNTimes("OGCrossSell", "Popup", "No", Singleton<OGStats>.Instance.AppTimeInSeconds);
    }

    void OnCrossSellTickButtonClicked() {
        Singleton<OGAnalytics>.Instance.DesignEventSplitNTimes("OGCrossSell", "Popup", "Yes", Singleton<OGStats>.Instance.AppTimeInSeconds);
        // A "Yes" is counted every time through the split event, and also under the fixed
        // once-only key "OGCrossSell.Yes".
        Singleton<OGAnalytics>.Instance.DesignEventOnlyOnce("OGCrossSell.Yes", "OGCrossSell", "Popup", "Yes" , Singleton<OGStats>.Instance.AppTimeInSeconds);
    }

    void OnCrossSellAppInstalled(List<CsApp> newInstalledCsApps) {
        // Each newly installed app produces a resource event and a design event keyed by its sku,
        // so different apps are tracked separately. An empty list skips the loop but still sends
        // the two batch-level events below.
        foreach (CsApp csApp in newInstalledCsApps) {
            if (OG.CrossSell.LogEnabled) {
                Debug.LogFormat("{0} [ {1} ({2}) ]\n", "CrossSell App installed:", csApp.appConfig.appTitle, csApp.appConfig.sku);
            }

            Singleton<OGAnalytics>.Instance.ResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "CrossSellApp", 1, "AppCrossed", csApp.appConfig.sku);
            Singleton<OGAnalytics>.Instance.DesignEventOnlyOnce("OGCrossSell.InstalledApp." + csApp.appConfig.sku, "OGCrossSell", "InstalledApp", csApp.appConfig.sku, Singleton<OGStats>.Instance.AppTimeInSeconds);
        }

        Singleton<OGAnalytics>.Instance.DesignEventSplitNTimes("OGCrossSell", "Popup", "InstalledApp", Singleton<OGStats>.Instance.AppTimeInSeconds);
        Singleton<OGAnalytics>.Instance.DesignEventOnlyOnce("OGCrossSell.InstalledApp", "OGCrossSell", "Popup", "InstalledApp", Singleton<OGStats>.Instance.AppTimeInSeconds);
    }

    void OGRateUs_ResultScene_AfterScoreSavedToDb() {
        // Cleared first so a result without a prompt does not inherit the previous result's flag.
        // The prompt needs lastHighscore at or above the remote minimum and LastScore at or above
        // the rounded-up share of the highscore. With highscore 200 and a percent value of 0.75
        // the bar is CeilToInt(150) = 150; with highscore 9 it is CeilToInt(6.75) = 7.
        isShowingRateUsIncentInResultScene = false;

        // RateUs - Coin
        if (OG.Stats.db.lastHighscore >= OG.Remote.Config.OGRateUsIncentPromptMinimumHighscore && OG.Stats.db.LastScore >= Mathf.CeilToInt(OG.Stats.db.highscore * OG.Remote.Config.OGRateUsIncentPromptMinimumHighScorePercent)) {
            // The flag is set whenever the score conditions pass, even if
            // ShowIncentRateUsIfConditions then declines because of its time gaps, so the
            // interstitial is skipped for this result either way.
            isShowingRateUsIncentInResultScene = true;
            Singleton<OGRateUs>.Instance.ShowIncentRateUsIfConditions(OG.Remote.Config.OGRateUsIncentAlertFirstTimeGapInMinutes, OG.Remote.Config.OGRateUsIncentAlertSubsequentGapInMinutes);
        }
    }

    void OnRateUsAlertShown() {
        Singleton<OGMmediaAd>.Instance.HideBannerAd();
    }

    // Executed when user chooses "Yes" or "No".
    void OnRateUsAlertClosed(bool isYes, bool isIncentRateUs) {
        // Only a "No" restores the banner hidden in OnRateUsAlertShown; after a "Yes" it stays
        // hidden until another hook shows it.
        if (!isYes) {
            Singleton<OGMmediaAd>.Instance.ShowBannerAd();
        }

        string isYesStr = isYes ? "Yes" : "No";
        string isIncentStr = isIncentRateUs ? "Incent" : "NonIncent";

        // Every answer is counted by incent type and answer. Only a "Yes" also gets a once-only
        // key, for example "OGRateUs.Incent.Yes".
        Singleton<OGAnalytics>.Instance.DesignEventSplitNTimes("OGRateUs", isIncentStr, isYesStr, Singleton<OGStats>.Instance.AppTimeInSeconds);
        if (isYes) {
            Singleton<OGAnalytics>.Instance.DesignEventOnlyOnce("OGRateUs." + isIncentStr + ".Yes", "OGRateUs", isIncentStr, isYesStr, Singleton<OGStats>.Instance.AppTimeInSeconds);
        }

        // Only reward when user reviewing the app
        if (isYes && isIncentRateUs) {
            // The same remote amount goes to three places: with 50 coins, totalCoinsEarned and
            // currency each grow by 50 and a 50-coin Source event is sent under "RateUsIncentive".
            // A non-positive amount still changes both totals but sends no event, since
            // OGAnalytics_OnCoinEarned ignores it.
            Singleton<OGStats>.Instance.db.totalCoinsEarned += OG.Remote.Config.OGRateUsIncentCoins;
            OGAnalytics_OnCoinEarned(OG.Remote.Config.OGRateUsIncentCoins, "RateUsIncentive");
            Singleton<OGDatastore>.Instance.db.currency += OG.Remote.Config.OGRateUsIncentCoins;
        }
    }

    // Executed when tutorial is closed
    void OnRateUsTutorialClosed() {
        // Closing the tutorial also restores the banner hidden while the alert was up.
        Singleton<OGMmediaAd>.Instance.ShowBannerAd();
    }

    /// <summary>
    /// The banner refresh runs on every result. The interstitial needs app time past the first-show
    /// threshold (10 seconds in debug builds) and no rate-us incent prompt in this result. That
    /// flag is set by OGRateUs_ResultScene_AfterScoreSavedToDb, which is why
    /// ResultScene_AfterScoreSavedToDb calls that method before this one.
    /// </summary>
    void OGMmediaAd_ResultScene_AfterScoreSavedToDb() {
        // Banner Ad
        OG.MmediaAd.RefreshBannerAdIfLongerThan(OG.Remote.Config.MMediaSecondsBeforeNextBannerRefresh);
        
        // Interstitial Ad
        if (OG.Stats.AppTimeInSeconds >= (Debug.isDebugBuild ? 10 : OG.Remote.Config.OGMMediaShowFirstInterstitialAfterXSeconds) && !isShowingRateUsIncentInResultScene) {
            // The plugin then applies the remote minimum gap between interstitials.
            OG.MmediaAd.ShowInterstitialAdIfLongerThan(OG.Remote.Config.MMediaSecondsBeforeNextInterstitial);
        }
    }

    void OGMmediaAd_HomeScene_OnEnable() {
        // Skips the banner while a cross-sell popup from this home visit is up. Otherwise the
        // banner appears only once app time passes the first-banner threshold, which is 10 seconds
        // in debug builds.
        if (isShowingCrossSellInHomeScene) {
            return;
        }

        // Banner Ad
        if (OG.Stats.AppTimeInSeconds >= (Debug.isDebugBuild ? 10 : OG.Remote.Config.OGMMediaShowFirstBannerAfterXSeconds)) {
            OG.MmediaAd.ShowBannerAd();
        }
    }

    void OnBannerClickedLeavingApp() {
    }

    void OnBannerClickedReturningToApp() {
    }

    void OnInterstitialShowFullPageAd() {
    }

    void OnInterstitialCloseFullPageAd() {
    }

    #endregion // Callback / Events


    #region Optional helper method 
    // Optional helper method 
    // You can call ZenneRoMgr.HomeScene_OnEnable() or ZenneRoMgr.ResultScene_AfterScoreSavedToDb() in your class
    // Or you can explicitly call each of your OGPlugins method.

    public void HomeScene_OnEnable() {
        // Cross-sell runs first because it resets, and may set, the flag that the banner hook
        // reads.
        OGCrossSell_HomeScene_OnEnable();
        OGMmediaAd_HomeScene_OnEnable();
    }

    public void ResultScene_AfterScoreSavedToDb() {
        // The order is needed: analytics reads the saved score, rate-us sets the flag the ad hook
        // reads, and the disk save runs last so it captures everything before it.
        OGAnalytics_ResultScene_AfterScoreSavedToDb();
        OGRateUs_ResultScene_AfterScoreSavedToDb();
        OGMmediaAd_ResultScene_AfterScoreSavedToDb();
        OGDatastore_ResultScene_AfterScoreSavedToDb();
    }
    #endregion // Optional helper method 


    void OnApplicationPause(bool pauseStatus) {
        // pauseStatus false means the app is resuming; the missing-script scan runs only then, and
        // only in debug builds.
        if (!pauseStatus) { // on resume
            // Optional when resuming app, check if the assets has been removed accidentally.
            if (Debug.isDebugBuild) {
                OGConstantUtil.FindMissingScriptInAllGameObjects();
            }
        }
    }

    #region Convenient method

    // This method will do the following: 
    // 1) Instantiate a Prefab into Scene
    // 2) This Game Object will be grouped under this class's Game Object with ZenneRoMgr.OGTechnologiesGameObjectName name. If the Game Object doesn't exist, will create a new Game Object under Scene root.
    public GameObject InstantiatePrefab(string prefabName) {
        // Loads by path inside a Resources folder. A missing asset and an asset that is not a
        // GameObject both end in the error log and a null return.
        var prefab = Resources.Load(prefabName);
        var ogObj = prefab == null ? null : Instantiate(prefab) as GameObject;
        if (ogObj == null) {
            Debug.LogErrorFormat("[ OGUtil ] Failed to instantiate prefab ({0}), kindly check {0} exist in Resources folder.", prefabName);
            return null;
        }
        ogObj.name = prefabName;

        // GameObject.Find sees only active objects, so an inactive holder is not found and a new
        // one is created at the scene root. The instance keeps prefabName as its name and is
        // parented under whichever holder is used.
        GameObject zenneRoMgrObj = GameObject.Find(OGTechnologiesGameObjectName);
        if (zenneRoMgrObj == null) {
            zenneRoMgrObj = new GameObject();
            zenneRoMgrObj.name = OGTechnologiesGameObjectName;
        }
        ogObj.transform.SetParent(zenneRoMgrObj.transform);

        return ogObj;
    }

    #endregion // Convenient method
}
