/*
 * Drives the player character of a charge-and-jump game: holding input squashes a spring,
 * releasing launches the body upward with speed proportional to hold time, and landing on top of a
 * live obstacle scores a point. Control runs through m_eState: HOME turns to IDLE on the first
 * press (JumpDown), IDLE to CHARGING, CHARGING to JUMPING (JumpUp), then MOVING after Score or
 * IDLE after other contacts, and DIE via Die. Scores, best score, currency and unlocks are written
 * to the OGDatastore and OGStats singletons. Reset rebuilds the home state, and SetCharacter swaps
 * skin sprites, particles, sounds and optionally environment colours.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SCharacter : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened character wins; SGameScene and this class's
	/// own unlock loop reach the character through it.
	/// </summary>
	public static SCharacter instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Environment colours are applied here with willAssignColor true; Reset then calls
		// SetCharacter again with false, so that second call leaves colours untouched.
		SetCharacter(Singleton<OGDatastore>.Instance.db.currentCharSkin, true);
		Reset();
	}

	public SGAME_STATE m_eState;

	public Text m_textScore;
	public Text m_textBestScore;
	public Text m_textCurrency;
	public GameObject m_objectSpring;

	public GameObject m_rootCharacter;
	public GameObject m_rootCamera;

	public AudioClip m_audioScore;
	public AudioClip m_audioDie;
	public AudioClip m_audioCharge;
	public AudioClip m_audioJump;
	public AudioClip m_audioCurrency;

	public GameObject m_objectTutorial;

	public TextMesh m_textmeshScore;

	public SObstacle m_obstacleDown;

	public CFollowCamera m_scriptFollow;
	public GameObject m_objectCamera;
	public GameObject m_objectInitial;

	public GameObject m_objectJumpParticle;
	public GameObject m_objectDeathParticle;

	/// <summary>
	/// Time.time at the moment charging began; JumpUp turns the elapsed hold into launch speed.
	/// </summary>
	float m_currentChargeTime;
	/// <summary>
	/// Starts at 1 and shrinks by one per second while charging; Update stops shrinking once it is
	/// at or below 0.3.
	/// </summary>
	float m_currentSpringScale;
	/// <summary>
	/// Obstacle last scored on; JumpUp makes it fall when the character leaves it.
	/// </summary>
	SObstacle m_currentObstacle;
	/// <summary>
	/// Last live obstacle touched; Score hands it to BLevelManager as the current pole.
	/// </summary>
	SObstacle m_currentObstacleStepped;

	public TextMesh m_textCurrencyScoreIndicator;

	public GameObject m_objectCandy;

	public int m_currentScore = 0;
	/// <summary>
	/// Starts at -1 and only ever rises, in Die, to the highest score reached this session.
	/// </summary>
	public int m_currentPreviousScore = -1;
	public SHomePopup m_scriptHome;
	public SResultsPopup m_scriptResults;

	/// <summary>
	/// Coins collected since the last Reset; Die reports it as the run's earnings.
	/// </summary>
	private int m_currentCumulativeCoinsEarned = 0;

	/// <summary>
	/// Slots are 0 idle, 1 charge, 2 die, 3 blink; SetCharacter refills them from the chosen skin.
	/// </summary>
	public List<Sprite> m_listSprite;
	public SpriteRenderer m_spriteChar;
	public Camera m_cameraGame;
	public Camera m_cameraMain;

	public GameObject m_objectFlag;
	public GameObject m_objectSpriteRenderer;

	public SpriteRenderer m_spriteBG;

	public List<Color> m_listColor;
	public List<Color> m_listColorBG;
	public FJGradualColorCameraChanger m_cameraChanger;
	public FJGradualColorChanger m_scoreBGChanger;

	public AudioClip m_audioHighscore;

	// Character Skins
	public List<CharacterSkin> m_listCharacterSkins;

	// Backgounds
	public List<GameObject> m_listBackground;

	#region Environment

		public AudioClip m_audioResults;

		public Sprite m_spritePlatform;
		public Color m_colorPlatformText;
		public Color m_colorDefaultPlatformText;
		public Color m_colorDefaultSpike;

		// Spikes
		public List<Image> m_listEnvironmentImage;
		public List<SpriteRenderer> m_listEnvironmentRenderer;

		// Buttons
		public List<Image> m_listEnvironmentButtons;
		public List<Image> m_listEnvironmentButtonsIcon;
		public Sprite m_spriteDefaultPlatform;
		public Color m_colorButton;
		public Color m_colorButtonIcon;
		public Color m_colorBestText;
		public Text m_textBestScoreColor;

		public AudioClip m_audioJumpDefault;
		public AudioClip m_audioDieDefault;
		public AudioClip m_audioChargeDefault;
		public AudioClip m_audioLandDefault;

	#endregion

	public GameObject m_objectFader;

	void Update()
	{
		// JumpUp disables the collider so the body can pass up through obstacles; it comes back
		// once the body falls faster than 2 units per second.
		if(GetComponent<Rigidbody2D>().velocity.y < -2f)
			GetComponent<BoxCollider2D>().enabled = true;

		if(m_eState == SGAME_STATE.CHARGING && m_currentSpringScale > 0.3f)
		{
			// Width grows as height shrinks: at scale 0.6 the spring is 1 + 0.4 / 2 = 1.2 wide and
			// 0.6 tall.
			m_objectSpring.transform.localScale = new Vector3(1f + (1f - m_currentSpringScale) / 2f, m_currentSpringScale, 1f);

			m_currentSpringScale -= Time.deltaTime;
		}

		// Update never leaves HOME by itself; SGameScene.OnButtonDown calls JumpDown for that.
		if (m_eState == SGAME_STATE.HOME)
			return;

		// A release calls JumpUp, any other non-cancelled touch calls JumpDown, which only acts in
		// IDLE, so holding over many frames starts one charge. In the editor the mouse state
		// stands in for every touch index.
		for(int i = 0; i < Singleton<OInputMgr>.Instance.getTouchCount(); i++)
		{
			if ((!Application.isEditor && Input.GetTouch(i).phase == TouchPhase.Ended)
			    ||
			    (Application.isEditor && Input.GetMouseButtonUp(0)))
				{
				JumpUp();

			}
			else if ((!Application.isEditor && Input.GetTouch(i).phase != TouchPhase.Canceled)
				|| (Application.isEditor && Input.GetMouseButton(0))
				|| (!Application.isEditor && Input.GetTouch(i).phase == TouchPhase.Began)
				|| (Application.isEditor && Input.GetMouseButtonDown(0)))
			{
				JumpDown();

			}
		}

	}

	public void Reset()
	{
		m_currentScore = 0;
		m_textScore.text = string.Empty + m_currentScore;
		m_currentSpringScale = 1f;
		m_currentObstacle = null;
		// Stops the Breath loop and any other tween on the character; Breath is restarted at the
		// end of Reset.
		LeanTween.cancel(gameObject);

		m_textScore.text = string.Empty;
		m_textmeshScore.text = string.Empty;
		m_textmeshScore.gameObject.GetComponent<Renderer>().sortingOrder = 1;

		// The flag shows only when no best score exists yet (best of 0 or less).
		if (Singleton<OGDatastore>.Instance.db.bestScore <= 0)
			m_objectFlag.SetActive(true);
		else
			m_objectFlag.SetActive(false);

		GetComponent<BoxCollider2D>().enabled = true;
		transform.localPosition = m_rootCharacter.transform.localPosition;

		m_rootCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
		GetComponent<Rigidbody2D>().isKinematic = false;

		LeanTween.cancel(m_objectCamera);
		m_objectInitial.transform.localPosition = new Vector3(0f, -4.51f, 0f);

		m_textScore.gameObject.SetActive(true);

		m_objectJumpParticle.GetComponent<ParticleSystem>().enableEmission = true;
		m_objectDeathParticle.GetComponent<ParticleSystem>().enableEmission = false;

		m_objectJumpParticle.GetComponent<Renderer>().sortingOrder = 11;
		m_objectDeathParticle.GetComponent<Renderer>().sortingOrder = 11;

		m_spriteChar.sprite = m_listSprite[0];
		this.gameObject.transform.localEulerAngles = new Vector3(0,0,0);

		m_textBestScore.text = "BEST " + Singleton<OGDatastore>.Instance.db.bestScore;
		m_textCurrency.text = string.Empty + Singleton<OGDatastore>.Instance.db.currency;

		m_objectCandy.SetActive(false);
		LeanTween.alpha(m_objectCandy, 0f, 0.5f);

		m_objectTutorial.SetActive (true);

		m_objectSpriteRenderer.transform.localEulerAngles = new Vector3(90f, 0, 0);

		// Index 0 matches a score of 0; both colour changers fade over 2 seconds.
		m_cameraChanger.ChangeColor(m_listColor[0], 2.0f);
		m_scoreBGChanger.ChangeColor(m_listColorBG[0], 2.0f);

		m_objectFader.GetComponent<SpriteRenderer>().color = new Color(m_listColor[0].r, m_listColor[0].g, m_listColor[0].b, 0);

		m_scriptHome.m_willDisappear = false;
		m_scriptHome.m_currentAlpha = 0f;

		m_currentCumulativeCoinsEarned = 0;

		SetCharacter(Singleton<OGDatastore>.Instance.db.currentCharSkin, false);

		BLevelManager.instance.Reset();

		m_eState = SGAME_STATE.HOME;

		int i = 0;
		// The score was just set to 0, so the index is 0 and only the first background stays
		// active.
		foreach(GameObject background in m_listBackground)
		{
			if(i == m_currentScore / 5)
				background.SetActive(true);
			else
				background.SetActive(false);

			i++;
		}

		// Both start self-repeating tween loops; Blink runs because the state is HOME.
		Blink();
		Breath();

		// Cleared so the next Score fades the candy out again.
		m_isCandySkip = false;
	}

	void Breath()
	{
		// Breath and BreathRoutine call each other, scaling to 1.05 and back over one second each,
		// until LeanTween.cancel on this object (Reset, Die, JumpUp) breaks the loop.
		LeanTween.scale(gameObject, new Vector3(1.05f, 1.05f, 1.05f), 1).setOnComplete(BreathRoutine);
	}

	void BreathRoutine()
	{
		LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 1).setOnComplete(Breath);
	}

	void Blink()
	{
		// Blink shows the blink sprite for 0.1 s, then BlinkRoutine restores idle and schedules
		// the next blink 0.5 to 2.5 s later. Either step stops the loop in DIE, CHARGING or
		// JUMPING, and JumpDown cancels its pending calls.
		if(m_eState == SGAME_STATE.DIE)
			return;
		if(m_eState == SGAME_STATE.CHARGING)
			return;
		if(m_eState == SGAME_STATE.JUMPING)
			return;

		LeanTween.delayedCall(m_spriteChar.gameObject, 0.1f, BlinkRoutine);
		
		m_spriteChar.sprite = m_listSprite[3];
	}

	void BlinkRoutine()
	{
		if(m_eState == SGAME_STATE.DIE)
			return;
		if(m_eState == SGAME_STATE.CHARGING)
			return;
		if(m_eState == SGAME_STATE.JUMPING)
			return;

		LeanTween.delayedCall(m_spriteChar.gameObject, Random.Range(0.5f, 2.5f), Blink);
		
		m_spriteChar.sprite = m_listSprite[0];
	}

	public void Die()
	{
		// Makes Die run once per run, since later deadly contacts can call it again.
		if(m_eState == SGAME_STATE.DIE)
			return;
		GetComponent<Rigidbody2D>().isKinematic = true;
		m_spriteChar.sprite = m_listSprite[2];

		m_objectJumpParticle.GetComponent<ParticleSystem>().enableEmission = false;
		m_objectDeathParticle.GetComponent<ParticleSystem>().Emit(5);

		// CameraShake ignores these two values and uses its own fixed magnitude and duration.
		CameraShake(0.0001f, 0.0001f, m_cameraGame);

		LeanTween.cancel(gameObject);
		// Scheduled after the cancel and not tied to this object, so the cancel above cannot
		// remove it.
		LeanTween.delayedCall(1.5f, DieRoutine);

		Singleton<OAudioMgr>.Instance.PlaySFX(m_audioDie);

		Singleton<OGStats>.Instance.db.LastScore = m_currentScore;
		Singleton<OGStats>.Instance.db.lastCoinsEarned = m_currentCumulativeCoinsEarned;

		// Strictly greater: tying the best score does not count as a new highscore.
		if(m_currentScore > Singleton<OGDatastore>.Instance.db.bestScore)
		{
			Singleton<OGDatastore>.Instance.db.bestScore = m_currentScore;

			Singleton<OGStats>.Instance.db.highscore = m_currentScore;
			Singleton<OGStats>.Instance.db.numOfNewHighscores++;
		}

		if(m_currentPreviousScore < m_currentScore)
			m_currentPreviousScore = m_currentScore;

		LeanTween.alpha(m_objectCandy, 0f, 0.5f);

		m_eState = SGAME_STATE.DIE;

		// Called after the best score and stats have been written above.
		OG.Tech.ResultScene_AfterScoreSavedToDb();
		OG.Tech.OGAnalytics_OnCoinEarned(Singleton<OGStats>.Instance.db.lastCoinsEarned, "LevelEarnings");
		OG.Tech.LevelScene_OnDisable();
	}

	void DieRoutine()
	{
		// Runs 1.5 s after death to show results, hide the in-game score and refresh the
		// best-score label.
		Singleton<OGGameMgr>.Instance.ShowPopup("SResultsPopup");

		Singleton<OAudioMgr>.Instance.PlaySFX(m_audioResults);

		m_textScore.gameObject.SetActive(false);
		m_textBestScore.text = "BEST " + Singleton<OGDatastore>.Instance.db.bestScore;
	}

	public void SetCharacter(int index, bool willAssignColor = true)
	{
		// Every call, including those from Start and Reset, saves the index to disk; index must be
		// valid for m_listCharacterSkins.
		Singleton<OGDatastore>.Instance.db.currentCharSkin = index;
		Singleton<OGDatastore>.Instance.SaveAllModelsToDisk();

		CharacterSkin selectedSkin = m_listCharacterSkins[index];

		// The shared slots are overwritten so Blink, Die, JumpUp and Score pick up this skin's
		// sprites by index.
		m_listSprite[0] = selectedSkin.idle; 	// Default
		m_listSprite[1] = selectedSkin.charge; 	// Charge
		m_listSprite[2] = selectedSkin.die; 	// Die
		m_listSprite[3] = selectedSkin.blink; 	// Blink

		m_spriteChar.sprite = selectedSkin.idle;

		m_objectDeathParticle.GetComponent<ParticleSystem>().startColor = selectedSkin.particleColor;
		m_objectJumpParticle.GetComponent<ParticleSystem>().startColor = selectedSkin.particleColor;

		m_objectDeathParticle.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.mainTexture = selectedSkin.feathers;
		m_objectJumpParticle.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.mainTexture = selectedSkin.dottedTrail;

		// SFX
		if(selectedSkin.sfxCharge)
			m_audioCharge = selectedSkin.sfxCharge;
		else
			m_audioCharge = m_audioChargeDefault;

		// As with the charge clip, each sound falls back to its default when the skin leaves that
		// clip unassigned.
		if(selectedSkin.sfxDie)
			m_audioDie = selectedSkin.sfxDie;
		else
			m_audioDie = m_audioDieDefault;

		if(selectedSkin.sfxJump)
			m_audioJump = selectedSkin.sfxJump;
		else
			m_audioJump = m_audioJumpDefault;

		// The landing clip is stored in m_audioScore, which Score plays.
		if(selectedSkin.sfxLand)
			m_audioScore = selectedSkin.sfxLand;
		else
			m_audioScore = m_audioLandDefault;

		// Deactivate all others

		int i = 0;
		// Skins without equipment are skipped but still counted, so i stays equal to the list
		// position.
		foreach(CharacterSkin skin in m_listCharacterSkins)
		{
			if(skin.characterEquipment)
			{
				if(i == index)
					skin.characterEquipment.SetActive(true);
				else
					skin.characterEquipment.SetActive(false);
			}

			i++;
		}

		// Recolours frames, spikes, buttons, icons and the best-score text only when asked; a skin
		// colour of (0,0,0,0) means unset and takes the default.
		if(willAssignColor)
		{
			// Environments stuff
			if(selectedSkin.frameColor != new Color(0,0,0,0))
			{
				foreach(Image image in m_listEnvironmentImage)
					image.color = selectedSkin.frameColor;
				foreach(SpriteRenderer spriteRenderer in m_listEnvironmentRenderer)
					spriteRenderer.color = selectedSkin.frameColor;
			}
			else
			{
				foreach(Image image in m_listEnvironmentImage)
					image.color = m_colorDefaultSpike;
				foreach(SpriteRenderer spriteRenderer in m_listEnvironmentRenderer)
					spriteRenderer.color = m_colorDefaultSpike;
			}


			if(selectedSkin.buttonColor != new Color(0,0,0,0))
			{
				foreach(Image image in m_listEnvironmentButtons)
					image.color = selectedSkin.buttonColor;
			}
			else
			{
				foreach(Image image in m_listEnvironmentButtons)
					image.color = m_colorButton;
			}


			if(selectedSkin.buttonIconColor != new Color(0,0,0,0))
			{
				foreach(Image image in m_listEnvironmentButtonsIcon)
					image.color = selectedSkin.buttonIconColor;
			}
			else
			{
				foreach(Image image in m_listEnvironmentButtonsIcon)
					image.color = m_colorButtonIcon;
			}


			// The best-score text follows the button colour, not a colour of its own.
			if(selectedSkin.buttonColor != new Color(0,0,0,0))
			{
				m_textBestScoreColor.color = selectedSkin.buttonColor;
			}
			else
			{
				m_textBestScoreColor.color = m_colorBestText;
			}
		}
			
		
		// Platform text colour and sprite are set whether or not willAssignColor is true.
		if(selectedSkin.platformTextColor != new Color(0,0,0,0))
			m_colorPlatformText = selectedSkin.platformTextColor;
		else
			m_colorPlatformText = m_colorDefaultPlatformText;

		if(selectedSkin.spritePlatform)
			m_spritePlatform = selectedSkin.spritePlatform;
		else
			m_spritePlatform = m_spriteDefaultPlatform;
		
	}

	public void JumpDown()
	{
		// Leaving HOME sets the flags SHomePopup reads and switches to IDLE, so the same call
		// falls through and starts charging.
		if(m_eState == SGAME_STATE.HOME)
		{
			m_scriptHome.m_willDisappear = true;
			m_scriptHome.m_currentAlpha = 1f;
			m_textmeshScore.text = "0";
			m_textmeshScore.gameObject.SetActive(true);

			m_eState = SGAME_STATE.IDLE;
		}

		// Only IDLE can start a charge; presses while jumping, moving or dead are ignored.
		if(m_eState != SGAME_STATE.IDLE)
			return;

		// Cancels pending blink calls so the idle sprite set below is not replaced mid-charge.
		LeanTween.cancel(m_spriteChar.gameObject);

		m_spriteChar.sprite = m_listSprite[0];
		this.transform.localScale = new Vector3(1f, 1f, 1f);

		m_currentChargeTime = Time.time;
		m_currentSpringScale = 1f;

		m_objectTutorial.SetActive(false);

		Singleton<OAudioMgr>.Instance.PlaySFX(m_audioCharge);

		// The follow camera stays off while charging.
		m_scriptFollow.enabled = false;

		m_eState = SGAME_STATE.CHARGING;
	}

	void SnapBack()
	{
		LeanTween.scale(m_spriteChar.gameObject, new Vector3(1f, 1f, 1f), 0.2f).setEase(LeanTweenType.easeOutCubic);
	}

	/* Called when the Character scores a new point by standing on top of a new Pole. */
	public void Score()
	{
		m_currentScore++;

		m_textmeshScore.text = string.Empty + m_currentScore;

		int currentBestScore = Singleton<OGDatastore>.Instance.db.bestScore;

		// Best score in the datastore is not updated until Die, so both reads give the same value
		// during a run.
		if (m_currentScore == Singleton<OGDatastore>.Instance.db.bestScore)
		{
			m_objectFlag.SetActive(true);
			Singleton<OAudioMgr>.Instance.PlaySFX(m_audioHighscore);
		}
		else if (m_currentScore >= currentBestScore)
		{
			// The second argument rises by 0.1 per point beyond the old best: best 10, score 13
			// gives 1.3.
			Singleton<OAudioMgr>.Instance.PlaySFX(m_audioScore, 1 + ((m_currentScore - currentBestScore) / 10f));
		}
		else
		{
			Singleton<OAudioMgr>.Instance.PlaySFX(m_audioScore);
		}



		// OnCollisionEnter2D assigns m_currentObstacleStepped just before calling Score, so it
		// refers to the obstacle landed on.
		BLevelManager.instance.m_objectPole = m_currentObstacleStepped.gameObject;
		BLevelManager.instance.SpawnNext();
		// Restarts a slow 20-second camera climb to 4.8 units above the character.
		ScoreRoutine();

		// Squashes the sprite over 0.2 s, then SnapBack restores its scale.
		LeanTween.scale(m_spriteChar.gameObject, new Vector3(1.2f, 0.5f, 1f), 0.2f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(SnapBack);

		#region Bg Stuff
		// Up to 35 the background advances every 10 points while an index exists: at 20 index 2
		// turns on and index 1 off. Above 35 only a score of exactly 75 switches to the last
		// background.
		if(m_currentScore > 35)
		{
			if(m_currentScore == 75)
			{
				m_listBackground[m_listBackground.Count - 1].SetActive(true);
				m_listBackground[m_listBackground.Count - 2].SetActive(false);
			}
		}
		else
		{
			if ((m_currentScore % 10 == 0) && (m_currentScore/10 < m_listBackground.Count))
			{
				int bgIndex = m_currentScore / 10;
				m_listBackground[bgIndex].SetActive(true);

				if (bgIndex > 0)
				{
					m_listBackground[bgIndex - 1].SetActive(false);
				}
			}
		}
		#endregion

		#region Col Stuff
		// Up to 35 the colour changes every 5 points; above that only 75 changes it, to the last
		// colour.
		if(m_currentScore > 35)
		{
			if(m_currentScore == 75)
			{
				int colorIndex = m_listColor.Count - 1;
				m_cameraChanger.ChangeColor(m_listColor[colorIndex], 0.75f);
				m_scoreBGChanger.ChangeColor(m_listColorBG[colorIndex], 5f);
			}
		}
		else
		{
			if ((m_currentScore % 5 == 0))
			{
				// Clamped to the last colour; with 5 colours, a score of 35 gives colorIndex = 7, which
				// becomes 4. m_listColorBG must have at least as many entries.
				int colorIndex = m_currentScore / 5;
				if (colorIndex >= m_listColor.Count - 1)
				{
					colorIndex = m_listColor.Count - 1;
				}

				m_cameraChanger.ChangeColor(m_listColor[colorIndex], 0.75f);
				m_scoreBGChanger.ChangeColor(m_listColorBG[colorIndex], 2f);
			}
		}
		#endregion


		#region Candy Score Indicator

		// Fades the candy once after each currency pickup or Reset, then skips until AddCurrency
		// clears the flag.
		if(!m_isCandySkip)
		{
			LeanTween.alpha(m_objectCandy, 0, 0.5f);
			m_isCandySkip = true;
		}

		#endregion
		
		m_spriteChar.sprite = m_listSprite[0];
		// MOVING ignores input; the next contact that does not score returns the character to
		// IDLE.
		m_eState = SGAME_STATE.MOVING;
		// Restarts the blink loop, which stopped while jumping.
		Blink();
	}

	public void StartGame()
	{
		Debug.Log("Start");
		m_textmeshScore.text = "0";

		m_textBestScore.text = string.Empty;
	}

	void ScoreRoutine()
	{
		// Replaces any previous camera tween rather than stacking a second one.
		LeanTween.cancel(m_objectCamera);
		LeanTween.moveLocalY(m_objectCamera, this.gameObject.transform.localPosition.y + 4.8f, 20f);
	}

	public void JumpUp()
	{
		if (m_eState != SGAME_STATE.CHARGING)
		{
			return;
		}

		LeanTween.cancel(gameObject);
		// Launch speed is 45 times the hold in seconds: a 0.5 s hold gives 22.5 units per second
		// upward.
		GetComponent<Rigidbody2D>().velocity = new Vector3(0, 45f * (Time.time - m_currentChargeTime), 0);
		GetComponent<BoxCollider2D>().enabled = false;
		m_objectSpring.transform.localScale = new Vector3(1f, 1f, 1f);
		m_spriteChar.sprite = m_listSprite[1];

		// Null before the first score in a run, because Reset clears it.
		if (m_currentObstacle)
		{
			m_currentObstacle.Fall();
		}

		m_objectDeathParticle.GetComponent<ParticleSystem>().Emit(3);

		// Stops the camera climb started by ScoreRoutine.
		LeanTween.cancel(m_objectCamera);

		// The charge sound is stopped before the jump sound starts.
		Singleton<OAudioMgr>.Instance.Stop(m_audioCharge);
		Singleton<OAudioMgr>.Instance.PlaySFX(m_audioJump);

		m_eState = SGAME_STATE.JUMPING;
	}

	#region Candy Stuff

	public void CameraShake(float magnitude, float duration, Camera cam)
	{
		// Always shakes with magnitude 0.1 for 0.5 s, whatever values are passed.
		StartCoroutine(Shake(0.1f, 0.5f, cam));
	}

	/// <summary>
	/// Shake camera.
	/// </summary>
	/// <param name="magnitude">Magnitude.</param>
	/// <param name="duration">Duration.</param>
	IEnumerator Shake (float magnitude, float duration, Camera cam)
	{
		float elapsed = 0.0f;

		Vector3 originalCamPos = cam.transform.position;

		while (elapsed < duration) {
			elapsed += Time.deltaTime;

			// Full strength for the first 75% of the duration, then fades linearly: at 87.5% it is
			// 1 - (3.5 - 3) = 0.5.
			float damper = 1.0f - Mathf.Clamp(4.0f * (elapsed / duration) - 3.0f, 0.0f, 1.0f);

			// Map value to [-1, 1]
			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;

			x = x * magnitude * damper;
			y = y * magnitude * damper;

			cam.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

			yield return null;
		}

		// Snaps back to the position captured at the start, replacing any other movement made
		// during the shake.
		cam.transform.position = originalCamPos;
	}
	#endregion

	#region Add Currency

	/// <summary>
	/// Adds the currency.
	/// </summary>
	/// <param name="value">Value.</param>
	public void AddCurrency(int value = 1)
	{
		// Lets the next Score fade the candy out again.
		m_isCandySkip = false;

		Singleton<OGDatastore>.Instance.db.currency += value;

		Singleton<OAudioMgr>.Instance.PlaySFX(m_audioCurrency, 2);
		m_textCurrency.text = string.Empty + Singleton<OGDatastore>.Instance.db.currency;

		m_textCurrencyScoreIndicator.gameObject.SetActive(true);
		// The indicator appears one unit right of the candy, fully opaque, then fades over 0.4 s.
		m_textCurrencyScoreIndicator.transform.localPosition = m_objectCandy.transform.localPosition + new Vector3(1f, 0f, 0f);
		m_textCurrencyScoreIndicator.text = "+" + value;
		Color color = m_textCurrencyScoreIndicator.gameObject.GetComponent<Renderer>().material.color;
		m_textCurrencyScoreIndicator.gameObject.GetComponent<Renderer>().material.color = new Color(color.r, color.g, color.b, 1f);

		LeanTween.alpha(m_textCurrencyScoreIndicator.gameObject, 0, 0.4f);

		LeanTween.alpha(m_objectCandy, 0, 0.5f);

		// Adds to the lifetime total and to the per-run count that Die reports.
		Singleton<OGStats>.Instance.db.totalCoinsEarned += value;
		m_currentCumulativeCoinsEarned += value;
	}
	#endregion

	#region Even More Candy Thingie
	/// <summary>
	/// True once Score has faded the candy; AddCurrency and Reset clear it.
	/// </summary>
	public bool m_isCandySkip;
	#endregion

	void OnCollisionEnter2D(Collision2D coll)
	{
		SObstacle scriptObstacle = coll.gameObject.GetComponent<SObstacle>();

		// Only the first touch of a deadly obstacle kills; marking it landed stops repeat
		// handling, and a spikebot also rotates the sprite holder to 270 degrees.
		if(!(scriptObstacle.m_hasLanded) && coll.gameObject.tag == "ObstacleDie")
		{
			Die();

			scriptObstacle.m_hasLanded = true;

			if(scriptObstacle.m_objectBest)
				scriptObstacle.m_objectBest.SetActive(false);

			if(coll.gameObject.name == "spikebot")
			{
				m_objectSpriteRenderer.transform.localEulerAngles = new Vector3(270, 0, 0);
			}
		}

		// Deaths above are handled in every state, but scoring and state changes below are skipped
		// while charging, idle or in the shop.
		if (m_eState == SGAME_STATE.CHARGING)
		{
			return;
		}

		if (m_eState == SGAME_STATE.IDLE)
		{
			return;
		}

		if (m_eState == SGAME_STATE.SHOP)
		{
			return;
		}

		if(coll.gameObject.tag == "ObstacleLive")
		{
			m_currentObstacleStepped = scriptObstacle;

			// Landing on the starting obstacle at score 0 restores the idle sprite and blink loop
			// that the jump had replaced.
			if((coll.gameObject.name == "obstacle_main") && (m_currentScore <= 0))
			{
				if(m_eState == SGAME_STATE.JUMPING)
				{
					m_spriteChar.sprite = m_listSprite[0];
					Blink();
				}
			}
		}

		if (coll.gameObject.tag == "ObstacleLive")
		{
			// Only the first contact point is checked: touching above the obstacle's centre counts
			// as landing on top, and m_hasLanded keeps each obstacle to one point.
			Vector3 contactPos = coll.contacts[0].point;
			Vector3 colliderCenter = coll.collider.bounds.center;

			if (contactPos.y > colliderCenter.y && !(scriptObstacle.m_hasLanded))
			{
				Score();

				scriptObstacle.m_hasLanded = true;

				m_currentObstacle = scriptObstacle;

				// An obstacle still showing its best marker was the old best, so reaching it is
				// labelled as a new best.
				if(scriptObstacle.m_objectBest.gameObject.activeSelf)
				{
					scriptObstacle.m_textmeshLabel.text = "NEW BEST!";
				}

				scriptObstacle.m_objectBest.SetActive(false);

				// An obstacle showing a character unlocks the first skin in list order that is
				// neither price-based nor unlocked, saving at once; the return ends the whole
				// collision handler, and nothing unlocks if no skin qualifies.
				if(scriptObstacle.m_spriteCharacter.gameObject.activeSelf)
				{
					Singleton<OAudioMgr>.Instance.PlaySFX(m_audioHighscore);
					scriptObstacle.m_textmeshLabel.text = "UNLOCKED!";
					scriptObstacle.m_spriteCharacter.sprite = scriptObstacle.m_spriteLive;
					scriptObstacle.FlyLeft();

					int i = 0;
					foreach(CharacterSkin skin in SCharacter.instance.m_listCharacterSkins)
					{
						if(!skin.isPriceBased && !Singleton<OGDatastore>.Instance.db.gameCharUnlocked[i])
						{
							Singleton<OGStats>.Instance.db.lastCharacterIndexRewarded = i;
							Singleton<OGStats>.Instance.db.totalCharactersRewarded++;
							Singleton<OGDatastore>.Instance.db.gameCharUnlocked[i] = true;
							Singleton<OGDatastore>.Instance.SaveAllModelsToDisk();
							Debug.LogError("Unlock " + skin.name);
							OG.Tech.OGAnalytics_Result_AfterRewardedCharacter(i);
							return;
						}
						i++;
					}
				}
				else
				{
					if(scriptObstacle.m_textmeshLabel.text == "PREVIOUS BEST")
						Singleton<OAudioMgr>.Instance.PlaySFX(m_audioHighscore);
				}
			}
			else
			{
				// Side hits and non-scoring contacts return to IDLE so the next press can charge,
				// except at home or after death.
				if (m_eState == SGAME_STATE.HOME || m_eState == SGAME_STATE.DIE)
				{
				}
				else
				{
					m_eState = SGAME_STATE.IDLE;
				}
			}
		}
		else
		{
			if (m_eState == SGAME_STATE.HOME || m_eState == SGAME_STATE.DIE)
			{
			}
			else
			{
				m_eState = SGAME_STATE.IDLE;
			}
		}
	}
}
