// The host: the main_menu scene (what the Unity scene file would hold): MenuState2 with its states, the pedestals,
// the 3D and UI cameras, the top and bottom bars, the career map, the workshop screens, the options (pause menu),
// the gacha machine and the screenshot screen; every control a script can tap has its own name.
using UnityEngine;
using UnityEngine.SceneManagement;
using static SceneParts;

/// <summary>
/// The atlas, the material and the two layer indices are set on each Build. Sprite, Renderer,
/// HudPrefab and Options() read them, so these helpers see 0 or null layer and asset values until
/// Build has run.
/// </summary>
public static class MenuScene
{
	static int hud;
	static int ui;
	/// <summary>
	/// Sprite gives this one atlas to every sprite it creates. Build replaces it with a new atlas
	/// each time it runs.
	/// </summary>
	static exAtlas atlas;
	/// <summary>
	/// Renderer assigns this one material as sharedMaterial to every renderer in the scene, so a
	/// change to its properties shows on all of them at once.
	/// </summary>
	static Material material;

	public static void Register(GameHost _host)
	{
		// Only the closure is stored here. Build runs later, when the scene manager invokes it,
		// and _host is captured for the build flag and the tutorial hook.
		SceneManager.RegisterScene("main_menu", () => Build(_host));
	}

	static void Build(GameHost _host)
	{
		hud = LayerMask.NameToLayer("HUD");
		ui = LayerMask.NameToLayer("UI");
		material = new Material(Shader.Find("Unlit/Transparent"));
		atlas = new exAtlas();
		// The atlas only receives sprite names here. Sprite then hands this same atlas to every
		// difficulty dot, scroll dot, stage icon and specs icon.
		atlas.names.AddRange(new string[] { "tier_selected", "tier_unselected", "difficulty_marker_0", "difficulty_marker_1",
			"difficulty_marker_2", "difficulty_marker_3", "carrer_circle_icon_blue", "carrer_circle_icon_orange", "carrer_circle_icon_red",
			"multiplayer_race_icon", "daily_race_icon", "f1_race_icon", "offroad_race_icon", "boat_race_icon" });
		// Maps the host build to a pedestal index: "dirt" gives 1, "boat" gives 2, and any other
		// value gives 0. That index decides which pedestal sits at the origin and becomes the
		// menu's center pivot.
		int build = _host.build == "dirt" ? 1 : _host.build == "boat" ? 2 : 0;

		GameObject menuObject = new GameObject("MenuState2");
		MenuState2 menu = menuObject.AddComponent<MenuState2>();
		menuObject.AddComponent<DeliveryManager>();

		// cameras
		GameObject mainCamera = new GameObject("MainCamera");
		// The tag lets Camera.main resolve to this camera.
		mainCamera.tag = "MainCamera";
		Camera camera3D = mainCamera.AddComponent<Camera>();
		camera3D.fieldOfView = 40f;
		// The mask leaves out the HUD and UI layers, so this 3D view does not draw the 2D
		// interface built further down.
		camera3D.cullingMask = LayerMask.GetMask("Default", "TransparentFX", "Water");
		camera3D.depth = 0f;
		mainCamera.transform.position = new Vector3(0f, 2f, -6f);
		CameraManager cameraManager = mainCamera.AddComponent<CameraManager>();

		GameObject menuCameraObject = new GameObject("MenuCamera");
		Camera menuCameraCamera = menuCameraObject.AddComponent<Camera>();
		menuCameraCamera.fieldOfView = 40f;
		// This camera is disabled, so it never renders. It is only handed to the CameraManager as
		// its target, and its MenuCamera component goes to the menu, the camera controller and the
		// gacha machine.
		menuCameraCamera.enabled = false;
		MenuCamera menuCamera = menuCameraObject.AddComponent<MenuCamera>();
		cameraManager.target = menuCameraCamera;

		GameObject uiCamera = new GameObject("UICamera");
		uiCamera.layer = hud;
		// The UI camera sits at z -500. Camera2D is given a mask holding only the HUD layer.
		uiCamera.transform.position = new Vector3(0f, 0f, -500f);
		Camera camera2D = Camera2D(uiCamera, 1 << hud, 10f);
		InputManager uiInput = uiCamera.AddComponent<InputManager>();

		// The controller sits 600 units in front of the UI camera, at world z 100 and behind the
		// UI root at z 0. Its 4000 by 4000 collider gives it a hit area that reaches far beyond
		// the roughly 960-unit-wide layout.
		GameObject controller = Node(uiCamera, "MenuCameraController", new Vector3(0f, 0f, 600f));
		controller.AddComponent<BoxCollider>().size = new Vector3(4000f, 4000f, 1f);
		controller.AddComponent<MenuCameraController>().menuCamera = menuCamera;

		// pedestals, shadows and skid marks
		Transform[] carPivots = new Transform[3];
		Transform[] shadows = new Transform[3];
		GameObject[] skidMarks = new GameObject[3];
		// Pedestals sit 6 units apart on x and are shifted by the build index so the chosen one
		// lands at x 0. With build 1 the x values are -6, 0 and 6; with build 2 they are -12, -6
		// and 0.
		for (int i = 0; i < 3; i++)
		{
			GameObject pedestal = Node(menuObject, "Pedestal" + i, new Vector3((i - build) * 6f, 0f, 0f));
			carPivots[i] = pedestal.transform;
			// The shadow is lifted 0.01 above the pedestal, and the skid marks 0.02 and one unit
			// back, so the two stack in a fixed order just over y 0.
			shadows[i] = Renderer(Node(pedestal, "Shadow", new Vector3(0f, 0.01f, 0f))).transform;
			skidMarks[i] = Renderer(Node(pedestal, "SkidMarks", new Vector3(0f, 0.02f, -1f)));
			// Skid marks start hidden on every pedestal.
			skidMarks[i].SetActive(false);
		}
		// Only pedestal 2, the one index 2 selects for the "boat" build, gets the extra support
		// shadow.
		Transform boatSupportShadow = Renderer(Node(carPivots[2].gameObject, "BoatSupportShadow", new Vector3(0f, 0.01f, 0f))).transform;

		// UI root, back button, top bar
		GameObject uiRoot = new GameObject("UI");
		uiRoot.layer = hud;
		// One back button is shared three ways: the UI input manager uses it as its back control,
		// and both the top bar and the menu keep a reference to it.
		BoundingBoxButton backButton = Button(uiRoot, "BackButton", new Vector3(-420f, 280f, 0f), new Vector2(100f, 60f), "BACK");
		uiInput.backUIControl = backButton;

		GameObject topBarObject = Node(uiRoot, "TopBar", Vector3.zero);
		TopBar topBar = topBarObject.AddComponent<TopBar>();
		GameObject topPivot = Node(topBarObject, "TopBarPivot", Vector3.zero);
		topBar.pivot = topPivot.transform;
		topBar.backButton = backButton;
		// The coins counter's transform is later the target that the gacha coin particles fly to,
		// and it also receives an Animator there.
		topBar.moneyButton = Money(topPivot, "Coins", new Vector3(-250f, 285f, 0f), 0);
		topBar.money2Button = Money(topPivot, "Diamonds", new Vector3(-80f, 285f, 0f), 1);

		GameObject fuel = Node(topPivot, "Fuel", new Vector3(40f, 285f, 0f));
		// The 160 by 50 border is the gauge background. The filled and empty unit texts both sit
		// at x 20 and go to GasCounterController together with a unit width of 25.
		exSpriteBorder fuelBorder = fuel.AddComponent<exSpriteBorder>();
		fuelBorder.width = 160f;
		fuelBorder.height = 50f;
		topBar.gasButton = fuel.AddComponent<BoundingBoxButton>();
		GasCounterController gas = fuel.AddComponent<GasCounterController>();
		gas.gasMeterType = GasCounterController.GasMeterType.Normal;
		gas.bg = fuelBorder;
		gas.barW = 25f;
		gas.gasBar = Text(fuel, "FuelUnit", new Vector3(20f, 0f, 0f), "[#]").gameObject;
		gas.gasBarEmpty = Text(fuel, "FuelEmpty", new Vector3(20f, 0f, 0f), "[ ]").gameObject;

		// The top bar gets both the multiplayer fuel group node and the button inside it.
		topBar.multiplayerGas = Node(topPivot, "MultiplayerFuel", new Vector3(250f, 285f, 0f));
		topBar.multiplayerGasButton = Button(topBar.multiplayerGas, "MultiplayerFuelButton", Vector3.zero, new Vector2(100f, 50f), "MP FUEL");

		BoundingBoxButton spanner = Button(topPivot, "Spanner", new Vector3(420f, 285f, 0f), new Vector2(80f, 60f), "WORKSHOP");
		// The workshop button reuses the spanner's BoundingBoxButton rather than adding a second
		// one.
		WorkshopButton workshopButton = spanner.gameObject.AddComponent<WorkshopButton>();
		workshopButton.button = spanner;
		topBar.workshopButton = workshopButton;

		// bottom bar
		GameObject bottomBarObject = Node(uiRoot, "BottomBar", Vector3.zero);
		BottomBar bottomBar = bottomBarObject.AddComponent<BottomBar>();
		bottomBar.pivot = Node(bottomBarObject, "BottomBarPivot", Vector3.zero).transform;
		// The bar origin sits at (-480, -130). Its collider is centered at (480, -95) and sized
		// 960 by 190, so the hit area spans local x 0 to 960 and y -190 to 0. That is exactly the
		// rectangle from the bar origin to the bottomRight node.
		GameObject barObject = Node(bottomBar.pivot.gameObject, "MenuBar", new Vector3(-480f, -130f, 1f));
		BoxCollider barCollider = barObject.AddComponent<BoxCollider>();
		barCollider.center = new Vector3(480f, -95f, 0f);
		barCollider.size = new Vector3(960f, 190f, 1f);
		MenuBottomBar menuBar = barObject.AddComponent<MenuBottomBar>();
		menuBar.pivot = Node(barObject, "BottomMenu", Vector3.zero).transform;
		menuBar.bottomRight = Node(barObject, "bottomRight", new Vector3(960f, -190f, 0f)).transform;
		// The marker starts hidden, and only its transform is passed on.
		GameObject marker = Renderer(Node(barObject, "Marker", Vector3.zero));
		marker.SetActive(false);
		menuBar.marker = marker.transform;

		// MenuState2 wiring
		menu.barBottom = bottomBar;
		menu.barTop = topBar;
		// carPivots[build] is the pedestal that the loop above placed at the origin.
		menu.centerPivot = carPivots[build];
		menu.carPivots = carPivots;
		menu.cameraManager = cameraManager;
		menu.menuCamera = menuCamera;
		menu.bottomBar = menuBar;
		menu.backButton = backButton;
		menu.workshopButton = workshopButton;
		// No samples are written into either clip. 44100 frames of two channels at 44.1 kHz make
		// one second for the music, and 4410 mono frames make a tenth of a second for the tier
		// sound.
		menu.music = AudioClip.Create("menu_music", 44100, 2, 44100, false);
		menu.changeTierSound = AudioClip.Create("change_tier", 4410, 1, 44100, false);

		StateMainMenu stateMainMenu = new StateMainMenu();
		// The four entries become hidden children of the bottom menu pivot and are returned in
		// this order.
		stateMainMenu.options = Options(menuBar, new string[] { "Career", "Workshop", "Gacha", "Options" }, new string[] { "CAREER", "WORKSHOP", "GACHA", "OPTIONS" });
		menu.stateMainMenu = stateMainMenu;

		// The state builders run after the menu fields above are set. Gacha reads menu.menuCamera
		// and the top bar's coin counter, so calling it earlier would hand it an unassigned
		// camera.
		menu.stateCareer = Career(uiRoot, camera2D, menu);
		menu.stateWorkshopCarSelect = CarSelect(uiRoot, menuBar);
		menu.stateWorkshop = Workshop(uiRoot, menuBar);
		// Parts receives the same shadow, support-shadow and skid-mark objects made for the
		// pedestals, so the parts screen acts on the scene's own pedestal objects.
		menu.stateWorkshopParts = Parts(uiRoot, shadows, boatSupportShadow, skidMarks);
		menu.stateWorkshopCustomizeCar = Customize(menuBar);
		menu.stateOptions = Options();
		menu.stateAssynchMultiplayer = new StateAssynchMultiplayer();
		menu.stateFacebookMultiplayer = new StateFacebookMultiplayer();
		menu.stateGacha = Gacha(menu, menuBar, camera2D, topBar.moneyButton.transform);
		menu.stateShareScreenshot = ShareScreenshot(uiRoot);
		// Tutorial objects are added last, once every state of the menu has been assigned.
		TutorialObjects.AddToMenu(_host, menu);
	}

