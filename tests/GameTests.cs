/*
 * Tests that play the game scene through a GameHost, each with its save data in its own temp
 * folder, and check the character state, UI text, saved JSON, stats and log output. The host is
 * built with that folder, a device flag and a log sink. Tests advance time with Frames, Hold,
 * Press, Release and Do, then read results through static instances. Parallel runs are turned off
 * because those static instances are shared between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the scene as example/ does, with its data in a temp folder, and plays it.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A GUID in "N" format (32 hex digits, no hyphens) gives every test instance its own folder,
	/// so no test reads another's OGDatastore.json.
	/// </summary>
	readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Each log line from the host lands here, and Logged matches against it by substring.
	/// </summary>
	protected readonly List<string> m_log = new List<string>();
	protected GameHost m_host;

	protected static SCharacter C => SCharacter.instance;
	protected static GameDb Db => OG.Datastore.db;
	/// <summary>
	/// This reads the file on disk, so it shows what was actually written rather than the in-memory
	/// db.
	/// </summary>
	protected string SavedDb => File.ReadAllText(Path.Combine(m_dataPath, "OGDatastore.json"));

	/// <summary>
	/// A null savedDb writes no file, so the game starts as it does without save data. A second
	/// Start in the same test reuses the folder and loads what the first run saved.
	/// </summary>
	protected void Start(string savedDb = null, bool device = false)
	{
		Directory.CreateDirectory(m_dataPath);
		if (savedDb != null)
			File.WriteAllText(Path.Combine(m_dataPath, "OGDatastore.json"), savedDb);
		m_host = new GameHost(m_dataPath, device, m_log.Add);
		// Half a second of frames lets the scene settle into HOME before any assertion.
		m_host.Frames(0.5f);
	}

	/// <summary>
	/// A 0.5 s hold followed by 2 s of frames reaches the next platform and adds one to the score,
	/// while a 0.1 s hold only falls back onto the start.
	/// </summary>
	protected void Land()
	{
		m_host.Hold(0.5f);
		m_host.Frames(2f);
	}

	// A short hop: the platform under the character falls away, and it falls onto spikebot.
	protected void FallToDeath()
	{
		m_host.Hold(0.1f);
		// The loop stops at the first DIE state or after 300 calls, so a run that never dies ends
		// and fails on its assertions instead of hanging.
		for (int i = 0; i < 300 && C.m_eState != SGAME_STATE.DIE; i++)
			m_host.Frames(0f);
	}

	protected bool Logged(string text) => m_log.Any(line => line.Contains(text));

	/// <summary>
	/// The folder is deleted recursively after each test, together with the saved JSON.
	/// </summary>
	public void Dispose() => Directory.Delete(m_dataPath, true);
}

public class JobTests : GameTest
{
	[Fact]
	public void Start_ShowsHomeWithSavedSkinAndBest()
	{
		// This save has best 7 and 12 coins, with skin 1 selected and unlocked, which gives "BEST
		// 7", "12" and parrot sprites.
		Start("{\"bestScore\":7,\"currency\":12,\"currentCharSkin\":1,\"gameCharUnlocked\":[true,true,false]}");
		Assert.Equal(SGAME_STATE.HOME, C.m_eState);
		Assert.True(m_host.HomePopup.activeSelf);
		Assert.Equal("BEST 7", C.m_textBestScore.text);
		Assert.Equal("12", C.m_textCurrency.text);
		Assert.Equal("parrot_idle", C.m_listSprite[0].name);
		Assert.Equal("parrot_platform", GameObject.Find("obstacle_1").GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void FirstPress_LeavesHomeAndCharges()
	{
		Start();
		m_host.Press();
		m_host.Frames(0.3f);
		Assert.Equal(SGAME_STATE.CHARGING, C.m_eState);
		Assert.True(C.m_scriptHome.m_willDisappear);
		// While charging, the spring is squashed below its resting y scale of 1.
		Assert.True(C.m_objectSpring.transform.localScale.y < 1f);
		m_host.Frames(0.5f);
		Assert.False(m_host.HomePopup.activeSelf);
	}

	[Fact]
	public void LongHoldLandsAndScores_ShortHoldFallsBackOntoStart()
	{
		Start();
		m_host.Hold(0.1f);
		m_host.Frames(1.5f);
		Assert.Equal(SGAME_STATE.IDLE, C.m_eState);
		Assert.Equal(0, C.m_currentScore);
		// The comparison uses 2 decimal places, so small float drift still passes.
		Assert.Equal(-3.76f, C.transform.position.y, 2);

		Land();
		Assert.Equal(1, C.m_currentScore);
		Assert.Equal("1", C.m_textmeshScore.text);
		Assert.Equal(SGAME_STATE.IDLE, C.m_eState);
		Assert.NotNull(GameObject.Find("obstacle_2"));
		Assert.True(C.m_objectCamera.transform.localPosition.y > 0f);
	}

	[Fact]
	public void DeathOnSpikebot_SavesBestAndStats_ThenShowsResults()
	{
		Start();
		Land();
		FallToDeath();
		Assert.Equal(SGAME_STATE.DIE, C.m_eState);
		Assert.Equal(1, Db.bestScore);
		Assert.Equal(1, OG.Stats.db.LastScore);
		Assert.Equal(1, OG.Stats.db.highscore);
		Assert.Equal(1, OG.Stats.db.numOfNewHighscores);
		Assert.Contains("\"bestScore\":1", SavedDb);

		// After death, the results popup stays hidden for 1.4 s and appears by 1.55 s.
		m_host.Frames(1.4f);
		Assert.False(m_host.ResultsPopup.activeSelf);
		m_host.Frames(0.15f);
		Assert.True(m_host.ResultsPopup.activeSelf);
	}

	[Fact]
	public void ResultsTap_ResetsToHome()
	{
		Start();
		Land();
		FallToDeath();
		m_host.Frames(2f);
		m_host.Do("tap");
		Assert.Equal(SGAME_STATE.HOME, C.m_eState);
		Assert.True(m_host.HomePopup.activeSelf);
		Assert.False(m_host.ResultsPopup.activeSelf);
		Assert.Equal(0, C.m_currentScore);
		Assert.Equal("BEST 1", C.m_textBestScore.text);
		Assert.Null(GameObject.Find("obstacle_2"));
	}

	[Fact]
	public void LandingOnACarriedSkin_UnlocksAndSavesIt()
	{
		Start();
		// A chance of 1 makes the next platform carry a skin, so the second landing touches it.
		BLevelManager.instance.m_chanceSkin = 1f;
		Land();
		Land();
		Assert.True(Db.gameCharUnlocked[1]);
		Assert.Equal(1, OG.Stats.db.lastCharacterIndexRewarded);
		Assert.Equal(1, OG.Stats.db.totalCharactersRewarded);
		Assert.Equal("UNLOCKED!", GameObject.Find("obstacle_2").GetComponent<SObstacle>().m_textmeshLabel.text);

		// This restart reloads the saved file, which shows the unlock was written to disk.
		Start();
		Assert.Equal(new List<bool> { true, true, false }, Db.gameCharUnlocked);
	}

	[Fact]
	public void AddCurrency_AddsShowsAndCounts()
	{
		// The saved 3 coins plus 5 should give 8, with "+5" shown and only 5 counted as earned.
		Start("{\"currency\":3}");
		C.AddCurrency(5);
		Assert.Equal(8, Db.currency);
		Assert.Equal("8", C.m_textCurrency.text);
		Assert.Equal("+5", C.m_textCurrencyScoreIndicator.text);
		Assert.Equal(5, OG.Stats.db.totalCoinsEarned);
	}

	[Fact]
	public void SetCharacter_UsesSkinColoursOrDefaults()
	{
		Start();
		// The parrot skin supplies its own frame and platform-text colours, while the crow falls
		// back to the defaults for those and uses its button colour instead.
		C.SetCharacter(1, true);
		CharacterSkin parrot = C.m_listCharacterSkins[1];
		Assert.Equal(parrot.frameColor, C.m_listEnvironmentImage[0].color);
		Assert.Equal(parrot.frameColor, C.m_listEnvironmentRenderer[0].color);
		Assert.Equal(C.m_colorButton, C.m_listEnvironmentButtons[0].color);
		Assert.Equal(C.m_colorButtonIcon, C.m_listEnvironmentButtonsIcon[0].color);
		Assert.Equal(C.m_colorBestText, C.m_textBestScoreColor.color);
		Assert.Equal(parrot.platformTextColor, C.m_colorPlatformText);
		Assert.Equal(parrot.sfxJump, C.m_audioJump);
		Assert.Equal(C.m_audioDieDefault, C.m_audioDie);

		C.SetCharacter(2, true);
		CharacterSkin crow = C.m_listCharacterSkins[2];
		Assert.Equal(C.m_colorDefaultSpike, C.m_listEnvironmentImage[0].color);
		Assert.Equal(crow.buttonColor, C.m_listEnvironmentButtons[0].color);
		Assert.Equal(crow.buttonColor, C.m_textBestScoreColor.color);
		Assert.Equal(C.m_colorDefaultPlatformText, C.m_colorPlatformText);
		Assert.Equal(C.m_spriteDefaultPlatform, C.m_spritePlatform);
		Assert.True(crow.characterEquipment.activeSelf);
		Assert.Equal(2, Db.currentCharSkin);
	}

	[Fact]
	public void BackdoorKnob_ListsEntries_AndAddTenCoinsAddsTen()
	{
		Start();
		m_host.Do("knob");
		Assert.True(Logged("Add 10 Coins"));
		m_host.Do("menu Add 10 Coins");
		Assert.Equal(10, Db.currency);
	}

	[Fact]
	public void RateUsYesOnIncent_PaysCoins_NoPaysNothing()
	{
		Start();
		// The reward is read from remote config rather than fixed, so the test follows whatever
		// value is set there.
		int coins = OG.Remote.Config.OGRateUsIncentCoins;
		m_host.Do("knob");
		m_host.Do("menu Show Incent");
		m_host.Do("yes");
		Assert.Equal(coins, Db.currency);
		Assert.Equal(coins, OG.Stats.db.totalCoinsEarned);
		m_host.Do("menu Show Incent");
		m_host.Do("no");
		Assert.Equal(coins, Db.currency);
	}

	[Fact]
	public void CrossSellAd_HidesBanner_CrossShowsItAgain()
	{
		Start();
		m_host.Do("knob");
		m_host.Do("menu Show Banner Ad");
		m_host.Do("menu Popup CrossSell Ad");
		Assert.False(OG.MmediaAd.isBannerShown);
		m_host.Do("cross");
		Assert.True(OG.MmediaAd.isBannerShown);
	}

	[Fact]
	public void TuningEvents_GoOutAtListedMinutesOnly()
	{
		Start();
		// Starting at 58 s, two seconds cross the one-minute mark and send AfterMin001. From 118 s
		// the two-minute mark is crossed, but no AfterMin002 event should go out.
		OG.Stats.db.appTimeInSeconds = 58;
		m_host.Frames(2f);
		Assert.True(Logged("DesignEvent AfterMin001:Coin:TotalCoinsEarn"));
		OG.Stats.db.appTimeInSeconds = 118;
		m_host.Frames(2f);
		Assert.False(Logged("AfterMin002"));
	}

	[Fact]
	public void InstantiatePrefab_ParentsUnderOGTechnologies_NullForMissing()
	{
		Start();
		// The registered prefab lets InstantiatePrefab find it, while "Missing" has no entry and
		// returns null.
		Resources.Add("OGTestPrefab", new GameObject("prefab"));
		GameObject obj = OG.Tech.InstantiatePrefab("OGTestPrefab");
		Assert.Equal("OGTestPrefab", obj.name);
		Assert.Equal(ZenneRoMgr.OGTechnologiesGameObjectName, obj.transform.parent.gameObject.name);

		Assert.Null(OG.Tech.InstantiatePrefab("Missing"));
		Assert.True(Logged("Failed to instantiate prefab (Missing)"));
	}

	[Fact]
	public void OnDevice_TouchThatEndsJumps()
	{
		// In device mode input comes from touches, and ending the touch turns CHARGING into
		// JUMPING at once.
		Start(device: true);
		m_host.Press();
		m_host.Frames(0.5f);
		Assert.Equal(SGAME_STATE.CHARGING, C.m_eState);
		m_host.Release();
		Assert.Equal(SGAME_STATE.JUMPING, C.m_eState);
	}
}

public class RuleTests : GameTest
{
	[Fact]
	public void LandingSound_HighscoreOnTheBest_PitchRisesBeyondIt()
	{
		// With best 1, the first landing equals the best and plays highscore. Scores 2 and 3 lie
		// beyond it and raise the pitch to 1.1 and then 1.2.
		Start("{\"bestScore\":1}");
		Land();
		Assert.True(Logged("PlaySFX highscore"));
		Land();
		Land();
		Assert.True(Logged("PlaySFX land pitch 1.1"));
		Assert.True(Logged("PlaySFX land pitch 1.2"));
	}

	[Fact]
	public void DeathOnATie_IsNotANewBest()
	{
		// Dying with a score of 1 against a best of 1 leaves the best as it is and counts no new
		// highscore.
		Start("{\"bestScore\":1}");
		Land();
		FallToDeath();
		Assert.Equal(1, Db.bestScore);
		Assert.Equal(0, OG.Stats.db.numOfNewHighscores);
	}

	[Fact]
	public void ScoreThirty_KeepsBackgroundIndexInRange_AndClampsColour()
	{
		Start();
		// Setting 29 means a single landing gives 30, which checks that the background index and
		// colour stay within their lists.
		C.m_currentScore = 29;
		Land();
		Assert.Equal(30, C.m_currentScore);
		Assert.False(Logged("Exception"));
		Assert.True(C.m_listBackground[0].activeSelf);
		m_host.Frames(1f);
		Assert.Equal(C.m_listColor[4].ToString(), C.m_cameraGame.backgroundColor.ToString());
	}

	[Fact]
	public void PatchDb_BringsAnOldDbToTheSkins()
	{
		// An old save with skin 7 and a one-entry unlock list is padded to three entries with the
		// first unlocked, and the skin is reset to 0.
		Start("{\"bestScore\":3,\"currentCharSkin\":7,\"gameCharUnlocked\":[false]}");
		Assert.Equal(new List<bool> { true, false, false }, Db.gameCharUnlocked);
		Assert.Equal(0, Db.currentCharSkin);
		Assert.Equal(3, Db.bestScore);

		// A list longer than the skins is trimmed to three entries.
		Start("{\"gameCharUnlocked\":[true,true,true,true,true]}");
		Assert.Equal(3, Db.gameCharUnlocked.Count);
	}
}
