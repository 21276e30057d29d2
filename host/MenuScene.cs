// The host: the main_menu scene (what the Unity scene file would hold): MenuState2 with its states, the pedestals,
// the 3D and UI cameras, the top and bottom bars, the career map, the workshop screens, the options (pause menu),
// the gacha machine and the screenshot screen; every control a script can tap has its own name.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class MenuScene
{
	static int hud;
	static int ui;
	static exAtlas atlas;
	static Material material;

	public static void Register(GameHost _host)
	{
		SceneManager.RegisterScene("main_menu", () => Build(_host));
	}

	static void Build(GameHost _host)
	{
		hud = LayerMask.NameToLayer("HUD");
		ui = LayerMask.NameToLayer("UI");
		material = new Material(Shader.Find("Unlit/Transparent"));
		atlas = new exAtlas();
		atlas.names.AddRange(new string[] { "tier_selected", "tier_unselected", "difficulty_marker_0", "difficulty_marker_1",
			"difficulty_marker_2", "difficulty_marker_3", "carrer_circle_icon_blue", "carrer_circle_icon_orange", "carrer_circle_icon_red",
			"multiplayer_race_icon", "daily_race_icon", "f1_race_icon", "offroad_race_icon", "boat_race_icon" });
		int build = _host.build == "dirt" ? 1 : _host.build == "boat" ? 2 : 0;

		GameObject menuObject = new GameObject("MenuState2");
		MenuState2 menu = menuObject.AddComponent<MenuState2>();
		menuObject.AddComponent<DeliveryManager>();

		// cameras
		GameObject mainCamera = new GameObject("MainCamera");
		mainCamera.tag = "MainCamera";
		Camera camera3D = mainCamera.AddComponent<Camera>();
		camera3D.fieldOfView = 40f;
		camera3D.cullingMask = LayerMask.GetMask("Default", "TransparentFX", "Water");
		camera3D.depth = 0f;
		mainCamera.transform.position = new Vector3(0f, 2f, -6f);
		CameraManager cameraManager = mainCamera.AddComponent<CameraManager>();

		GameObject menuCameraObject = new GameObject("MenuCamera");
		Camera menuCameraCamera = menuCameraObject.AddComponent<Camera>();
		menuCameraCamera.fieldOfView = 40f;
		menuCameraCamera.enabled = false;
		MenuCamera menuCamera = menuCameraObject.AddComponent<MenuCamera>();
		cameraManager.target = menuCameraCamera;

		GameObject uiCamera = new GameObject("UICamera");
		uiCamera.layer = hud;
		uiCamera.transform.position = new Vector3(0f, 0f, -500f);
		Camera camera2D = uiCamera.AddComponent<Camera>();
		camera2D.orthographic = true;
		camera2D.orthographicSize = 320f;
		camera2D.nearClipPlane = 1f;
		camera2D.farClipPlane = 2000f;
		camera2D.depth = 10f;
		camera2D.cullingMask = 1 << hud;
		InputManager uiInput = uiCamera.AddComponent<InputManager>();

		GameObject controller = Node("MenuCameraController", uiCamera.transform, new Vector3(0f, 0f, 600f), hud);
		controller.AddComponent<BoxCollider>().size = new Vector3(4000f, 4000f, 1f);
		controller.AddComponent<MenuCameraController>().menuCamera = menuCamera;

		// pedestals, shadows and skid marks
		Transform[] carPivots = new Transform[3];
		Transform[] shadows = new Transform[3];
		GameObject[] skidMarks = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			carPivots[i] = Node("Pedestal" + i, menuObject.transform, new Vector3((i - build) * 6f, 0f, 0f), 0).transform;
			shadows[i] = Renderer(Node("Shadow", carPivots[i], new Vector3(0f, 0.01f, 0f), 0)).transform;
			skidMarks[i] = Renderer(Node("SkidMarks", carPivots[i], new Vector3(0f, 0.02f, -1f), 0));
			skidMarks[i].SetActive(false);
		}
		Transform boatSupportShadow = Renderer(Node("BoatSupportShadow", carPivots[2], new Vector3(0f, 0.01f, 0f), 0)).transform;

		// UI root, back button, top bar
		GameObject uiRoot = Node("UI", null, Vector3.zero, hud);
		BoundingBoxButton backButton = Button("BackButton", uiRoot.transform, new Vector3(-420f, 280f, 0f), new Vector2(100f, 60f), "BACK");
		uiInput.backUIControl = backButton;

		GameObject topBarObject = Node("TopBar", uiRoot.transform, Vector3.zero, hud);
		TopBar topBar = topBarObject.AddComponent<TopBar>();
		topBar.pivot = Node("TopBarPivot", topBarObject.transform, Vector3.zero, hud).transform;
		topBar.backButton = backButton;
		topBar.moneyButton = Money("Coins", topBar.pivot, new Vector3(-250f, 285f, 0f), 0);
		topBar.money2Button = Money("Diamonds", topBar.pivot, new Vector3(-80f, 285f, 0f), 1);

		GameObject fuel = Node("Fuel", topBar.pivot, new Vector3(40f, 285f, 0f), hud);
		exSpriteBorder fuelBorder = fuel.AddComponent<exSpriteBorder>();
		fuelBorder.width = 160f;
		fuelBorder.height = 50f;
		topBar.gasButton = fuel.AddComponent<BoundingBoxButton>();
		GasCounterController gas = fuel.AddComponent<GasCounterController>();
		gas.gasMeterType = GasCounterController.GasMeterType.Normal;
		gas.bg = fuelBorder;
		gas.barW = 25f;
		gas.gasBar = Text("FuelUnit", fuel.transform, new Vector3(20f, 0f, 0f), "[#]").gameObject;
		gas.gasBarEmpty = Text("FuelEmpty", fuel.transform, new Vector3(20f, 0f, 0f), "[ ]").gameObject;

		topBar.multiplayerGas = Node("MultiplayerFuel", topBar.pivot, new Vector3(250f, 285f, 0f), hud);
		topBar.multiplayerGasButton = Button("MultiplayerFuelButton", topBar.multiplayerGas.transform, Vector3.zero, new Vector2(100f, 50f), "MP FUEL");

		BoundingBoxButton spanner = Button("Spanner", topBar.pivot, new Vector3(420f, 285f, 0f), new Vector2(80f, 60f), "WORKSHOP");
		WorkshopButton workshopButton = spanner.gameObject.AddComponent<WorkshopButton>();
		workshopButton.button = spanner;
		topBar.workshopButton = workshopButton;

		// bottom bar
		GameObject bottomBarObject = Node("BottomBar", uiRoot.transform, Vector3.zero, hud);
		BottomBar bottomBar = bottomBarObject.AddComponent<BottomBar>();
		bottomBar.pivot = Node("BottomBarPivot", bottomBarObject.transform, Vector3.zero, hud).transform;
		GameObject barObject = Node("MenuBar", bottomBar.pivot, new Vector3(-480f, -130f, 1f), hud);
		BoxCollider barCollider = barObject.AddComponent<BoxCollider>();
		barCollider.center = new Vector3(480f, -95f, 0f);
		barCollider.size = new Vector3(960f, 190f, 1f);
		MenuBottomBar menuBar = barObject.AddComponent<MenuBottomBar>();
		menuBar.pivot = Node("BottomMenu", barObject.transform, Vector3.zero, hud).transform;
		menuBar.bottomRight = Node("bottomRight", barObject.transform, new Vector3(960f, -190f, 0f), hud).transform;
		GameObject marker = Renderer(Node("Marker", barObject.transform, Vector3.zero, hud));
		marker.SetActive(false);
		menuBar.marker = marker.transform;

		// MenuState2 wiring
		menu.barBottom = bottomBar;
		menu.barTop = topBar;
		menu.centerPivot = carPivots[build];
		menu.carPivots = carPivots;
		menu.cameraManager = cameraManager;
		menu.menuCamera = menuCamera;
		menu.bottomBar = menuBar;
		menu.backButton = backButton;
		menu.workshopButton = workshopButton;
		menu.music = AudioClip.Create("menu_music", 44100, 2, 44100, false);
		menu.changeTierSound = AudioClip.Create("change_tier", 4410, 1, 44100, false);

		StateMainMenu stateMainMenu = new StateMainMenu();
		stateMainMenu.options = Options(menuBar, new string[] { "Career", "Workshop", "Gacha", "Options" }, new string[] { "CAREER", "WORKSHOP", "GACHA", "OPTIONS" });
		menu.stateMainMenu = stateMainMenu;

		menu.stateCareer = Career(uiRoot.transform, camera2D, menu);
		menu.stateWorkshopCarSelect = CarSelect(uiRoot.transform, menuBar);
		menu.stateWorkshop = Workshop(uiRoot.transform, menuBar);
		menu.stateWorkshopParts = Parts(uiRoot.transform, shadows, boatSupportShadow, skidMarks);
		menu.stateWorkshopCustomizeCar = Customize(menuBar);
		menu.stateOptions = Options();
		menu.stateAssynchMultiplayer = new StateAssynchMultiplayer();
		menu.stateFacebookMultiplayer = new StateFacebookMultiplayer();
		menu.stateGacha = Gacha(menu, menuBar, camera2D, topBar.moneyButton.transform);
		menu.stateShareScreenshot = ShareScreenshot(uiRoot.transform);
		TutorialObjects.AddToMenu(_host, menu);
	}

	static StateCareer Career(Transform _uiRoot, Camera _uiCamera, MenuState2 _menu)
	{
		StateCareer state = new StateCareer();
		GameObject node = Node("CareerNode", _uiRoot, Vector3.zero, hud);
		state.node = node;

		GameObject cameraObject = new GameObject("CareerCamera");
		cameraObject.transform.position = new Vector3(0f, 20f, -8f);
		cameraObject.transform.rotation = Quaternion.Euler(65f, 0f, 0f);
		state.camera = cameraObject.AddComponent<Camera>();
		state.camera.enabled = false;
		GameObject iconsObject = Node("CareerIconsCamera", cameraObject.transform, Vector3.zero, 0);
		state.iconsCamera = iconsObject.AddComponent<Camera>();
		state.iconsCamera.orthographic = true;
		state.iconsCamera.cullingMask = 0;
		state.iconsCamera.enabled = false;

		GameObject mapObject = Node("CareerMap", node.transform, new Vector3(-200f, 0f, 0f), hud);
		CareerMap map = mapObject.AddComponent<CareerMap>();
		int tiers = 2;
		map.tierNodes = new TierNode[tiers];
		state.scrollDots = new exSprite[tiers];
		for (int t = 0; t < tiers; t++)
		{
			GameObject tierObject = Node("Tier" + t, mapObject.transform, Vector3.zero, hud);
			tierObject.SetActive(false);
			TierNode tier = tierObject.AddComponent<TierNode>();
			tier.tier = t;
			tier.F1Race = Button("Race", tierObject.transform, new Vector3(-120f, 80f, 0f), new Vector2(140f, 80f), "F1 RACES");
			tier.OffroadRace = Button("Race", tierObject.transform, new Vector3(-120f, 80f, 0f), new Vector2(140f, 80f), "OFFROAD RACES");
			tier.BoatRace = Button("Race", tierObject.transform, new Vector3(-120f, 80f, 0f), new Vector2(140f, 80f), "BOAT RACES");
			tier.F1Progression = Text("Progress", tier.F1Race.transform, new Vector3(0f, -25f, 0f), "", true);
			tier.OffroadProgression = Text("Progress", tier.OffroadRace.transform, new Vector3(0f, -25f, 0f), "", true);
			tier.BoatProgression = Text("Progress", tier.BoatRace.transform, new Vector3(0f, -25f, 0f), "", true);
			tier.F1Boss = Button("Boss", tierObject.transform, new Vector3(100f, 80f, 0f), new Vector2(140f, 80f), "BOSS");
			tier.OffroadBoss = Button("Boss", tierObject.transform, new Vector3(100f, 80f, 0f), new Vector2(140f, 80f), "BOSS");
			tier.BoatBoss = Button("Boss", tierObject.transform, new Vector3(100f, 80f, 0f), new Vector2(140f, 80f), "BOSS");
			tier.F1BossProgression = BossParts(tier.F1Boss);
			tier.OffroadBossProgression = BossParts(tier.OffroadBoss);
			tier.BoatBossProgression = BossParts(tier.BoatBoss);
			tier.DailyRace = Button("DailyRace", tierObject.transform, new Vector3(-120f, -60f, 0f), new Vector2(140f, 80f), "DAILY RACES");
			Renderer(Node("Daily_Stars", tier.DailyRace.transform, new Vector3(0f, 30f, -1f), hud));
			tier.DailyProgression = Text("DailyProgress", tier.DailyRace.transform, new Vector3(0f, -25f, 0f), "", true);
			tier.Multiplayer = Button("Multiplayer", tierObject.transform, new Vector3(100f, -60f, 0f), new Vector2(140f, 80f), "MULTIPLAYER");
			map.tierNodes[t] = tier;

			GameObject dot = Node("Dot" + t, node.transform, new Vector3(-220f + t * 40f, -130f, 0f), hud);
			state.scrollDots[t] = Sprite(dot);
		}
		map.leftButton = Button("PrevTier", mapObject.transform, new Vector3(-230f, 0f, 0f), new Vector2(50f, 80f), "<");
		map.rightButton = Button("NextTier", mapObject.transform, new Vector3(230f, 0f, 0f), new Vector2(50f, 80f), ">");
		state.careerMap = map;
		state.tierText = Text("TierText", node.transform, new Vector3(-200f, 200f, 0f), "");
		state.lockedText = Text("LockedText", node.transform, new Vector3(-200f, 0f, -2f), "");

		GameObject waves = Node("Waves", node.transform, Vector3.zero, hud);
		waves.AddComponent<ParticleSystem>();
		state.wavesEffect = waves;

		GameObject right = Node("RightBarContent", node.transform, new Vector3(300f, 0f, 0f), hud);
		state.rightBarContent = right;
		state.stageSpriteBG = Sprite(Node("StageIconBG", right.transform, new Vector3(0f, 200f, 0f), hud));
		state.stageSprite = Sprite(Node("StageIcon", right.transform, new Vector3(0f, 200f, -1f), hud));
		state.bossNode = Node("BossNode", right.transform, new Vector3(0f, 200f, -1f), hud);
		state.bossPivot = Node("BossPivot", state.bossNode.transform, Vector3.zero, hud).transform;
		state.raceTitleTxt = Text("RaceTitle", right.transform, new Vector3(0f, 150f, 0f), "");
		state.raceDescriptionTxt = Text("RaceDescription", right.transform, new Vector3(0f, 120f, 0f), "");
		state.rewardTxt = Text("Reward", right.transform, new Vector3(-50f, 90f, 0f), "");
		state.reward2Txt = Text("Reward2", right.transform, new Vector3(50f, 90f, 0f), "");

		state.difficultyNode = Node("Difficulty", right.transform, new Vector3(0f, 60f, 0f), hud);
		state.difficultyDots = new exSprite[4];
		for (int i = 0; i < state.difficultyDots.Length; i++)
			state.difficultyDots[i] = Sprite(Node("DifficultyDot" + i, state.difficultyNode.transform, new Vector3(-45f + i * 30f, 0f, 0f), hud));

		state.warningsNode = Node("Warnings", right.transform, new Vector3(0f, 20f, 0f), hud);
		state.speedButton = Button("SpeedWarning", state.warningsNode.transform, new Vector3(-90f, 0f, 0f), new Vector2(80f, 40f), "SPEED!");
		state.accelerationButton = Button("AccelerationWarning", state.warningsNode.transform, new Vector3(0f, 0f, 0f), new Vector2(80f, 40f), "ACCEL!");
		state.handlingButton = Button("HandlingWarning", state.warningsNode.transform, new Vector3(90f, 0f, 0f), new Vector2(80f, 40f), "HANDLING!");
		state.warningSpeed = state.speedButton.gameObject;
		state.warningAcceleration = state.accelerationButton.gameObject;
		state.warningHandling = state.handlingButton.gameObject;

		GameObject selectorObject = Node("TrackSelector", right.transform, new Vector3(0f, -40f, 0f), hud);
		TrackSelector selector = selectorObject.AddComponent<TrackSelector>();
		selector.cam = _uiCamera;
		selector.leftButton = Button("PrevStage", selectorObject.transform, new Vector3(-60f, 0f, 0f), new Vector2(40f, 40f), "<");
		selector.rightButton = Button("NextStage", selectorObject.transform, new Vector3(-10f, 0f, 0f), new Vector2(40f, 40f), ">");
		GameObject stage = Renderer(Node("Stage", selectorObject.transform, new Vector3(-35f, 0f, 0f), hud));
		Text("text", stage.transform, Vector3.zero, "");
		Renderer(Node("lock", stage.transform, Vector3.zero, hud));
		Renderer(Node("warning", stage.transform, new Vector3(0f, 15f, 0f), hud));
		selector.middleButton = stage.transform;
		selector.selector = Renderer(Node("StageSelector", selectorObject.transform, new Vector3(-35f, 0f, 1f), hud)).transform;
		state.trackSelector = selector;

		state.gobutton = Button("GoButton", right.transform, new Vector3(0f, -120f, 0f), new Vector2(160f, 70f), "GO!");
		state.simulateButton = Button("SimulateButton", right.transform, new Vector3(0f, -190f, 0f), new Vector2(160f, 40f), "SIMULATE");
		node.SetActive(false);
		return state;
	}

	static BravoText BossParts(BoundingBoxButton _boss)
	{
		Renderer(Node("warning", _boss.transform, new Vector3(50f, 30f, -1f), hud));
		return Text("Progress", _boss.transform, new Vector3(0f, -25f, 0f), "", true);
	}

	static StateWorkshopCarSelect CarSelect(Transform _uiRoot, MenuBottomBar _bar)
	{
		StateWorkshopCarSelect state = new StateWorkshopCarSelect();
		state.node = Node("CarSelectNode", _uiRoot, Vector3.zero, hud);
		state.nextCar = Button("NextVehicle", state.node.transform, new Vector3(420f, 0f, 0f), new Vector2(60f, 100f), ">");
		state.previousCar = Button("PrevVehicle", state.node.transform, new Vector3(-420f, 0f, 0f), new Vector2(60f, 100f), "<");
		state.options = Options(_bar, new string[] { "Ok" }, new string[] { "OK" });
		state.node.SetActive(false);
		return state;
	}

	static StateWorkshop Workshop(Transform _uiRoot, MenuBottomBar _bar)
	{
		StateWorkshop state = new StateWorkshop();
		state.node = Node("WorkshopNode", _uiRoot, Vector3.zero, hud);
		GameObject specs = Node("Specs", state.node.transform, new Vector3(-300f, 150f, 0f), hud);
		state.speedBar = SpecsBar("SpeedBar", specs.transform, 0f, "SPEED");
		state.accelBar = SpecsBar("AccelerationBar", specs.transform, -40f, "ACCELERATION");
		state.handlingBar = SpecsBar("HandlingBar", specs.transform, -80f, "HANDLING");
		state.screenshotButton = Button("ScreenshotButton", state.node.transform, new Vector3(420f, 200f, 0f), new Vector2(80f, 50f), "PHOTO");
		state.nextCar = Button("NextVehicle", state.node.transform, new Vector3(420f, 0f, 0f), new Vector2(60f, 100f), ">");
		state.previousCar = Button("PrevVehicle", state.node.transform, new Vector3(-420f, 0f, 0f), new Vector2(60f, 100f), "<");
		state.notificationPrefab = Engine.BuildAsset(() =>
		{
			GameObject prefab = Renderer(Node("Notification", null, Vector3.zero, hud));
			Text("Text", prefab.transform, Vector3.zero, "");
			return prefab;
		});
		state.levelPrefab = Engine.BuildAsset(() =>
		{
			GameObject prefab = Renderer(Node("Level", null, Vector3.zero, hud));
			Text("LvlText", prefab.transform, Vector3.zero, "");
			return prefab;
		});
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
		state.optionsCars = Options(_bar, names, labels);
		state.optionsBoat = Options(_bar, names, labels);
		return state;
	}

	static StateWorkshopParts Parts(Transform _uiRoot, Transform[] _shadows, Transform _boatSupportShadow, GameObject[] _skidMarks)
	{
		StateWorkshopParts state = new StateWorkshopParts();
		state.node = Node("PartsNode", _uiRoot, Vector3.zero, hud);
		Transform node = state.node.transform;
		state.stats = Node("Stats", node, new Vector3(-300f, 150f, 0f), hud);
		state.speedBar = SpecsBar("SpeedBar", state.stats.transform, 0f, "SPEED");
		state.accelBar = SpecsBar("AccelerationBar", state.stats.transform, -40f, "ACCELERATION");
		state.handlingBar = SpecsBar("HandlingBar", state.stats.transform, -80f, "HANDLING");
		state.partName = Text("PartName", node, new Vector3(-300f, 200f, 0f), "");
		state.warningTier = Text("WarningTier", node, new Vector3(300f, 60f, 0f), "");

		state.buttonsNode = Node("PartButtons", node, new Vector3(300f, 40f, 0f), hud).transform;
		state.buyButton = Buy("Buy", state.buttonsNode, new Vector3(0f, 80f, 0f));
		state.upgradeButton = Buy("Upgrade", state.buttonsNode, new Vector3(0f, 20f, 0f));
		state.equipButton = Button("EquipPart", state.buttonsNode, new Vector3(0f, 150f, 0f), new Vector2(160f, 50f), "EQUIP");
		GameObject skip = Node("SkipUpgrade", state.buttonsNode, new Vector3(0f, -40f, 0f), hud);
		ButtonSkipUpgrade skipUpgrade = skip.AddComponent<ButtonSkipUpgrade>();
		skipUpgrade.timeText = Text("DeliveryTime", skip.transform, new Vector3(0f, 35f, 0f), "");
		skipUpgrade.skipButton = Button("SkipButton", skip.transform, Vector3.zero, new Vector2(160f, 50f), "SKIP");
		skipUpgrade.costText = Text("SkipCost", skipUpgrade.skipButton.transform, new Vector3(0f, -15f, -1f), "");
		state.skipUpgradeButton = skipUpgrade;
		foreach (Transform button in state.buttonsNode)
			button.gameObject.SetActive(false);

		GameObject decalColors = Node("DecalColors", node, new Vector3(0f, -100f, 0f), hud);
		decalColors.AddComponent<BoxCollider>().size = new Vector3(800f, 50f, 1f);
		state.decalColorsScrollList = decalColors.AddComponent<ScrollList2>();
		state.decalColorsScrollList.gap = 4f;
		decalColors.SetActive(false);

		state.decalColorButtonPrefab = Engine.BuildAsset(() =>
		{
			GameObject prefab = Node("DecalColor", null, Vector3.zero, hud);
			prefab.AddComponent<MeshRenderer>().sharedMaterial = material;
			prefab.AddComponent<exSprite>();
			prefab.AddComponent<BoundingBoxButton>().GetComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
			return prefab;
		});
		state.defaultBorder = Engine.BuildAsset(() =>
		{
			GameObject prefab = Node("Border", null, Vector3.zero, hud);
			prefab.AddComponent<exSpriteBorder>();
			return prefab;
		});
		state.lockPrefab = Engine.BuildAsset(() => Renderer(Node("Lock", null, Vector3.zero, hud)));
		state.equippedIconPrefab = Engine.BuildAsset(() => Renderer(Node("Equipped", null, Vector3.zero, hud)));
		state.purchasablePrefab = Engine.BuildAsset(() =>
		{
			GameObject prefab = Renderer(Node("Purchasable", null, Vector3.zero, hud));
			Text("Text", prefab.transform, Vector3.zero, "");
			return prefab;
		});
		state.boughtParticles = Engine.BuildAsset(() => Particles("BoughtParticles"));
		state.sparkParticles = Engine.BuildAsset(() => Particles("SparkParticles"));
		state.itemBoughtFx = AudioClip.Create("item_bought", 4410, 1, 44100, false);
		state.itemEquippedFx = AudioClip.Create("item_equipped", 4410, 1, 44100, false);

		state.shadows = _shadows;
		state.boatSupportShadow = _boatSupportShadow;
		state.skidMarks = _skidMarks;
		state.node.SetActive(false);
		return state;
	}

	static StateOptions Options()
	{
		StateOptions state = new StateOptions();
		GameObject node = Node("OptionsMenu", null, new Vector3(3000f, 0f, -500f), ui);
		Camera camera = node.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 320f;
		camera.nearClipPlane = 1f;
		camera.farClipPlane = 2000f;
		camera.depth = 20f;
		camera.cullingMask = 1 << ui;
		node.AddComponent<InputManager>();
		node.AddComponent<HUDGuide>();
		PauseMenu pause = node.AddComponent<PauseMenu>();

		Transform panel = Node("OptionsPanel", node.transform, new Vector3(0f, 0f, 500f), ui).transform;
		pause.resumeButton = Button("ResumeButton", panel, new Vector3(0f, 230f, 0f), new Vector2(160f, 50f), "RESUME", ui);
		pause.retryButton = Button("RetryButton", panel, new Vector3(-200f, 230f, 0f), new Vector2(160f, 50f), "RETRY", ui);
		pause.exitButton = Button("ExitButton", panel, new Vector3(200f, 230f, 0f), new Vector2(160f, 50f), "EXIT", ui);
		foreach (BoundingBoxButton race in new BoundingBoxButton[] { pause.resumeButton, pause.retryButton, pause.exitButton })
			race.gameObject.SetActive(false);

		pause.toggleControlButton = Toggle("ControlToggle", panel, new Vector3(-200f, 150f, 0f), new string[] { "touch", "wheel", "gamepad", "ai" });
		pause.toggleWheelPosition = Toggle("WheelPositionToggle", panel, new Vector3(0f, 150f, 0f), new string[] { "left", "right" });
		pause.toggleWheelSize = Toggle("WheelSizeToggle", panel, new Vector3(200f, 150f, 0f), new string[] { "big", "small" });
		pause.toggleLanguageButton = Toggle("LanguageToggle", panel, new Vector3(0f, 80f, 0f), new string[] { "english", "spanish", "french", "german", "italian" });

		pause.musicVolumeSlider = VolumeSlider("MusicSlider", panel, 0f, "MUSIC", out pause.musicVolumeSliderTxt, out pause.musicFill);
		pause.fxVolumeSlider = VolumeSlider("FxSlider", panel, -60f, "EFFECTS", out pause.fxVolumeSliderTxt, out pause.fxFill);

		pause.facebookLogout = Button("FacebookLogout", panel, new Vector3(-150f, -150f, 0f), new Vector2(200f, 50f), "LOG OUT", ui);
		pause.facebookLogout.gameObject.SetActive(false);
		pause.googleSignIn = Button("GoogleSignIn", panel, new Vector3(150f, -150f, 0f), new Vector2(200f, 50f), "SIGN IN", ui);
		pause.googleSignIn.gameObject.SetActive(false);
		state.resetButton = Button("ResetButton", panel, new Vector3(0f, -230f, 0f), new Vector2(200f, 50f), "RESET GAME", ui);

		state.node = node;
		node.SetActive(false);
		return state;
	}

	static StateGacha Gacha(MenuState2 _menu, MenuBottomBar _bar, Camera _uiCamera, Transform _coins)
	{
		StateGacha state = new StateGacha();
		GameObject node = Node("GachaNode", null, new Vector3(0f, 0f, 30f), 0);
		state.node = node;
		GameObject machineObject = Renderer(Node("GachaMachine", node.transform, Vector3.zero, 0));
		GachaMachineController machine = machineObject.AddComponent<GachaMachineController>();
		machine.menu = _menu;
		machine.menuCamera = _menu.menuCamera;
		machine.spawnPoint = Node("SpawnPoint", machineObject.transform, new Vector3(0f, 1f, -0.5f), 0).transform;
		machine.insertCoin = AudioClip.Create("insert_coin", 4410, 1, 44100, false);
		machine.itemWon = AudioClip.Create("item_won", 4410, 1, 44100, false);
		machine.ballFalling = AudioClip.Create("ball_falling", 4410, 1, 44100, false);
		machine.stateIdle = new GachaMachineController.StateIdle();
		machine.stateIdle.gachaPivot = Node("GachaPivot", machineObject.transform, new Vector3(0f, 1.5f, 0f), 0).transform;
		machine.stateRotating = new GachaMachineController.StateRotating();
		machine.stateRotating.lever = Renderer(Node("Lever", machineObject.transform, new Vector3(0.8f, 1f, -0.5f), 0));
		machine.stateBallFalling = new GachaMachineController.StateBallFalling();
		machine.stateBallFalling.rewardPrefab = Engine.BuildAsset(() =>
		{
			GameObject ball = Renderer(Node("GachaBall", null, Vector3.zero, 0));
			ball.AddComponent<SphereCollider>();
			ball.AddComponent<Rigidbody>().mass = 0.1f;
			return ball;
		});
		machine.carPreviewPrefab = Engine.BuildAsset(() =>
		{
			GameObject preview = Node("CarPreview", null, Vector3.zero, 0);
			CarPreview carPreview = preview.AddComponent<CarPreview>();
			carPreview.neonShadow = Renderer(Node("NeonShadow", preview.transform, Vector3.zero, 0)).GetComponent<Renderer>();
			carPreview.skidMarks = Renderer(Node("SkidMarks", preview.transform, new Vector3(0f, 0f, -1f), 0)).GetComponent<Renderer>();
			return preview;
		});
		machine.coinPreview = Engine.BuildAsset(() => Renderer(Node("CoinPreview", null, Vector3.zero, 0)));
		machine.fuelPreview = Engine.BuildAsset(() => Renderer(Node("FuelPreview", null, Vector3.zero, 0)));

		GameObject particles = Particles("CoinParticles");
		particles.transform.parent = node.transform;
		particles.AddComponent<AudioSource>();
		ParticleForceEditor force = particles.AddComponent<ParticleForceEditor>();
		force.cameraUI = _uiCamera;
		force.destinyCoins = _coins;
		force.destinyAnimation = _coins.gameObject.AddComponent<Animator>();
		force.destinyAnimationToPlay = "coins";
		force.particlesToMove = 10;
		force.attractionIncrement = 0.5f;
		machine.coinParticles = force;
		state.gachaMachine = machine;

		state.priceTxt = Text("FreeRounds", machineObject.transform, new Vector3(0f, 2.5f, -0.5f), "", false, 0);
		state.priceTxt.transform.localScale = Vector3.one * 0.01f;

		Transform[] options = Options(_bar, new string[] { "Back2", "Video" }, new string[] { "BACK", "" });
		TimerVideo timer = options[1].gameObject.AddComponent<TimerVideo>();
		timer.menuBottomBar = _bar;
		timer.waitTimeText = Text("VideoText", options[1], new Vector3(0f, 0f, -1f), "Video");
		state.options = options;
		node.SetActive(false);
		return state;
	}

	static StateShareScreenshot ShareScreenshot(Transform _uiRoot)
	{
		StateShareScreenshot state = new StateShareScreenshot();
		state.node = Node("ScreenShotNode", _uiRoot, Vector3.zero, hud);
		BoundingBoxButton shoot = Button("ScreenShot", state.node.transform, new Vector3(0f, -220f, 0f), new Vector2(120f, 80f), "SHOOT");
		ScreenShotManager manager = shoot.gameObject.AddComponent<ScreenShotManager>();
		manager.button = shoot;
		manager.photoFlash = Renderer(Node("PhotoFlash", state.node.transform, new Vector3(0f, 0f, -5f), hud));
		state.node.SetActive(false);
		return state;
	}

	static Transform[] Options(MenuBottomBar _bar, string[] _names, string[] _labels)
	{
		Transform[] options = new Transform[_names.Length];
		for (int i = 0; i < _names.Length; i++)
		{
			GameObject option = Renderer(Node(_names[i], _bar.pivot, Vector3.zero, hud));
			GameObject border = Node("Border", option.transform, new Vector3(0f, 0f, 1f), hud);
			border.AddComponent<exSpriteBorder>().height = 180f;
			if (_labels[i].Length > 0)
				Text("Label", option.transform, new Vector3(0f, -60f, -1f), _labels[i]);
			option.SetActive(false);
			options[i] = option.transform;
		}
		return options;
	}

	static MoneyButton Money(string _name, Transform _parent, Vector3 _position, int _type)
	{
		BoundingBoxButton button = Button(_name, _parent, _position, new Vector2(150f, 50f), "");
		MoneyButton money = button.gameObject.AddComponent<MoneyButton>();
		money.moneyType = _type;
		money.text = Text(_name + "Text", button.transform, new Vector3(0f, 0f, -1f), "0");
		return money;
	}

	static BuyButton Buy(string _name, Transform _parent, Vector3 _position)
	{
		GameObject node = Node(_name, _parent, _position, hud);
		BuyButton buy = node.AddComponent<BuyButton>();
		buy.coinsButton = Button(_name + "Coins", node.transform, new Vector3(-85f, 0f, 0f), new Vector2(160f, 50f), "");
		buy.coinsText = Text(_name + "CoinsPrice", buy.coinsButton.transform, new Vector3(0f, 0f, -1f), "");
		buy.diamondsButton = Button(_name + "Diamonds", node.transform, new Vector3(85f, 0f, 0f), new Vector2(160f, 50f), "");
		buy.diamondsText = Text(_name + "DiamondsPrice", buy.diamondsButton.transform, new Vector3(0f, 0f, -1f), "");
		return buy;
	}

	static CarSpecsBar2 SpecsBar(string _name, Transform _parent, float _y, string _label)
	{
		GameObject node = Node(_name, _parent, new Vector3(0f, _y, 0f), hud);
		CarSpecsBar2 bar = node.AddComponent<CarSpecsBar2>();
		bar.specName = Text(_name + "Name", node.transform, new Vector3(-120f, 0f, 0f), _label);
		bar.icon = Sprite(Node(_name + "Icon", node.transform, new Vector3(-170f, 0f, 0f), hud));
		bar.barDif = Renderer(Node(_name + "Dif", node.transform, new Vector3(0f, 0f, 0.5f), hud)).transform;
		bar.bar = Renderer(Node(_name + "Fill", node.transform, Vector3.zero, hud)).transform;
		bar.textValue = Text(_name + "Value", node.transform, new Vector3(120f, 0f, 0f), "");
		bar.textValueDif = Text(_name + "ValueDif", node.transform, new Vector3(170f, 0f, 0f), "");
		return bar;
	}

	static ToggleBoundingboxButton Toggle(string _name, Transform _parent, Vector3 _position, string[] _items)
	{
		GameObject node = Node(_name, _parent, _position, ui);
		ToggleBoundingboxButton toggle = node.AddComponent<ToggleBoundingboxButton>();
		node.GetComponent<BoxCollider>().size = new Vector3(160f, 50f, 1f);
		foreach (string item in _items)
			toggle.items.Add(Text(item, node.transform, new Vector3(0f, 0f, -1f), item.ToUpperInvariant(), false, ui).gameObject);
		return toggle;
	}

	static Slider VolumeSlider(string _name, Transform _parent, float _y, string _label, out BravoText _text, out exSpriteBorder _fill)
	{
		GameObject track = Node(_name + "Track", _parent, new Vector3(-100f, _y, 0f), ui);
		Text(_name + "Label", track.transform, new Vector3(-80f, 0f, 0f), _label, false, ui);
		_fill = Node(_name + "Fill", track.transform, Vector3.zero, ui).AddComponent<exSpriteBorder>();
		GameObject knob = Renderer(Node(_name, track.transform, Vector3.zero, ui));
		knob.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
		Slider slider = knob.AddComponent<Slider>();
		slider.size = new Vector2(200f, 0f);
		_text = Text(_name + "Value", track.transform, new Vector3(260f, 0f, 0f), "", false, ui);
		return slider;
	}

	static GameObject Particles(string _name)
	{
		GameObject particles = Node(_name, null, Vector3.zero, 0);
		particles.AddComponent<ParticleSystem>();
		return particles;
	}

	static GameObject Node(string _name, Transform _parent, Vector3 _localPosition, int _layer)
	{
		GameObject node = new GameObject(_name);
		node.layer = _layer;
		if (_parent != null)
			node.transform.parent = _parent;
		node.transform.localPosition = _localPosition;
		return node;
	}

	static GameObject Renderer(GameObject _node)
	{
		_node.AddComponent<MeshRenderer>().sharedMaterial = material;
		return _node;
	}

	static exSprite Sprite(GameObject _node)
	{
		exSprite sprite = _node.AddComponent<exSprite>();
		sprite.atlas = atlas;
		return sprite;
	}

	static BoundingBoxButton Button(string _name, Transform _parent, Vector3 _position, Vector2 _size, string _label)
	{
		return Button(_name, _parent, _position, _size, _label, hud);
	}

	static BoundingBoxButton Button(string _name, Transform _parent, Vector3 _position, Vector2 _size, string _label, int _layer)
	{
		GameObject node = Renderer(Node(_name, _parent, _position, _layer));
		BoundingBoxButton button = node.AddComponent<BoundingBoxButton>();
		node.GetComponent<BoxCollider>().size = new Vector3(_size.x, _size.y, 1f);
		if (_label.Length > 0)
			Text(_name + "Label", node.transform, new Vector3(0f, 0f, -1f), _label, false, _layer);
		return button;
	}

	static BravoTextMesh Text(string _name, Transform _parent, Vector3 _position, string _text)
	{
		return Text(_name, _parent, _position, _text, false, hud);
	}

	static BravoTextMesh Text(string _name, Transform _parent, Vector3 _position, string _text, bool _easyFont)
	{
		return Text(_name, _parent, _position, _text, _easyFont, hud);
	}

	static BravoTextMesh Text(string _name, Transform _parent, Vector3 _position, string _text, bool _easyFont, int _layer)
	{
		GameObject node = Renderer(Node(_name, _parent, _position, _layer));
		TextMesh mesh = node.AddComponent<TextMesh>();
		mesh.text = _text;
		mesh.anchor = TextAnchor.MiddleCenter;
		mesh.fontSize = 24;
		if (_easyFont)
			node.AddComponent<EasyFontTextMesh>();
		return node.AddComponent<BravoTextMesh>();
	}
}
