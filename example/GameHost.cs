// The Unity player's part: builds the game's scene in code, as Unity would load it, runs the frames
// and passes typed commands on as input. Sprites, textures and sounds are blank placeholders named
// after their use.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the built scene and drives it: the constructor builds it once, Frames, Press, Release and
/// Hold step it, and Do maps one typed command onto those calls.
/// </summary>
public class GameHost
{
	public GameObject HomePopup, ResultsPopup;

	/// <summary>
	/// The mode, the data folder and the log handler are all set before Build runs, so the
	/// components Build adds already find them. A null dataPath leaves
	/// Application.persistentDataPath unchanged.
	/// </summary>
	public GameHost(string dataPath, bool device, Action<string> onLog)
	{
		Player.Load();
		// A device build is not the editor, so SResultsPopup and OInputMgr read touches instead of
		// the left mouse button.
		Application.isEditor = !device;
		if (dataPath != null)
			Application.persistentDataPath = dataPath;
		Application.logMessageReceived += (message, stackTrace, type) => onLog(message);
		Build();
	}

	void Build()
	{
		// ZenneRoMgr first: its Awake inits the plugin kit before anything else.
		Make(ZenneRoMgr.OGTechnologiesGameObjectName).AddComponent<ZenneRoMgr>();

		GameObject camera = Make("camera", null, 0f, 0f);
		camera.transform.localPosition = new Vector3(0f, 0f, -10f);
		Camera cam = camera.AddComponent<Camera>();
		CFollowCamera follow = camera.AddComponent<CFollowCamera>();
		// CFollowCamera puts the camera at the character's y plus this offset, so from the start y
		// of -3.7 the camera sits at -3.7 + 3.76 = 0.06.
		follow.m_offsetY = 3.76f;

		// spikebot is the deadly floor, far below and 40 wide. obstacle_main is the start platform
		// under the character. platform is only the template that SpawnNext copies, so it is
		// hidden here and each copy is switched on.
		GameObject spikebot = Platform("spikebot", "ObstacleDie", -12f, 40f);
		GameObject main = Platform("obstacle_main", "ObstacleLive", -4.51f, 2f);
		GameObject platform = Platform("platform", "ObstacleLive", 0f, 2f);
		platform.SetActive(false);

		// Reset puts obstacle_main back as the landed pole, and SpawnNext places each copy
		// m_stepHeight above the pole. With the default of 3, the first copy goes to -4.51 + 3 =
		// -1.51.
		BLevelManager level = Make("level").AddComponent<BLevelManager>();
		level.m_obstacleMain = main.GetComponent<SObstacle>();
		level.m_objectPlatform = platform;

		GameObject character = Make("character", null, 0f, -3.7f);
		Rigidbody2D body = character.AddComponent<Rigidbody2D>();
		body.gravityScale = 3f;
		character.AddComponent<BoxCollider2D>();
		SCharacter c = character.AddComponent<SCharacter>();

		c.m_rootCharacter = Make("character_start", null, 0f, -3.7f);
		c.m_rootCamera = c.m_objectCamera = camera;
		c.m_cameraGame = c.m_cameraMain = cam;
		c.m_scriptFollow = follow;
		c.m_cameraChanger = camera.AddComponent<FJGradualColorCameraChanger>();
		c.m_objectInitial = main;
		c.m_obstacleDown = spikebot.GetComponent<SObstacle>();
		c.m_listEnvironmentRenderer = new List<SpriteRenderer> { spikebot.GetComponent<SpriteRenderer>() };

		c.m_objectSpriteRenderer = Make("character_sprite", character);
		c.m_spriteChar = c.m_objectSpriteRenderer.AddComponent<SpriteRenderer>();
		c.m_objectSpring = Make("spring", character, 0f, -0.5f);
		c.m_objectFlag = Make("flag", character, 0.5f, 0.5f);
		c.m_textmeshScore = Text3D("score_label", character);
		c.m_objectJumpParticle = Particles("jump_particles", character);
		c.m_objectDeathParticle = Particles("death_particles", character);
		c.m_objectCandy = Make("candy", character, 0f, 1f);
		c.m_objectCandy.AddComponent<SpriteRenderer>();
		c.m_textCurrencyScoreIndicator = Text3D("coin_indicator", character);
		c.m_listSprite = new List<Sprite> { Sprite("idle"), Sprite("charge"), Sprite("die"), Sprite("blink") };

		c.m_textScore = Make("text_score").AddComponent<Text>();
		c.m_textBestScore = c.m_textBestScoreColor = Make("text_best").AddComponent<Text>();
		c.m_textCurrency = Make("text_coins").AddComponent<Text>();
		c.m_objectTutorial = Make("tutorial");
		c.m_objectFader = Make("fader");
		c.m_objectFader.AddComponent<SpriteRenderer>();
		c.m_spriteBG = Make("score_background").AddComponent<SpriteRenderer>();
		c.m_scoreBGChanger = c.m_spriteBG.gameObject.AddComponent<FJGradualColorChanger>();
		c.m_listBackground = new List<GameObject> { Make("background_0"), Make("background_1"), Make("background_2") };
		// Both lists hold five colours, paired by index, and each m_listColorBG entry is darker in
		// every channel than its partner: 0.4, 0.65, 0.8 against 0.55, 0.8, 0.95.
		c.m_listColor = new List<Color> { new Color(0.55f, 0.8f, 0.95f), new Color(0.95f, 0.75f, 0.5f), new Color(0.85f, 0.5f, 0.6f), new Color(0.45f, 0.35f, 0.65f), new Color(0.1f, 0.1f, 0.25f) };
		c.m_listColorBG = new List<Color> { new Color(0.4f, 0.65f, 0.8f), new Color(0.8f, 0.6f, 0.35f), new Color(0.7f, 0.35f, 0.45f), new Color(0.3f, 0.2f, 0.5f), new Color(0.05f, 0.05f, 0.15f) };
		c.m_listEnvironmentImage = new List<Image> { Make("frame_left").AddComponent<Image>(), Make("frame_right").AddComponent<Image>() };

		// Each sound that a skin may replace is set twice: once as the current clip and once as
		// the default that is used when a skin leaves its own unset.
		c.m_audioScore = c.m_audioLandDefault = Clip("land");
		c.m_audioDie = c.m_audioDieDefault = Clip("die");
		c.m_audioCharge = c.m_audioChargeDefault = Clip("charge");
		c.m_audioJump = c.m_audioJumpDefault = Clip("jump");
		c.m_audioCurrency = Clip("coin");
		c.m_audioHighscore = Clip("highscore");
		c.m_audioResults = Clip("results");

		c.m_spriteDefaultPlatform = Sprite("platform");
		c.m_colorDefaultPlatformText = new Color(1f, 1f, 1f);
		c.m_colorDefaultSpike = new Color(0.2f, 0.2f, 0.2f);
		c.m_colorButton = new Color(1f, 0.8f, 0.2f);
		c.m_colorButtonIcon = new Color(0.3f, 0.2f, 0.1f);
		c.m_colorBestText = new Color(0.9f, 0.9f, 0.9f);

		// Skins: the first is unlocked from the start, the second is unlocked in play, the third is bought.
		c.m_listCharacterSkins = new List<CharacterSkin>();
		// One skin is made for each name, in order, with assets named from the lower-cased name,
		// so Parrot gives parrot_idle. The indexes 1 and 2 below rely on there being three names.
		foreach (string name in OGConstant.CharacterNames)
		{
			string n = name.ToLowerInvariant();
			c.m_listCharacterSkins.Add(new CharacterSkin
			{
				name = name, idle = Sprite(n + "_idle"), charge = Sprite(n + "_charge"), die = Sprite(n + "_die"), blink = Sprite(n + "_blink"),
				particleColor = new Color(1f, 0.9f, 0.3f), feathers = new Texture { name = n + "_feathers" }, dottedTrail = new Texture { name = n + "_trail" }
			});
		}
		// Only this skin sets a frame colour, a platform text colour, a platform sprite and a jump
		// sound. The other skins leave these transparent black or unset, so the defaults apply.
		CharacterSkin parrot = c.m_listCharacterSkins[1];
		parrot.frameColor = new Color(0.1f, 0.6f, 0.2f);
		parrot.platformTextColor = new Color(1f, 0.9f, 0.1f);
		parrot.spritePlatform = Sprite("parrot_platform");
		parrot.sfxJump = Clip("parrot_jump");
		CharacterSkin crow = c.m_listCharacterSkins[2];
		// SpawnNext skips price-based skins, so the crow is never offered on a platform.
		crow.isPriceBased = true;
		crow.buttonColor = new Color(0.1f, 0.1f, 0.1f);
		crow.buttonIconColor = new Color(0.9f, 0.1f, 0.1f);
		crow.sfxDie = Clip("crow_die");
		crow.characterEquipment = Make("crow_hat", character, 0f, 0.6f);

		Make("SGameScene").AddComponent<SGameScene>();

		// The name must stay SHomePopup, because OGGameMgr.ShowPopup finds popups by name among
		// all objects, inactive ones included, and SResultsPopup asks for this one.
		HomePopup = Make("SHomePopup");
		HomePopup.AddComponent<Image>();
		c.m_scriptHome = HomePopup.AddComponent<SHomePopup>();
		GameObject play = Make("button_play", HomePopup);
		play.AddComponent<OGButton>();
		c.m_listEnvironmentButtons = new List<Image> { play.AddComponent<Image>() };
		c.m_listEnvironmentButtonsIcon = new List<Image> { Make("button_play_icon", play).AddComponent<Image>() };
		HomePopup.SetActive(false);

		ResultsPopup = Make("SResultsPopup");
		c.m_scriptResults = ResultsPopup.AddComponent<SResultsPopup>();
		ResultsPopup.SetActive(false);
	}