	static StateCareer Career(GameObject _uiRoot, Camera _uiCamera, MenuState2 _menu)
	{
		StateCareer state = new StateCareer();
		// Every career element hangs under this node, which is hidden once all its children exist.
		GameObject node = Node(_uiRoot, "CareerNode", Vector3.zero);
		state.node = node;

		GameObject cameraObject = new GameObject("CareerCamera");
		// The career camera hovers 20 units up and 8 back, pitched 65 degrees down. It and its
		// child icons camera start disabled, and the icons camera's mask of 0 draws nothing until
		// another mask is set.
		cameraObject.transform.position = new Vector3(0f, 20f, -8f);
		cameraObject.transform.rotation = Quaternion.Euler(65f, 0f, 0f);
		state.camera = cameraObject.AddComponent<Camera>();
		state.camera.enabled = false;
		GameObject iconsObject = Node(cameraObject, "CareerIconsCamera", Vector3.zero);
		state.iconsCamera = iconsObject.AddComponent<Camera>();
		state.iconsCamera.orthographic = true;
		state.iconsCamera.cullingMask = 0;
		state.iconsCamera.enabled = false;

		GameObject mapObject = Node(node, "CareerMap", new Vector3(-200f, 0f, 0f));
		CareerMap map = mapObject.AddComponent<CareerMap>();
		// The tier count sizes both the tier node array and the scroll dot array, giving one dot
		// per tier.
		int tiers = 2;
		map.tierNodes = new TierNode[tiers];
		state.scrollDots = new exSprite[tiers];
		for (int t = 0; t < tiers; t++)
		{
			GameObject tierObject = Node(mapObject, "Tier" + t, Vector3.zero);
			tierObject.SetActive(false);
			TierNode tier = tierObject.AddComponent<TierNode>();
			tier.tier = t;
			// The three race buttons share the name "Race" and one position, and the three boss
			// buttons likewise share "Boss" and one position. Each button gets its own progress
			// text as a child, 25 units below it.
			tier.F1Race = Button(tierObject, "Race", new Vector3(-120f, 80f, 0f), new Vector2(140f, 80f), "F1 RACES");
			tier.OffroadRace = Button(tierObject, "Race", new Vector3(-120f, 80f, 0f), new Vector2(140f, 80f), "OFFROAD RACES");
			tier.BoatRace = Button(tierObject, "Race", new Vector3(-120f, 80f, 0f), new Vector2(140f, 80f), "BOAT RACES");
			tier.F1Progression = Text(tier.F1Race.gameObject, "Progress", new Vector3(0f, -25f, 0f), "", true);
			tier.OffroadProgression = Text(tier.OffroadRace.gameObject, "Progress", new Vector3(0f, -25f, 0f), "", true);
			tier.BoatProgression = Text(tier.BoatRace.gameObject, "Progress", new Vector3(0f, -25f, 0f), "", true);
			tier.F1Boss = Button(tierObject, "Boss", new Vector3(100f, 80f, 0f), new Vector2(140f, 80f), "BOSS");
			tier.OffroadBoss = Button(tierObject, "Boss", new Vector3(100f, 80f, 0f), new Vector2(140f, 80f), "BOSS");
			tier.BoatBoss = Button(tierObject, "Boss", new Vector3(100f, 80f, 0f), new Vector2(140f, 80f), "BOSS");
			// BossParts adds a warning icon to each boss button and returns its progress text.
			tier.F1BossProgression = BossParts(tier.F1Boss);
			tier.OffroadBossProgression = BossParts(tier.OffroadBoss);
			tier.BoatBossProgression = BossParts(tier.BoatBoss);
			tier.DailyRace = Button(tierObject, "DailyRace", new Vector3(-120f, -60f, 0f), new Vector2(140f, 80f), "DAILY RACES");
			// The daily stars renderer is created without a stored reference; only the daily
			// progress text is kept.
			Renderer(Node(tier.DailyRace.gameObject, "Daily_Stars", new Vector3(0f, 30f, -1f)));
			tier.DailyProgression = Text(tier.DailyRace.gameObject, "DailyProgress", new Vector3(0f, -25f, 0f), "", true);
			tier.Multiplayer = Button(tierObject, "Multiplayer", new Vector3(100f, -60f, 0f), new Vector2(140f, 80f), "MULTIPLAYER");
			map.tierNodes[t] = tier;

			// Dots hang under the career node rather than the map, 40 apart from x -220: tier 0 at
			// -220 and tier 1 at -180, both at y -130.
			GameObject dot = Node(node, "Dot" + t, new Vector3(-220f + t * 40f, -130f, 0f));
			state.scrollDots[t] = Sprite(dot);
		}
		// The tier arrows sit at x ±230 on the map, outside the tier buttons, which span x -190 to
		// 170.
		map.leftButton = Button(mapObject, "PrevTier", new Vector3(-230f, 0f, 0f), new Vector2(50f, 80f), "<");
		map.rightButton = Button(mapObject, "NextTier", new Vector3(230f, 0f, 0f), new Vector2(50f, 80f), ">");
		state.careerMap = map;
		state.tierText = Text(node, "TierText", new Vector3(-200f, 200f, 0f), "");
		// The locked text is placed 2 units toward the UI camera, over the map's center.
		state.lockedText = Text(node, "LockedText", new Vector3(-200f, 0f, -2f), "");

		GameObject waves = Node(node, "Waves", Vector3.zero);
		waves.AddComponent<ParticleSystem>();
		state.wavesEffect = waves;

		// The right panel at x 300 stacks the stage icon, texts, difficulty, warnings, track
		// selector and buttons from y 200 down to y -190.
		GameObject right = Node(node, "RightBarContent", new Vector3(300f, 0f, 0f));
		state.rightBarContent = right;
		state.stageSpriteBG = Sprite(Node(right, "StageIconBG", new Vector3(0f, 200f, 0f)));
		// The stage icon is one unit nearer than its background at the same spot, and the boss
		// node shares that position and depth.
		state.stageSprite = Sprite(Node(right, "StageIcon", new Vector3(0f, 200f, -1f)));
		state.bossNode = Node(right, "BossNode", new Vector3(0f, 200f, -1f));
		state.bossPivot = Node(state.bossNode, "BossPivot", Vector3.zero).transform;
		state.raceTitleTxt = Text(right, "RaceTitle", new Vector3(0f, 150f, 0f), "");
		state.raceDescriptionTxt = Text(right, "RaceDescription", new Vector3(0f, 120f, 0f), "");
		state.rewardTxt = Text(right, "Reward", new Vector3(-50f, 90f, 0f), "");
		state.reward2Txt = Text(right, "Reward2", new Vector3(50f, 90f, 0f), "");

		state.difficultyNode = Node(right, "Difficulty", new Vector3(0f, 60f, 0f));
		state.difficultyDots = new exSprite[4];
		// Four dots 30 apart are centered on the node: x = -45 + i*30 gives -45, -15, 15 and 45.
		for (int i = 0; i < state.difficultyDots.Length; i++)
			state.difficultyDots[i] = Sprite(Node(state.difficultyNode, "DifficultyDot" + i, new Vector3(-45f + i * 30f, 0f, 0f)));

		state.warningsNode = Node(right, "Warnings", new Vector3(0f, 20f, 0f));
		state.speedButton = Button(state.warningsNode, "SpeedWarning", new Vector3(-90f, 0f, 0f), new Vector2(80f, 40f), "SPEED!");
		state.accelerationButton = Button(state.warningsNode, "AccelerationWarning", new Vector3(0f, 0f, 0f), new Vector2(80f, 40f), "ACCEL!");
		state.handlingButton = Button(state.warningsNode, "HandlingWarning", new Vector3(90f, 0f, 0f), new Vector2(80f, 40f), "HANDLING!");
		// The warnings are kept twice, once as buttons and once as their game objects.
		state.warningSpeed = state.speedButton.gameObject;
		state.warningAcceleration = state.accelerationButton.gameObject;
		state.warningHandling = state.handlingButton.gameObject;

		GameObject selectorObject = Node(right, "TrackSelector", new Vector3(0f, -40f, 0f));
		TrackSelector selector = selectorObject.AddComponent<TrackSelector>();
		selector.cam = _uiCamera;
		// The stage renderer at x -35 sits between the previous arrow at -60 and the next arrow at
		// -10. The selector highlight shares its x, one unit further back.
		selector.leftButton = Button(selectorObject, "PrevStage", new Vector3(-60f, 0f, 0f), new Vector2(40f, 40f), "<");
		selector.rightButton = Button(selectorObject, "NextStage", new Vector3(-10f, 0f, 0f), new Vector2(40f, 40f), ">");
		GameObject stage = Renderer(Node(selectorObject, "Stage", new Vector3(-35f, 0f, 0f)));
		// The stage's text, lock and warning children are created without stored references; the
		// selector only gets the stage transform as its middle button.
		Text(stage, "text", Vector3.zero, "");
		Renderer(Node(stage, "lock", Vector3.zero));
		Renderer(Node(stage, "warning", new Vector3(0f, 15f, 0f)));
		selector.middleButton = stage.transform;
		selector.selector = Renderer(Node(selectorObject, "StageSelector", new Vector3(-35f, 0f, 1f))).transform;
		state.trackSelector = selector;

		state.gobutton = Button(right, "GoButton", new Vector3(0f, -120f, 0f), new Vector2(160f, 70f), "GO!");
		state.simulateButton = Button(right, "SimulateButton", new Vector3(0f, -190f, 0f), new Vector2(160f, 40f), "SIMULATE");
		// Hiding the node last leaves every child built active, so the children show again as soon
		// as the node is activated.
		node.SetActive(false);
		return state;
	}

