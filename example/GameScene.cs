// The game's scene, built in code the way the engine would load it: cameras, overlay, controllers,
// menus with their buttons and labels, the prefabs, and blank placeholder assets (textures, sounds,
// animation clips with the events the scripts expect). Portrait 720 x 1280; GUI positions are
// viewport units (0..1), buttons are centred on theirs.
using UnityEngine;

public static class GameScene
{
	/// <summary>
	/// Normal is both the starting tint Picture gives every GUITexture and the unpressed colour
	/// Handler gives every button, so a button looks the same before and after a press; Pressed is
	/// the lighter, less transparent tint.
	/// </summary>
	static readonly Color Normal = new Color(0.5f, 0.5f, 0.5f, 0.5f), Pressed = new Color(0.8f, 0.8f, 0.8f, 0.8f);
	/// <summary>
	/// Set at the start of Build, before any button exists, because Handler copies it into each
	/// handler's touchSound; a button made before the assignment would get null or the clip from an
	/// earlier Build.
	/// </summary>
	static AudioClip click;

	/// <summary>
	/// Creates every object and fills the fields that tie them together, and only then hands the
	/// root objects to Engine.LoadScene and returns the controller.
	/// </summary>
	public static GameController Build()
	{
		click = Sound("button_click", 0.2f);

		var mainCam = Cam("Main Camera");
		mainCam.gameObject.tag = "MainCamera";
		// The MainCamera component, not the Camera, is what game.mainCamera receives further down.
		var shake = mainCam.gameObject.AddComponent<MainCamera>();
		mainCam.gameObject.AddComponent<LineRenderer>();
		mainCam.gameObject.AddComponent<LineContanerController>();
		var guiCam = Cam("GUI Camera");

		var background = Obj("Background");
		background.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture")) { mainTexture = Tex("background", 720, 1280) };
		background.AddComponent<CorrectQuadScale>();

		var quad = Obj("Quad");
		quad.AddComponent<MeshRenderer>();
		// The three overlay shaders are looked up by name, and this controller is passed on as
		// game.colorShader.
		var overlay = quad.AddComponent<ColorOverlayShaderController>();
		overlay.simpleColorShader = Shader.Find("Custom/SimpleColorOverlay");
		overlay.colorShader = Shader.Find("Custom/ColorOverlay");
		overlay.grayShader = Shader.Find("Custom/GrayOverlay");
		var renderCam = Cam("Render Camera").gameObject;
		renderCam.AddComponent<InitRenderCamera>();

		var mask = Obj("Mask");
		// A full-screen black sprite at 0.4 alpha; its renderer becomes game.maskOverlay.
		var maskSprite = AddSprite(mask, "mask", 720, 1280, new Color(0, 0, 0, 0.4f));
		mask.AddComponent<CorrectSpriteSize>();

		var dispatcher = Obj("Touch Dispatcher");
		dispatcher.AddComponent<TouchDispatcher>();
		var quality = Obj("Texture Quality");
		quality.AddComponent<TextureQualityController>();

		var gameObj = Obj("Game Controller");
		gameObj.AddComponent<AudioSource>();
		var game = gameObj.AddComponent<GameController>();
		var twitter = Obj("Twitter");
		twitter.AddComponent<TwitterPinGetter>().game = game;

		// Main menu: logo, share row, tips, bottom row; the logo clip turns input on when it ends.
		var main = Obj("Main Menu");
		var logo = main.AddComponent<LogoController>();
		logo.game = game;
		logo.logoSound = Sound("logo");
		// A 400 x 120 picture; Picture centres it on (0.5, 0.82) through its pixel inset.
		logo.logo = Picture(main, "Logo", 0.5f, 0.82f, 400, 120);
		// The share row: three buttons 0.1 viewport widths apart at one height; LogoController
		// keeps their GameObjects, not their handlers.
		logo.fbButton = Button<TouchButtonHandler>(main, "FB Share Button", 0.4f, 0.727f).gameObject;
		logo.epButton = Button<TouchButtonHandler>(main, "Watch Replay Button", 0.5f, 0.727f).gameObject;
		logo.twButton = Button<TouchButtonHandler>(main, "TW Share Button", 0.6f, 0.727f).gameObject;
		// Starts with no text and inactive, as do both tips below.
		logo.scoreShareResultText = Label(main, "Share Result Label", 0.5f, 0.66f, "", 28).gameObject;
		logo.scoreShareResultText.SetActive(false);
		logo.tip1 = Label(main, "Tip 1", 0.5f, 0.32f, "TAP TO JUMP OUT ONE RING", 28).gameObject;
		logo.tip2 = Label(main, "Tip 2", 0.5f, 0.28f, "KEEP OFF THE HOLE AND RED ORBS", 28).gameObject;
		// Each tip gets a font-size wrapper set to the same 28 it was created with.
		foreach (var tip in new[] { logo.tip1, logo.tip2 })
		{
			var size = tip.AddComponent<GUITextFontSizeWrapper>();
			size.guiTextObject = tip.guiText;
			size.fontSize = 28;
			tip.SetActive(false);
		}
		var tap = Label(main, "Tap To Play", 0.5f, 0.2f, "TAP TO PLAY", 32);
		var tapColor = tap.gameObject.AddComponent<GUITextColorWrapper>();
		tapColor.guiTextObject = tap;
		tapColor.textColor = Color.white;
		logo.tapToPlay = tap.gameObject;
		logo.settingsButton = Button<TouchButtonHandler>(main, "Settings Button", 0.2f, 0.08f).gameObject;
		logo.epNetworkButton = Button<TouchButtonHandler>(main, "EP Button", 0.5f, 0.08f).gameObject;
		logo.leadersButton = Button<TouchButtonHandler>(main, "Leaders Button", 0.8f, 0.08f).gameObject;
		// auto is true, so the clip plays on its own; the event time equals the 1 s length, so
		// AnimationComplete fires on its last frame.
		Anim(main, true, Clip("logo_reveal", 1f, "AnimationComplete", 1f));

		// Pause and settings menu: one row per control, icon left, label right.
		var pause = Obj("Pause Menu");
		var pm = pause.AddComponent<PauseMenuController>();
		pm.rootMenu = game;
		// Names, heights, the plain-or-toggle test and the assignments after the loop all go by
		// index, so a row added or moved must change all four. Heights fall 0.08 a row, with a
		// wider 0.12 gap between Quit and Music.
		string[] rows = { "Resume", "Restart", "Quit", "Music", "Sound", "Recording", "Credits" };
		float[] ys = { 0.78f, 0.7f, 0.62f, 0.5f, 0.42f, 0.34f, 0.26f };
		var buttons = new GameObject[rows.Length];
		var labels = new GameObject[rows.Length];
		for (int i = 0; i < rows.Length; i++)
		{
			// Labels sit right of their buttons (x 0.55 against 0.3) and show the name in
			// capitals, e.g. RESUME.
			labels[i] = Label(pause, rows[i] + " Label", 0.55f, ys[i], rows[i].ToUpper(), 32).gameObject;
			// Indices 0 to 2 and 6 (Resume, Restart, Quit, Credits) are plain buttons; Music,
			// Sound and Recording become toggles.
			if (i < 3 || i == 6)
			{
				buttons[i] = Button<TouchButtonHandler>(pause, rows[i] + " Button", 0.3f, ys[i]).gameObject;
				continue;
			}
			var toggle = Button<SpriteTouchButtonHandler>(pause, rows[i] + " Button", 0.3f, ys[i]);
			// For example Music takes textures music_on and music_off, 88 x 88 like the button
			// picture.
			toggle.onTexture = Tex(rows[i].ToLower() + "_on", 88, 88);
			toggle.offTexture = Tex(rows[i].ToLower() + "_off", 88, 88);
			buttons[i] = toggle.gameObject;
		}
		pm.resumeButton = buttons[0]; pm.restartButton = buttons[1]; pm.quitButton = buttons[2];
		pm.musicButton = buttons[3]; pm.soundButton = buttons[4]; pm.recordingButton = buttons[5]; pm.creditsButton = buttons[6];
		pm.resumeLabel = labels[0]; pm.restartLabel = labels[1]; pm.quitLabel = labels[2];
		pm.musicLabel = labels[3]; pm.soundLabel = labels[4]; pm.recordingLabel = labels[5]; pm.creditsLabel = labels[6];

		var gameMenu = Obj("Game Menu");
		// Kept in no variable or field; it is reached only by its name.
		Button<TouchButtonHandler>(gameMenu, "Pause Button", 0.9f, 0.95f);

		var credits = Obj("Credits Menu");
		var info = credits.AddComponent<InfoMenuController>();
		info.rootController = game;
		Label(credits, "Credits Title", 0.5f, 0.75f, "CREDITS", 48);
		Label(credits, "Credits Studio", 0.5f, 0.7f, "A GAME BY EXAMPLE STUDIO", 28);
		// The label gets a handler without a picture, so the text itself is the tap target; the
		// returned handler is not kept.
		Handler<TouchButtonHandler>(Label(credits, "URL", 0.5f, 0.58f, "studio.example", 32).gameObject);
		// The credits controller takes each button's GUITexture, not its GameObject as
		// LogoController does.
		info.fbButton = Button<TouchButtonHandler>(credits, "FB Button", 0.5f, 0.47f).guiTexture;
		info.appVersionText = Label(credits, "Version Label", 0.5f, 0.36f, "Version ", 28);
		info.closeButton = Button<TouchButtonHandler>(credits, "Close Button", 0.5f, 0.12f).guiTexture;
		credits.SetActive(false);

		// Scores block: score, best, new record (with its fall and particles), multiplier.
		var scores = Obj("Scores Block");
		var sb = scores.AddComponent<ScoresBlockController>();
		sb.scoresLabel = Label(scores, "Scores Label", 0.5f, 0.95f, "0", 48);
		sb.hiscoreTitle = Label(scores, "Best Title", 0.12f, 0.965f, "BEST", 24);
		sb.hiscoresLabel = Label(scores, "Best Label", 0.12f, 0.935f, "0", 32);
		sb.newRecordLabel = Label(scores, "New Record Label", 0.5f, 0.9f, "NEW RECORD!", 40);
		// Given a start size of 80 and an end size of 40, the latter equal to the size Label set;
		// the duration comes from the constant ScoresBlockController owns.
		var fall = sb.newRecordLabel.gameObject.AddComponent<NewRecordLabelAnimator>();
		fall.targetTextLabel = sb.newRecordLabel;
		fall.startFontSize = 80;
		fall.endFontSize = 40;
		fall.animationDuration = ScoresBlockController.NewRecordFallDuration;
		sb.multiplierLabel = Label(scores, "Multiplier Label", 0.3f, 0.95f, "x2", 40);
		// A child of the block, so it is not passed to LoadScene on its own.
		var fx = Obj("New Record FX", scores);
		fx.AddComponent<ParticleSystemRenderer>();
		sb.newRecordFx = fx.AddComponent<ParticleSystem>();
		sb.revealAnimation = Clip("scores_reveal", 0.5f);
		sb.newRecordAnimation = Clip("new_record", 0.5f);
		// auto is false, so neither clip plays on load; reveal comes first and so is the default
		// clip.
		Anim(scores, false, sb.revealAnimation, sb.newRecordAnimation);
		sb.recordSound = Sound("record");

		var generator = Obj("Object Generator").AddComponent<ObjectGenerator>();
		generator.gameController = game;
		// One object serves as collideParticlePrefab for all three flyer prefabs and the player,
		// and is not among the objects passed to LoadScene.
		var particles = Obj("Collide Particles");
		particles.AddComponent<ParticleSystem>();
		// The prefabs differ only in name, type and face colour: red enemy, yellow scores, green
		// power-up.
		generator.enemyPrefab = Flyer<FlyingObject>("Enemy", FlyingObject.ObjectType.Enemy, new Color(1, 0.2f, 0.2f, 1), particles).gameObject;
		generator.scoresPrefab = Flyer<FlyingObject>("Scores", FlyingObject.ObjectType.Scores, new Color(1, 0.85f, 0.2f, 1), particles).gameObject;
		generator.powerupPrefab = Flyer<FlyingObject>("Powerup", FlyingObject.ObjectType.Powerup, new Color(0.3f, 1, 0.4f, 1), particles).gameObject;

		// The player gets the same Flyer setup as the prefabs, with an OrbPlayer component and
		// type Player, then its own sounds and icons.
		var player = Flyer<OrbPlayer>("Player", FlyingObject.ObjectType.Player, new Color(0.3f, 0.8f, 1, 1), particles);
		player.holeDeathSound = Sound("player_hole_death");
		player.collideShieldSound = Sound("shield_hit");
		player.shieldOffSound = Sound("shield_off");
		// Both icons are white child sprites of the player, 96 and 48 pixels square.
		player.shieldIcon = AddSprite(Obj("Shield Icon", player.gameObject), "shield", 96, 96, Color.white).gameObject;
		player.multiplierIcon = AddSprite(Obj("Multiplier Icon", player.gameObject), "multiplier", 48, 48, Color.white).gameObject;

		game.mainMenu = main;
		game.pauseMenu = pause;
		game.gameMenu = gameMenu;
		game.creditsMenu = credits;
		game.playerPrefab = player.gameObject;
		// Rise clips are named from the prefab name, so Pickup Label animates with
		// pickup_label_rise and Level Label with level_label_rise.
		game.pickupLabelPrefab = LabelPrefab("Pickup Label", 0.5f, 0.5f, 30);
		game.levelLabelPrefab = LabelPrefab("Level Label", 0.5f, 0.62f, 40);
		game.lineContainerPrefab = Obj("Line Container");
		game.lineContainerPrefab.AddComponent<LineRenderer>();
		// Orbit colours differ mostly in alpha: active white at 1, menu 0.5, inactive 0.3; deadly
		// is red at 1.
		game.activeOrbitColor = Color.white;
		game.inactiveOrbitColor = new Color(1, 1, 1, 0.3f);
		game.deadlyOrbitColor = new Color(1, 0.2f, 0.2f, 1);
		game.menuOrbitColor = new Color(1, 1, 1, 0.5f);
		game.playerAngleSpeedMulti = 1;
		game.globalScoresMulti = 1;
		game.objectGenerator = generator;
		game.levelSound = Sound("voice_level");
		// One clip per level, numbered from 1: voice_level_1 up to voice_level_ followed by
		// MAX_LEVELS.
		game.levelNumSounds = Sounds("voice_level_", GameController.MAX_LEVELS);
		game.nextLevelSound = Sound("voice_next_level");
		game.randomPhraseSounds = Sounds("voice_phrase_", 3);
		game.randomGoodPhraseSounds = Sounds("voice_good_", 3);
		game.earlyDeathSounds = Sounds("voice_early_death_", 2);
		game.midDeathSounds = Sounds("voice_mid_death_", 2);
		game.letsPlaySound = Sound("voice_lets_play");
		game.beforeNegativeEffect = Sound("before_level_up");
		game.speedUpSound = Sound("voice_speed_up");
		game.reverseSound = Sound("voice_reverse");
		game.negativeSound = Sound("voice_negative");
		game.freezeSound = Sound("voice_freeze");
		game.hyperJumpSound = Sound("voice_hyper_jump");
		game.multiplierSound = Sound("voice_multiplier");
		game.shieldSound = Sound("voice_shield");
		game.newRecordSound = Sound("voice_new_record");
		game.scoresUIController = sb;
		// These are 60 s and 120 s long; every other sound uses the 0.6 s default except the 0.2 s
		// click.
		game.menuMusic = Sound("menu_music", 60);
		game.gameMusic = Sound("game_music", 120);
		game.guiCamera = guiCam;
		game.mainCamera = shake;
		game.colorShader = overlay;
		game.maskOverlay = maskSprite;

		// Only roots are passed; the Flyer and LabelPrefab prefabs, the line container and the
		// collide particles are reached only through fields.
		Engine.LoadScene(mainCam.gameObject, guiCam.gameObject, background, quad, renderCam, mask,
			dispatcher, quality, gameObj, twitter, main, pause, gameMenu, credits, scores, generator.gameObject);
		return game;
	}

