// The host's scenes: the shared prefabs and the objects of each scene, with the fields the game's
// scripts read. Art is blank; sizes and places are chosen so that every job can be played.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Level1 equals the name BuildMenu builds for the first universe's first level button, and
	/// Level2 and Level3 are the names the pause menu lists as group ends.
	/// </summary>
	public const string Level1 = "U01_T00_L001p", Level2 = "U01_T00_L002p", Level3 = "U01_T01_L003p";
	/// <summary>Layers, as the project's settings name them: the player and the diamond out of the masks of
	/// PlayerPosition and EaterBehaviour; saphirs as SaphirCollision.RePop puts them; counters as WinningGame does;
	/// ghosts, hot balls, wind and the waterfall out of EaterBehaviour's mask; rope pieces as RopeManager does.</summary>
	public const int PlayerLayer = 12, SaphirLayer = 17, CounterLayer = 9, ElementLayer = 14, PieceLayer = 8, LastRopeLayer = 10;
	/// <summary>
	/// Prefabs made once by MakePrefabs and shared by every scene built afterwards; the scene
	/// builders read these fields, so MakePrefabs must have run before any scene is loaded.
	/// </summary>
	static GameObject globalController, text, timer, saphir, diamond, piece, fx, loadingScreen, blackScreen;
	static GameObject[] intros;
	static GameObject tutoText, upTuto, plainTuto;

	/// <summary>A fresh engine with the prefabs made and the scenes listed, not yet loaded.</summary>
	public static void Setup(string dataFolder)
	{
		// The engine is reset first so the layer rules, prefabs and scene list below all land on
		// the fresh engine.
		Host.Reset(dataFolder);
		// The project's collision matrix: counters apart from the player, rope pieces apart from each other.
		Physics.IgnoreLayerCollision(CounterLayer, PlayerLayer);
		Physics.IgnoreLayerCollision(PieceLayer, PieceLayer);
		Physics.IgnoreLayerCollision(PieceLayer, LastRopeLayer);
		Physics.IgnoreLayerCollision(LastRopeLayer, LastRopeLayer);
		// Prefabs come before the scene list; the builders only read them when a scene is loaded.
		Host.MakeAssets(MakePrefabs);
		Host.AddScene("Menu", BuildMenu);
		Host.AddScene("Menu_Pause", BuildMenuPause);
		// Each level builder is a lambda so that the level number is fixed now and the build
		// itself waits until the scene is loaded.
		Host.AddScene(Level1, () => BuildLevel(1));
		Host.AddScene(Level2, () => BuildLevel(2));
		Host.AddScene(Level3, () => BuildLevel(3));
	}

	// ---------- helpers ----------

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null)
	{
		// The parent is set before the position, so x and y are world coordinates, not offsets
		// from the parent: a child placed at the parent's own x sits at local x 0.
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		return With(go.AddComponent<T>(), fields);
	}

	/// <summary>Sets serialized fields, given as name and value pairs.</summary>
	static T With<T>(T c, params object[] fields) where T : Component
	{
		// Fields are read two at a time, so a trailing name with no value is ignored. Each name is
		// passed to Host.Set as it stands and must match the component's field exactly, including
		// case and a leading underscore such as "_goBackOnWall".
		for (int i = 0; i + 1 < fields.Length; i += 2) Host.Set(c, (string)fields[i], fields[i + 1]);
		return c;
	}

	/// <summary>
	/// A clip carries only a length, one second by default.
	/// </summary>
	static AudioClip Clip(float length = 1f) { return new AudioClip { length = length }; }
	static AudioSource Sound(GameObject go, float length = 1f) { return Add<AudioSource>(go, "clip", Clip(length)); }

	static BoxCollider Box(GameObject go, float w, float h, bool trigger = false)
	{
		// The box is always 1 deep; w and h are its size in local units, not scaled by the caller.
		return Add<BoxCollider>(go, "size", new Vector3(w, h, 1), "isTrigger", trigger);
	}

	static GameObject Solid(string name, string tag, float x, float y, float w, float h, GameObject parent = null)
	{
		// A solid is a non-trigger box with a renderer, used for the room, blocks and doors.
		GameObject go = Obj(name, parent, x, y, tag);
		Box(go, w, h);
		Add<MeshRenderer>(go);
		return go;
	}

	static SpriteText Label(string name, GameObject parent, string value = "")
	{
		return Add<SpriteText>(Obj(name, parent), "text", value);
	}

	static UIPanel Panel(string name, GameObject parent)
	{
		return Add<UIPanel>(Obj(name, parent));
	}

	static T Button<T>(string name, GameObject parent, MonoBehaviour script, string method, params object[] fields) where T : UIButton
	{
		T button = Add<T>(Obj(name, parent), fields);
		button.scriptWithMethodToInvoke = script;
		// A null method becomes an empty string, so a button that only changes panel, such as a
		// RunAway exit, names no method.
		button.methodToInvoke = method ?? "";
		return button;
	}

	static GameObject Fx(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		// Every effect is an emitter with its animator; one shared Fx prefab is given to the rope
		// and to each eater and hot ball as their destroy effect.
		Add<ParticleEmitter>(go);
		Add<ParticleAnimator>(go);
		return go;
	}

	static PackedSprite Sprite(GameObject go, params float[] lengths)
	{
		Add<MeshRenderer>(go);
		// Each length becomes one entry of animLengths, in order; the player's sprite gets eleven,
		// most other sprites three or four.
		return Add<PackedSprite>(go, "animLengths", lengths);
	}

	// ---------- prefabs ----------

	static void MakePrefabs()
	{
		// GlobalController is handed to both menu builds and to every level's ScriptsManager.
		globalController = Obj("GlobalController");
		Add<UniversPanelsLoader>(globalController);

		// The "Text" prefab, a panel with a Label child, is the text field given to the diamond,
		// the timer manager, the touch screen manager, WinningGame and the pause menu.
		text = Obj("Text");
		Add<MeshRenderer>(text);
		Add<UIPanel>(text);
		Label("Label", text);

		timer = Obj("Timer");
		Add<SpriteText>(timer);
		Add<MeshRenderer>(timer);
		Sound(timer);

		fx = Fx("Fx", null);

		// Saphirs are kinematic triggers on SaphirLayer; every saphir in a level is a Place clone
		// of this prefab.
		saphir = Obj("Saphir", null, 0, 0, "Saphir");
		saphir.layer = SaphirLayer;
		Add<SphereCollider>(saphir, "isTrigger", true);
		Add<Rigidbody>(saphir, "isKinematic", true);
		Sprite(saphir, 0.5f, 0.5f, 0.5f);
		Sound(saphir, 0.5f);
		Add<SaphirCollision>(saphir, "saphirCatchFx", Fx("CatchFx", saphir), "saphirDestroyFx", Fx("DestroyFx", saphir),
			"destroyingSaphirClip", Clip(0.5f));

		diamond = Obj("Diamond", null, 0, 0, "Diamond");
		// The diamond shares PlayerLayer with the player, as the Layers summary describes, and has
		// a small trigger radius of 0.2.
		diamond.layer = PlayerLayer;
		Add<SphereCollider>(diamond, "isTrigger", true, "radius", 0.2f);
		Add<Rigidbody>(diamond, "isKinematic", true);
		Sprite(diamond, 0.5f, 0.5f, 0.5f);
		Sound(diamond);
		Add<DiamondCollision>(diamond, "text", text, "diamondCatchFx", Fx("CatchFx", diamond),
			"diamondDestroyFx", Fx("DestroyFx", diamond), "DestroyingAudioClip", Clip());

		// The rope piece prefab is tagged "LastRope" and sits on LastRopeLayer; its PieceBehaviour
		// starts disabled.
		piece = Obj("Piece", null, 0, 0, "LastRope");
		piece.layer = LastRopeLayer;
		piece.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		Add<SphereCollider>(piece);
		Add<Rigidbody>(piece);
		Add<CharacterJoint>(piece);
		Add<PieceBehaviour>(piece).enabled = false;

		loadingScreen = Obj("LoadingScreen");
		Add<LoadingScreenBehaviour>(loadingScreen);

		blackScreen = Obj("BlackScreen");
		Add<MeshRenderer>(blackScreen);
		// One intro screen per universe: PanelID takes 2, 3 and 4 and direction takes DIRECTION
		// values 0, 1 and 2, matching the universe panels whose index BuildMenu sets to i + 1,
		// also 2 to 4.
		intros = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			intros[i] = Obj("IntroScreenU0" + (i + 1));
			// Height goes in as a serialized field; width is set on the sprite that Host.Set hands
			// back.
			Host.Set(Sprite(intros[i]), "height", 40f).width = 60f;
			Add<IntroScreenMovement>(intros[i], "blackScreen", blackScreen, "speed", 20f, "waitTimeAtStart", 1f,
				"waitTimeAtEnd", 1f, "PanelID", 2 + i, "direction", (IntroScreenMovement.DIRECTION)i);
		}

		// The tutorial prefabs are shared by every TouchScreenManager field that takes them; the
		// same "Tuto" object fills the timer, gravity and spikes or switch slots.
		tutoText = Obj("Tuto");
		Label("Label", tutoText);
		Add<TextMovement>(tutoText);
		upTuto = Obj("UpTuto");
		Label("Label", upTuto);
		Sprite(Obj("Finger", upTuto), 1f);
		plainTuto = Obj("DiamondTuto");
		Add<UIPanel>(plainTuto);
	}

	// ---------- menu ----------

	static SoundManager Sounds()
	{
		GameObject go = Obj("SoundManager");
		// Each sound is a child source named for its use; Click finds the "Click" child by that
		// name, so the two must stay in step.
		return Add<SoundManager>(go, "click", Sound(Obj("Click", go)), "cine", Sound(Obj("Cine", go)),
			"back", Sound(Obj("Back", go)), "pause", Sound(Obj("Pause", go)), "crushedObject", Sound(Obj("Crushed", go)));
	}

	static AudioSource Click(SoundManager sound) { return sound.transform.FindChild("Click").audio; }

	static void Back(GameObject panel, MenuBehaviour menu, string to, string method = null)
	{
		// The back button switches to panel `to` and may also call a menu method, as the Univers
		// panel's back does with "BackgroundMenuIn".
		Button<UIBtnChangePanel>("Button_Back", panel.gameObject, menu, method, "panel", to, "soundOnClick", Click(menu.GetSoundManager()));
	}

	static void BuildMenu()
	{
		GameObject camera = Obj("Main Camera", null, 0, 0, "MainCamera");
		Add<Camera>(camera);
		// The assigner's fields are filled only at the end of BuildMenu, once every button it
		// lists exists.
		CameraAssigner assigner = Add<CameraAssigner>(camera);
		UIManager ui = Add<UIManager>(Obj("UI Manager"));
		SoundManager sound = Sounds();
		GameObject menuObject = Obj("MenuBehaviour");
		Sound(menuObject);
		MenuBehaviour menu = Add<MenuBehaviour>(menuObject, "soundManager", sound);
		GameObject manager = Obj("Menu Manager");
		UIPanelManager panels = Add<UIPanelManager>(manager);

		GameObject first = Panel("FirstPanel", manager).gameObject;
		List<UIStateToggleBtn> toggles = new List<UIStateToggleBtn>();
		toggles.Add(Button<UIStateToggleBtn>("Sounds", first, menu, "ToggleSounds"));
		toggles.Add(Button<UIStateToggleBtn>("Music", first, menu, "ToggleMusic"));
		// The three toggles are collected to become the assigner's stateButtons.
		toggles.Add(Button<UIStateToggleBtn>("UnlockAll", first, menu, "ToggleUnlock"));
		Button<UIBtnChangePanel>("Play", first, menu, "BackgroundMenuOut", "panel", "Univers");
		Button<UIButton>("U01", first, menu, "ClickOnU01");
		Button<UIButton>("UPT", first, menu, "ClickOnUPT");
		Button<UIButton>("Leaderboard", first, menu, "ShowLeaderboard");
		Button<UIButton>("ClearSaves", first, menu, "ClearSaves");
		// Quit changes to FirstPanel, the panel it sits on, and calls the menu's Quit.
		Button<UIBtnChangePanel>("Quit", first, menu, "Quit", "panel", "FirstPanel", "soundOnClick", Click(sound));
		Button<UIButton>("Facebook", first, menu, "OpenWebPageF");
		Button<UIButton>("Twitter", first, menu, "OpenWebPageT");
		Button<UIButton>("Website", first, menu, "OpenWebPageO");
		Button<UIButton>("Rate", first, menu, "OpenWebPageA");

		GameObject univers = Panel("Univers", manager).gameObject;
		// This counter is the global one; each UniversActivator below compares against it.
		TotalSaphirCounter total = Add<TotalSaphirCounter>(Obj("TotalSaphirs", univers), "globalCounter", true);
		Add<SpriteText>(total.gameObject);
		GameObject scroller = Obj("UniversScroller", univers);
		Add<UIScrollList>(scroller);
		GameObject universMover = Obj("Mover", scroller);
		for (int i = 1; i <= 3; i++)
		{
			UIListButton button = Button<UIListButton>("U0" + i, universMover, menu, "ClickOnU0" + i);
			UIPanel lockPanel = Panel("Lock", button.gameObject);
			Label("Count", lockPanel.gameObject);
			GameObject counter = Obj("Counter", button.gameObject);
			Add<TotalSaphirCounter>(counter);
			Add<SpriteText>(counter);
			// Unlock thresholds are (i - 1) * 6: 0, 6 and 12 saphirs for U01, U02 and U03.
			Add<UniversActivator>(button.gameObject, "saphirNumberToUnlock", (i - 1) * 6, "globalSaphirsCounter", total, "panel", lockPanel);
		}
		Back(univers, menu, "FirstPanel", "BackgroundMenuIn");

		UIPanel[] universPanels = new UIPanel[3];
		UIBtnLoadScene[] firstLevels = new UIBtnLoadScene[3];
		for (int i = 1; i <= 3; i++)
		{
			universPanels[i - 1] = Panel("U0" + i, manager);
			// Index i + 1 gives 2, 3 and 4, the PanelIDs of the three intro screens.
			universPanels[i - 1].index = i + 1;
			GameObject list = Obj("LevelScroller", Obj("Content", universPanels[i - 1].gameObject));
			Add<UIScrollList>(list);
			GameObject mover = Obj("Mover", list);
			GameObject pack = Obj("SceneContainer0" + i + "_01", mover);
			Add<UIListItemContainer>(pack);
			// The first button of each universe loads "U0i_T00_L001p"; for i = 1 that is Level1.
			firstLevels[i - 1] = LevelButton("Level1", pack, menu, "U0" + i + "_T00_L001p", "1", null, true);
			Back(universPanels[i - 1].gameObject, menu, "Univers");
			// Only the first universe gets Level2 and Level3; the other two keep a single level
			// button.
			if (i > 1) continue;
			// Level2's activator points back to Level1's and Level3's to Level2's, forming a chain
			// from the first button.
			SceneButtonActivator second = LevelButton("Level2", pack, menu, Level2, "2", firstLevels[0].GetComponent<SceneButtonActivator>(), false).GetComponent<SceneButtonActivator>();
			GameObject pack2 = Obj("SceneContainer01_02", mover);
			Add<UIListItemContainer>(pack2);
			Add<DemoLock>(Obj("DemoLock", pack2));
			// Level3 sits in a second container beside a DemoLock and a lock panel that
			// LockDeactivator ties to Level3's activator with a threshold of 3 saphirs.
			SceneButtonActivator third = LevelButton("Level3", pack2, menu, Level3, "3", second, false).GetComponent<SceneButtonActivator>();
			GameObject lockObject = Obj("Lock", pack2);
			Label("Count", lockObject);
			Add<LockDeactivator>(lockObject, "nextButton", third, "saphirNumberToUnlock", 3, "panel", Add<UIPanel>(lockObject));
		}

		GameObject upt = Panel("UPT", manager).gameObject;
		Back(upt, menu, "Univers");
		// The demo panel is made and given its back button in one call, since nothing else refers
		// to it.
		Back(Panel("DemoPanel", manager).gameObject, menu, "FirstPanel");
		UnlockPanel(manager, menu);

		// The demo first panel and the black panel are made outside the panel manager and start
		// inactive; both are handed to the menu below.
		GameObject demo = Panel("FirstPanelDemo", null).gameObject;
		Button<UIButton>("U01", demo, menu, "ClickOnU01");
		demo.SetActiveRecursively(false);
		UIPanel black = Panel("BlackPanel", null);
		black.gameObject.active = false;
		GameObject background = Obj("BackgroundMenu");
		Add<Animation>(background);
		GameObject printed = Obj("PrintedText");
		Add<TextMesh>(printed);
		Add<MeshRenderer>(printed);

		// The menu's fields are set last because they refer to objects made above; slots 0 to 2 of
		// universPanels, intros and firstLevels map to U01 to U03.
		With(menu, "globalController", globalController, "panelManager", panels, "PanelU01", universPanels[0],
			"PanelU02", universPanels[1], "PanelU03", universPanels[2], "introScreenU01", intros[0],
			"introScreenU02", intros[1], "introScreenU03", intros[2], "firstLevelU01", firstLevels[0],
			"firstLevelU02", firstLevels[1], "firstLevelU03", firstLevels[2], "text", printed,
			"loadingScreen", loadingScreen, "backgroundMenu", background, "blackPanel", black, "soundManager", sound,
			"firstPanelDemo", demo, "firstPanel", first);
		// The panel buttons are gathered from the manager's children after all of them exist, so
		// the Play, Quit and every Back button are included; actionButtons is an empty array, not
		// null.
		With(assigner, "panelButtons", manager.GetComponentsInChildren<UIBtnChangePanel>(),
			"stateButtons", toggles.ToArray(), "actionButtons", new UIActionBtn[0], "manager", ui);
	}

	static UIBtnLoadScene LevelButton(string name, GameObject pack, MenuBehaviour menu, string scene, string number, SceneButtonActivator last, bool firstButton)
	{
		UIBtnLoadScene button = Button<UIBtnLoadScene>(name, pack, menu, "Loading", "scene", scene);
		Label("Number", button.gameObject, number);
		Add<SceneButtonActivator>(button.gameObject, "lastButton", last, "firstButton", firstButton, "diamond", diamond, "saphir", saphir);
		return button;
	}

	static void UnlockPanel(GameObject manager, MenuBehaviour menu)
	{
		GameObject unlock = Panel("UnlockPanel", manager).gameObject;
		Label("UnlockText", unlock);
		Button<UIButton>("OK", unlock, menu, "UnlockOk");
	}

	// ---------- pause screens, loaded with every level ----------

	static void BuildMenuPause()
	{
		GameObject menuObject = Obj("MenuBehaviour");
		Sound(menuObject);
		SoundManager sound = Sounds();
		MenuBehaviour menu = Add<MenuBehaviour>(menuObject, "soundManager", sound);
		GameObject manager = Obj("Pause Manager");
		// The pause button panel is the initial one, so a level opens with only the pause and
		// touch controls.
		UIPanelManager panels = Add<UIPanelManager>(manager, "initialPanel", "ButtonPause");

		GameObject buttons = Panel("ButtonPause", manager).gameObject;
		Button<UIStateToggleBtn>("PauseButton", buttons, menu, "Pause").tag = "PauseButton";
		// Both controls are tagged with their own names so they can be found by tag.
		Button<UIButton>("TouchScreen", buttons, menu, "TouchScreen").tag = "TouchScreen";

		GameObject pause = Panel("Pause", manager).gameObject;
		Label("PauseText", pause);
		// Resume calls the same "Pause" method as the pause button.
		Button<UIButton>("Resume", pause, menu, "Pause");
		LevelExits(pause, menu);
		// The Next button appears on both the Pause and Win panels, each with a NextActivator.
		Add<NextActivator>(Button<UIActionBtn>("Next", pause, menu, "LoadNextLevel").gameObject);
		Button<UIButton>("MainMenu", pause, menu, "LoadMainMenu");

		GameObject win = Panel("Win", manager).gameObject;
		Label("SaphirNumberText", win);
		// Three saphir sprites on the win panel, each with two animation lengths.
		for (int i = 1; i <= 3; i++) Sprite(Obj("Saphir" + i, win), 0.5f, 0.5f);
		Add<NextActivator>(Button<UIActionBtn>("Next", win, menu, "LoadNextLevel").gameObject);
		LevelExits(win, menu);

		// Both failure panels share one layout: a text plus Retry and RunAway.
		foreach (string failed in new[] { "FailedLevelRope", "FailedLevelDiamond" })
		{
			GameObject panel = Panel(failed, manager).gameObject;
			Label("FailedLevelText", panel);
			LevelExits(panel, menu);
		}
		GameObject confirm = Panel("RunAwayConfirm", manager).gameObject;
		Button<UIButton>("Yes", confirm, menu, "RunAway");
		Button<UIButton>("No", confirm, menu, "CancelRunAway", "soundOnClick", Click(sound));
		UnlockPanel(manager, menu);

		// endGroupLevels holds Level2 and Level3, the scenes that close the first group.
		With(menu, "globalController", globalController, "panelManager", panels, "soundManager", sound,
			"loadingScreen", loadingScreen, "endGroupLevels", new[] { Level2, Level3 },
			"endUniversLevels", new[] { "U01_T04_L045p" }, "text", text);
	}

	static void LevelExits(GameObject panel, MenuBehaviour menu)
	{
		Button<UIButton>("Retry", panel, menu, "Retry");
		// RunAway only opens the confirmation panel; its Yes button then calls the menu's RunAway.
		Button<UIBtnChangePanel>("RunAway", panel, menu, null, "panel", "RunAwayConfirm");
	}

	// ---------- levels ----------

	static void BuildLevel(int level)
	{
		// Level 1 is the tutorial; it decides the diamond's back tutorial, the TutorialManager and
		// the touch manager's tutorial flag.
		bool tutorial = level == 1;
		// The camera sits at y 10, near the middle of the room, which runs from the ground's top
		// at 1 to the ceiling's bottom at 21.
		GameObject camera = Obj("Main Camera", null, 0, 10, "MainCamera");
		Add<Camera>(camera);
		GameObject scripts = Obj("ScriptsManager");
		Add<ScriptsManager>(scripts, "GlobalController", globalController);
		Add<SwitchManager>(scripts).enabled = false;
		Add<PivotsManager>(Obj("PivotsManager"));

		GameObject room = Obj("Room");
		// Room bounds: the ceiling is centred at 21.5 and 1 high, the walls at x ±6.5 and 1 wide,
		// so the inside spans x -6 to 6 and y 1 to 21.
		Solid("Ceiling", "Ceiling", 0, 21.5f, 14, 1, room);
		GameObject[] walls = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			float x = i == 0 ? -6.5f : 6.5f;
			walls[i] = Obj(i == 0 ? "WallLeft" : "WallRight", null, x, 10.5f);
			// On level 3 the walls move at 0.4 instead of 1.
			Add<WallMovement>(walls[i], "speedmax", level == 3 ? 0.4f : 1f, "distance", 1.5f);
			Solid("Wall", "Wall", x, 10.5f, 1, 22, walls[i]);
		}
		GameObject ground = Obj("GroundParent");
		Solid("Ground", "Ground", 0, 0.5f, 12, 1, ground);
		// Ground spikes at x -4, 0 and 4; with the box cut to 0.8 high and centred at 1.4, each
		// spans y 1.0 to 1.8, just on the ground's top.
		for (int i = 0; i < 3; i++) Spikes("GroundSpikes", -4 + 4 * i, 1.4f, ground).GetComponent<BoxCollider>().size = new Vector3(1, 0.8f, 1);
		GameObject movement = Obj("GroundMovement");
		// After 1 second the ground starts rising at up to 2 units a second toward y 17.5.
		Add<GroundMovement>(movement, "timeBeforeMovement", 1f, "groundTriggerSound", Sound(Obj("Trigger", movement)),
			"groundMovementSound", Sound(Obj("Moving", movement), 2f), "speedmax", 2f, "positionToReachOnY", 17.5f);
		GameObject block = Solid("Block", "Object", 1.5f, 12, 2, 1, room);

		// On level 3 the diamond goes to (5.5, 6.5), between SqueezeBlock's right face at 5 and
		// the right wall's inner face at 6; otherwise it goes to (0, 4.5).
		GameObject diamondObject = (GameObject)Object.Instantiate(diamond, level == 3 ? new Vector3(5.5f, 6.5f, 0) : new Vector3(0, 4.5f, 0), Quaternion.identity);
		diamondObject.name = "Diamond";
		// Fields are set on the clone, so only this level's diamond changes, never the shared
		// prefab.
		Host.Set(diamondObject.GetComponent<DiamondCollision>(), "speedUpRate", 1.5f);
		if (tutorial) Host.Set(diamondObject.GetComponent<DiamondCollision>(), "goBackTuto", plainTuto);
		// Three saphirs sit on the centre line at y 15, 10 and 7, between the player's start at
		// 19.5 and the diamond.
		foreach (float y in new[] { 15f, 10f, 7f }) Place(saphir, "Saphir", 0, y);

		GameObject timerManager = Obj("TimerManager");
		// Six voice clips fill Clip; the tick clip is 0.2 seconds long.
		Add<TimerManager>(timerManager, "timer", timer, "text", text, "VoiceSource", Sound(timerManager),
			"Clipcatch", Clip(), "ClipTouchScreen", Clip(), "ClipTicTiac", Clip(0.2f),
			"Clip", new[] { Clip(), Clip(), Clip(), Clip(), Clip(), Clip() });

		GameObject touch = Obj("TouchScreenManager");
		TouchScreenManager touchManager = Add<TouchScreenManager>(touch, "isTutorialLevel", tutorial,
			"textTouch", text, "textUniverse", text, "textLevel", text, "textCatch", text);
		// The touch manager starts disabled; its fields are still filled below.
		touchManager.enabled = false;
		if (tutorial)
		{
			// Tutorial texts start hidden; each TutorialText button calls SetTextToDisplay on this
			// manager.
			TutorialManager tutorialManager = Add<TutorialManager>(Obj("TutorialManager"), "upText", Hidden("UpText"));
			With(tutorialManager, "timerText", TutorialText("TimerText", tutorialManager), "gyroText", TutorialText("GyroText", tutorialManager));
		}
		// The last field name depends on the level: "switchTuto" on level 3, "spikesTuto"
		// otherwise, both filled with tutoText.
		With(touchManager, "timerTuto", tutoText, "gravityTuto", tutoText, "upTuto", upTuto,
			"diamondTuto", plainTuto, "highlightPanel", plainTuto, level == 3 ? "switchTuto" : "spikesTuto", tutoText);

		Add<GravityController>(Obj("GravityController"));
		Add<AndroidGravity>(Obj("AndroidGravity"));
		Add<ScreenRotation>(Obj("ScreenRotation"));
		Add<ModeManager>(Obj("ModeManager"), "mode", ModeManager.MODE.SwitchMove);
		Add<WinningGame>(Obj("WinningGame"), "saphir", saphir, "text", text);
		GameObject music = Obj("MusicManager");
		// A 60-second music clip played at pitch 1.5.
		Add<MusicManager>(music, "musicSource", Sound(music), "pitch", 1.5f, "Univers1", Clip(60), "levelKind", 1);

		// Level 1 gets no traps beyond the room; both trap builders find the room through the
		// block's parent.
		if (level == 2) Traps(block);
		if (level == 3) MoreTraps(block);

		GameObject rope = Obj("RopeManager");
		Add<AudioSource>(rope);
		Add<LineRenderer>(rope);
		Add<RopeManager>(rope, "ropePiece", piece, "ropeSound", Sound(Obj("RopeSound", rope), 0.3f),
			"ropeClips", new[] { Clip(0.3f) }, "ropeCutClip", Clip(0.3f), "ropeDestroyFx", fx);

		// The player starts at (0, 19.5), just under the ceiling's bottom at 21, scaled to 0.6.
		GameObject player = Obj("Player", null, 0, 19.5f, "Player");
		player.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		Add<SphereCollider>(player, "isTrigger", true);
		Add<Rigidbody>(player, "isKinematic", true, "useGravity", true);
		Add<CharacterJoint>(player);
		// On PlayerLayer, which the collision matrix keeps apart from CounterLayer.
		player.layer = PlayerLayer;
		// Eleven animation lengths; only the first three animations loop, and playback starts on
		// Start.
		With(Sprite(player, 0.5f, 0.5f, 0.5f, 1f, 0.5f, 1f, 0.5f, 1f, 0.5f, 0.5f, 0.3f), "animLoops", new[] { true, true, true }, "playAnimOnStart", true);
		Sound(player);
		GameObject monkey = Obj("Monkey");
		Sound(monkey);
		Add<PlayerPosition>(player);
		Add<PlayerBehaviour>(player);
		Add<PlayerAnimManager>(player, "monkey", monkey, "shatteredScreen", blackScreen, "WinAudioClip", Clip(), "LoseAudioClip", Clip());
		// Falling and fright behaviours start disabled.
		Add<PlayerFall>(player).enabled = false;
		Add<PlayerFrightened>(player).enabled = false;
	}

	static GameObject Hidden(string name)
	{
		GameObject go = Obj(name);
		go.active = false;
		return go;
	}

	/// <summary>A tutorial text whose control, tapped, moves the tutorial on to the next text.</summary>
	static GameObject TutorialText(string name, TutorialManager manager)
	{
		GameObject go = Hidden(name);
		Add<UIButton>(go, "scriptWithMethodToInvoke", manager, "methodToInvoke", "SetTextToDisplay");
		return go;
	}

	static GameObject Place(GameObject prefab, string name, float x, float y)
	{
		// Instantiate names a clone with "(Clone)" added, so the name is reset for GameObject.Find
		// and the show listing.
		GameObject go = (GameObject)Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
		go.name = name;
		return go;
	}

	static GameObject Spikes(string name, float x, float y, GameObject parent = null)
	{
		// Spikes are "Killer"-tagged 1 by 1 triggers; callers may retag them, as the spear is.
		GameObject go = Obj(name, parent, x, y, "Killer");
		Box(go, 1, 1, true);
		Add<MeshRenderer>(go);
		Add<Killer>(go);
		return go;
	}

	// The second level, won straight down: off the way, an eater on a block by the wall, ghosts, hot
	// balls, a spear, spikes, and a door by the left wall that the switch group on the way opens (its
	// spikes come out under a saphir) and that closes on a player swinging to that wall; wind on the way.
	static void Traps(GameObject block)
	{
		GameObject room = block.transform.parent.gameObject;
		Solid("EaterBlock", "Object", -5, 5, 2, 1, room);
		// The eater's block is centred at y 5 and 1 high, so its top is at 5.5, where the eater
		// sits.
		Eater(-5, 5.5f, false, 1);
		Place(saphir, "Saphir", -3.9f, 5.7f);

		GameObject path = Obj("GhostPath");
		// The ghost follows a three-node path and starts on its first node, (4, 7).
		Add<iTweenPath>(path, "pathName", "GhostPath", "nodes", new List<Vector3> { new Vector3(4, 7, 0), new Vector3(5, 9, 0), new Vector3(4, 11, 0) });
		GameObject ghost = Ghost("Ghost", 4, 7);
		Add<SplineFollower>(ghost, "path", path.GetComponent<iTweenPath>(), "speed", 1f, "speedD", 2f);
		GameObject falling = Ghost("FallingGhost", 4.5f, 18);
		// The falling ghost is made solid and given gravity 0.5.
		falling.collider.isTrigger = false;
		Host.Set(falling.GetComponent<SpecificGravity>(), "G", 0.5f);

		GameObject pivot = Obj("HotBallPivot", null, 2.5f, 11.5f);
		// The hanging ball swings from a pivot 1.5 above it.
		GameObject hanging = HotBall("SuspendedHotBall", 2.5f, 10);
		Add<SuspendedHotBallMovement>(hanging, "pivot", pivot);
		Place(saphir, "Saphir", 3.6f, 10.5f);
		// The second hot ball's movement starts disabled.
		Add<SuspendedHotBallMovement>(HotBall("HotBall", 4.9f, 17.7f)).enabled = false;

		GameObject spear = Spikes("Spear", -5.5f, 17.5f);
		// Retagged from "Killer" to "Spear" so that Show lists its position.
		spear.tag = "Spear";
		Add<BackAndForthMovement>(spear, "startTime", 2f, "speed", 2f, "distance", 2f, "speedD", 3f, "distanceD", 3f);
		// The block spans x 0.5 to 2.5 with its top at 12.5; its spikes sit on it, and a second
		// set beside them starts inactive.
		Spikes("BlockSpikes", 1.5f, 12.7f);
		Add<KillerActivation>(Spikes("HiddenSpikes", 2.2f, 12.7f), "isActive", false);

		// A 0.5 by 3 upright door just inside the left wall, whose inner face is at -6.
		GameObject door = Solid("Door", "Door", -5.5f, 12.5f, 0.5f, 3, room);
		Add<DoorMovement>(door, "speed", 1f, "distance", 2.5f);
		GameObject switchSpikes = Spikes("SwitchSpikes", 3.5f, 3, room);
		// These spikes start inactive, with a saphir just above them at y 3.3.
		Host.Set(switchSpikes.GetComponent<Killer>(), "isActive", false);
		Place(saphir, "Saphir", 3.5f, 3.3f);
		// Switch 1 at y 17 is above switch 2 at y 16, so a player going down meets them in order;
		// both act on the door and the spikes.
		Switches(new Vector3(0, 17), new Vector3(0, 16), door, switchSpikes);

		// A 3 by 2 wind zone at (0, 6.5) pushing along +x with force 5.
		Add<WindBehaviour>(Zone("Wind", 0, 6.5f, 3, 2), "windForce", new Vector3(5, 0, 0));
		Add<WheelBehaviour>(Obj("Wheel", null, 5, 2, "Wheel"), "speed", 90f);
	}

	// The third level: the diamond in a niche between a block and the right wall, which close on a player
	// who stays; an eater on the ground under a low block, a waterfall and a wall moving back and forth;
	// on the way down, a switch group met out of order.
	static void MoreTraps(GameObject block)
	{
		GameObject room = block.transform.parent.gameObject;
		// The low block spans x -5.5 to -0.5 and y 2.1 to 3.1; the eater at y 1 runs under it on
		// the ground's top.
		Solid("LowBlock", "Object", -3, 2.6f, 5, 1, room);
		Host.Set(Eater(-3, 1, true, 0.5f), "clockwise", false);
		GameObject door = Solid("Door", "Door", 3, 18.5f, 2, 0.5f, room);
		Add<DoorMovement>(door, "speed", 2f, "distance", 1.5f);
		// Switch 1 at y 14 lies below switch 2 at y 15, so going down the player reaches order 2
		// first.
		Switches(new Vector3(0, 14), new Vector3(0, 15), door);
		// SqueezeBlock spans x 4 to 5 and y 4.5 to 8.5, forming the niche's left side.
		Solid("SqueezeBlock", "Object", 4.5f, 6.5f, 1, 4, room);

		// Tagged "Spear" so that Show lists its position; its WallMovement has zero speed and
		// distance.
		GameObject movingWall = Obj("MovingWall", null, 3.5f, 16, "Spear");
		Add<WallMovement>(movingWall, "speedmax", 0f, "distance", 0f);
		Add<BackAndForthMovement>(movingWall, "startTime", 1f, "speed", 1f, "distance", 1.5f, "waitingTimeIn", 1f, "waitingTimeOut", 1f,
			"speedD", 2f, "distanceD", 2f, "waitingTimeInD", 0.5f, "waitingTimeOutD", 0.5f);
		Solid("Wall", "Wall", 3.5f, 16, 0.5f, 2, movingWall);

		Add<WaterfallBehaviour>(Zone("Waterfall", -3.5f, 11, 2, 3));
	}

	/// <summary>A wind or waterfall zone: a trigger with its particles and its looping sound.</summary>
	static GameObject Zone(string tag, float x, float y, float w, float h)
	{
		GameObject zone = Obj(tag, null, x, y, tag);
		Box(zone, w, h, true);
		Add<ParticleEmitter>(zone);
		// Zones go on ElementLayer, as do ghosts and hot balls.
		zone.layer = ElementLayer;
		Sound(zone).loop = true;
		return zone;
	}

	static EaterBehaviour Eater(float x, float y, bool goBackOnWall, float speed)
	{
		GameObject eater = Obj("Eater", null, x, y, "Eater");
		eater.layer = 11;
		Add<SphereCollider>(eater, "isTrigger", true, "radius", 0.3f);
		Add<Rigidbody>(eater, "isKinematic", true);
		Sprite(eater, 0.5f, 0.5f, 0.5f, 0.5f);
		Sound(eater);
		// The D speed is always twice the given speed.
		EaterBehaviour behaviour = Add<EaterBehaviour>(eater, "speedmax", speed, "speedmaxD", 2 * speed, "aspireFx", Fx("AspireFx", eater), "ieDestroyFx", fx, "_goBackOnWall", goBackOnWall);
		Add<EaterAnimManager>(eater, "PrepareAudioClip", Clip(), "AspirateAudioClip", Clip(), "SwallowAudioClip", Clip());
		return behaviour;
	}

	/// <summary>Two switches of group 1, the first in order at the first place.</summary>
	static void Switches(Vector3 first, Vector3 second, params GameObject[] objectsToActivate)
	{
		// Both switches get the same objectsToActivate array.
		for (int i = 1; i <= 2; i++)
		{
			Vector3 at = i == 1 ? first : second;
			GameObject button = Obj("Switch" + i, null, at.x, at.y, "Switch");
			Box(button, 0.6f, 0.6f, true);
			Add<SwitchCollision>(button, "groupID", 1, "order", i, "objectsToActivate", objectsToActivate);
		}
	}

	static GameObject Ghost(string name, float x, float y)
	{
		GameObject ghost = Obj(name, null, x, y, "Ghost");
		ghost.layer = ElementLayer;
		Add<SphereCollider>(ghost, "isTrigger", true);
		// The ghost's Rigidbody has built-in gravity off; SpecificGravity is added beside it.
		Add<Rigidbody>(ghost, "useGravity", false);
		Sprite(ghost);
		Add<SpecificGravity>(ghost);
		Add<GhostBehaviour>(ghost, "fearDistance", 2.5f);
		return ghost;
	}

	static GameObject HotBall(string name, float x, float y)
	{
		GameObject ball = Obj(name, null, x, y, "Hot_Ball");
		ball.layer = ElementLayer;
		ball.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		Add<SphereCollider>(ball);
		Add<Rigidbody>(ball);
		Add<SpecificGravity>(ball);
		Add<HotBallCollision>(ball, "ieDestroyFx", fx);
		Add<MeshRenderer>(ball);
		return ball;
	}
}