	static BravoText BossParts(BoundingBoxButton _boss)
	{
		// The warning icon sits at the boss button's upper right, at (50, 30), one unit nearer the
		// camera.
		Renderer(Node(_boss.gameObject, "warning", new Vector3(50f, 30f, -1f)));
		return Text(_boss.gameObject, "Progress", new Vector3(0f, -25f, 0f), "", true);
	}

	static StateWorkshopCarSelect CarSelect(GameObject _uiRoot, MenuBottomBar _bar)
	{
		StateWorkshopCarSelect state = new StateWorkshopCarSelect();
		state.node = Node(_uiRoot, "CarSelectNode", Vector3.zero);
		state.nextCar = Button(state.node, "NextVehicle", new Vector3(420f, 0f, 0f), new Vector2(60f, 100f), ">");
		state.previousCar = Button(state.node, "PrevVehicle", new Vector3(-420f, 0f, 0f), new Vector2(60f, 100f), "<");
		// Both arrows start hidden. The single Ok entry is this state's only bottom bar option.
		state.nextCar.gameObject.SetActive(false);
		state.previousCar.gameObject.SetActive(false);
		state.options = Options(_bar, new string[] { "Ok" }, new string[] { "OK" });
		state.node.SetActive(false);
		return state;
	}

	static StateWorkshop Workshop(GameObject _uiRoot, MenuBottomBar _bar)
	{
		StateWorkshop state = new StateWorkshop();
		state.node = Node(_uiRoot, "WorkshopNode", Vector3.zero);
		GameObject specs = Node(state.node, "Specs", new Vector3(-300f, 150f, 0f));
		// Specs bars stack 40 apart, from y 0 down to -80, under a node at (-300, 150); Parts uses
		// the same layout for its stats.
		state.speedBar = SpecsBar(specs, "SpeedBar", 0f, "SPEED");
		state.accelBar = SpecsBar(specs, "AccelerationBar", -40f, "ACCELERATION");
		state.handlingBar = SpecsBar(specs, "HandlingBar", -80f, "HANDLING");
		state.screenshotButton = Button(state.node, "ScreenshotButton", new Vector3(420f, 200f, 0f), new Vector2(80f, 50f), "PHOTO");
		state.nextCar = Button(state.node, "NextVehicle", new Vector3(420f, 0f, 0f), new Vector2(60f, 100f), ">");
		state.previousCar = Button(state.node, "PrevVehicle", new Vector3(-420f, 0f, 0f), new Vector2(60f, 100f), "<");
		state.nextCar.gameObject.SetActive(false);
		state.previousCar.gameObject.SetActive(false);
		// Each prefab comes from a builder lambda given to Engine.BuildAsset. The notification and
		// level prefabs are both a HUD-layer renderer holding one empty text child.
		state.notificationPrefab = Engine.BuildAsset(() => TextPrefab("Notification", "Text"));
		state.levelPrefab = Engine.BuildAsset(() => TextPrefab("Level", "LvlText"));
		// Cars and boats get separate sets of entries, all created hidden under the same bar
		// pivot. Boats have five entries with "blade" in place of "wheel", and their chassis entry
		// is labeled HULL.
		state.carIcons = Options(_bar, new string[] { "chassis", "engine", "skin", "wheel", "spoiler", "Customize" },
			new string[] { "CHASSIS", "ENGINE", "SKIN", "WHEELS", "SPOILER", "CUSTOMIZE" });
		state.boatIcons = Options(_bar, new string[] { "chassis", "engine", "blade", "spoiler", "Customize" },
			new string[] { "HULL", "ENGINE", "PROPELLER", "SPOILER", "CUSTOMIZE" });
		state.node.SetActive(false);
		return state;
	}

