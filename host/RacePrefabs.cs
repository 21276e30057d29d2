// The host's race prefabs (what the Unity prefab files would hold): the race camera, the top bar, the markers,
// the track helper and the feedback message, registered by path.
using UnityEngine;
using static SceneParts;

public static class RacePrefabs
{
	/// <summary>
	/// Path constants used both for registering the factories and for loading them through Load.
	/// </summary>
	public const string raceCamera = "Race/RaceCamera";
	public const string topBar = "Race/TopBar";
	public const string carMarker = "Race/CarMarker";
	public const string directionMarker = "Race/DirectionMarker";
	public const string fingerMarker = "Race/FingerMarker";
	public const string trackHelper = "Race/TrackHelper";
	public const string feedbackMsg = "Race/FeedbackMsg";
	public const string turboParticles = "Race/TurboParticles";

	/// <summary>
	/// Read once when the class initializes, and NameToLayer gives -1 for an unknown layer name.
	/// </summary>
	public static readonly int hudLayer = LayerMask.NameToLayer("HUD");
	public static readonly int uiLayer = LayerMask.NameToLayer("UI");

	public static void Register()
	{
		Resources.RegisterPrefab(raceCamera, RaceCamera);
		Resources.RegisterPrefab(topBar, TopBar);
		Resources.RegisterPrefab(carMarker, CarMarker);
		Resources.RegisterPrefab(directionMarker, DirectionMarker);
		Resources.RegisterPrefab(fingerMarker, FingerMarker);
		// TrackHelper and TurboParticles need only their one component, so they are built inline.
		Resources.RegisterPrefab(trackHelper, () => new GameObject("TrackHelper", typeof(TrackHelper)));
		Resources.RegisterPrefab(feedbackMsg, FeedbackMsg);
		Resources.RegisterPrefab(turboParticles, () => new GameObject("TurboParticles", typeof(ParticleSystem)));
	}

	public static GameObject Load(string _path)
	{
		// as returns null rather than throwing when the loaded asset is not a GameObject.
		return Resources.Load(_path) as GameObject;
	}

	static GameObject RaceCamera()
	{
		GameObject go = new GameObject("RaceCamera");
		// The MainCamera tag makes this the Camera.main that GameHost.ScreenPoint falls back to
		// when no camera renders a target's layer.
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.fieldOfView = 30f;
		cam.farClipPlane = 1000f;
		cam.depth = 0f;
		// The mask leaves out HUD and UI, so the HUD-layer prefabs below are not drawn by this
		// camera.
		cam.cullingMask = LayerMask.GetMask("Default", "TransparentFX", "Water", "NitroRadar", "WheelColliders");
		RaceCamera race = go.AddComponent<RaceCamera>();
		race.height = 14f;
		race.camDisp = 5;
		race.margins = new RaceCamera.Margins();
		race.margins.top = 0.15f;
		race.margins.bottom = 0.15f;
		race.margins.left = 0.15f;
		race.margins.right = 0.15f;
		// RaceCamera starts disabled, while SmoothFollow stays enabled but gets no target here.
		race.enabled = false;
		SmoothFollow follow = go.AddComponent<SmoothFollow>();
		follow.distance = 8f;
		follow.height = 5f;
		return go;
	}

	static GameObject TopBar()
	{
		GameObject go = new GameObject("TopBar");
		// This sets only the root, and the recursive call at the end carries the layer to the
		// pivot and buttons made in between.
		go.layer = hudLayer;
		TopBar bar = go.AddComponent<TopBar>();
		GameObject pivot = Node(go, "TopBarPivot", Vector3.zero);
		pivot.AddComponent<HUDGuide>();
		bar.pivot = pivot.transform;
		bar.moneyButton = Money(pivot, "Coins", new Vector3(-260f, 0f, 0f), 0);
		bar.money2Button = Money(pivot, "Diamonds", new Vector3(-60f, 0f, 0f), 1);
		bar.backButton = Button<BoundingBoxButton>(pivot, "BackButton", new Vector3(-420f, 0f, 0f), new Vector3(80f, 60f, 10f), "Back");
		bar.gasButton = Button<BoundingBoxButton>(pivot, "GasButton", new Vector3(160f, 0f, 0f), new Vector3(120f, 60f, 10f), null);
		bar.multiplayerGasButton = Button<BoundingBoxButton>(pivot, "MultiplayerGasButton", new Vector3(320f, 0f, 0f), new Vector3(120f, 60f, 10f), null);
		// The MultiplayerGas node shares the x 320 spot of MultiplayerGasButton.
		bar.multiplayerGas = Node(pivot, "MultiplayerGas", new Vector3(320f, 0f, 0f));
		TRN2Utils.ChangeLayerRecursively(go, hudLayer);
		return go;
	}

	static GameObject CarMarker()
	{
		GameObject go = new GameObject("CarMarker");
		CarMarker marker = go.AddComponent<CarMarker>();
		marker.text = Text(go, "MarkerText", new Vector3(0f, 30f, 0f), "", true);
		TRN2Utils.ChangeLayerRecursively(go, hudLayer);
		return go;
	}

	static GameObject DirectionMarker()
	{
		GameObject go = new GameObject("DirectionMarker");
		DirectionMarker marker = go.AddComponent<DirectionMarker>();
		// The marker child sits 1.25 units ahead along the local forward axis, so it turns with
		// the root.
		marker.marker = Node(go, "Marker", Vector3.forward * 1.25f).transform;
		return go;
	}

	static GameObject FingerMarker()
	{
		GameObject go = new GameObject("FingerMarker");
		FingerMarker marker = go.AddComponent<FingerMarker>();
		// All five nodes start at the local origin.
		marker.nodes = new Transform[5];
		for (int i = 0; i < marker.nodes.Length; i++)
			marker.nodes[i] = Node(go, "Node" + i, Vector3.zero).transform;
		return go;
	}

	static GameObject FeedbackMsg()
	{
		GameObject go = new GameObject("FeedbackMsg");
		FeedbackMsg msg = go.AddComponent<FeedbackMsg>();
		msg.coin = Node(go, "Coin", Vector3.zero).AddComponent<Animation>();
		msg.coinsParticles = Node(go, "CoinsParticles", Vector3.zero).AddComponent<ParticleSystem>();
		GameObject border = Node(go, "Border", Vector3.zero);
		msg.spriteBorder = border.AddComponent<exSpriteBorder>();
		// The feedback text is a child of Border, so it moves with it, while the coins text hangs
		// from the root.
		msg.text = Text(border, "FeedbackText", Vector3.zero, "");
		msg.coinsTxt = Text(go, "FeedbackCoins", Vector3.zero, "");
		// Puts this prefab on the HUD layer like TopBar and CarMarker, while DirectionMarker and
		// FingerMarker keep the default layer of new objects.
		TRN2Utils.ChangeLayerRecursively(go, hudLayer);
		return go;
	}
}
