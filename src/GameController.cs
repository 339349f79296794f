/*
 * Runs a ring-based arcade round: twelve concentric rings shrink toward a central hole, the player
 * taps to step one ring outward, and flying objects ride the same rings. Start builds one
 * LineRenderer per ring. Each frame, Update then syncs the player and objects to their ring radii,
 * checks collisions, shrinks the rings, adds score and redraws them. Timed Invoke calls alternate
 * PrepareToNextLevel and LevelUp every 56 beats, and triggerLevel picks each level's speed-up,
 * freeze, negative or reverse events. gameState gates everything, and each Game* method stores
 * prevGameState before overwriting gameState, which RestorePrevMenu and GameMenu read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour, TouchButtonDelegate, TouchTargetedDelegate
{
	public static string GAME_CENTER_LB_ID_PRO = "LEADERBOARD_ID_PLACEHOLDER";
	
	/// <summary>
	/// Twelve rings are drawn. Indices 0 to MAX_ACTIVE_ORBITS - 1 are the rings the player may
	/// stand on, and the ones above them are drawn as deadly rings.
	/// </summary>
	public static int MAX_VISIBLE_ORBITS = 12;
	public static int MAX_ACTIVE_ORBITS = 6;
	/// <summary>
	/// Radius gap between neighbouring rings. Start overwrites this default with 0.16 scaled by
	/// TextureQualityController.ANDROID_ORBIT_STEP_SCALE before any radius is computed.
	/// </summary>
	public static float ORBIT_STEP = 0.08f;
	/// <summary>
	/// Cap on extraLifes from shields. With 1, the player can hold at most one hit in reserve.
	/// </summary>
	public static int MAX_EXTRA_LIFES = 1;
	
	/// <summary>
	/// Length of one beat in seconds. All level timing is counted in beats, so 56 beats is about
	/// 25.8 s and 28 beats about 12.9 s.
	/// </summary>
	public static float ONE_BEAT_TIME = 0.46153846f;
	/// <summary>
	/// After triggerLevel passes MAX_LEVELS it jumps back to LOOP_LEVEL_START, so levels 10 to 17
	/// repeat while level keeps counting up.
	/// </summary>
	public static int LOOP_LEVEL_START = 10;
	public static int MAX_LEVELS = 17;
	
	public int firstOrbitVertexCount = 25;
	public int orbitStepVertextIncrease = 5;
	
	public int circleVertexCount = 120;
	public float circleWidth = 0.015f;
	public float circleDeathWidth = 0.02f;
	
	/// <summary>
	/// Seconds left until the innermost ring reaches the hole. It counts down by the
	/// hyper-jump-scaled delta and refills from oneOrbitFallTime, which Start sets to two beats.
	/// </summary>
	private float oneOrbitFallElapsed;
	private float oneOrbitFallTime;
	
	public float[] orbits;
	/// <summary>
	/// Per-level factors for playerAngleSpeed. Silent BeginSpeedUp calls still apply them, so level
	/// 7 slows the player to 0.8 times the previous speed.
	/// </summary>
	private float [] speeds = new float[] {1, 1.2f, 1, 1.05f, 1, 1.05f, 0.8f, 1.25f, 1, 0.8f, 1.25f, 1, 1.05f, 0.8f, 1.2f, 0.8f, 1.25f};
		
	public GameObject mainMenu;
	public GameObject pauseMenu;
	public GameObject gameMenu;
	public GameObject creditsMenu;
	
	public GameObject playerPrefab;
	public GameObject pickupLabelPrefab;
	public GameObject levelLabelPrefab;

	
	public Color activeOrbitColor;
	public Color inactiveOrbitColor;
	public Color deadlyOrbitColor;
	public Color menuOrbitColor;
	
	/// <summary>
	/// Index of the ring the player stands on. Taps raise it, each ring collapse lowers it,
	/// reaching 0 after a collapse ends the round, and -1 marks a hyper jump in progress.
	/// </summary>
	public int activeOrbit;
	public float playerAngleSpeed;
	public float playerAngleSpeedMulti;
	public int extraLifes;
	/// <summary>
	/// 1 normally and 2 while the multiplier powerup runs. It scales both time score and pickup
	/// score.
	/// </summary>
	public int scoresMulti;
	/// <summary>
	/// Set to 0 by BeginFreeze and back to 1 by EndFreeze, GameMenu and GameStart.
	/// </summary>
	public float objectAngleSpeedMulti;
	
	public int roundScores;
	/// <summary>
	/// Time scale for the ring fall and score: 1 in normal play and 6 during a hyper jump. Several
	/// checks use deltaMulti == 1 to mean no hyper jump is running.
	/// </summary>
	public float deltaMulti;
	/// <summary>
	/// Score earned over time, kept as a float so small per-frame amounts add up. roundScores holds
	/// pickup points, and both are summed for display.
	/// </summary>
	public float playScores;
	public double playTime;
	public float globalScoresMulti;
	
	public int level;
	/// <summary>
	/// Level number used to choose events and speed factors. It equals level up to 17 and then
	/// cycles 10 to 17, so level 18 replays the events of level 10.
	/// </summary>
	public int triggerLevel;
	
	public GameState gameState;
	public GameState prevGameState;
		
	public ObjectGenerator objectGenerator;
		
	public GameObject player;
	
	public AudioClip levelSound;
	public AudioClip[] levelNumSounds;
	public AudioClip nextLevelSound;
	public AudioClip[] randomPhraseSounds;
	public AudioClip[] randomGoodPhraseSounds;
	public AudioClip[] earlyDeathSounds;
	public AudioClip[] midDeathSounds;
	public AudioClip letsPlaySound;
	public AudioClip beforeNegativeEffect;
	public AudioClip speedUpSound;
	public AudioClip reverseSound;
	public AudioClip negativeSound;
	public AudioClip freezeSound;
	public AudioClip hyperJumpSound;
	public AudioClip multiplierSound;
	public AudioClip shieldSound;
	public AudioClip newRecordSound;
	
	public ScoresBlockController scoresUIController;
	
	public AudioClip menuMusic;
	public AudioClip gameMusic;
	
	public FlyingObject.PowerupType lastPowerup;
	
	public GameObject lineContainerPrefab;
		
	public Camera guiCamera;
	public MainCamera mainCamera;
	public ColorOverlayShaderController colorShader;
	
	public bool canUpdateOverlayColor;
	
	public SpriteRenderer maskOverlay;

	/// <summary>
	/// Every flying object in play. AddGameObjects fills it, UpdateActiveGameObjects removes
	/// finished ones, and CleanupScene destroys and clears all of them.
	/// </summary>
	public List<GameObject> collidableObjects = new List<GameObject>(50);
	
	/// <summary>
	/// Pickup and event labels on screen, removed once they report canBeCollected or by
	/// CleanupScene.
	/// </summary>
	public List<GameObject> pickupLabels = new List<GameObject>(10);

	/// <summary>
	/// One LineRenderer per ring, created in Start and indexed like orbits.
	/// </summary>
	public LineRenderer[] lines = new LineRenderer[MAX_VISIBLE_ORBITS];
	
	/// <summary>
	/// Lets the new-record sound play only once per round. GameMenu and GameStart set it back to
	/// true.
	/// </summary>
	public bool needSayRecord;
	
	public bool enableInput;
	
	/// <summary>
	/// Counts GameOver calls that pass its guard, restarts included. TouchBegan sends menu taps to
	/// the how-to-play screen while it is 2 or less.
	/// </summary>
	private int gameRuns;
	
	/// <summary>
	/// Runs before Start. It hides social sharing on the logo, limits input to one touch and
	/// activates Google Play Games, so the Social calls in Start, GameOver and the Leaders button
	/// go to that platform.
	/// </summary>
	private void Awake()
	{
		mainMenu.GetComponent<LogoController>().UpdateSocialSharingWithEveryplay(false, false);
		
		FacebookHelper.GetInstance().game = this;
        Input.multiTouchEnabled = false;
        
        GooglePlayGames.PlayGamesPlatform.Activate();
	}

	// Use this for initialization
	private void Start()
	{
		// Menu music follows the stored music mute flag. Spoken clips check SoundMute separately
		// each time they play.
		bool oldSoundState = DataManager.SharedDataManager().MusicMute();

		audio.mute = oldSoundState;		
		
		iTween.Defaults.easeType = iTween.EaseType.linear;
		
		Social.localUser.Authenticate(GameCenterAutenticationCallback);
        HMAdsManager.StartAdsSession();
        
		// Every touch button in the scene reports to this controller, and TouchButtonReleased
		// switches on the button name.
		TouchButtonHandler[] handlers = FindObjectsOfType<TouchButtonHandler>();
		foreach(TouchButtonHandler handler in handlers)
		{
			handler.buttonDelegate = this;
		}
		
		TouchDispatcher dispatcher = FindObjectOfType<TouchDispatcher>();
		if(dispatcher)
		{			
			// Registers for raw touches, which arrive in TouchBegan. Without a dispatcher in the
			// scene, taps on the field are never seen.
			dispatcher.addTargetedDelegate(this, 10, false);
		}
		
		// Set before the ring loop below, so the starting radii use the scaled step.
		ORBIT_STEP = 0.16f * TextureQualityController.ANDROID_ORBIT_STEP_SCALE;
		
		orbits = new float[MAX_VISIBLE_ORBITS];
		
		// Both fall timers start at two beats, so at deltaMulti 1 a full ring collapses every two
		// beats.
		oneOrbitFallElapsed = oneOrbitFallTime = ONE_BEAT_TIME * 2;
		
		bool isFirstDeadly = true;
		
		// Ring i starts at radius ORBIT_STEP * (i + 1), so ring 0 sits one step out from the hole.
		// Indices from MAX_ACTIVE_ORBITS on get the deadly color, and only the first of them gets
		// the wider width.
		for(int i = 0; i < MAX_VISIBLE_ORBITS; i++)
		{
			orbits[i] = ORBIT_STEP * (i + 1);
			
			GameObject lineContainer = Instantiate(lineContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			
			LineRenderer line = lineContainer.GetComponent<LineRenderer>();
			
			line.SetWidth(circleWidth, circleWidth);
			line.SetVertexCount(circleVertexCount + 1);
			
			if(i >= MAX_ACTIVE_ORBITS)
			{
				if(isFirstDeadly)
				{
					line.SetWidth(circleDeathWidth, circleDeathWidth);
					isFirstDeadly = false;
				}
				line.SetColors(deadlyOrbitColor, deadlyOrbitColor);
			}
			
			lines[i] = line;	
		}
						
		// Enters the menu state, which also creates the menu player and draws the rings.
		GameMenu();
	}
	
	/// <summary>
	/// Starts the special events for the current triggerLevel. Each effect applies at once, and
	/// only the label and sound wait for delay, the length of the spoken level number. Calls with
	/// notify false apply an effect without a label. For example, level 10 shows REVERSE after
	/// delay and FREEZE after twice the delay, while its speed factor of 1 leaves speed unchanged.
	/// </summary>
	private void StartLevelEventWithNotificationDelay(float delay)
	{
		switch(triggerLevel)
		{
		// SPEED UP LEVELS
		case 2:
		case 4:	
		case 6:
		case 8:
		case 11:
		case 13:
			BeginSpeedUp(true, delay);
			break;
		// INVERSE LEVELS	
		case 3:
		case 9:
		case 12:
			BeginInverse(true, delay);
			break;
		// FREEZE LEVELS	
		case 5:
			BeginFreeze(true, delay);
			break;
		// REVERSE LEVELS	
		case 7:
			BeginReverse(true, delay);
			BeginSpeedUp(false, delay);
			break;
		// Complicated level (directions, speed up and freeze)
		case 10:
			BeginReverse(true, delay);
			BeginSpeedUp(false, delay);
			BeginFreeze(true, delay * 2);
			break;
		case 14:
			BeginReverse(true, delay);
			BeginSpeedUp(false, delay);
			break;
		case 15:
			BeginFreeze(true, delay);
			BeginSpeedUp(false, delay);
			break;
		case 16:
			BeginInverse(true, delay);
			BeginReverse(true, delay * 2);
			break;
		// Complicated level SPEEDUP & REVERSE
		case 17:
			BeginReverse(false, delay);
			BeginSpeedUp(true, delay);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Coroutine started by PrepareToNextLevel. After six beats it starts a two-beat overlay shift
	/// to a hue 22 lower at full saturation and thaws a frozen level. One beat later it turns the
	/// player if the coming level changes direction. Both checks read triggerLevel before LevelUp
	/// raises it, so they see the level being left.
	/// </summary>
	private IEnumerator BeforeLevelUp()
	{
		yield return new WaitForSeconds(ONE_BEAT_TIME * 6);
		
		colorShader.colorUpdateElapsed = ONE_BEAT_TIME * 2;
		colorShader.colorUpdateDuration = ONE_BEAT_TIME * 2;
		colorShader.sceneOverlayEndColor.h = colorShader.sceneOverlayStartColor.h - 22;
		colorShader.sceneOverlayEndColor.s = 1;
		
		canUpdateOverlayColor = true;
		
		if(IsThisLevelFrozen())
		{
			EndFreeze();
		}		
		
		yield return new WaitForSeconds(ONE_BEAT_TIME);
				
		if(IsNextLevelReversed())
		{
			player.GetComponent<OrbPlayer>().ChangeDirectionWithDuration(ONE_BEAT_TIME);		
		}
	}
	
	/// <summary>
	/// Ends the current level: plays the warning sound, removes the negative effect, stops spawning
	/// and stage changes, and starts the transition. Cancelling both invokes first leaves only one
	/// transition pending.
	/// </summary>
	private void PrepareToNextLevel()
	{
		if(!DataManager.SharedDataManager().SoundMute())
		{
			AudioSource.PlayClipAtPoint(beforeNegativeEffect, transform.position);
		}
		// end inverse case
		EndInverse();
		
		CancelInvoke("LevelUp");
		CancelInvoke("PrepareToNextLevel");
		
		objectGenerator.canGenerateObjects = false;
		objectGenerator.UnscheduleChangeAttackStage();
		
		StartCoroutine(BeforeLevelUp());
		
		// Eight beats (about 3.7 s) ensure BeforeLevelUp finishes its last step one beat before
		// LevelUp runs. The huge repeat rate is never reached, because LevelUp cancels its own
		// invoke.
		InvokeRepeating("LevelUp", ONE_BEAT_TIME + ONE_BEAT_TIME + ONE_BEAT_TIME * 6, 100000);
	}
	
	/// <summary>
	/// Starts the next level. It advances both counters, snaps the overlay to the hue BeforeLevelUp
	/// faded toward at half saturation, restarts spawning with a new attack stage, announces the
	/// level, starts its events and schedules the next PrepareToNextLevel.
	/// </summary>
	private void LevelUp()
	{
		level++;
		triggerLevel++;
		// Wrap example: leaving level 17 makes level 18 with triggerLevel 10. If the overlay hue
		// has fallen to 12 or below, it is reset to the round-start color with hue 232.
		if(triggerLevel > MAX_LEVELS)
		{
			triggerLevel = LOOP_LEVEL_START;
			if(colorShader.sceneOverlayEndColor.h <= 12)
			{
				colorShader.sceneOverlayEndColor = colorShader.sceneOverlayStartColor = new ColorUtils.ColorHSV(232, 0.5f, 0.56f);
			}
		}		
		
		// Stops the per-frame fade in Update and sets start and end to one color. Elapsed and
		// duration are both set to 1 before UpdateColorOverlay, the same pattern GameMenu and
		// GameStart use for a fixed color.
		canUpdateOverlayColor = false;
		colorShader.sceneOverlayEndColor.s = 0.5f;
		colorShader.sceneOverlayStartColor = colorShader.sceneOverlayEndColor;
		colorShader.colorUpdateElapsed = colorShader.colorUpdateDuration = 1;
		colorShader.UpdateColorOverlay();
		
		objectGenerator.canGenerateObjects = true;
		objectGenerator.ResetGenerationTimer();
		objectGenerator.ChangeAttackStage();
		objectGenerator.ScheduleChangeAttackStage(ONE_BEAT_TIME * 28);
		
		Color maskColor = maskOverlay.color;
		maskColor.a = 0.4f;
		maskOverlay.color = maskColor;
		
		// SayFullLevelNumber returns the announcement's length, which becomes the delay before the
		// event labels and sounds.
		StartLevelEventWithNotificationDelay(SayFullLevelNumber());
		
		ShowEventLabel("LEVEL " + level);
		
		CancelInvoke ("SayRandomGoodPhrase");
		CancelInvoke ("LevelUp");
	
		// The good phrase comes 27 to 29 beats in. Random.Range(-1, 1) * 2 is truncated to an int
		// from -1 to 1; for example, 0.7 * 2 = 1.4 gives +1 beat.
		InvokeRepeating ("SayRandomGoodPhrase", ONE_BEAT_TIME * 28 + (int)(UnityEngine.Random.Range(-1.0f, 1.0f) * 2) * ONE_BEAT_TIME, 100000);
		
		// 56 beats after this LevelUp the cycle repeats. PrepareToNextLevel cancels this invoke
		// before its repeat rate matters.
		InvokeRepeating("PrepareToNextLevel", ONE_BEAT_TIME * 56, 10000);
	}	

	
	private void BeginSpeedUp(bool notify, float notifyDelay)
	{
		if(notify)
		{
			StartCoroutine(ShowEventNotificationAfterDelay("SPEED UP", speedUpSound, notifyDelay));
		}
		
		// speeds is indexed by triggerLevel - 1, so it must have MAX_LEVELS entries; the speed
		// compounds on each speed-up level and is reset in GameMenu and GameStart.
		playerAngleSpeed *= speeds[triggerLevel - 1];
		// The player is updated here at once, and UpdateActiveGameObjects also pushes
		// playerAngleSpeed to it every frame.
		player.GetComponent<OrbPlayer>().angleSpeed = playerAngleSpeed;
		
	}
	
	/// <summary>
	/// Stops each object in play over one beat and zeroes objectAngleSpeedMulti. BeforeLevelUp
	/// undoes this through EndFreeze at the end of levels 5, 10 and 15.
	/// </summary>
	private void BeginFreeze(bool notify, float notifyDelay)
	{
		if(notify)
		{	
			StartCoroutine(ShowEventNotificationAfterDelay("FREEZE", freezeSound, notifyDelay));
		}
		
		foreach(GameObject obj in collidableObjects)
		{
			FlyingObject flyingObj = obj.GetComponent<FlyingObject>();
			flyingObj.StopWithDuration(ONE_BEAT_TIME);
		}
		
		objectAngleSpeedMulti = 0.0f;
	}
	
	/// <summary>
	/// Brings every object in play back up to speed over two beats.
	/// </summary>
	private void EndFreeze()
	{
		objectAngleSpeedMulti = 1.0f;
		
		foreach(GameObject obj in collidableObjects)
		{
			FlyingObject flyingObj = obj.GetComponent<FlyingObject>();
			flyingObj.SpeedupWithDuration(ONE_BEAT_TIME * 2);
		}
	}
	
	/// <summary>
	/// Negative levels only invert the overlay colors. PrepareToNextLevel clears the flag at the
	/// end of every level.
	/// </summary>
	private void BeginInverse(bool notify, float notifyDelay)
	{
		if(notify)
		{
			StartCoroutine(ShowEventNotificationAfterDelay("NEGATIVE", negativeSound, notifyDelay));
		}
		
		colorShader.invertColors = true;
	}
	
	private void EndInverse()
	{
		colorShader.invertColors = false;
	}
	
	/// <summary>
	/// Reverse levels only show the label and sound here. The turn itself is made by BeforeLevelUp
	/// at the end of the previous level, through IsNextLevelReversed.
	/// </summary>
	private void BeginReverse(bool notify, float notifyDelay)
	{
		if(notify)
		{
			StartCoroutine(ShowEventNotificationAfterDelay("REVERSE", reverseSound, notifyDelay));
		}
	}
	
	/// <summary>
	/// Sends the player to ring MAX_ACTIVE_ORBITS - 2 (index 4) and marks activeOrbit -1. For five
	/// seconds everything then runs six times faster: rings collapse every third of a beat, time
	/// score accrues sixfold and enemies stop colliding. Meanwhile neither taps nor collapses touch
	/// activeOrbit, and UpdateActiveGameObjects stops pinning the player to a ring.
	/// </summary>
	private void BeginHyperJump()
	{
		StartCoroutine(SayAfterDelay(hyperJumpSound, 0.3f));
		player.GetComponent<OrbPlayer>().BeginHyperJumpToOrbit(orbits[MAX_ACTIVE_ORBITS -2]);
		activeOrbit = -1;
		
		deltaMulti = 6.0f;
		
		foreach(GameObject go in collidableObjects)
		{
			FlyingObject fo = go.GetComponent<FlyingObject>();
			fo.timeScale = deltaMulti;
			if(fo.type == FlyingObject.ObjectType.Enemy)
			{
				fo.collidable = false;
			}
		}
		
		StartCoroutine(EndHyperJump());
	}
	
	
	/// <summary>
	/// After five seconds, returns time to normal and picks the first active ring whose radius is
	/// at least the player's. For example, a player at 0.30 with rings 0.10, 0.26 and 0.42 lands on
	/// ring 2. No match, or ring 0 (which the next collapse would end), becomes ring
	/// MAX_ACTIVE_ORBITS - 1. Enemies stay uncollidable for 1.5 s more.
	/// </summary>
	private IEnumerator EndHyperJump()
	{
		float hyperJumpDuration = 5.0f;
		
		yield return new WaitForSeconds(hyperJumpDuration);
		
		deltaMulti = 1.0f;
		OrbPlayer pl = player.GetComponent<OrbPlayer>();
		
		float playerOrbit = pl.orbit;
		
		for(int i = 0; i < MAX_ACTIVE_ORBITS && activeOrbit < 0; i++)
		{
			if(playerOrbit <= orbits[i])
			{
				activeOrbit = i;
				break;
			}
		}
		
		if(activeOrbit <= 0)
		{
			activeOrbit = MAX_ACTIVE_ORBITS - 1;
		}
		
		pl.EndHyperJump();
		
		foreach(GameObject go in collidableObjects)
		{
			FlyingObject fo = go.GetComponent<FlyingObject>();
			fo.timeScale = deltaMulti;
		}
		
		yield return new WaitForSeconds(1.5f);
		
		foreach(GameObject go in collidableObjects)
		{
			FlyingObject fo = go.GetComponent<FlyingObject>();
			fo.collidable = true;
		}
	}	
	
	/// <summary>
	/// Doubles pickup and time score for ten seconds. EndScoresMulti then sets it back to 1 and
	/// hides the label.
	/// </summary>
	private void BeginScoresMulti()
	{
		scoresMulti = 2;
		StartCoroutine(SayAfterDelay(multiplierSound, 0.3f));
		StartCoroutine(EndScoresMulti());
		player.GetComponent<OrbPlayer>().ActivateMultiplier(true);
		scoresUIController.multiplierLabel.enabled = true;
	}
	
	private IEnumerator EndScoresMulti()
	{
		float multiplierDuration = 10f;
		
		yield return new WaitForSeconds(multiplierDuration);
		
		scoresMulti = 1;
		player.GetComponent<OrbPlayer>().ActivateMultiplier(false);
		scoresUIController.multiplierLabel.enabled = false;
	}
	
	/// <summary>
	/// Adds one extra life, clamped to MAX_EXTRA_LIFES. A shield taken while one is held adds no
	/// life, and ChooseRandomPowerup pays points for it instead.
	/// </summary>
	private void BeginShield()
	{
		StartCoroutine(SayAfterDelay(shieldSound, 0.3f));
		extraLifes = Mathf.Min(MAX_EXTRA_LIFES, extraLifes + 1);
		player.GetComponent<OrbPlayer>().ActivateShield(true);
	}
	
	/// <summary>
	/// Redraws every ring from orbits each frame. Points step around the circle by 2π /
	/// circleVertexCount, and a final point at angle 0 closes the loop in the extra vertex Start
	/// reserved. Rings from MAX_ACTIVE_ORBITS on are drawn 12 units along x. In Game and Over the
	/// player's ring gets the active color and the deadly rings show. In other states all active
	/// rings use the menu color and the deadly rings are hidden.
	/// </summary>
	private void UpdateCircles()
	{
		float angle = Mathf.PI * 2 / circleVertexCount;
		
		int linePointsCount = 0;
		
		int deadlyOrbitOffset = 0;
		
		for(int i = 0; i < MAX_VISIBLE_ORBITS; i++)
		{
			LineRenderer line = lines[i];
			if(i >= MAX_ACTIVE_ORBITS)
			{
				deadlyOrbitOffset = 12;
			}
			else
			{
				deadlyOrbitOffset = 0;
			}
			for(float a = 0; a < Mathf.PI * 2; a += angle)
			{
				float x = orbits[i] * Mathf.Cos(a) + deadlyOrbitOffset;
				float z = orbits[i] * Mathf.Sin(a);
				Vector3 pos = new Vector3(x, z, 0);			
				line.SetPosition(linePointsCount, pos);
				linePointsCount++;
				
			}
			if(gameState == GameState.Game || gameState == GameState.Over)
			{				
				if(i < MAX_ACTIVE_ORBITS)
				{
					if(i == activeOrbit)
					{
						line.SetColors(activeOrbitColor, activeOrbitColor);
					}
					else
					{
						line.SetColors(inactiveOrbitColor, inactiveOrbitColor);
					}
				}
				else
				{
					line.renderer.enabled = true;
				}
			}
			else
			{
				if(i < MAX_ACTIVE_ORBITS)
				{
					line.SetColors(menuOrbitColor, menuOrbitColor);
				}
				else
				{
					line.renderer.enabled = false;
				}
			}
		
		line.SetPosition(linePointsCount, new Vector3(deadlyOrbitOffset + orbits[i] * Mathf.Cos(0), orbits[i] * Mathf.Sin(0), 0));		
		
		linePointsCount = 0;
		}
	}
	
	/// <summary>
	/// Each frame it syncs the player and objects, then advances the ring fall and score in Game,
	/// or in Over waits for the death animation before returning to the menu, and finally redraws
	/// the rings. Escape is handled first and may change gameState for the rest of the frame.
	/// </summary>
	private void Update()
	{
		UpdateActiveGameObjects();
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			HandleAndroidBackButtonByState();
		}
		
		if(gameState == GameState.Game)
		{
			if(canUpdateOverlayColor)
			{
				colorShader.UpdateColorOverlay();
			}
			
			// While paused Time.timeScale is 0, so dt is 0 and neither the ring fall nor the score
			// advances.
			float dt = Time.deltaTime * deltaMulti;
			
			oneOrbitFallElapsed -= dt;
			
			// A ring has fully collapsed and every index moves down one. Objects' orbitId is
			// decremented to keep each object at the same radius, and so is activeOrbit outside a
			// hyper jump.
			if(oneOrbitFallElapsed <= 0)
			{
				oneOrbitFallElapsed = oneOrbitFallTime;
				
				for(int i = 0; i < MAX_VISIBLE_ORBITS - 1; i++)
				{
					orbits[i] = orbits[i + 1];
				}
				
				orbits[MAX_VISIBLE_ORBITS - 1] = orbits[MAX_VISIBLE_ORBITS - 2] + ORBIT_STEP;
				
				DecreaseObjectsOrbits();
				
				// active mode
				if(deltaMulti == 1)
				{
					activeOrbit--;
					// Reaching 0 means the player's ring reached the hole. The player is pulled in
					// and the round ends with the score reported.
					if(activeOrbit <= 0)
					{
						AnimateObjectSuckIntoHole(player);
						GameOver (true);
					}
				}
			}
			
			// Radii are rebuilt from the timer every frame: ring 0 shrinks from one step to zero,
			// and each outer ring sits one step further out. With a quarter of the fall time left,
			// ring 0 is 0.25 * ORBIT_STEP and ring 3 is 3.25 * ORBIT_STEP. At a reset the fraction
			// returns to 1, so the new ring 0 takes the radius ring 1 had and nothing jumps.
			float orbitProgressPercentage = oneOrbitFallElapsed / oneOrbitFallTime;
			
			orbits[0] = ORBIT_STEP * orbitProgressPercentage;
			
			for(int i = 1; i < MAX_VISIBLE_ORBITS; i++)
			{
				orbits[i] = orbits[i - 1] + ORBIT_STEP;
			}
			
			// playTime counts real time, but playScores uses dt, so a hyper jump adds score six
			// times as fast. That is about 1 point per second normally and 2 with the multiplier,
			// each times globalScoresMulti.
			playTime += Time.deltaTime;
			
			playScores += dt * scoresMulti * globalScoresMulti;
			
			int visibleScores = (int)playScores + roundScores;
			scoresUIController.scoresLabel.text = visibleScores.ToString();
			
			DataManager dm = DataManager.SharedDataManager();
			dm.scoreFromLastGame = visibleScores;
			
			// The record block appears as soon as the running score beats the record.
			// needSayRecord limits the sound to once per round.
			if(dm.RecordBeaten ())
			{
				scoresUIController.ShowNewRecordBlock(true, false);
				if(needSayRecord)
				{
					needSayRecord = false;
					if(!DataManager.SharedDataManager().SoundMute())
					{
						AudioSource.PlayClipAtPoint(newRecordSound, transform.position);
					}
				}
			}
		}
		else if(gameState == GameState.Over && player != null)
		{
		 	// After GameOver the player finishes its death animation, then is destroyed and
		 	// GameMenu runs. This is how a normal death returns to the menu.
		 	OrbPlayer pl = player.GetComponent<OrbPlayer>();
		 	if(pl.IsReadyToRemove())
			{
				Destroy(player);
				player = null;
				GameMenu();
			}
		}
		

		UpdateCircles();
	}
	
	/// <summary>
	/// The player is also moved to its targetPoint over 0.3 s while it dies. Other objects only
	/// play their own death.
	/// </summary>
	private void AnimateObjectSuckIntoHole(GameObject obj)
	{
		if(obj == player)
		{
			OrbPlayer op = obj.GetComponent<OrbPlayer>();
			iTween.MoveTo(obj, op.targetPoint, 0.3f);
			op.DieIntoHole();
		}
		else
		{
			FlyingObject fo = obj.GetComponent<FlyingObject>();
			fo.DieIntoHole();
		}
	}
	
	/// <summary>
	/// Keeps each object's ring index matching its radius after the rings shift down.
	/// </summary>
	private void DecreaseObjectsOrbits()
	{		
		for(int i = 0; i < collidableObjects.Count; i++)
		{
			GameObject obj = collidableObjects[i];
			FlyingObject fo = obj.GetComponent<FlyingObject>();
			fo.orbitId--;
		}
	}
	
	/// <summary>
	/// Objects can only hit the player when they are collidable and on the player's ring. The
	/// circle-overlap test then compares squared distances, avoiding a square root. For example,
	/// radii 0.05 and 0.05 with centers 0.08 apart give 0.0064 &lt;= 0.01, a hit.
	/// </summary>
	private bool CheckObjectToPlayerCollision(GameObject objToCheck)
	{
		FlyingObject fo = objToCheck.GetComponent<FlyingObject>();
		
		if(!fo.IsCollidable())
		{
			return false;
		}
		
		OrbPlayer pl = player.GetComponent<OrbPlayer>();
		
		if(fo.orbitId != pl.orbitId)
		{
			return false;
		}
		
		Vector3 objPos = objToCheck.transform.position;
		Vector3 playerPos = player.transform.position;
		
		float objRadius = fo.collisionRadius;
		
		float playerRadius = pl.collisionRadius;
		
		if(Mathf.Pow(objPos.x - playerPos.x, 2) + Mathf.Pow(objPos.y - playerPos.y, 2) <= Mathf.Pow(objRadius + playerRadius, 2))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Runs every frame in every state, before Update's state branch.
	/// </summary>
	private void UpdateActiveGameObjects()
	{
		// update player
		if(player != null)
		{
			OrbPlayer pl = player.GetComponent<OrbPlayer>();
			pl.angleSpeed = playerAngleSpeed;
			pl.angleSpeedMulti = playerAngleSpeedMulti;
			
			// need for "resizing"
			if(deltaMulti == 1)
			{
				// Outside a hyper jump the player is pinned to the radius of activeOrbit, which
				// Update changes as the rings shrink.
				pl.orbitId = activeOrbit;
				pl.orbit = orbits[activeOrbit];
			}
			
			// Check for inactive player
			if(extraLifes < 0)
			{
				DestroyPlayer();
			}
			else if(activeOrbit >= MAX_ACTIVE_ORBITS && deltaMulti == 1)
			{
				// A tap past the last active ring costs an extra life. With one held, the player
				// is put back one ring and the shield turns off. With none, extraLifes goes to -1,
				// and the branch above destroys the player on the next frame.
				extraLifes--;
				if(extraLifes >= 0)
				{
					activeOrbit--;
					if(activeOrbit < 0)
					{
						activeOrbit = 0;
					}
					pl.ActivateShield(false);
				}
			}
		}
		
		// update objects on screen
		for(int i = 0; i < collidableObjects.Count; i++)
		{
			GameObject obj = collidableObjects[i];
			FlyingObject fo = obj.GetComponent<FlyingObject>();
			// Decrementing i after removing keeps the next object from being skipped.
			if(fo.IsReadyToRemove())
			{
				collidableObjects.Remove(obj);
				iTween.Stop(obj);
				Destroy(obj);
				i--;
			}
			else
			{
				// Objects circle opposite to the player at the same speed.
				fo.angleSpeed = -playerAngleSpeed;
				
				// Objects on ring 0 have reached the hole and are pulled in. Only live objects
				// reach the else branch, so dying ones are neither moved nor checked.
				if(fo.orbitId == 0)
				{
					fo.orbit = orbits[fo.orbitId];
					AnimateObjectSuckIntoHole(obj);
				}
				else if(fo.alive == FlyingObject.AliveState.Alive)
				{
					fo.orbit = orbits[fo.orbitId];
					
					// An object that reaches the outermost active ring is switched to active there
					// once.
					if(fo.orbitId == MAX_ACTIVE_ORBITS - 1 && !fo.IsOnActiveOrbit())
					{
						fo.BeginActive();
					}
					
					// Check collision with player					
					if(CheckObjectToPlayerCollision(obj))
					{
						// Yes :(
						PlayerCollideWithObjectType(fo.type);
						fo.DieByCollision();
						mainCamera.SetShakeDuration(0.1f);
					}					
				}
			}
		}
		
		// update labels on screen
		for(int i = 0; i < pickupLabels.Count; i++)
		{
			GameObject label = pickupLabels[i];
			PickupLabelController plc = label.GetComponent<PickupLabelController>();
			if(plc.canBeCollected)
			{
				// RemoveAt(i--) removes and steps back in one expression, so no label is skipped.
				pickupLabels.RemoveAt(i--);
				iTween.Stop(label);
				Destroy(label);
			}
		}
	}
	
	/// <summary>
	/// Lets event labels and sounds wait for the level announcement. StopAllCoroutines in GameOver
	/// cancels pending ones.
	/// </summary>
	private IEnumerator ShowEventNotificationAfterDelay(string notifyText, AudioClip sound, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		ShowEventLabel(notifyText);
		
		if(!DataManager.SharedDataManager().SoundMute())
		{
			AudioSource.PlayClipAtPoint(sound, transform.position);
		}
	}
	
	/// <summary>
	/// GUIText positions are in viewport coordinates, so the world position is converted through
	/// guiCamera before the label is made. The label then floats up 0.08 of the screen over its
	/// live time.
	/// </summary>
	private void ShowPickupLabel(string text, Vector3 position)
	{
		position = guiCamera.WorldToViewportPoint(position);
		GameObject obj = Instantiate(pickupLabelPrefab, position, Quaternion.identity) as GameObject;
		
		PickupLabelController plc = obj.GetComponent<PickupLabelController>();
		
		plc.SetTextValue(text);
		
		float fontSize = plc.guiText.fontSize;
		
		// The font size is scaled and truncated; for example, 20 * 1.5 gives 30.
		fontSize *= TextureQualityController.ANDROID_HD_SCALE;
		
		plc.guiText.fontSize = (int)fontSize;
		
		pickupLabels.Add(obj);
		
		iTween.MoveBy(obj, new Vector3(0, 0.08f, 0), PickupLabelController.ScreenLiveTime);
	}
	
	/// <summary>
	/// Event labels appear where the prefab sits and do not move. They join pickupLabels, so the
	/// same removal and cleanup apply.
	/// </summary>
	private void ShowEventLabel(string text)
	{
		GameObject obj = Instantiate(levelLabelPrefab, levelLabelPrefab.transform.position, Quaternion.identity) as GameObject;
		
		PickupLabelController plc = obj.GetComponent<PickupLabelController>();
		
		float fontSize = plc.guiText.fontSize;	
		
		fontSize *= TextureQualityController.ANDROID_HD_SCALE;
		
		plc.guiText.fontSize = (int)fontSize;
		
		plc.SetTextValue(text);
		
		pickupLabels.Add(obj);
	}
	
	/// <summary>
	/// A Scores pickup adds 100 times both multipliers, for example 200 with the multiplier on and
	/// globalScoresMulti at 1. An enemy first uses up a held extra life and only then ends the
	/// round.
	/// </summary>
	private void PlayerCollideWithObjectType(FlyingObject.ObjectType objType)
	{
		switch(objType)
		{ 
		case FlyingObject.ObjectType.Scores:
			{				
				int scoresIncrement = (int)(100 * scoresMulti * globalScoresMulti);
				roundScores += scoresIncrement;
				ShowPickupLabel("+" + scoresIncrement, player.transform.position);
				break;
			}
		case FlyingObject.ObjectType.Powerup:
			{
				ChooseRandomPowerup();
				break;
			}
		case FlyingObject.ObjectType.Enemy:
			{
				// no damage during hyper jump
				if(deltaMulti > 1.0f)
				{
					break;
				}
				if(extraLifes > 0)
				{
					player.GetComponent<OrbPlayer>().ActivateShield(false);
					extraLifes--;
				}
				else
				{
					DestroyPlayer();
				}
				break;
			}
		default:
			break;
		}
	}

	/// <summary>
	/// After a powerup, the next is one of the other two at even odds, so the same powerup never
	/// comes twice in a row. If lastPowerup holds none of the three, the value is split at 0.33 and
	/// 0.66; for example, 0.5 gives Shield.
	/// </summary>
	private void ChooseRandomPowerup()
	{
		// weight random
		float randomValue = UnityEngine.Random.value;
		FlyingObject.PowerupType random;
		
		switch(lastPowerup)
		{
			case FlyingObject.PowerupType.HyperJump:
			{
				if(randomValue > 0.5f)
				{
					random = FlyingObject.PowerupType.Multiplier;
				}
				else
				{
					random = FlyingObject.PowerupType.Shield;
				}
				break;
			}
			case FlyingObject.PowerupType.Shield:
			{
				if(randomValue > 0.5f)
				{
					random = FlyingObject.PowerupType.Multiplier;
				}
				else
				{
					random = FlyingObject.PowerupType.HyperJump;
				}
				break;
			}
			case FlyingObject.PowerupType.Multiplier:
			{
				if(randomValue > 0.5f)
				{
					random = FlyingObject.PowerupType.HyperJump;
				}
				else
				{
					random = FlyingObject.PowerupType.Shield;
				}
				break;
			}
			default:
			{
				if(randomValue > 0.66f)
				{
					random = FlyingObject.PowerupType.HyperJump;
				}
				else if(randomValue > 0.33f)
				{
					random = FlyingObject.PowerupType.Shield;
				}
				else
				{
					random = FlyingObject.PowerupType.Multiplier;
				}
				break;
			}
		}	
		
		
		switch(random)
		{
		case FlyingObject.PowerupType.HyperJump:
			{
				ShowPickupLabel("Hyper Jump", player.transform.position);
				BeginHyperJump();
				break;
			}
		case FlyingObject.PowerupType.Shield:
			{
				// A shield taken while one is held pays 200 points scaled by globalScoresMulti.
				// BeginShield still runs but cannot raise extraLifes past the cap.
				if(extraLifes > 0)
				{
					ShowPickupLabel("+200", player.transform.position);
					roundScores += (int)(200 * globalScoresMulti);
				}
				else
				{
					ShowPickupLabel("Shield", player.transform.position);
				}
				BeginShield();
				break;
			}
		case FlyingObject.PowerupType.Multiplier:
			{
				ShowPickupLabel("Scores x2", player.transform.position);
				BeginScoresMulti();
				break;
			}
		default:
			break;
		}
		
		lastPowerup = random;
	}
	
	/// <summary>
	/// Plays the collision death, turns off the multiplier and ends the round with scoring.
	/// </summary>
	private void DestroyPlayer()
	{
		OrbPlayer pl = player.GetComponent<OrbPlayer>();
		pl.DieByCollision();
		pl.ActivateMultiplier(false);
		GameOver(true);
	}
	
	/// <summary>
	/// Objects delivered after the round ended, or while in the menu, are destroyed at once instead
	/// of joining play.
	/// </summary>
	public void AddGameObjects(List<GameObject> newObjects)
	{
		foreach(GameObject go in newObjects)
		{
			if(gameState == GameState.Over || gameState == GameState.Menu)
			{
				Destroy(go);
				continue;
			}
			
			collidableObjects.Add(go);
		}
	}
	
	public int NumberOfObjectsWithType(FlyingObject.ObjectType type)
	{
		int count = 0;
		
		foreach(GameObject go in collidableObjects)
		{
			FlyingObject fo = go.GetComponent<FlyingObject>();
			if(fo.type == type)
			{
				count++;
			}
		}
		
		return count;
	}
	
	public bool IsThisLevelReversed()
	{
		switch(triggerLevel)
		{
			case 7:
			case 10:
			case 14:
			case 16:
				return true;
			default:
				return false;
		}
	}
	
	/// <summary>
	/// Read in BeforeLevelUp while triggerLevel still names the level that is ending, so levels 5,
	/// 10 and 15 are thawed before the next one starts.
	/// </summary>
	public bool IsThisLevelFrozen()
	{
		switch(triggerLevel)
		{
		case 5:
		case 10:
		case 15:
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Read one beat before LevelUp, with triggerLevel still on the old level, so each case names
	/// the level before a direction change. Case 6 makes the change entering level 7, case 7
	/// another entering level 8, and case 17 covers the wrap to level 10.
	/// </summary>
	public bool IsNextLevelReversed()
	{
		switch(triggerLevel)
		{
			case 6:
			case 7:
			case 9:
			case 10:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
				return true;
			default:
				return false;
		}
	}
	
	/// <summary>
	/// Stops all iTween animations, destroys every object, every label and the player, and puts the
	/// rings back at their start radii. Afterwards player is null, so the next GameMenu or
	/// GameStart creates a new one.
	/// </summary>
	private void CleanupScene()
	{
		iTween.Stop();
		foreach(GameObject go in collidableObjects)
		{
			Destroy(go);
		}
		collidableObjects.Clear();
		
		foreach(GameObject go in pickupLabels)
		{
			Destroy(go);
		}
		pickupLabels.Clear();
		
		Destroy(player);
		player = null;
		
		for(int i = 0; i < MAX_VISIBLE_ORBITS; i ++)
		{
			orbits[i] = ORBIT_STEP * (i + 1);
		}
	}
	
	/// <summary>
	/// Returns from credits to the screen stored in prevGameState. Other states are ignored.
	/// </summary>
	public void RestorePrevMenu()
	{
		switch(prevGameState)
		{
			case GameState.Pause:
				GamePause();
				break;
			case GameState.Settings:
				GameSettings();
				break;
			case GameState.Menu:
				GameMenu();
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Resets round state, shows the main menu and rebuilds the scene with a menu player. The
	/// record-block call reads gameState before it becomes Menu, so it knows whether this call
	/// follows a finished round.
	/// </summary>
	public void GameMenu()
	{
		enableInput = false;
			
		needSayRecord = true;
		objectAngleSpeedMulti = 1;
		playerAngleSpeed = 3.25f;
		roundScores = 0;
		level = 1;
		triggerLevel = 1;
		extraLifes = 0;
		activeOrbit = MAX_ACTIVE_ORBITS - 4;
		deltaMulti = 1;
		scoresMulti = 1;
		
		Time.timeScale = 1;
		
		mainMenu.SetActive(true);
		creditsMenu.SetActive(false);
		pauseMenu.SetActive(false);
		gameMenu.SetActive(false);
		
		objectGenerator.canGenerateObjects = false;
		
		scoresUIController.ShowScoresBlock(false);
		
		scoresUIController.ShowNewRecordBlock(DataManager.SharedDataManager().IsNewRecord(), gameState == GameState.Over);
		
		scoresUIController.ShowBestScoresBlock(DataManager.SharedDataManager().ScoresRecord(), true);
		
		scoresUIController.ShowMenuBlock(true);
			
		prevGameState = gameState;
		gameState = GameState.Menu;
		
		// Menu music restarts only when switching from another clip, so returning from settings or
		// credits keeps it playing.
		if(audio.clip != menuMusic)
		{
			audio.Stop();
			audio.clip = menuMusic;
			audio.Play();
		}
        
        // The game_over place is tried only if the alert place shows nothing, and the banner only
        // if neither does.
        if (!HMAdsManager.ShowAdForPlace("alert") && !HMAdsManager.ShowAdForPlace("game_over") )
        {
            HMAdsManager.ShowBannerAd(true, 0.7f);
        }
		
		// CleanupScene leaves player null, so the block below always creates a fresh menu player.
		CleanupScene();
		
		colorShader.UseColorShader();
		
		ColorUtils.ColorHSV endColor;
		
		endColor = new ColorUtils.ColorHSV(0, 0, 0.6f);
		colorShader.sceneOverlayStartColor = endColor;
		colorShader.sceneOverlayEndColor = endColor;
		colorShader.colorUpdateElapsed = 1; colorShader.colorUpdateDuration = 1;
		colorShader.UpdateColorOverlay();
		
		Color maskColor = maskOverlay.color;
		maskColor.a = 0.4f;
		maskOverlay.color = maskColor;
		maskOverlay.renderer.enabled = false;
		
		if(player == null)
		{
			player = Instantiate(playerPrefab) as GameObject;
			OrbPlayer op = player.GetComponent<OrbPlayer>();
			op.angleSpeed = playerAngleSpeed;
			op.angleSpeedDirection = -1;
			op.RevealInMenu();
		}
		
		UpdateCircles();
		
		// prevGameState was set above, so recording stops and sharing is offered only when the
		// menu follows a finished round.
		if(prevGameState == GameState.Over)
		{
			Everyplay.StopRecording();
		
			if(Everyplay.IsSupported() && DataManager.SharedDataManager().RecordingEnabled())
			{
				mainMenu.GetComponent<LogoController>().UpdateSocialSharingWithEveryplay(true, true);
			}
			else
			{
				mainMenu.GetComponent<LogoController>().UpdateSocialSharingWithEveryplay(true, false);
			}
		}
	}
	
	/// <summary>
	/// Ends a round once: the guard makes any call while already Over do nothing. With calcRound
	/// the end phrase plays and the score goes to the leaderboard. Without it, as on restart, the
	/// round closes with a score of 0.
	/// </summary>
	public void GameOver(bool calcRound)
	{
		if(gameState == GameState.Over)
		{
			return;
		}
		
		gameRuns++;
		prevGameState = gameState;
		gameState = GameState.Over;
		
		objectGenerator.canGenerateObjects = false;
		objectGenerator.UnscheduleChangeAttackStage();
		
		if(calcRound)
		{
			SayRandomEndPhrase();
			
			DataManager dm = DataManager.SharedDataManager();
			dm.FinishRound();
			Social.ReportScore(dm.scoreFromLastGame, GAME_CENTER_LB_ID_PRO, GameCenterScoresPostCallBack);
		}
		else
		{
			DataManager dm = DataManager.SharedDataManager();
			dm.FinishRound();
			dm.scoreFromLastGame = 0;
			
			scoresUIController.scoresLabel.text = 0.ToString();
		}
		
		// Drops every pending level step, phrase, notification and powerup timer started by this
		// controller.
		CancelInvoke();
		StopAllCoroutines();
		
		EndHyperJump();
		EndInverse();
		EndScoresMulti();
	}
	
	/// <summary>
	/// Starts a round. It resets state, starts spawning, sets the first overlay color, reveals the
	/// player, switches music, announces level 1 and schedules the first PrepareToNextLevel after
	/// 56 beats.
	/// </summary>
	public void GameStart()
	{
		enableInput = true;
		
		HMAdsManager.HideBannerAd(false, 0);
		
		Time.timeScale = 1;
		
		// first settings: a restart from the pause menu comes here without GameMenu, so the
		// round state that GameMenu resets is reset here too.
		prevGameState = gameState;
		gameState = GameState.Game;
		needSayRecord = true;
		objectAngleSpeedMulti = 1;
		playerAngleSpeed = 3.25f;
		level = 1;
		triggerLevel = 1;
		extraLifes = 0;
		deltaMulti = 1;
		scoresMulti = 1;
			
		DataManager.SharedDataManager().StartRound();
		
		mainMenu.SetActive(false);
		creditsMenu.SetActive(false);
		pauseMenu.SetActive(false);
		gameMenu.SetActive(true);
		
		mainMenu.GetComponent<LogoController>().ShowHowToPlay(false);
		mainMenu.GetComponent<LogoController>().ShowScoresShareResult(null, false);
		
		objectGenerator.canGenerateObjects = true;
		objectGenerator.ResetGenerationTimer();
		// The stage is chosen for level 1, as LevelUp chooses it for each level, so a round does
		// not begin with the last round's stage.
		objectGenerator.ChangeAttackStage();
		
		objectGenerator.ScheduleChangeAttackStage(ONE_BEAT_TIME * 28);
		
		canUpdateOverlayColor = false;
		ColorUtils.ColorHSV endColor;
		endColor = new ColorUtils.ColorHSV(232, 0.5f, 0.56f);
		colorShader.sceneOverlayStartColor = endColor;
		colorShader.sceneOverlayEndColor = endColor;
		colorShader.colorUpdateElapsed = 1; colorShader.colorUpdateDuration = 1;
		colorShader.UpdateColorOverlay();

		// From the menu the menu player is reused and revealed for play. After a restart
		// CleanupScene left none, so one is created.
		if(player == null)
		{
			player = Instantiate(playerPrefab) as GameObject;
			OrbPlayer op = player.GetComponent<OrbPlayer>();
			op.angleSpeed = playerAngleSpeed;
			op.angleSpeedDirection = -1;
			op.RevealInGame();
		}
		else
		{
			OrbPlayer op = player.GetComponent<OrbPlayer>();
			op.RevealInGame();
		}
		
		scoresUIController.ShowMenuBlock(false);
		scoresUIController.ShowNewRecordBlock(false, false);
		scoresUIController.ShowBestScoresBlock(0, false);
		
		audio.Stop();
		audio.clip = gameMusic;
		audio.Play();
		
		maskOverlay.renderer.enabled = true;
		
		ShowEventLabel("LEVEL 1");
		
		// On later games there is about a one-in-five chance of the let's-play line instead of the
		// level announcement.
		if(UnityEngine.Random.value >= 0.8f && DataManager.SharedDataManager().gamesAll > 0)
		{
			if(!DataManager.SharedDataManager().SoundMute())
			{
				AudioSource.PlayClipAtPoint(letsPlaySound, transform.position);
			}
		}
		else
		{
			SayFullLevelNumber();
		}
		
		// set level schedule		
		InvokeRepeating("PrepareToNextLevel", ONE_BEAT_TIME * 56, ONE_BEAT_TIME * 56);
		
		// The first random phrase comes 60 to 120 s into the round. GameOver's CancelInvoke
		// removes it.
		InvokeRepeating ("SayRandomPhrase", UnityEngine.Random.value * 60 + 60, 10000);
		
		// Each round starts on ring 2, so two collapses without a tap end it.
		activeOrbit = MAX_ACTIVE_ORBITS - 4;
		playScores = 0;
		roundScores = 0;
		
		if(DataManager.SharedDataManager().RecordingEnabled() && Everyplay.IsSupported())
		{
			Everyplay.StartRecording();
		}
	}
	
	/// <summary>
	/// Opens the pause menu in settings mode from any state except how-to-play and removes the
	/// player. GameMenu later creates a new one.
	/// </summary>
	public void GameSettings()
	{
		if(gameState == GameState.HowToPlay)
		{
			return;
		}
		
		enableInput = true;
		prevGameState = gameState;
		gameState = GameState.Settings;
		
		mainMenu.SetActive(false);
		creditsMenu.SetActive(false);
		pauseMenu.SetActive(true);
		gameMenu.SetActive(false);
		
		mainMenu.GetComponent<LogoController>().ShowScoresShareResult(null, false);
		
		pauseMenu.GetComponent<PauseMenuController>().SetSettingsMode();
		
		Destroy(player);
		player = null;
	}
	
	/// <summary>
	/// Works only from Game or Credits. It greys the objects and player, hides labels and pauses
	/// audio. Time.timeScale 0 halts the ring fall, WaitForSeconds coroutines and Invoke timers, so
	/// level timing resumes where it stopped.
	/// </summary>
	public void GamePause()
	{
		if(gameState != GameState.Game && gameState != GameState.Credits)
		{
			return;
		}
		
		enableInput = true;
		prevGameState = gameState;
		gameState = GameState.Pause;
		
		mainMenu.SetActive(false);
		creditsMenu.SetActive(false);
		pauseMenu.SetActive(true);
		gameMenu.SetActive(false);
		
		pauseMenu.GetComponent<PauseMenuController>().SetPauseMode();
		
		maskOverlay.renderer.enabled = true;
		
		scoresUIController.ShowBestScoresBlock(DataManager.SharedDataManager().ScoresRecord (), false);
		
		foreach(GameObject go in collidableObjects)
		{
			FlyingObject fo = go.GetComponent<FlyingObject>();
			fo.SetGray(true);
		}
		
		player.GetComponent<OrbPlayer>().SetGray(true);
		
		foreach(GameObject go in pickupLabels)
		{
			go.GetComponent<GUIText>().enabled = false;
		}
		
		audio.Pause();
				
		Time.timeScale = 0;
		
		if(Everyplay.IsRecording())
		{
			Everyplay.PauseRecording();
		}
	}
	
	/// <summary>
	/// Reverses GamePause: colors, labels, audio, time scale and recording.
	/// </summary>
	public void GameResume()
	{
		enableInput = true;
		prevGameState = gameState;
		gameState = GameState.Game;
		
		mainMenu.SetActive(false);
		creditsMenu.SetActive(false);
		pauseMenu.SetActive(false);
		gameMenu.SetActive(true);
		
		maskOverlay.renderer.enabled = true;
		
		scoresUIController.ShowBestScoresBlock(0, false);
		
		foreach(GameObject go in collidableObjects)
		{
			FlyingObject fo = go.GetComponent<FlyingObject>();
			fo.SetGray(false);
		}
		
		player.GetComponent<OrbPlayer>().SetGray(false);

		foreach(GameObject go in pickupLabels)
		{
			go.GetComponent<GUIText>().enabled = true;
		}
		
		audio.Play();
		
		Time.timeScale = 1;
		
		if(Everyplay.IsPaused())
		{
			Everyplay.ResumeRecording();
		}
	}
	
	/// <summary>
	/// Shows credits with input off and the banner hidden. Back returns through RestorePrevMenu.
	/// </summary>
	public void GameCredits()
	{
		enableInput = false;
		prevGameState = gameState;
		gameState = GameState.Credits;
		maskOverlay.renderer.enabled = false;
		
		HMAdsManager.HideBannerAd(false, 0);
		
		scoresUIController.ShowScoresBlock(false);
		scoresUIController.ShowNewRecordBlock(false, false);
		
		mainMenu.SetActive(false);
		creditsMenu.SetActive(true);
		pauseMenu.SetActive(false);
		gameMenu.SetActive(false);
	}
	
	/// <summary>
	/// Shows the how-to-play screen through the pause menu. The next tap in TouchBegan starts the
	/// game.
	/// </summary>
	public void GameHowToPlay()
	{
		enableInput = true;
		prevGameState = gameState;
		gameState = GameState.HowToPlay;
		
		creditsMenu.SetActive(false);
		pauseMenu.SetActive(true);
		gameMenu.SetActive(false);
		
		scoresUIController.ShowScoresBlock(false);
		scoresUIController.ShowNewRecordBlock(false, false);
		mainMenu.GetComponent<LogoController>().ShowScoresShareResult(null, false);
		
		mainMenu.GetComponent<LogoController>().ShowHowToPlay(true);		
		
		pauseMenu.GetComponent<PauseMenuController>().SetHowToPlayMode();
	}

	/// <summary>
	/// Posts the last score through TwitterPinGetter. When not logged in, it first switches to
	/// TwitterAuth and hides all menus, and Back from there returns to the menu. Without a
	/// TwitterPinGetter in the scene nothing happens.
	/// </summary>
	public void GameTwitterAuth()
	{
		TwitterPinGetter twitterPinGetter = FindObjectOfType<TwitterPinGetter>();
		
		if(twitterPinGetter != null)
		{
			// Show pin view
			if(!twitterPinGetter.IsLoggedIn())
			{
				prevGameState = gameState;
				gameState = GameState.TwitterAuth;
				mainMenu.SetActive(false);
				creditsMenu.SetActive(false);
				pauseMenu.SetActive(false);
				gameMenu.SetActive(false);
			}
			
			twitterPinGetter.PostScores(DataManager.SharedDataManager().scoreFromLastGame);
		}
	}	
	//voices
	private void SayRandomEndPhrase()
	{
		// Half the time, and never after a beaten record, a death line plays: an early one for
		// scores under 700, otherwise a mid one.
		if(UnityEngine.Random.value >= 0.5f && !DataManager.SharedDataManager().RecordBeaten())
		{
			if(DataManager.SharedDataManager().scoreFromLastGame < 700)
			{
				if(!DataManager.SharedDataManager().SoundMute())
				{
					AudioSource.PlayClipAtPoint(earlyDeathSounds[UnityEngine.Random.Range(0, earlyDeathSounds.Length)], transform.position);
				}
			}
			else
			{
				if(!DataManager.SharedDataManager().SoundMute())
				{
					AudioSource.PlayClipAtPoint(midDeathSounds[UnityEngine.Random.Range(0, midDeathSounds.Length)], transform.position);
				}
			}
		}
	}	
	
	private void SayRandomPhrase()
	{
		if(!DataManager.SharedDataManager().SoundMute())
		{
			AudioSource.PlayClipAtPoint(randomPhraseSounds[UnityEngine.Random.Range(0, randomPhraseSounds.Length)], transform.position);
		}
	}	
	
	private void SayRandomGoodPhrase()
	{
		if(!DataManager.SharedDataManager().SoundMute())
		{
			AudioSource.PlayClipAtPoint(randomGoodPhraseSounds[UnityEngine.Random.Range(0, randomGoodPhraseSounds.Length)], transform.position);
		}
	}
	
	/// <summary>
	/// Plays the level clip, then the number clip after it, and returns their summed length so
	/// event labels follow the whole announcement. The length is returned even when muted, so
	/// timing never depends on sound. levelNumSounds is indexed by level - 1 and needs MAX_LEVELS
	/// clips; from level 18 on, nextLevelSound is used.
	/// </summary>
	private float SayFullLevelNumber()
	{
		if(!DataManager.SharedDataManager().SoundMute())
		{
			AudioSource.PlayClipAtPoint(levelSound, transform.position);
		}
		AudioClip num = level <= MAX_LEVELS ? levelNumSounds[level - 1] : nextLevelSound;
		StartCoroutine(SayAfterDelay(num, levelSound.length));		
		return levelSound.length + num.length;
	}
	
	private IEnumerator SayAfterDelay(AudioClip sound, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if(!DataManager.SharedDataManager().SoundMute())
		{
			AudioSource.PlayClipAtPoint(sound, transform.position);
		}
	}
	
	/// <summary>
	/// Taps do nothing while enableInput is false; otherwise the return is true in every state. In
	/// the menu, taps lead to how-to-play until three rounds have ended, then straight to the game.
	/// </summary>
	public bool TouchBegan(Vector2 position, int fingerId)
	{
		
		if(!enableInput)
		{
			return false;
		}
		
		switch(gameState)
		{
		case GameState.Menu:
			// Title screen
			if(gameRuns <= 2)
			{
				GameHowToPlay();
			}
			else
			{
				GameStart();				
			}
			break;
		case GameState.HowToPlay:
			GameStart();
			break;
		case GameState.Game:
			// In game, each tap moves the player one ring outward; UpdateActiveGameObjects handles
			// moving past the last active ring. During a hyper jump activeOrbit is the -1 marker
			// that EndHyperJump searches from, so taps leave it alone.
			if(activeOrbit >= 0)
			{
				activeOrbit ++;
			}
			break;
		case GameState.Settings:
			GameMenu();
			break;
		default:
			break;
		}
		
		return true;
	}
	
	public void TouchMoved(Vector2 position, int fingerId)
	{
	
	}
		
	public void TouchEnded(Vector2 position, int fingerId)
	{
		
	}
		
	public void TouchCanceled(Vector2 position, int fingerId)
	{
		
	}
	
	public void TouchButtonPressed(string name)
	{

	}	
	
	/// <summary>
	/// Actions are matched by the button's GameObject name, and each is allowed only in the states
	/// checked.
	/// </summary>
	public void TouchButtonReleased(string name)
	{
		if(!enableInput)
		{
			return;
		}
		
		if(name == "Pause Button")
		{
			if(gameState == GameState.Game)
			{
				GamePause();
			}
		}
		else if(name == "Resume Button")
		{
			if(gameState == GameState.Pause)
			{
				GameResume();
			}
		}
		else if(name == "Restart Button")
		{
			// Restart clears the scene first, closes the round without scoring, then starts a new
			// one with a fresh player.
			if(gameState == GameState.Pause)
			{
				CleanupScene();
				GameOver(false);
				GameStart();
			}
		}
		else if(name == "Quit Button")
		{
			// Quit reports the score and goes straight to the menu without waiting for a death
			// animation.
			if(gameState == GameState.Pause)
			{
				GameOver(true);
				GameMenu();
			}
		}
		else if(name == "Credits Button")
		{
			if(gameState == GameState.Pause || gameState == GameState.Settings)
			{
				GameCredits();
			}
		}
		else if(name == "Leaders Button")
		{
			// Social.Active is cast to PlayGamesPlatform, which Awake activated.
			if(gameState == GameState.Menu)
			{
				((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(GAME_CENTER_LB_ID_PRO);
            }
        }
        else if(name == "Settings Button")
        {
			if(gameState == GameState.Menu)
			{
				GameSettings();
			}
		}
		else if(name == "EP Button")
		{
			if(Everyplay.IsSupported() && gameState == GameState.Menu)
			{
				Everyplay.Show();
			}
		}
		else if(name == "FB Share Button")
		{
			if(gameState == GameState.Menu)
			{
				ShareScoresToFacebook();
			}
		}
		else if(name == "TW Share Button")
		{
			if(gameState == GameState.Menu)
			{
				ShareScoresToTwitter();
			}
		}
		else if(name == "Watch Replay Button")
		{
			if(gameState == GameState.Menu)
			{
				Everyplay.PlayLastRecording();
			}
		}
	}
	
	/// <summary>
	/// Handles the Escape key (the Android back button) per state. In the menu it quits the app.
	/// </summary>
	public void HandleAndroidBackButtonByState()
	{
		switch(gameState)
		{
			case GameState.Menu:
				Application.Quit();
				break;
			case GameState.Pause:
				GameResume();
				break;
			case GameState.Credits:				
				RestorePrevMenu();
				break;
			case GameState.Settings:
				GameMenu();
				break;
			case GameState.Game:
				GamePause();
				break;
			case GameState.TwitterAuth:
				GameMenu();
				// The pin getter's coroutines are stopped and its pin entry turned off, so the
				// auth view closes along with returning to the menu.
				TwitterPinGetter twitterPinGetter = FindObjectOfType<TwitterPinGetter>();
				if(twitterPinGetter != null)
				{
					twitterPinGetter.StopAllCoroutines();
					twitterPinGetter.needPinGui = false;
				}
				break;
			default:
				break;
		}
	}
	
	private void ShareScoresToFacebook()
	{
			FacebookHelper.GetInstance().PublishOnWall(DataManager.SharedDataManager().scoreFromLastGame);
	}
	
	private void ShareScoresToTwitter()
	{
		GameTwitterAuth();
	}
	
	/// <summary>
	/// Shows a shared message on the logo only on success. A failure shows nothing.
	/// </summary>
	public void PostToTwitterSuccess(bool success)
	{
		if(success)
		{
			mainMenu.GetComponent<LogoController>().ShowScoresShareResult("SCORES SHARED", true);
		}
	}
	
	public void PostToFacebookSuccess(bool success)
	{
		if(success)
		{
			mainMenu.GetComponent<LogoController>().ShowScoresShareResult("SCORES SHARED", true);
		}
	}
	
	private void GameCenterScoresPostCallBack(bool success)
	{
	}
	
	private void GameCenterAutenticationCallback(bool success)
	{
		Debug.Log("GC User autenticated " + success);
	}
}