	static StateWorkshopCustomizeCar Customize(MenuBottomBar _bar)
	{
		StateWorkshopCustomizeCar state = new StateWorkshopCustomizeCar();
		string[] names = { "decal", "skinColor", "spoilerColor", "skid", "neon" };
		string[] labels = { "DECAL", "PAINT", "SPOILER PAINT", "SKID MARKS", "NEON" };
		// The same names and labels are built twice, giving cars and boats distinct hidden objects
		// under the bar pivot even though their text is identical.
		state.optionsCars = Options(_bar, names, labels);
		state.optionsBoat = Options(_bar, names, labels);
		return state;
	}

	static StateWorkshopParts Parts(GameObject _uiRoot, Transform[] _shadows, Transform _boatSupportShadow, GameObject[] _skidMarks)
	{
		StateWorkshopParts state = new StateWorkshopParts();
		GameObject node = Node(_uiRoot, "PartsNode", Vector3.zero);
		state.node = node;
		state.stats = Node(node, "Stats", new Vector3(-300f, 150f, 0f));
		state.speedBar = SpecsBar(state.stats, "SpeedBar", 0f, "SPEED");
		state.accelBar = SpecsBar(state.stats, "AccelerationBar", -40f, "ACCELERATION");
		state.handlingBar = SpecsBar(state.stats, "HandlingBar", -80f, "HANDLING");
		state.partName = Text(node, "PartName", new Vector3(-300f, 200f, 0f), "");
		state.warningTier = Text(node, "WarningTier", new Vector3(300f, 60f, 0f), "");

		// Inside PartButtons at (300, 40) the controls stack as equip at y 150, buy at 80, upgrade
		// at 20 and skip at -40.
		GameObject buttons = Node(node, "PartButtons", new Vector3(300f, 40f, 0f));
		state.buttonsNode = buttons.transform;
		state.buyButton = Buy(buttons, "Buy", new Vector3(0f, 80f, 0f));
		state.upgradeButton = Buy(buttons, "Upgrade", new Vector3(0f, 20f, 0f));
		state.equipButton = Button(buttons, "EquipPart", new Vector3(0f, 150f, 0f), new Vector2(160f, 50f), "EQUIP");
		GameObject skip = Node(buttons, "SkipUpgrade", new Vector3(0f, -40f, 0f));
		ButtonSkipUpgrade skipUpgrade = skip.AddComponent<ButtonSkipUpgrade>();
		skipUpgrade.timeText = Text(skip, "DeliveryTime", new Vector3(0f, 35f, 0f), "");
		skipUpgrade.skipButton = Button(skip, "SkipButton", Vector3.zero, new Vector2(160f, 50f), "SKIP");
		skipUpgrade.costText = Text(skipUpgrade.skipButton.gameObject, "SkipCost", new Vector3(0f, -15f, -1f), "");
		state.skipUpgradeButton = skipUpgrade;
		// Enumerating a Transform visits only its direct children. This hides the four controls
		// just added under PartButtons while the PartButtons node itself stays active.
		foreach (Transform button in state.buttonsNode)
			button.gameObject.SetActive(false);

		GameObject decalColors = Node(node, "DecalColors", new Vector3(0f, -100f, 0f));
		// The 800 by 50 collider is the scroll list's hit area. The list spaces its entries 4
		// units apart and starts hidden.
		decalColors.AddComponent<BoxCollider>().size = new Vector3(800f, 50f, 1f);
		state.decalColorsScrollList = decalColors.AddComponent<ScrollList2>();
		state.decalColorsScrollList.gap = 4f;
		decalColors.SetActive(false);

		state.decalColorButtonPrefab = Engine.BuildAsset(() =>
		{
			GameObject prefab = Renderer(HudPrefab("DecalColor"));
			prefab.AddComponent<exSprite>();
			// The BoxCollider found on the prefab after BoundingBoxButton is added is sized to 40
			// by 40.
			prefab.AddComponent<BoundingBoxButton>().GetComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
			return prefab;
		});
		state.defaultBorder = Engine.BuildAsset(() =>
		{
			GameObject prefab = HudPrefab("Border");
			prefab.AddComponent<exSpriteBorder>();
			return prefab;
		});
		state.lockPrefab = Engine.BuildAsset(() => Renderer(HudPrefab("Lock")));
		state.equippedIconPrefab = Engine.BuildAsset(() => Renderer(HudPrefab("Equipped")));
		state.purchasablePrefab = Engine.BuildAsset(() => TextPrefab("Purchasable", "Text"));
		// Passing ParticleSystem to the GameObject constructor adds that component when the object
		// is created.
		state.boughtParticles = Engine.BuildAsset(() => new GameObject("BoughtParticles", typeof(ParticleSystem)));
		state.sparkParticles = Engine.BuildAsset(() => new GameObject("SparkParticles", typeof(ParticleSystem)));
		// Both effect clips are 4410 mono frames at 44.1 kHz, a tenth of a second, with no samples
		// written.
		state.itemBoughtFx = AudioClip.Create("item_bought", 4410, 1, 44100, false);
		state.itemEquippedFx = AudioClip.Create("item_equipped", 4410, 1, 44100, false);

		// These are the arrays built in Build, not copies, so their entries match the pedestals by
		// index.
		state.shadows = _shadows;
		state.boatSupportShadow = _boatSupportShadow;
		state.skidMarks = _skidMarks;
		state.node.SetActive(false);
		return state;
	}