	/// <summary>
	/// With a null parent, SetParent is skipped and the position is in world space. Otherwise the
	/// position is relative to the parent.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent)
			go.transform.SetParent(parent.transform);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static Sprite Sprite(string name) => new Sprite { name = name };
	static AudioClip Clip(string name) => new AudioClip { name = name };

	static TextMesh Text3D(string name, GameObject parent)
	{
		// The Renderer gives LeanTween.alpha, which reads the Renderer's material on every target,
		// something to fade.
		GameObject go = Make(name, parent, 0f, 1f);
		go.AddComponent<Renderer>();
		return go.AddComponent<TextMesh>();
	}

	static GameObject Particles(string name, GameObject parent)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<Renderer>();
		return go;
	}

	// A collider with an SObstacle: a best flag, a number label and a skin it may carry.
	static GameObject Platform(string name, string tag, float y, float width)
	{
		GameObject go = Make(name, null, 0f, y);
		go.tag = tag;
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, 0.5f);
		SObstacle obstacle = go.AddComponent<SObstacle>();
		// The flag starts hidden, and SpawnNext shows it on the copy whose number equals the saved
		// best score.
		obstacle.m_objectBest = Make("best_flag", go, 0.8f, 0.5f);
		obstacle.m_objectBest.SetActive(false);
		obstacle.m_textmeshLabel = Text3D("label", go);
		obstacle.m_spriteCharacter = Make("skin", go, 0f, 0.8f).AddComponent<SpriteRenderer>();
		// The skin slot starts hidden with a locked look, and SpawnNext shows it at random on some
		// copies.
		obstacle.m_spriteCharacter.sprite = Sprite("skin_locked");
		obstacle.m_spriteCharacter.gameObject.SetActive(false);
		return go;
	}

	public void Frames(float seconds)
	{
		// Multiplies the seconds by Application.targetFrameRate, rounds, and never runs fewer than
		// one frame. At 60 frames a second, 0.5 gives 30 frames and 0 still gives 1.
		int count = Math.Max(1, (int)Math.Round(seconds * Application.targetFrameRate));
		for (int i = 0; i < count; i++)
			Player.Frame();
	}

	// The pointer goes down (and the event system presses the buttons shown), is held for S
	// seconds, and comes up.
	public void Hold(float seconds)
	{
		// Because Frames never runs zero frames, tap, which is Hold(0), still spans one held frame
		// plus the frame Release runs.
		Press();
		Frames(seconds);
		Release();
	}

	public void Press()
	{
		Input.SetPointer(true);
		// Every OGButton that FindObjectsOfType returns is pressed, with no check of where the
		// pointer is.
		foreach (OGButton button in UnityEngine.Object.FindObjectsOfType<OGButton>())
			button.OnPointerDown();
	}

	public void Release()
	{
		Input.SetPointer(false);
		foreach (OGButton button in UnityEngine.Object.FindObjectsOfType<OGButton>())
			button.OnPointerUp();
		// This extra frame after letting go lets code that polls for the release in Update, such
		// as SResultsPopup with GetMouseButtonUp, see it.
		Player.Frame();
	}

	public string Do(string line)
	{
		// Splits at the first space only, so a menu label with spaces stays whole. An argument
		// that is not a number gives 0 seconds, and parsing ignores the machine's culture, so 1.5
		// always means one and a half.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		float seconds = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s) ? s : 0f;
		switch (words[0])
		{
			case "hold": Hold(seconds); break;
			case "wait": Frames(seconds); break;
			case "tap": Hold(0f); break;
			// A command that answers a dialog or menu returns a message instead of Status when
			// there is nothing to act on.
			case "knob": if (!OG.Backdoor.TapKnob()) return "no backdoor knob shown"; break;
			case "menu": if (!OG.Backdoor.TapEntry(arg)) return "no backdoor entry " + arg; break;
			case "tick": case "cross": if (!OG.CrossSell.Answer(words[0] == "tick")) return "no cross-sell ad shown"; break;
			case "yes": case "no": if (!OG.RateUs.Answer(words[0] == "yes")) return "no rate-us alert shown"; break;
			// The store view is closed only when there is no rate-us tutorial to close.
			case "close": if (!OG.RateUs.CloseTutorial() && !OGNativeAppStore.Instance.Close()) return "nothing to close"; break;
			case "pause": Player.Pause(true); break;
			case "resume": Player.Pause(false); break;
			case "quit": Player.Quit(); break;
			default: return "commands: hold S, wait S, tap, knob, menu LABEL|N, tick, cross, yes, no, close, pause, resume, quit";
		}
		return Status();
	}

	public string Status()
	{
		SCharacter c = SCharacter.instance;
		string popup = HomePopup.activeSelf ? HomePopup.name : ResultsPopup.activeSelf ? ResultsPopup.name : "none";
		return "== state " + c.m_eState + " | score '" + c.m_textmeshScore.text + "' | '" + c.m_textBestScore.text + "' | coins '" + c.m_textCurrency.text
			+ "' | popup " + popup + " | banner " + (OG.MmediaAd.isBannerShown ? "shown" : "hidden");
	}
}
