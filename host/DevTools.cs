// The host's developer tools (what a developer would drop into a track scene): the balance menu of sliders,
// the debug drawer, the FPS counter, the handicap test and a test car driven by the keys and tuned by CarConfig.
using System.Collections.Generic;
using UnityEngine;
using static SceneParts;

public static class DevTools
{
	/// <summary>
	/// Layer of every debug menu object. Menu gives its camera the mask 1 &lt;&lt; 30, which draws
	/// only this layer, and TestCar's camera mask of Default and Water leaves it out.
	/// </summary>
	public const int debugLayer = 30;
	static readonly Vector3 menuOrigin = new Vector3(0f, 7000f, 0f);
	/// <summary>
	/// TestCar indexes this array by (int)scenario, so the order must follow the ScenarioType
	/// values: value 1 loads "Offroad/vehicle".
	/// </summary>
	static readonly string[] vehicleFolders = { "F1", "Offroad", "Boat" };
	const float uiDepth = 100f;

	/// <summary>
	/// Needs a RaceState and a CircuitConf in the loaded scene. Without them, FindObjectOfType
	/// returns null and the member access that follows throws.
	/// </summary>
	public static void Add(GameHost _host)
	{
		RaceState race = Object.FindObjectOfType<RaceState>();
		Blackboard.ScenarioType scenario = race.scenarioType;
		Menu();
		// The property is read only for what its getter does, and the value is thrown away.
		_ = DebugDrawer.Instance;
		new GameObject("FpsCounter").AddComponent<FpsCounter2>();
		HandicapTest(scenario);
		TestCar(scenario, Object.FindObjectOfType<CircuitConf>().circuit.controlPoints);
	}

	static void Menu()
	{
		GameObject root = new GameObject("DebugMenu");
		root.layer = debugLayer;
		root.transform.position = menuOrigin;
		Camera2D(root, 1 << debugLayer, 3f);
		root.AddComponent<InputManager>();

		DebugMenu menu = root.AddComponent<DebugMenu>();
		menu.speed = Setter(root, "Speed", 0, 0f, 1f, 0f);
		menu.acceleration = Setter(root, "Acceleration", 1, 0f, 1f, 0f);
		menu.handling = Setter(root, "Handling", 2, 0f, 1f, 0f);
		menu.CPUspeed = Setter(root, "CPU speed", 3, 0f, 1f, 0f);
		menu.CPUacceleration = Setter(root, "CPU acceleration", 4, 0f, 1f, 0f);
		menu.CPUhandling = Setter(root, "CPU handling", 5, 0f, 1f, 0f);
		menu.offset = Setter(root, "Offset", 6, -10f, 10f, 0f);
		menu.hardPathOffset = Setter(root, "Hard path offset", 7, -10f, 10f, 0f);
		menu.minDist = Setter(root, "Min dist", 8, 0f, 50f, 5f);
		menu.minHandicap = Setter(root, "Min handicap", 9, -1f, 0f, 0f);
		menu.maxDist = Setter(root, "Max dist", 10, 0f, 200f, 50f);
		menu.maxHandicap = Setter(root, "Max handicap", 11, 0f, 1f, 0f);
		menu.goButton = Button<BoundingBoxButton>(root, "GoButton", new Vector3(0f, -240f, uiDepth), new Vector3(120f, 50f, 10f), "GO");
		// Runs after all the nodes exist. Setting root.layer above covers only the root, not the
		// slider and text children that the helpers make.
		TRN2Utils.ChangeLayerRecursively(root, debugLayer);
	}

	static DebugMenu.Setter Setter(GameObject _root, string _name, int _index, float _min, float _max, float _default)
	{
		// Indices 0 to 5 fill a left column at x -300 and indices 6 to 11 a right column at x 60,
		// each row 70 lower than the one before, starting from y 200. For example, index 8 gives x
		// 60 and y 200 - 70 * 2 = 60.
		GameObject node = Node(_root, _name, new Vector3(_index < 6 ? -300f : 60f, 200f - 70f * (_index % 6), uiDepth));
		Text(node, "Label", new Vector3(0f, 25f, 0f), _name);
		Slider slider = Button<Slider>(node, "Slider", Vector3.zero, new Vector3(30f, 30f, 10f), null);
		slider.size = new Vector2(180f, 0f);
		Text(node, "valueTxt", new Vector3(220f, 0f, 0f), "");

		// Carries the node together with the slider's range and start value. For example, Min dist
		// runs from 0 to 50 and starts at 5, while Max dist runs from 0 to 200 and starts at 50.
		DebugMenu.Setter setter = new DebugMenu.Setter();
		setter.node = node;
		setter.min = _min;
		setter.max = _max;
		setter.defaultValue = _default;
		return setter;
	}