	static StateOptions Options()
	{
		StateOptions state = new StateOptions();
		// The options screen is not under the UI root. It has its own camera on the UI layer and
		// its own input manager, and it sits at x 3000, away from the menu UI around the origin.
		GameObject node = Node(null, "OptionsMenu", new Vector3(3000f, 0f, -500f));
		node.layer = ui;
		Camera2D(node, 1 << ui, 20f);
		node.AddComponent<InputManager>();
		node.AddComponent<HUDGuide>();
		PauseMenu pause = node.AddComponent<PauseMenu>();

		// The panel's local z of 500 brings it back to world z 0, 500 units in front of the node.
		GameObject panel = Node(node, "OptionsPanel", new Vector3(0f, 0f, 500f));
		pause.resumeButton = Button(panel, "ResumeButton", new Vector3(0f, 230f, 0f), new Vector2(160f, 50f), "RESUME");
		pause.retryButton = Button(panel, "RetryButton", new Vector3(-200f, 230f, 0f), new Vector2(160f, 50f), "RETRY");
		pause.exitButton = Button(panel, "ExitButton", new Vector3(200f, 230f, 0f), new Vector2(160f, 50f), "EXIT");
		// The resume, retry and exit buttons are wired into the PauseMenu component but start
		// hidden in the main menu.
		foreach (BoundingBoxButton raceButton in new BoundingBoxButton[] { pause.resumeButton, pause.retryButton, pause.exitButton })
			raceButton.gameObject.SetActive(false);

		// Each Toggle lists its choices in order: the control toggle has four, wheel position and
		// wheel size have two each, and language has five.
		pause.toggleControlButton = Toggle(panel, "ControlToggle", new Vector3(-200f, 150f, 0f), "touch", "wheel", "gamepad", "ai");
		pause.toggleWheelPosition = Toggle(panel, "WheelPositionToggle", new Vector3(0f, 150f, 0f), "left", "right");
		pause.toggleWheelSize = Toggle(panel, "WheelSizeToggle", new Vector3(200f, 150f, 0f), "big", "small");
		pause.toggleLanguageButton = Toggle(panel, "LanguageToggle", new Vector3(0f, 80f, 0f), "english", "spanish", "french", "german", "italian");

		// VolumeSlider also returns the value text and the fill border through its out parameters,
		// which write straight into the pause menu fields.
		pause.musicVolumeSlider = VolumeSlider(panel, "MusicSlider", 0f, "MUSIC", out pause.musicVolumeSliderTxt, out pause.musicFill);
		pause.fxVolumeSlider = VolumeSlider(panel, "FxSlider", -60f, "EFFECTS", out pause.fxVolumeSliderTxt, out pause.fxFill);

		pause.facebookLogout = Button(panel, "FacebookLogout", new Vector3(-150f, -150f, 0f), new Vector2(200f, 50f), "LOG OUT");
		pause.facebookLogout.gameObject.SetActive(false);
		pause.googleSignIn = Button(panel, "GoogleSignIn", new Vector3(150f, -150f, 0f), new Vector2(200f, 50f), "SIGN IN");
		pause.googleSignIn.gameObject.SetActive(false);
		// Only the reset button belongs to the options state itself; every other control is wired
		// into the PauseMenu component.
		state.resetButton = Button(panel, "ResetButton", new Vector3(0f, -230f, 0f), new Vector2(200f, 50f), "RESET GAME");

		state.node = node;
		node.SetActive(false);
		return state;
	}

