// The host's race scenes (what the Unity scene files would hold): a track scene for every stage of stages.json,
// its closed track made from the scene name, and the gift scene the race results lead to.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using static SceneParts;

public static class RaceScenes
{
	/// <summary>
	/// The same name registers the gift scene and is handed to every RaceState.
	/// </summary>
	public const string giftScene = "gifts";

	/// <summary>
	/// NitroPads indexes this array by the scenario's integer value, so F1, DIRT and WATER must be
	/// 0, 1 and 2 for the right vehicle folder to load.
	/// </summary>
	static readonly string[] vehicleFolders = { "F1", "Offroad", "Boat" };
	/// <summary>
	/// Only lists named here become track scenes; any other key in the stages asset is skipped.
	/// </summary>
	static readonly Dictionary<string, Blackboard.ScenarioType> stageLists = new Dictionary<string, Blackboard.ScenarioType>
	{
		{ "stagesF1", Blackboard.ScenarioType.F1 },
		{ "stagesOffroad", Blackboard.ScenarioType.DIRT },
		{ "stagesBoat", Blackboard.ScenarioType.WATER },
	};

	/// <summary>
	/// The race HUD is built around y 5000 and the pause menu around y 6000, far above the track
	/// and apart from each other.
	/// </summary>
	static readonly Vector3 hudOrigin = new Vector3(0f, 5000f, 0f);
	static readonly Vector3 pauseOrigin = new Vector3(0f, 6000f, 0f);
	/// <summary>
	/// UI nodes are placed 100 units in front of their 2D root along z.
	/// </summary>
	const float uiDepth = 100f;

	public static void Register(GameHost _host)
	{
		// Prefabs are registered before any scene, since the track builders load them through
		// RacePrefabs.
		RacePrefabs.Register();
		// The stages text asset is read once and deserialized into stage lists keyed by list name.
		Dictionary<string, List<StagesDef2.StageDef>> stages = JsonConvert.DeserializeObject<Dictionary<string, List<StagesDef2.StageDef>>>(Resources.Load<TextAsset>("stages").text);
		foreach (KeyValuePair<string, List<StagesDef2.StageDef>> list in stages)
		{
			Blackboard.ScenarioType scenario;
			if (!stageLists.TryGetValue(list.Key, out scenario))
				continue;
			foreach (StagesDef2.StageDef stage in list.Value)
			{
				// name is declared inside the loop, so each closure captures its own value. A
				// stage's scene value becomes both its registered scene name and the hash input
				// for its track shape.
				string name = stage.scene.ToString();
				SceneManager.RegisterScene(name, () => Track(_host, name, scenario));
			}
		}
		// The gift scene is registered whatever the stage lists contain.
		SceneManager.RegisterScene(giftScene, () => Gifts(_host));
	}