	static void HandicapTest(Blackboard.ScenarioType _scenario)
	{
		// Reads the first tier of the career data and takes the ladder races that sit at the
		// scenario's index.
		CareerDef.LadderRace.RaceSet[] races = Blackboard.LoadData<CareerDef>("career").tier[0].tierRaces[(int)_scenario].ladderRaces.races;
		RaceConfigTest test = new GameObject("RaceConfigTest").AddComponent<RaceConfigTest>();
		test.races = new Blackboard.RaceConfig.CPUSettings[races.Length];
		for (int i = 0; i < races.Length; i++)
			test.races[i] = races[i].cpuSettings;
		// Selects the second ladder race and puts the player 0.02 above its handicap value, so the
		// ladder needs at least two races or the index throws.
		test.raceIdx = 1;
		test.player = StateCareer.HandicapToFloat(test.races[1]) + 0.02f;
	}

	static void TestCar(Blackboard.ScenarioType _scenario, List<Vector3> _track)
	{
		// Starts at the middle control point, facing the next one: with 10 points, that is point 5
		// toward point 6. The list needs at least three points for index Count / 2 + 1 to exist.
		Vector3 from = _track[_track.Count / 2];
		Vector3 to = _track[_track.Count / 2 + 1];
		// The path becomes, for example, "F1/vehicle", and the cast requires the loaded asset to
		// be a GameObject.
		GameObject car = (GameObject)Object.Instantiate(Resources.Load(vehicleFolders[(int)_scenario] + "/vehicle"));
		car.name = "TestCar";
		car.transform.position = from + Vector3.up * 0.1f;
		car.transform.rotation = Quaternion.LookRotation(to - from);
		Rigidbody body = car.GetComponent<Rigidbody>();
		// Lets physics move the car, so the forces from the keyboard control take effect.
		body.isKinematic = false;

		GameObject camera = new GameObject("TestCarCamera");
		Camera cam = camera.AddComponent<Camera>();
		cam.fieldOfView = 60f;
		// Cameras with lower depth render first, so this view lies under any camera of higher
		// depth, such as the race camera at depth 0.
		cam.depth = -1f;
		cam.cullingMask = LayerMask.GetMask("Default", "Water");
		// The start pose, 5 up and 8 back in car space, matches the follow height and distance set
		// below, so the view does not jump on the first frame.
		camera.transform.position = car.transform.TransformPoint(new Vector3(0f, 5f, -8f));
		camera.transform.LookAt(car.transform);
		SmoothFollow follow = camera.AddComponent<SmoothFollow>();
		follow.target = car.transform;
		follow.distance = 8f;
		follow.height = 5f;

		KeyboardVehicleControl keys = car.AddComponent<KeyboardVehicleControl>();
		keys.cam = camera.AddComponent<TRN2Camera>();

		SimpleCar simpleCar = car.GetComponent<SimpleCar>();
		// Vehicles without a SimpleCar keep the keys and the camera but get no CarConfig.
		if (simpleCar == null)
			return;
		GameObject cog = new GameObject("COG");
		cog.transform.parent = car.transform;
		// COG copies the local position of the car's SimpleCar.CM transform.
		cog.transform.localPosition = simpleCar.CM.localPosition;
		CarConfig config = car.AddComponent<CarConfig>();
		config.maxSpeed = simpleCar.topSpeed;
		config.accel = simpleCar.pushForce;
		// Each side stiffness comes from the first collider of its axle, while the forward
		// stiffness is read from axle index 0 alone.
		config.frontStiffnes = simpleCar.wheelAxis[(int)SimpleCar.WheelsPosition.Front].colliders[0].sidewaysFriction.stiffness;
		config.rearStiffnes = simpleCar.wheelAxis[(int)SimpleCar.WheelsPosition.Rear].colliders[0].sidewaysFriction.stiffness;
		config.forwardStiffnes = simpleCar.wheelAxis[0].colliders[0].forwardFriction.stiffness;
	}
}