	static StateGacha Gacha(MenuState2 _menu, MenuBottomBar _bar, Camera _uiCamera, Transform _coins)
	{
		StateGacha state = new StateGacha();
		// The gacha node is a 3D object outside the UI root, 30 units in front of the origin.
		GameObject node = Node(null, "GachaNode", new Vector3(0f, 0f, 30f));
		state.node = node;
		GameObject machineObject = Renderer(Node(node, "GachaMachine", Vector3.zero));
		GachaMachineController machine = machineObject.AddComponent<GachaMachineController>();
		machine.menu = _menu;
		// This reads the menu camera that Build has already assigned to the menu.
		machine.menuCamera = _menu.menuCamera;
		// The spawn point, gacha pivot and lever are placed around the machine in world units:
		// spawn at (0, 1, -0.5), pivot 1.5 up, and lever 0.8 to the right.
		machine.spawnPoint = Node(machineObject, "SpawnPoint", new Vector3(0f, 1f, -0.5f)).transform;
		machine.insertCoin = AudioClip.Create("insert_coin", 4410, 1, 44100, false);
		machine.itemWon = AudioClip.Create("item_won", 4410, 1, 44100, false);
		machine.ballFalling = AudioClip.Create("ball_falling", 4410, 1, 44100, false);
		machine.stateIdle = new GachaMachineController.StateIdle();
		machine.stateIdle.gachaPivot = Node(machineObject, "GachaPivot", new Vector3(0f, 1.5f, 0f)).transform;
		machine.stateRotating = new GachaMachineController.StateRotating();
		machine.stateRotating.lever = Renderer(Node(machineObject, "Lever", new Vector3(0.8f, 1f, -0.5f)));
		machine.stateBallFalling = new GachaMachineController.StateBallFalling();
		// The reward is a ball with a sphere collider and a 0.1 mass rigidbody, so the physics
		// system moves it once it is spawned.
		machine.stateBallFalling.rewardPrefab = Engine.BuildAsset(() =>
		{
			GameObject ball = Renderer(new GameObject("GachaBall"));
			ball.AddComponent<SphereCollider>();
			ball.AddComponent<Rigidbody>().mass = 0.1f;
			return ball;
		});
		// The car preview prefab carries two renderers, one for a neon shadow and one for skid
		// marks, the latter offset -1 on z.
		machine.carPreviewPrefab = Engine.BuildAsset(() =>
		{
			GameObject preview = new GameObject("CarPreview");
			CarPreview carPreview = preview.AddComponent<CarPreview>();
			carPreview.neonShadow = Renderer(Node(preview, "NeonShadow", Vector3.zero)).GetComponent<Renderer>();
			carPreview.skidMarks = Renderer(Node(preview, "SkidMarks", new Vector3(0f, 0f, -1f))).GetComponent<Renderer>();
			return preview;
		});
		machine.coinPreview = Engine.BuildAsset(() => Renderer(new GameObject("CoinPreview")));
		machine.fuelPreview = Engine.BuildAsset(() => Renderer(new GameObject("FuelPreview")));

		// The coin particles hang under the gacha node. ParticleForceEditor is given the UI camera
		// and the top bar's coin counter as target, with 10 particles to move and an attraction
		// increment of 0.5.
		GameObject particles = new GameObject("CoinParticles", typeof(ParticleSystem));
		particles.transform.parent = node.transform;
		particles.AddComponent<AudioSource>();
		ParticleForceEditor force = particles.AddComponent<ParticleForceEditor>();
		force.cameraUI = _uiCamera;
		force.destinyCoins = _coins;
		// This adds an Animator to the top bar's coin counter itself, and "coins" is the animation
		// named for it.
		force.destinyAnimation = _coins.gameObject.AddComponent<Animator>();
		force.destinyAnimationToPlay = "coins";
		force.particlesToMove = 10;
		force.attractionIncrement = 0.5f;
		machine.coinParticles = force;
		state.gachaMachine = machine;

		state.priceTxt = Text(machineObject, "FreeRounds", new Vector3(0f, 2.5f, -0.5f), "");
		// The text is scaled to 0.01 because the machine's parts lie within a few units, while
		// text elsewhere is laid out with offsets in the hundreds.
		state.priceTxt.transform.localScale = Vector3.one * 0.01f;

		// The Video entry gets an empty label, so Options adds no Label child to it. TimerVideo's
		// own VideoText, one unit nearer the camera, is the only text on that entry.
		Transform[] options = Options(_bar, new string[] { "Back2", "Video" }, new string[] { "BACK", "" });
		TimerVideo timer = options[1].gameObject.AddComponent<TimerVideo>();
		timer.menuBottomBar = _bar;
		timer.waitTimeText = Text(options[1].gameObject, "VideoText", new Vector3(0f, 0f, -1f), "Video");
		state.options = options;
		node.SetActive(false);
		return state;
	}

