// Stand-in for the studio's plugin kit, its fronts to outside services: remote config, the debug
// backdoor menu, analytics, ads, cross-sell, rate-us and install tracking. Their servers and SDKs
// are not to be had: plain, each logs what it is asked and keeps just the state its callers need.
// The host (example/, tests) answers what a player would tap: Backdoor.TapKnob/TapEntry,
// CrossSell.Answer, RateUs.Answer and RateUs.CloseTutorial.
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;

// The app's local defaults; a remote config would replace them.
public class OGRemoteConfig
{
	public int OGRateUsIncentCoins = 50;
	public int OGRateUsMaxNumOfFeedbackPrompt = 3;
	public int OGRateUsIncentPromptMinimumHighscore = 10;
	public float OGRateUsIncentPromptMinimumHighScorePercent = 0.8f;
	public int OGRateUsIncentAlertFirstTimeGapInMinutes = 3;
	public int OGRateUsIncentAlertSubsequentGapInMinutes = 30;
	public int OGCrossSellDownloadConfigOnlyAfterXHours = 24;
	public int OGCrossSellShowFirstFullAdAfterXSeconds = 300;
	public int OGCrossSellFullAdPopupIntervalInSeconds = 600;
	public int OGMMediaShowFirstBannerAfterXSeconds = 60;
	public int OGMMediaShowFirstInterstitialAfterXSeconds = 300;
	public int MMediaSecondsBeforeNextBannerRefresh = 30;
	public int MMediaSecondsBeforeNextInterstitial = 180;
	public string ConfigSource = "Default";
	public int ConfigVersion;
}

public class OGRemote : Singleton<OGRemote>
{
	public OGRemoteConfig Config = new OGRemoteConfig();
	public event Action<bool> onRemoteConfigRefreshedDelegate;
	string m_hostName;

	public void Init(string sku, string hostName)
	{
		m_hostName = hostName;
		Log("Init " + sku);
		LoadLocalConfig();
	}

	public void LoadLocalConfig()
	{
		bool isNewVersion = Config.ConfigVersion != 1;
		Config = new OGRemoteConfig { ConfigSource = "Local", ConfigVersion = 1 };
		Log("local config loaded, version 1");
		onRemoteConfigRefreshedDelegate?.Invoke(isNewVersion);
	}

	public void _DownloadStagingConfig() => Log("no OGServer at '" + m_hostName + "' here; staging config not downloaded, " + Config.ConfigSource + " kept");
	public void _DownloadLiveConfig() => Log("no OGServer at '" + m_hostName + "' here; live config not downloaded, " + Config.ConfigSource + " kept");
	public void _PrintDiskConfig() => Log("no downloaded config on disk");
	public void _PrintConfig() => Log(OGDatastore.ToJson(Config));

	public void _ClearData()
	{
		Config = new OGRemoteConfig();
		Log("data cleared, defaults in use");
	}
}

// The kit's debug menu: a knob that, tapped, lists entries that run an action when tapped.
public class OGBackdoor : Singleton<OGBackdoor>
{
	public event Action onShowBackdoorDelegate;
	readonly List<(string label, Action action)> m_entries = new List<(string, Action)>();
	bool m_isKnobShown;
	string m_configVersion = "";

	public void Init(bool isLongPressRequired) => Log("Init, long press required: " + isLongPressRequired);
	public void ShowKnob() => m_isKnobShown = true;
	public void HideKnob() => m_isKnobShown = false;
	public void AddTitle(string title) => m_entries.Add((title, null));
	public void AddButton(string label, Action action) => m_entries.Add((label, action));
	public void AddSpacing() => m_entries.Add(("", null));
	public void SetRemoteConfigVersion(string source, int version) => m_configVersion = "(remote config: " + source + " v" + version + ")";

	// A tap on the shown knob builds the menu anew and lists it.
	public bool TapKnob()
	{
		if (!m_isKnobShown)
			return false;
		m_entries.Clear();
		onShowBackdoorDelegate?.Invoke();
		string list = "Backdoor " + m_configVersion;
		for (int i = 0; i < m_entries.Count; i++)
			list += "\n" + (m_entries[i].action == null ? m_entries[i].label : "  " + i + ". " + m_entries[i].label);
		Log(list);
		return true;
	}

	// A tap on an entry, named by its label (the first with it) or its number.
	public bool TapEntry(string entry)
	{
		for (int i = 0; i < m_entries.Count; i++)
			if (m_entries[i].action != null && (m_entries[i].label == entry || i.ToString() == entry))
			{
				Log("> " + m_entries[i].label);
				m_entries[i].action();
				return true;
			}
		return false;
	}
}

// Analytics: events are logged; the keys of events sent once only are kept across runs.
public class OGAnalytics : Singleton<OGAnalytics>
{
	const string FileName = "OGAnalytics.json";
	List<string> m_sentOnce = new List<string>();