	/// <summary>
	/// With no parent the object stays a root; otherwise its transform is reparented.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Every camera is orthographic with a half-height of 5 world units at z = -10; nothing here
	/// sets depth, so the three differ only in name and in what is added to them.
	/// </summary>
	static Camera Cam(string name)
	{
		var cam = Obj(name).AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 5;
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	/// <summary>
	/// Blank textures: only name and size are set, and the size is what Picture and AddSprite use.
	/// </summary>
	static Texture2D Tex(string name, int w, int h)
	{
		var tex = new Texture2D(w, h);
		tex.name = name;
		return tex;
	}

	/// <summary>
	/// The sprite covers the whole texture with a centred pivot: 64 x 64 gives rect (0, 0, 64, 64)
	/// and pivot (0.5, 0.5).
	/// </summary>
	static SpriteRenderer AddSprite(GameObject go, string name, int w, int h, Color color)
	{
		var sr = go.AddComponent<SpriteRenderer>();
		sr.sprite = Sprite.Create(Tex(name, w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
		sr.color = color;
		return sr;
	}

	static void Place(GameObject go, float x, float y) => go.transform.position = new Vector3(x, y, 0);

	/// <summary>
	/// For 88 x 88 the inset is (-44, -44, 88, 88), so the picture reaches 44 pixels each way from
	/// its position.
	/// </summary>
	static GameObject Picture(GameObject parent, string name, float x, float y, int w, int h)
	{
		var go = Obj(name, parent);
		Place(go, x, y);
		var gt = go.AddComponent<GUITexture>();
		gt.texture = Tex(name, w, h);
		gt.pixelInset = new Rect(-w / 2f, -h / 2f, w, h);
		gt.color = Normal;
		return go;
	}

	/// <summary>
	/// Every handler gets the shared colours, a touchRectAdjust of 4 and the click clip, which
	/// Build must already have set.
	/// </summary>
	static T Handler<T>(GameObject go) where T : TouchButtonHandler
	{
		var h = go.AddComponent<T>();
		h.normalColor = Normal;
		h.pressedColor = Pressed;
		h.touchRectAdjust = 4;
		h.touchSound = click;
		return h;
	}

	static T Button<T>(GameObject parent, string name, float x, float y) where T : TouchButtonHandler
		=> Handler<T>(Picture(parent, name, x, y, 88, 88));

	/// <summary>
	/// Each label gets a new material of its own and starts white.
	/// </summary>
	static GUIText Label(GameObject parent, string name, float x, float y, string text, int fontSize)
	{
		var go = Obj(name, parent);
		Place(go, x, y);
		var gt = go.AddComponent<GUIText>();
		gt.text = text;
		gt.fontSize = fontSize;
		gt.color = Color.white;
		gt.material = new Material(Shader.Find("GUI/Text Shader"));
		return gt;
	}

	/// <summary>
	/// The clip lasts ScreenLiveTime and fires SetReadyToCollect at that same time, its end; it
	/// plays on its own.
	/// </summary>
	static GameObject LabelPrefab(string name, float x, float y, int fontSize)
	{
		var go = Label(null, name, x, y, "", fontSize).gameObject;
		go.AddComponent<PickupLabelController>();
		Anim(go, true, Clip(name.ToLower().Replace(' ', '_') + "_rise", PickupLabelController.ScreenLiveTime, "SetReadyToCollect", PickupLabelController.ScreenLiveTime));
		return go;
	}

	static AudioClip Sound(string name, float length = 0.6f) => new AudioClip(name, length);

	/// <summary>
	/// Names run from 1: Sounds("voice_phrase_", 3) gives voice_phrase_1 to voice_phrase_3; a count
	/// of 0 gives an empty array.
	/// </summary>
	static AudioClip[] Sounds(string prefix, int count)
	{
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Sound(prefix + (i + 1));
		return clips;
	}

	/// <summary>
	/// An event is added only when evt is given; at defaults to 0, the clip's start.
	/// </summary>
	static AnimationClip Clip(string name, float length, string evt = null, float at = 0)
	{
		var clip = new AnimationClip(name, length);
		if (evt != null) clip.AddEvent(new AnimationEvent { time = at, functionName = evt });
		return clip;
	}

	// The first clip is the default one.
	static Animation Anim(GameObject go, bool auto, params AnimationClip[] clips)
	{
		var anim = go.AddComponent<Animation>();
		foreach (var clip in clips) anim.AddClip(clip, clip.name);
		anim.clip = clips[0];
		anim.playAutomatically = auto;
		return anim;
	}

	// A flying object prefab: face sprite, light child, particles, idle and death clips.
	static T Flyer<T>(string name, FlyingObject.ObjectType type, Color face, GameObject particles) where T : FlyingObject
	{
		string id = name.ToLower();
		var go = Obj(name);
		AddSprite(go, id, 64, 64, face);
		go.AddComponent<ParticleSystem>();
		var fo = go.AddComponent<T>();
		fo.type = type;
		fo.lightSprite = AddSprite(Obj(name + " Light", go), id + "_light", 128, 128, face);
		fo.faceColorBackup = fo.traceColorBackup = face;
		fo.lightColorBackup = new Color(face.r, face.g, face.b, 1);
		fo.inactiveColor = new Color(0.6f, 0.6f, 0.6f, 1);
		fo.collisionRadius = 0.1f;
		fo.timeScale = 1;
		fo.collideParticlePrefab = particles;
		fo.collideSound = Sound(id + "_hit");
		fo.animationIddle = Clip(id + "_idle", 1f);
		fo.animationHoleDeath = Clip(id + "_hole_death", 1f, "AnimateDieIntoHole", 0);
		fo.animationCollideDeath = Clip(id + "_collide_death", 0.5f, "SetReadyToRemove", 0.5f);
		Anim(go, true, fo.animationIddle, fo.animationHoleDeath, fo.animationCollideDeath);
		return fo;
	}
}