	static StateShareScreenshot ShareScreenshot(GameObject _uiRoot)
	{
		StateShareScreenshot state = new StateShareScreenshot();
		state.node = Node(_uiRoot, "ScreenShotNode", Vector3.zero);
		BoundingBoxButton shoot = Button(state.node, "ScreenShot", new Vector3(0f, -220f, 0f), new Vector2(120f, 80f), "SHOOT");
		// The manager lives on the shoot button and keeps a reference to it. The flash renderer
		// sits 5 units nearer the camera, in front of the other screenshot UI.
		ScreenShotManager manager = shoot.gameObject.AddComponent<ScreenShotManager>();
		manager.button = shoot;
		manager.photoFlash = Renderer(Node(state.node, "PhotoFlash", new Vector3(0f, 0f, -5f)));
		state.node.SetActive(false);
		return state;
	}

	static Transform[] Options(MenuBottomBar _bar, string[] _names, string[] _labels)
	{
		// Builds one hidden bar entry per name, all at the pivot origin, and returns their
		// transforms in input order. _labels must be at least as long as _names, or the loop
		// throws IndexOutOfRangeException.
		Transform[] options = new Transform[_names.Length];
		for (int i = 0; i < _names.Length; i++)
		{
			GameObject option = Renderer(Node(_bar.pivot.gameObject, _names[i], Vector3.zero));
			// The 180-high border sits one unit behind its entry, and the label sits 60 below and
			// one unit in front.
			GameObject border = Node(option, "Border", new Vector3(0f, 0f, 1f));
			border.AddComponent<exSpriteBorder>().height = 180f;
			// An empty label produces no Label child at all, which lets a caller add its own text,
			// as the gacha video entry does.
			if (_labels[i].Length > 0)
				Text(option, "Label", new Vector3(0f, -60f, -1f), _labels[i]);
			option.SetActive(false);
			options[i] = option.transform;
		}
		return options;
	}