	public void Init(string gameKeyIOS, string secretKeyIOS, string gameKeyAndroid, string secretKeyAndroid, string[] customDimensions01, string[] resourceCurrencies, string[] resourceItemTypes)
	{
		m_sentOnce = OGDatastore.Load<List<string>>(FileName);
		Log("Init, currencies " + string.Join(",", resourceCurrencies) + ", item types " + string.Join(",", resourceItemTypes));
	}

	public void ResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) =>
		Log("ResourceEvent " + flowType + " " + amount + " " + currency + " " + itemType + ":" + itemId);

	public void EndlessProgressEvent(int score, int previousHighscore, string levelUnit, int[] intervals) =>
		Log("EndlessProgressEvent " + score + " " + levelUnit + " (best before " + previousHighscore + ")");

	public void DesignEvent(string category, string subCategory, string eventName, float value) =>
		Log("DesignEvent " + category + ":" + subCategory + ":" + eventName + " = " + value);

	public void DesignEventSplitNTimes(string category, string subCategory, string eventName, int appTimeInSeconds) =>
		Log("DesignEvent " + category + ":" + subCategory + ":" + eventName + " at " + appTimeInSeconds + " s");

	public void DesignEventOnlyOnce(string key, string category, string subCategory, string eventName, int appTimeInSeconds)
	{
		if (m_sentOnce.Contains(key))
			return;
		m_sentOnce.Add(key);
		OGDatastore.Save(FileName, m_sentOnce);
		DesignEventSplitNTimes(category, subCategory, eventName, appTimeInSeconds);
	}
}

public class MmediaAd
{
	public enum AdLayout { Bottom_Centered }
}

public static class MmediaAdAgent
{
	public static Action OnLeaveApplication, OnPresentScreen, OnDismissScreen, OnPresentScreenInterstitial, OnDismissScreenInterstitial;
}

// Ads: a banner-shown flag; refreshes and interstitials are spaced by app time.
public class OGMmediaAd : Singleton<OGMmediaAd>
{
	public bool isBannerShown;
	int m_lastBannerRefresh, m_lastInterstitial;

	public void Init(string iosBanner, string iosRectangle, string iosInterstitial, string androidBanner, string androidRectangle, string androidInterstitial, bool isAdProductionLive, int adRefreshIntervalAndroidInSeconds) =>
		Log("Init, production live: " + isAdProductionLive + ", refresh every " + adRefreshIntervalAndroidInSeconds + " s");

	public void LoadBannerAd(MmediaAd.AdLayout layout) => Log("banner loaded, " + layout);
	public void LoadInterstitialAd() => Log("interstitial loaded");

	public void ShowBannerAd()
	{
		isBannerShown = true;
		Log("banner shown");
	}

	public void HideBannerAd()
	{
		isBannerShown = false;
		Log("banner hidden");
	}

	public void _RefreshBannerAd()
	{
		m_lastBannerRefresh = OG.Stats.AppTimeInSeconds;
		Log("banner refreshed");
	}

	public void _ShowInterstitialAd()
	{
		m_lastInterstitial = OG.Stats.AppTimeInSeconds;
		Log("interstitial shown");
	}

	public void RefreshBannerAdIfLongerThan(int seconds)
	{
		if (OG.Stats.AppTimeInSeconds - m_lastBannerRefresh >= seconds)
			_RefreshBannerAd();
	}

	public void ShowInterstitialAdIfLongerThan(int seconds)
	{
		if (OG.Stats.AppTimeInSeconds - m_lastInterstitial >= seconds)
			_ShowInterstitialAd();
	}
}

public class CsAppConfig
{
	public string appTitle, sku;
}

public class CsApp
{
	public CsAppConfig appConfig = new CsAppConfig();
}

// Cross-sell: with no server here, one placeholder app stands for the app an ad would offer.
public class OGCrossSell : Singleton<OGCrossSell>
{
	public event Action onAdPopupDelegate, onTickButtonClickedDelegate, onCrossButtonClickedDelegate;
	public event Action<List<CsApp>> onAppInstalledDelegate;
	readonly CsApp m_adApp = new CsApp { appConfig = { appTitle = "Placeholder App", sku = "placeholderapp" } };
	readonly List<CsApp> m_tickedApps = new List<CsApp>();
	int? m_lastFullAd;
	bool m_isAdShown;
	string m_hostName;

	public void Init(string sku, string hostName, string environment, int downloadConfigOnlyAfterXHours, bool shouldDownloadConfigAfterOpenApp)
	{
		m_hostName = hostName;
		Log("Init " + sku + " (" + environment + "), config download after " + downloadConfigOnlyAfterXHours + " h: no OGServer here");
	}

	public void ShowFullAdIfLongerThan(int seconds)
	{
		if (m_lastFullAd == null || OG.Stats.AppTimeInSeconds - m_lastFullAd >= seconds)
			_ShowFullAd();
	}

	public void _ShowFullAd()
	{
		m_lastFullAd = OG.Stats.AppTimeInSeconds;
		m_isAdShown = true;
		Log("full ad: " + m_adApp.appConfig.appTitle + " (tick or cross)");
		onAdPopupDelegate?.Invoke();
	}

