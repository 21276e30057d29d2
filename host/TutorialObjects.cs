// The host: the tutorial objects of the main_menu and track scenes (what the Unity scene files would hold): each
// tutorial step with the controls it points at, and the tutorial prefab it opens: a camera over the scene's 2D camera,
// the pointer, the rectangle marker, the blocker that keeps touches off the scene and the hole that passes them on.
using UnityEngine;
using static SceneParts;

/// <summary>
/// Creates the tutorial step objects for the menu and race scenes, each as a child of a new
/// "Tutorials" object, and hands every step the scene controls and the tutorial prefab it needs.
/// </summary>
public static class TutorialObjects
{
	/// <summary>
	/// The prefab root sits this far along the 2D camera's forward axis, and its camera node sits
	/// this far back along the root's local z. Because the root copies the camera's rotation, an
	/// unrotated 2D camera at the origin gives a root at (0,0,250) and a tutorial camera at
	/// (0,0,0).
	/// </summary>
	const float planeDistance = 250f;
	/// <summary>
	/// Cameras with a higher depth render later, so this value decides which cameras the tutorial
	/// view is drawn over.
	/// </summary>
	const float cameraDepth = 40f;

	public static void AddToMenu(GameHost _host, MenuState2 _menu)
	{
		// The menu camera is found by object name, so the scene must hold an object named UICamera
		// with a Camera; all menu steps share this one prefab.
		Camera camera2D = GameObject.Find("UICamera").GetComponent<Camera>();
		GameObject prefab = Prefab(camera2D);
		MenuCameraController controller = Object.FindObjectOfType<MenuCameraController>();
		// Every tier button comes from the first tier node, and the career button is the first
		// main-menu option.
		TierNode tier = _menu.stateCareer.careerMap.tierNodes[0];
		GameObject career = _menu.stateMainMenu.options[0].gameObject;
		BoundingBoxButton goButton = _menu.stateCareer.gobutton;
		GameObject root = new GameObject("Tutorials");

		TutorialRacingSeries series = Step<TutorialRacingSeries>(root);
		series.tutorialPrefab = prefab;
		series.menuState2 = _menu;
		series.camera2D = series.camera3D = camera2D;
		series.menuBottomBar = _menu.bottomBar;
		series.careerButton = career;
		series.tierNode = tier.transform;
		series.f1RacesButton = tier.F1Race;
		series.goButton = goButton;
		series.menuCameraController = controller;

		TutorialOffroad offroad = Step<TutorialOffroad>(root);
		offroad.tutorialPrefab = prefab;
		offroad.menuState2 = _menu;
		offroad.camera2D = offroad.camera3D = camera2D;
		offroad.menuBottomBar = _menu.bottomBar;
		offroad.careerButton = career;
		offroad.goButton = goButton;
		offroad.menuCameraController = controller;

		TutorialBoats boats = Step<TutorialBoats>(root);
		boats.tutorialPrefab = prefab;
		boats.menuState2 = _menu;
		boats.camera2D = boats.camera3D = camera2D;
		boats.menuBottomBar = _menu.bottomBar;
		boats.careerButton = career;
		boats.goButton = goButton;
		boats.menuCameraController = controller;

		TutorialBosses bosses = Step<TutorialBosses>(root);
		bosses.tutorialPrefab = prefab;
		bosses.menuState2 = _menu;
		bosses.camera2D = bosses.camera3D = camera2D;
		bosses.menuBottomBar = _menu.bottomBar;
		bosses.careerButton = career;
		// The other steps take the tier node's Transform, but this step takes the TierNode
		// component itself.
		bosses.tierNode = tier;
		bosses.f1RacesButton = tier.F1Race;
		bosses.f1BossButton = tier.F1Boss;
		bosses.dirtRacesButton = tier.OffroadRace;
		bosses.dirtBossButton = tier.OffroadBoss;
		bosses.boatRacesButton = tier.BoatRace;
		bosses.boatBossButton = tier.BoatBoss;
		bosses.goButton = goButton;
		bosses.menuCameraController = controller;

		TutorialShop shop = Step<TutorialShop>(root);
		shop.tutorialPrefab = prefab;
		shop.menuState2 = _menu;
		shop.camera2D = shop.camera3D = camera2D;
		shop.menuBottomBar = _menu.bottomBar;
		shop.workshopButton = _menu.stateMainMenu.options[1].gameObject;
		shop.carSelectOk = _menu.stateWorkshopCarSelect.options[0].gameObject;
		shop.chassisButton = _menu.stateWorkshop.carIcons[0].gameObject;
		shop.chassisButtonBoat = _menu.stateWorkshop.boatIcons[0].gameObject;
		// The build name picks either the boat icons or the car icons, and the last icon is the
		// customize button: with four icons it is index 3.
		Transform[] icons = _host.build == "boat" ? _menu.stateWorkshop.boatIcons : _menu.stateWorkshop.carIcons;
		shop.customizeButton = icons[icons.Length - 1].gameObject;
		shop.decalButton = (_host.build == "boat" ? _menu.stateWorkshopCustomizeCar.optionsBoat : _menu.stateWorkshopCustomizeCar.optionsCars)[0].gameObject;
		shop.buyButton = _menu.stateWorkshopParts.buyButton.coinsButton;
		shop.buyButton2 = _menu.stateWorkshopParts.buyButton.diamondsButton;
		shop.equipButton = _menu.stateWorkshopParts.equipButton;
		shop.backButon = _menu.backButton;
		shop.careerButton = career;
		shop.f1BossButton = tier.F1Boss;
		shop.dirtBossButton = tier.OffroadBoss;
		shop.boatBossButton = tier.BoatBoss;
		shop.goButton = goButton;
		shop.tierNode = tier.transform;
		shop.f1RacesButton = tier.F1Race;
		shop.menuCameraController = controller;

		Step<TutorialEnd>(root);
	}