	static BuyButton Buy(GameObject _parent, string _name, Vector3 _position)
	{
		GameObject node = Node(_parent, _name, _position);
		BuyButton buy = node.AddComponent<BuyButton>();
		// The coins and diamonds buttons are each 160 wide, centered at x -85 and 85, which leaves
		// a 10-unit gap from -5 to 5. Each price text is a child one unit in front of its button.
		buy.coinsButton = Button(node, _name + "Coins", new Vector3(-85f, 0f, 0f), new Vector2(160f, 50f), "");
		buy.coinsText = Text(buy.coinsButton.gameObject, _name + "CoinsPrice", new Vector3(0f, 0f, -1f), "");
		buy.diamondsButton = Button(node, _name + "Diamonds", new Vector3(85f, 0f, 0f), new Vector2(160f, 50f), "");
		buy.diamondsText = Text(buy.diamondsButton.gameObject, _name + "DiamondsPrice", new Vector3(0f, 0f, -1f), "");
		return buy;
	}

	static CarSpecsBar2 SpecsBar(GameObject _parent, string _name, float _y, string _label)
	{
		GameObject node = Node(_parent, _name, new Vector3(0f, _y, 0f));
		CarSpecsBar2 bar = node.AddComponent<CarSpecsBar2>();
		// Along the row the icon sits at -170, the name at -120, the fill at 0, the value at 120
		// and the difference text at 170. The difference bar shares the fill's spot, half a unit
		// further back.
		bar.specName = Text(node, _name + "Name", new Vector3(-120f, 0f, 0f), _label);
		bar.icon = Sprite(Node(node, _name + "Icon", new Vector3(-170f, 0f, 0f)));
		bar.barDif = Renderer(Node(node, _name + "Dif", new Vector3(0f, 0f, 0.5f))).transform;
		bar.bar = Renderer(Node(node, _name + "Fill", Vector3.zero)).transform;
		bar.textValue = Text(node, _name + "Value", new Vector3(120f, 0f, 0f), "");
		bar.textValueDif = Text(node, _name + "ValueDif", new Vector3(170f, 0f, 0f), "");
		return bar;
	}

	static Slider VolumeSlider(GameObject _parent, string _name, float _y, string _label, out BravoText _text, out exSpriteBorder _fill)
	{
		// The track is shifted 100 left. Its label sits 80 further left, at -180 relative to the
		// parent, and the value text sits at 260 within the track.
		GameObject track = Node(_parent, _name + "Track", new Vector3(-100f, _y, 0f));
		Text(track, _name + "Label", new Vector3(-80f, 0f, 0f), _label);
		_fill = Node(track, _name + "Fill", Vector3.zero).AddComponent<exSpriteBorder>();
		GameObject knob = Renderer(Node(track, _name, Vector3.zero));
		knob.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
		// The knob and the fill share the track's origin. The knob gets a 40 by 40 collider and
		// the slider a 200 by 0 size.
		Slider slider = knob.AddComponent<Slider>();
		slider.size = new Vector2(200f, 0f);
		_text = Text(track, _name + "Value", new Vector3(260f, 0f, 0f), "");
		return slider;
	}

	static GameObject HudPrefab(string _name)
	{
		GameObject prefab = new GameObject(_name);
		// This puts the prefab on the HUD layer found by Build, which matches the mask given to
		// the UI camera.
		prefab.layer = hud;
		return prefab;
	}

	static GameObject TextPrefab(string _name, string _textName)
	{
		// Combines a HUD-layer renderer with one empty text child named by _textName.
		GameObject prefab = Renderer(HudPrefab(_name));
		Text(prefab, _textName, Vector3.zero, "");
		return prefab;
	}

	static GameObject Renderer(GameObject _node)
	{
		// Using sharedMaterial makes every renderer reference the single material from Build
		// instead of each getting its own instance. The node is returned for chaining.
		_node.AddComponent<MeshRenderer>().sharedMaterial = material;
		return _node;
	}

	static exSprite Sprite(GameObject _node)
	{
		exSprite sprite = _node.AddComponent<exSprite>();
		// Every sprite gets the one atlas built in Build.
		sprite.atlas = atlas;
		return sprite;
	}
}