	public static void Track(GameHost _host, string _name, Blackboard.ScenarioType _scenario)
	{
		// Objects kept across scenes are set up before the track itself.
		Scenes.KeptObjects(_host);

		// The same scene name always gives the same stadium and the same control points.
		Stadium shape = TrackShape(_name, _scenario);
		List<Vector3> controlPoints = ControlPoints(shape);
		// The bounds start as a zero-size box at the origin, so the origin is always inside the
		// area even if no control point reaches it.
		Bounds area = new Bounds(Vector3.zero, Vector3.zero);
		foreach (Vector3 p in controlPoints)
			area.Encapsulate(p);

		GameObject circuit = new GameObject("Circuit");
		CircuitConf conf = circuit.AddComponent<CircuitConf>();
		UniSplineComponent spline = Node(circuit, "Spline", Vector3.zero).AddComponent<UniSplineComponent>();
		spline.controlPoints = controlPoints;
		conf.circuit = spline;
		conf.iaPaths = new UniSplineComponent[0];

		bool water = _scenario == Blackboard.ScenarioType.WATER;
		GameObject ground = new GameObject(water ? "Water" : "Ground");
		ground.layer = LayerMask.NameToLayer(water ? "Water" : "Default");
		// The ground box is 1 unit thick and centered at y -0.5, so its top face lies at y 0. It
		// reaches 200 beyond the track on each side in x and z, so a track 300 across gets a
		// 700-wide box.
		ground.transform.position = new Vector3(area.center.x, -0.5f, area.center.z);
		BoxCollider groundBox = ground.AddComponent<BoxCollider>();
		groundBox.size = new Vector3(area.size.x + 400f, 1f, area.size.z + 400f);
		if (water)
		{
			// On water the box is a trigger, so it does not block bodies the way a solid floor
			// would, and a Water component is added.
			groundBox.isTrigger = true;
			ground.AddComponent<Water>();
		}

		NitroPads(circuit, shape, _scenario);

		LapCounter lapCounter = new GameObject("LapCounter").AddComponent<LapCounter>();
		lapCounter.circuitConf = conf;

		Display display = Display2D(_scenario);

		RaceState raceState = new GameObject("RaceState").AddComponent<RaceState>();
		raceState.scenarioType = _scenario;
		raceState.display = display;
		raceState.lapCounter = lapCounter;
		raceState.giftScene = giftScene;
		// Every track builds its own pause menu and hands it to the race state's pause state.
		raceState.statePause.pauseMenu = PauseMenu();
		// Developer tools are added only when the host's flag is set.
		if (_host.devTools)
			DevTools.Add(_host);
		TutorialObjects.AddToRace(_host, raceState);
	}

	/// <summary>
	/// Describes a stadium-shaped loop, two parallel straights joined by two half circles, centered
	/// on the origin and yawed by turn.
	/// </summary>
	class Stadium
	{
		public float radius;
		public float straight;
		public Quaternion turn;

		public float Length
		{
			// The length is two straights plus two half circles: with radius 100 and straight 50
			// it is 100 + 200π, about 728.3.
			get { return 2f * straight + 2f * Mathf.PI * radius; }
		}

		/// <summary>
		/// Maps a distance along the loop to a point. Mathf.Repeat wraps any distance, negative or
		/// beyond Length, into [0, Length).
		/// </summary>
		public Vector3 Point(float _s)
		{
			float s = Mathf.Repeat(_s, Length);
			float arc = Mathf.PI * radius;
			float half = straight * 0.5f;
			Vector3 p;
			// The segments run in order. First the bottom straight at z -radius from x -half to
			// half. Then the right half circle around (half, 0, 0) from angle -π/2 to π/2. Then
			// the top straight back along z radius. Last the left half circle from π/2 to 3π/2,
			// which returns to the start. With radius 100 and straight 50, s = 50 gives angle -π/2
			// and the point (25, 0, -100), the end of the first straight.
			if (s < straight)
				p = new Vector3(-half + s, 0f, -radius);
			else if (s < straight + arc)
				p = Round(new Vector3(half, 0f, 0f), -0.5f * Mathf.PI + (s - straight) / radius);
			else if (s < 2f * straight + arc)
				p = new Vector3(half - (s - straight - arc), 0f, radius);
			else
				p = Round(new Vector3(-half, 0f, 0f), 0.5f * Mathf.PI + (s - 2f * straight - arc) / radius);
			// The rotation is applied last and turns the point about the origin, so the loop's
			// center stays fixed.
			return turn * p;
		}

		Vector3 Round(Vector3 _center, float _angle)
		{
			// Gives the point at _angle on a circle of the stadium's radius, measured in the x-z
			// plane.
			return _center + new Vector3(Mathf.Cos(_angle), 0f, Mathf.Sin(_angle)) * radius;
		}
	}