	// The player answers the shown ad: a tick opens the app's store page, a cross closes the ad.
	public bool Answer(bool isTick)
	{
		if (!m_isAdShown)
			return false;
		m_isAdShown = false;
		if (isTick)
		{
			m_tickedApps.Add(m_adApp);
			Log("store page of " + m_adApp.appConfig.sku + " opened");
			onTickButtonClickedDelegate?.Invoke();
		}
		else
			onCrossButtonClickedDelegate?.Invoke();
		return true;
	}

	// Back in the app: the ticked apps are found installed.
	void OnApplicationPause(bool paused)
	{
		if (paused || m_tickedApps.Count == 0)
			return;
		var installed = new List<CsApp>(m_tickedApps);
		m_tickedApps.Clear();
		onAppInstalledDelegate?.Invoke(installed);
	}

	public void _DownloadStagingConfig() => Log("no OGServer at '" + m_hostName + "' here; staging config not downloaded");
	public void _DownloadLiveConfig() => Log("no OGServer at '" + m_hostName + "' here; live config not downloaded");
	public void _PrintMyCsConfig() => Log("my app's config: none downloaded");
	public void _TestThisAppDeepLinkSetup() => Log("deep link test: no device here");
	public void _PrintPriority() => Log("priority: " + m_adApp.appConfig.sku);
	public void _PrintPriorityConfig() => Log("priority config: none downloaded");
	public void _PrintCrossSellConfig() => Log("OGServer config: none downloaded");

	public void _ClearData()
	{
		m_lastFullAd = null;
		m_tickedApps.Clear();
		Log("data cleared");
	}
}

// Rate-us: an alert that the player answers; a yes shows the store tutorial.
public class OGRateUs : Singleton<OGRateUs>
{
	public event Action onRateUsAlertShownDelegate, onRateUsTutorialClosedDelegate;
	public event Action<bool, bool> onRateUsAlertClosedDelegate;
	string[] m_texts;
	int m_maxPrompts, m_numPrompts, m_lastPromptTime;
	bool? m_alertIsIncent;
	bool m_isTutorialShown;

	// texts: ask title and message, thank title and message, then the same four for the incent alert.
	public void Init(string sku, string appleAppId, string androidPackageName, string hostName, int maxNumOfFeedbackPrompt, params string[] texts)
	{
		m_maxPrompts = maxNumOfFeedbackPrompt;
		m_texts = texts;
		Log("Init " + sku + ", at most " + maxNumOfFeedbackPrompt + " prompts");
	}

	public void ShowIncentRateUsIfConditions(int firstTimeGapInMinutes, int subsequentGapInMinutes)
	{
		int gap = 60 * (m_numPrompts == 0 ? firstTimeGapInMinutes : subsequentGapInMinutes);
		if (m_numPrompts < m_maxPrompts && OG.Stats.AppTimeInSeconds - m_lastPromptTime >= gap)
			ShowAlert(true);
	}

	public void _ShowIncentRateUs() => ShowAlert(true);
	public void _ShowIncentRateUsWithConditions() => ShowIncentRateUsIfConditions(OG.Remote.Config.OGRateUsIncentAlertFirstTimeGapInMinutes, OG.Remote.Config.OGRateUsIncentAlertSubsequentGapInMinutes);
	public void _ShowNonincentRateUs() => ShowAlert(false);
	public void _ShowFeedback() => Log("feedback form shown");

	public void _ClearData()
	{
		m_numPrompts = m_lastPromptTime = 0;
		Log("data cleared");
	}

	void ShowAlert(bool isIncent)
	{
		m_numPrompts++;
		m_lastPromptTime = OG.Stats.AppTimeInSeconds;
		m_alertIsIncent = isIncent;
		int i = isIncent ? 4 : 0;
		Log("alert: " + m_texts[i] + " " + m_texts[i + 1] + " (yes or no)");
		onRateUsAlertShownDelegate?.Invoke();
	}

	public bool Answer(bool isYes)
	{
		if (m_alertIsIncent == null)
			return false;
		bool isIncent = m_alertIsIncent.Value;
		m_alertIsIncent = null;
		onRateUsAlertClosedDelegate?.Invoke(isYes, isIncent);
		if (isYes)
		{
			int i = isIncent ? 6 : 2;
			m_isTutorialShown = true;
			Log(m_texts[i] + " " + m_texts[i + 1] + " Store tutorial shown (close)");
		}
		return true;
	}

	public bool CloseTutorial()
	{
		if (!m_isTutorialShown)
			return false;
		m_isTutorialShown = false;
		onRateUsTutorialClosedDelegate?.Invoke();
		return true;
	}
}

// Install tracking.
public class OGMat : Singleton<OGMat>
{
	public void Init() => Log("Init");
	public void _SendIntegrationMeasureEvent() => Log("integration measure event sent");
}