	public static void AddToRace(GameHost _host, RaceState _race)
	{
		GameObject root = new GameObject("Tutorials");
		// The null check comes first because FirstRaceScene also reads Blackboard.Instance. The
		// controls step needs the saved Controls state and needs the first race scene to be the
		// active scene.
		if (Blackboard.Instance != null && Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Controls
			&& UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == FirstRaceScene())
		{
			TutorialControls controls = Step<TutorialControls>(root);
			// The prefab here is built from the race display's own 2D camera rather than from a
			// camera found by name.
			controls.tutorialPrefab = Prefab(_race.display.camera2D);
			controls.raceState = _race;
		}
		Step<TutorialF1Race>(root).raceState = _race;
		Step<TutorialBossRaceLosing>(root).raceState = _race;
		Step<TutorialBossRaceWinning>(root).raceState = _race;
		Step<TutorialDailiesAndMultiplayer>(root).raceState = _race;
	}

	/// <summary>
	/// Casts the build integer to a scenario type, which indexes the first tier's races, so build 1
	/// reads tierRaces[1]. The first circuit of the first ladder race names the stage, and that
	/// stage's scene is returned as a string.
	/// </summary>
	static string FirstRaceScene()
	{
		Blackboard.ScenarioType category = (Blackboard.ScenarioType)BuildManager.Instance.GetIntBuild();
		CareerDef.Circuit circuit = Blackboard.Instance.careerDef.tier[0].tierRaces[(int)category].ladderRaces.races[0].circuits[0];
		return "" + Blackboard.Instance.stagesDef2.GetStage(category, circuit.stage).scene;
	}

	/// <summary>
	/// Unity runs Awake inside AddComponent on an active object, so the fields the callers set
	/// afterwards are still unset at that point.
	/// </summary>
	static T Step<T>(GameObject _root) where T : MonoBehaviour
	{
		GameObject step = new GameObject(typeof(T).Name);
		step.transform.parent = _root.transform;
		return step.AddComponent<T>();
	}

	static GameObject Prefab(Camera _camera2D)
	{
		return Engine.BuildAsset(() =>
		{
			// The tutorial camera renders only this layer; layer index 8, for example, gives the
			// mask 1 << 8 = 256.
			int layer = LayerMask.NameToLayer("Tutorial");
			Transform view = _camera2D.transform;
			GameObject root = new GameObject("Tutorial");
			root.layer = layer;
			root.transform.position = view.position + view.forward * planeDistance;
			root.transform.rotation = view.rotation;
			Tutorial tutorial = root.AddComponent<Tutorial>();

			GameObject cameraObject = Node(root, "TutorialCamera", new Vector3(0f, 0f, -planeDistance));
			Camera camera = cameraObject.AddComponent<Camera>();
			// Copying the projection and clip planes makes the tutorial camera frame the same view
			// as the 2D camera it overlays.
			camera.orthographic = _camera2D.orthographic;
			camera.orthographicSize = _camera2D.orthographicSize;
			camera.nearClipPlane = _camera2D.nearClipPlane;
			camera.farClipPlane = _camera2D.farClipPlane;
			camera.depth = cameraDepth;
			camera.cullingMask = 1 << layer;
			cameraObject.AddComponent<InputManager>();
			cameraObject.AddComponent<TutorialCamera>();
			tutorial.tutorialCamera = camera;

			GameObject hole = Node(root, "TutorialHole", Vector3.zero);
			hole.AddComponent<BoxCollider>().size = Vector3.zero;
			tutorial.tutorialUIControl = hole.AddComponent<TutorialUIControl>();

			GameObject marker = Node(root, "RectangleMarker", Vector3.zero);
			RectangleMarker rectangle = marker.AddComponent<RectangleMarker>();
			// The four corners start at the marker's origin, and the pointer shares this marker.
			rectangle.topLeft = Node(marker, "TopLeft", Vector3.zero).transform;
			rectangle.topRight = Node(marker, "TopRight", Vector3.zero).transform;
			rectangle.bottomLeft = Node(marker, "BottomLeft", Vector3.zero).transform;
			rectangle.bottomRight = Node(marker, "BottomRight", Vector3.zero).transform;
			tutorial.rectangleMarker = rectangle;

			GameObject pointerObject = Node(root, "TutorialPointer", Vector3.zero);
			TutorialPointer pointer = pointerObject.AddComponent<TutorialPointer>();
			pointer.sprite = Node(pointerObject, "Arrow", Vector3.zero).AddComponent<exSprite>();
			pointer.rectangle = rectangle;
			pointerObject.SetActive(false);
			tutorial.tutorialPointer = pointer;

			// The blocker sits 10 units farther from the tutorial camera than the hole and spans
			// 4000 by 4000. A ray from the camera therefore meets the hole first where the two
			// overlap, and meets the blocker everywhere else.
			GameObject blocker = Node(root, "TutorialBlocker", new Vector3(0f, 0f, 10f));
			blocker.AddComponent<BoxCollider>().size = new Vector3(4000f, 4000f, 1f);
			blocker.AddComponent<UIControl>();
			tutorial.blocker = blocker.GetComponent<Collider>();
			return root;
		});
	}
}