	static Stadium TrackShape(string _name, Blackboard.ScenarioType _scenario)
	{
		// The radius is 90 to 110 and the straight 40 to 90, both scaled by 0.6 on water (54 to 66
		// and 24 to 54). The yaw is 0 to 359 whole degrees. Shifts of 5 and 11 bits draw each
		// value from a different part of the hash.
		uint hash = Hash(_name);
		float scale = _scenario == Blackboard.ScenarioType.WATER ? 0.6f : 1f;
		Stadium shape = new Stadium();
		shape.radius = (90f + hash % 21) * scale;
		shape.straight = (40f + (hash >> 5) % 51) * scale;
		shape.turn = Quaternion.Euler(0f, (hash >> 11) % 360, 0f);
		return shape;
	}

	static List<Vector3> ControlPoints(Stadium _shape)
	{
		// Produces 24 points spaced Length/24 apart, starting 0.6 of a straight into the loop.
		// With straight 50 the first point is at s = 30, which is x 5 on the bottom straight.
		const int count = 24;
		float start = _shape.straight * 0.6f;
		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < count; i++)
			points.Add(_shape.Point(start + _shape.Length * i / count));
		return points;
	}

	static uint Hash(string _text)
	{
		// This is 32-bit FNV-1a over the string's UTF-16 chars, with the standard offset basis and
		// prime. The multiply wraps modulo 2^32 in C#'s default unchecked context.
		uint hash = 2166136261;
		foreach (char c in _text)
		{
			hash ^= c;
			hash *= 16777619;
		}
		return hash;
	}

	static void NitroPads(GameObject _circuit, Stadium _shape, Blackboard.ScenarioType _scenario)
	{
		// The vehicle prefab's Rigidbody mass scales the pad force. A missing prefab or a missing
		// body falls back to mass 1.
		GameObject vehicle = RacePrefabs.Load(vehicleFolders[(int)_scenario] + "/vehicle");
		Rigidbody body = vehicle != null ? vehicle.GetComponent<Rigidbody>() : null;
		float mass = body != null ? body.mass : 1f;
		float boostSpeed = _scenario == Blackboard.ScenarioType.WATER ? 24f : 28f;

		// second is the distance where the top straight starts. Pads go at 90% of the bottom
		// straight and at 30% and 70% of the top straight.
		float second = _shape.straight + Mathf.PI * _shape.radius;
		float[] places = { _shape.straight * 0.9f, second + _shape.straight * 0.3f, second + _shape.straight * 0.7f };
		for (int i = 0; i < places.Length; i++)
		{
			Vector3 point = _shape.Point(places[i]);
			// The pad faces the point one unit further along, so it points the way the loop runs.
			// On a curve this direction is a short chord, close to the tangent.
			Vector3 forward = _shape.Point(places[i] + 1f) - point;
			GameObject pad = Node(_circuit, "Nitro" + (i + 1), Vector3.zero);
			// Each pad sits on the Ignore Raycast layer as a 2.5 by 1 by 2 trigger, lifted 0.5
			// above the track.
			pad.layer = LayerMask.NameToLayer("Ignore Raycast");
			pad.transform.position = point + Vector3.up * 0.5f;
			pad.transform.rotation = Quaternion.LookRotation(forward);
			BoxCollider box = pad.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(2.5f, 1f, 2f);
			TurboTrigger trigger = pad.AddComponent<TurboTrigger>();
			// boostSpeed × mass / fixedDeltaTime is the force that, held for one physics step,
			// changes a body of that mass by boostSpeed. With mass 1000, speed 28 and a step of
			// 0.02 it is 1,400,000. The step length is read once, when the scene is built.
			trigger.force = boostSpeed * mass / Time.fixedDeltaTime;
			trigger.maxSpeed = boostSpeed;
			trigger.particlesPrefab = RacePrefabs.Load(RacePrefabs.turboParticles);
		}
	}

	static Display Display2D(Blackboard.ScenarioType _scenario)
	{
		// The HUD root sits at hudOrigin with a 2D camera limited to the HUD layer, a FovFixer and
		// an input manager. The FovFixer must exist before Hud runs, because Hud reads it from the
		// camera's object.
		int hud = RacePrefabs.hudLayer;
		GameObject root = new GameObject("Camera2D");
		root.layer = hud;
		root.transform.position = hudOrigin;
		Camera camera2D = Camera2D(root, 1 << hud, 1f);
		root.AddComponent<FovFixer>();
		root.AddComponent<InputManager>();

		// The Display object stays outside the HUD root. It carries an Animator and the prefab
		// references loaded from RacePrefabs.
		GameObject displayObject = new GameObject("Display");
		Display display = displayObject.AddComponent<Display>();
		displayObject.AddComponent<Animator>();
		display.camera2D = camera2D;
		display.cameraPrefab = RacePrefabs.Load(RacePrefabs.raceCamera);
		display.topBarPrefab = RacePrefabs.Load(RacePrefabs.topBar);
		display.carMarkerPrefab = RacePrefabs.Load(RacePrefabs.carMarker);
		display.directionMarkerPrefab = RacePrefabs.Load(RacePrefabs.directionMarker);
		display.fingerMarkerPrefab = RacePrefabs.Load(RacePrefabs.fingerMarker);
		display.trackHelperPrefab = RacePrefabs.Load(RacePrefabs.trackHelper);

		display.hud = Hud(root, display, camera2D);
		display.markers = Node(root, "Markers", Vector3.zero).transform;
		display.topBarReference = Node(root, "TopBarReference", new Vector3(0f, 290f, uiDepth)).transform;
		// Hidden deactivates the object and returns its transform, so these messages exist from
		// the start but are switched off.
		display.finalLapTxt = Hidden(Text(root, "FinalLap", new Vector3(0f, 120f, uiDepth), "FINAL LAP").gameObject);
		display.wrongWayTxt = Hidden(Text(root, "WrongWay", new Vector3(0f, 180f, uiDepth), "WRONG WAY").gameObject);
		display.assynchMultiplayerMessage = Text(root, "MultiplayerMessage", new Vector3(0f, 60f, uiDepth), "");
		display.assynchMultiplayerMessage.gameObject.SetActive(false);

		GameObject feedback = Node(root, "FeedbackMessages", new Vector3(-300f, 120f, uiDepth));
		display.feedbackMsgManager = feedback.AddComponent<FeedbackMsgManager>();
		// The feedback message list starts empty.
		display.feedbackMsgManager.messages = new List<FeedbackMsg>();
		display.feedbackMsgManager.feedbackMsgPrefab = RacePrefabs.Load(RacePrefabs.feedbackMsg);

		display.rankings = Rankings(root);
		return display;
	}

	static Transform Hidden(GameObject _go)
	{
		_go.SetActive(false);
		return _go.transform;
	}

	static HUDRace Hud(GameObject _root, Display _display, Camera _camera2D)
	{
		GameObject go = Node(_root, "HUD", new Vector3(0f, 0f, uiDepth));
		HUDRace hud = go.AddComponent<HUDRace>();
		// The HUD guide gets the FovFixer that Display2D added to the camera's object.
		go.AddComponent<HUDGuide>().fovFixer = _camera2D.GetComponent<FovFixer>();

		GameObject position = Node(go, "positionPivot_anchor", new Vector3(-420f, 270f, 0f));
		hud.position = Text(position, "Position", Vector3.zero, "");
		hud.positionSuffix = Text(position, "PositionSuffix", new Vector3(30f, 10f, 0f), "");

		GameObject laps = Node(go, "lapsPivot_anchor", new Vector3(380f, 270f, 0f));
		Text(laps, "LapsTitle", new Vector3(-70f, 0f, 0f), "LAP");
		hud.laps = Text(laps, "Laps", Vector3.zero, "");
		Text(laps, "LapsSeparator", new Vector3(20f, 0f, 0f), "/");
		hud.totalLaps = Text(laps, "TotalLaps", new Vector3(40f, 0f, 0f), "");

		GameObject time = Node(go, "TimePivot_anchor", new Vector3(0f, 280f, 0f));
		hud.time = Text(time, "Time", Vector3.zero, "");

		GameObject buttons = Node(go, "buttonsPivot_anchor", new Vector3(430f, 120f, 0f));
		// The three buttons pass null labels and are sized 80 by 80 with depth 10, stacked 100
		// apart downward.
		hud.pauseButton = Button<BoundingBoxButton>(buttons, "PauseButton", Vector3.zero, new Vector3(80f, 80f, 10f), null);
		hud.resetButton = Button<BoundingBoxButton>(buttons, "ResetButton", new Vector3(0f, -100f, 0f), new Vector3(80f, 80f, 10f), null);
		hud.cameraButton = Button<BoundingBoxButton>(buttons, "CameraButton", new Vector3(0f, -200f, 0f), new Vector3(80f, 80f, 10f), null);

		GameObject countdown = Node(go, "countdownPivot_anchor", new Vector3(0f, 40f, 0f));
		hud.countdown = Node(countdown, "Countdown", Vector3.zero).AddComponent<Countdown>();
		hud.countdown.gameObject.AddComponent<exSprite>();
		// There is one entry per count, in display order 3, 2, 1, GO, and the array size matches
		// the four strings.
		hud.countdown.sprites = new Countdown.Count[4];
		string[] counts = { "3", "2", "1", "GO" };
		for (int i = 0; i < counts.Length; i++)
		{
			hud.countdown.sprites[i] = new Countdown.Count();
			hud.countdown.sprites[i].sprite = counts[i];
		}

		GameObject wheels = Node(go, "wheelPivot_anchor", new Vector3(0f, -150f, 0f));
		hud.wheelPivotLeft = Node(wheels, "WheelPivotLeft", new Vector3(-330f, 0f, 0f)).transform;
		hud.wheelPivotRight = Node(wheels, "WheelPivotRight", new Vector3(330f, 0f, 0f)).transform;
		// The wheel starts hidden under the left pivot; the right pivot at x 330 is the mirrored
		// spot.
		hud.wheel = Button<HUDWheel>(hud.wheelPivotLeft.gameObject, "Wheel", Vector3.zero, new Vector3(220f, 220f, 10f), null);
		hud.wheel.gameObject.SetActive(false);

		GameObject brakes = Node(go, "brakesPivot_anchor", new Vector3(0f, -270f, 0f));
		// i = 0 makes the left brake at x -400 and i = 1 the right brake at 400. The loop writes
		// into the display's brakeButtons, which must already hold two slots.
		for (int i = 0; i < 2; i++)
		{
			HoldButton brake = Button<HoldButton>(brakes, i == 0 ? "BrakeLeft" : "BrakeRight", new Vector3(i == 0 ? -400f : 400f, 0f, 0f), new Vector3(140f, 90f, 10f), null);
			brake.gameObject.AddComponent<MeshRenderer>();
			_display.brakeButtons[i] = brake;
		}

		GameObject steer = Node(go, "steerPivot_anchor", Vector3.zero);
		// The steering nodes are bare nodes, 240 left and right of center.
		Node(steer, "SteerLeft", new Vector3(-240f, 0f, 0f));
		Node(steer, "SteerRight", new Vector3(240f, 0f, 0f));
		return hud;
	}

	static Rankings Rankings(GameObject _root)
	{
		GameObject go = Node(_root, "Rankings", new Vector3(0f, 0f, uiDepth));
		Rankings rankings = go.AddComponent<Rankings>();

		// The end position and the win-or-lose message share y 150, and both start hidden.
		rankings.endPosition = Text(go, "EndPosition", new Vector3(0f, 150f, 0f), "");
		Text(rankings.endPosition.gameObject, "EndPositionSuffix", new Vector3(40f, 15f, 0f), "");
		rankings.endPosition.gameObject.SetActive(false);
		rankings.winLoseMessage = Text(go, "WinLoseMessage", new Vector3(0f, 150f, 0f), "");
		rankings.winLoseMessage.gameObject.SetActive(false);

		GameObject results = Node(go, "RaceResults", new Vector3(150f, 60f, 0f));
		rankings.raceResults = results.AddComponent<RaceResults>();
		rankings.raceResults.rows = new BravoText[6];
		// Six rows sit 40 apart, Row1 at y 0 down to Row6 at y -200.
		for (int i = 0; i < rankings.raceResults.rows.Length; i++)
			rankings.raceResults.rows[i] = Text(results, "Row" + (i + 1), new Vector3(0f, -40f * i, 0f), "");
		results.SetActive(false);

		rankings.scores = Scores(go);
		rankings.markers = Node(go, "RankingsMarkers", Vector3.zero);

		GameObject buttons = Node(go, "RankingsButtons", new Vector3(0f, -250f, 0f));
		rankings.buttons = buttons.transform;
		rankings.buttonMainMenu = Button<BoundingBoxButton>(buttons, "MainMenuButton", new Vector3(-300f, 0f, 0f), new Vector3(200f, 70f, 10f), "Menu");
		rankings.buttonRetry = Button<BoundingBoxButton>(buttons, "RetryButton", Vector3.zero, new Vector3(200f, 70f, 10f), "Retry");
		// The menu, retry and next buttons sit 300 apart at y -250.
		rankings.buttonNext = Button<BoundingBoxButton>(buttons, "NextButton", new Vector3(300f, 0f, 0f), new Vector3(200f, 70f, 10f), "Next");

		// The whole rankings panel starts hidden.
		go.SetActive(false);
		return rankings;
	}

	static Scores Scores(GameObject _rankings)
	{
		GameObject go = Node(_rankings, "Scores", new Vector3(-250f, 60f, 0f));
		Scores scores = go.AddComponent<Scores>();
		// The single score line is a hidden template handed over as scorePrefab. It holds the name
		// at -80, the points at 80 and two particle systems.
		GameObject line = Node(go, "ScoreLine", Vector3.zero);
		ScoreLine scoreLine = line.AddComponent<ScoreLine>();
		scoreLine.nameTxt = Text(line, "ScoreName", new Vector3(-80f, 0f, 0f), "");
		scoreLine.pointsTxt = Text(line, "ScorePoints", new Vector3(80f, 0f, 0f), "");
		scoreLine.particles = Node(line, "Particles", Vector3.zero).AddComponent<ParticleSystem>();
		scoreLine.particles2 = Node(line, "Particles2", Vector3.zero).AddComponent<ParticleSystem>();
		line.SetActive(false);
		scores.scorePrefab = line;
		// Both totals start as "0", coins at y -220 and diamonds at y -260.
		scores.totalText = Text(go, "TotalCoins", new Vector3(80f, -220f, 0f), "0");
		scores.total2Text = Text(go, "TotalDiamonds", new Vector3(80f, -260f, 0f), "0");
		return scores;
	}

	static PauseMenu PauseMenu()
	{
		// Builds the race's pause screen on the UI layer at pauseOrigin with its own camera and
		// input. Unlike the menu's options screen, its resume, retry and exit buttons are not
		// hidden.
		int ui = RacePrefabs.uiLayer;
		GameObject go = new GameObject("PauseMenu");
		go.layer = ui;
		go.transform.position = pauseOrigin;
		Camera2D(go, 1 << ui, 2f);
		go.AddComponent<InputManager>();
		go.AddComponent<HUDGuide>();

		GameObject buttons = Node(go, "pauseButtonsPivot_anchor", new Vector3(0f, 150f, uiDepth));
		Text(buttons, "PauseTitle", new Vector3(0f, 100f, 0f), "PAUSE");
		BoundingBoxButton resume = Button<BoundingBoxButton>(buttons, "ResumeButton", new Vector3(-250f, 0f, 0f), new Vector3(200f, 70f, 10f), "Resume");
		BoundingBoxButton retry = Button<BoundingBoxButton>(buttons, "PauseRetryButton", Vector3.zero, new Vector3(200f, 70f, 10f), "Retry");
		BoundingBoxButton exit = Button<BoundingBoxButton>(buttons, "PauseExitButton", new Vector3(250f, 0f, 0f), new Vector3(200f, 70f, 10f), "Exit");

		GameObject options = Node(go, "optionsPivot_anchor", new Vector3(0f, -80f, uiDepth));
		ToggleBoundingboxButton control = Toggle(options, "ControlToggle", new Vector3(-250f, 60f, 0f), "touch", "wheel", "gamepad", "ai");
		ToggleBoundingboxButton wheelPosition = Toggle(options, "WheelPositionToggle", new Vector3(0f, 60f, 0f), "left", "right");
		ToggleBoundingboxButton wheelSize = Toggle(options, "WheelSizeToggle", new Vector3(250f, 60f, 0f), "big", "small");
		ToggleBoundingboxButton language = Toggle(options, "LanguageToggle", new Vector3(-250f, -20f, 0f), "english", "spanish", "french", "german", "italian");

		// The sliders come from Button<Slider> with a 40 by 40 by 10 size and a 200 by 0 slider
		// size. Each fill sits one unit behind at its slider's position.
		Slider music = Button<Slider>(options, "MusicSlider", new Vector3(-100f, -100f, 0f), new Vector3(40f, 40f, 10f), null);
		music.size = new Vector2(200f, 0f);
		BravoText musicText = Text(options, "MusicVolume", new Vector3(-220f, -100f, 0f), "");
		exSpriteBorder musicFill = Node(options, "MusicFill", new Vector3(-100f, -100f, 1f)).AddComponent<exSpriteBorder>();
		Slider fx = Button<Slider>(options, "FxSlider", new Vector3(-100f, -170f, 0f), new Vector3(40f, 40f, 10f), null);
		fx.size = new Vector2(200f, 0f);
		BravoText fxText = Text(options, "FxVolume", new Vector3(-220f, -170f, 0f), "");
		exSpriteBorder fxFill = Node(options, "FxFill", new Vector3(-100f, -170f, 1f)).AddComponent<exSpriteBorder>();

		BoundingBoxButton logout = Button<BoundingBoxButton>(options, "FacebookLogout", new Vector3(250f, -20f, 0f), new Vector3(200f, 50f, 10f), null);
		BoundingBoxButton google = Button<BoundingBoxButton>(options, "GoogleSignIn", new Vector3(250f, -100f, 0f), new Vector3(200f, 50f, 10f), null);

		// The PauseMenu component is added after all its controls exist, and then every field is
		// wired.
		PauseMenu menu = go.AddComponent<PauseMenu>();
		menu.resumeButton = resume;
		menu.retryButton = retry;
		menu.exitButton = exit;
		menu.toggleControlButton = control;
		menu.toggleWheelPosition = wheelPosition;
		menu.toggleWheelSize = wheelSize;
		menu.toggleLanguageButton = language;
		menu.facebookLogout = logout;
		menu.googleSignIn = google;
		menu.musicVolumeSlider = music;
		menu.musicVolumeSliderTxt = musicText;
		menu.fxVolumeSlider = fx;
		menu.fxVolumeSliderTxt = fxText;
		menu.musicFill = musicFill;
		menu.fxFill = fxFill;

		// Every child is put on the UI layer, the layer in the pause camera's mask.
		TRN2Utils.ChangeLayerRecursively(go, ui);
		// The pause menu starts hidden.
		go.SetActive(false);
		return menu;
	}

	public static void Gifts(GameHost _host)
	{
		// The gift scene keeps the same persistent objects as the tracks and builds its own 2D
		// camera on the UI layer at hudOrigin.
		Scenes.KeptObjects(_host);

		int ui = RacePrefabs.uiLayer;
		GameObject root = new GameObject("GiftCamera");
		root.layer = ui;
		root.transform.position = hudOrigin;
		Camera2D(root, 1 << ui, 1f);
		root.AddComponent<InputManager>();

		// The top bar is a copy of the race top bar prefab, placed at y 290, and its back button
		// is hidden here.
		GameObject bar = Object.Instantiate(RacePrefabs.Load(RacePrefabs.topBar));
		bar.name = "TopBar";
		bar.transform.parent = root.transform;
		bar.transform.localPosition = new Vector3(0f, 290f, uiDepth);
		bar.GetComponent<TopBar>().backButton.gameObject.SetActive(false);

		GameObject panel = Node(root, "Gifts", new Vector3(0f, 0f, uiDepth));
		Text(panel, "GiftsTitle", new Vector3(0f, 180f, 0f), "GIFTS");

		BoundingBoxButton free = Button<BoundingBoxButton>(panel, "FreeGiftButton", new Vector3(-300f, 20f, 0f), new Vector3(220f, 160f, 10f), "Free gift");
		Node(free.gameObject, "FreeGiftAnim", Vector3.zero).AddComponent<Animator>();
		BravoText waitTime = Text(panel, "WaitTime", new Vector3(-300f, -90f, 0f), "");

		BoundingBoxButton video = Button<BoundingBoxButton>(panel, "VideoButton", new Vector3(0f, 20f, 0f), new Vector3(220f, 160f, 10f), "Watch a video");
		Node(video.gameObject, "VideoAnim", Vector3.zero).AddComponent<Animator>();

		// The same price is printed on the paid button and set as the manager's coin cost, so the
		// shown price and the charged amount stay equal.
		const int price = 500;
		BoundingBoxButton paid = Button<BoundingBoxButton>(panel, "PaidGiftButton", new Vector3(300f, 20f, 0f), new Vector3(220f, 160f, 10f), "Gift");
		Text(paid.gameObject, "GiftPrice", new Vector3(0f, -50f, 0f), price + " coins");

		BoundingBoxButton next = Button<BoundingBoxButton>(panel, "NextButton", new Vector3(0f, -220f, 0f), new Vector3(200f, 70f, 10f), "Next");

		// The panel is also the buttons' parent, so their local positions put the free and paid
		// particles on the free and paid buttons and the coin particles on the video button.
		ParticleSystem freeParticles = Node(panel, "FreeGiftParticles", free.transform.localPosition).AddComponent<ParticleSystem>();
		ParticleSystem paidParticles = Node(panel, "PaidGiftParticles", paid.transform.localPosition).AddComponent<ParticleSystem>();
		GameObject coins = Node(panel, "CoinParticles", video.transform.localPosition);
		coins.AddComponent<ParticleSystem>();
		coins.AddComponent<AudioSource>();
		ParticleForceEditor coinParticles = coins.AddComponent<ParticleForceEditor>();
		coinParticles.cameraUI = root.GetComponent<Camera>();
		coinParticles.destinyCoins = bar.GetComponent<TopBar>().moneyButton.transform;
		// This adds an Animator to the copied top bar's coin counter, which the coin particles
		// target.
		coinParticles.destinyAnimation = bar.GetComponent<TopBar>().moneyButton.gameObject.AddComponent<Animator>();

		// This runs before the manager is created, so only the camera tree moves onto the UI layer
		// and the GiftManager object is left out.
		TRN2Utils.ChangeLayerRecursively(root, ui);

		ManagerGacha2 manager = new GameObject("GiftManager").AddComponent<ManagerGacha2>();
		manager.buttonVideo = video;
		manager.buttonFreeGift = free;
		manager.waitTimeText = waitTime;
		manager.buttonBuyGift = paid;
		manager.next = next;
		manager.coinsSpend = price;
		// The particles are listed in the order free gift, then paid gift.
		manager.buttonParticles = new ParticleSystem[] { freeParticles, paidParticles };
		manager.coinParticles = coinParticles;
	}
}
