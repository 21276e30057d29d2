// The host's vehicle prefabs (what the Unity prefab files under Resources would hold): the vehicle bases with
// their part pivots, physics and the cars' drift marks, a blank model for every part the specs list, and the TextureUpdater.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using static SceneParts;

/// <summary>
/// Registers prefab builders for the vehicle bases, the texture updater and one placeholder box
/// model per part listed in vehicle_specs.
/// </summary>
public static class VehiclePrefabs
{
	/// <summary>
	/// Both arrays are indexed by the loop counter that Register casts to ScenarioType, so their
	/// order must follow that enum; the boat's wheel radius is 0.
	/// </summary>
	static readonly string[] folders = { "F1", "Offroad", "Boat" };
	static readonly float[] wheelRadius = { 0.25f, 0.3f, 0f };

	public static void Register()
	{
		Resources.RegisterPrefab("TextureUpdater", () => new GameObject("TextureUpdater", typeof(TextureUpdater)));
		Resources.RegisterPrefab("F1/vehicle", () => Car("F1", wheelRadius[0]));
		Resources.RegisterPrefab("Offroad/vehicle", () => Car("Offroad", wheelRadius[1]));
		Resources.RegisterPrefab("Boat/vehicle", Boat);

		// Models are registered per scenario from the specs file, whose categories are keyed by
		// the scenario's string name.
		VehicleSpecs specs = JsonConvert.DeserializeObject<VehicleSpecs>(Resources.Load<TextAsset>("vehicle_specs").text);
		for (int i = 0; i < folders.Length; i++)
		{
			// Each scenario gets one plain white 8x8 texture and one Diffuse material, shared by
			// all of its models.
			Texture2D diffuse = new Texture2D(8, 8);
			Color[] white = new Color[64];
			for (int p = 0; p < white.Length; p++)
				white[p] = Color.white;
			diffuse.SetPixels(white);
			diffuse.Apply();
			Material material = new Material(Shader.Find("Diffuse"));
			material.SetTexture("_MainTex", diffuse);

			foreach (KeyValuePair<string, List<VehicleSpecs.PartSpec>> part in specs.categories[VehicleSpecs.CategoryToStr((Blackboard.ScenarioType)i)])
			{
				// Skin entries get no model.
				if (part.Key == "skin")
					continue;
				Vector3 size = PartSize(part.Key, wheelRadius[i]);
				for (int idx = 0; idx < part.Value.Count; idx++)
				{
					// Each entry is named by part and index, so three wheel specs under F1
					// register F1/wheel_0 to F1/wheel_2. The variables name, size and material are
					// declared inside the loops, so each builder captures its own values.
					string name = part.Key + "_" + idx;
					Resources.RegisterPrefab(folders[i] + "/" + name, () => Model(name, size, material));
				}
			}
		}
	}

	/// <summary>
	/// Gives the box dimensions for each part kind. A wheel's height and length equal its diameter,
	/// which is 0.5 for the F1 radius of 0.25, and any other part is a 0.2 cube.
	/// </summary>
	static Vector3 PartSize(string _part, float _wheelRadius)
	{
		switch (_part)
		{
		case "chassis": return new Vector3(0.7f, 0.25f, 1.8f);
		case "engine": return new Vector3(0.4f, 0.25f, 0.4f);
		case "wheel": return new Vector3(0.2f, _wheelRadius * 2f, _wheelRadius * 2f);
		case "spoiler": return new Vector3(0.8f, 0.05f, 0.25f);
		case "blade": return new Vector3(0.05f, 0.3f, 0.3f);
		default: return new Vector3(0.2f, 0.2f, 0.2f);
		}
	}

	/// <summary>
	/// Builds a box mesh centred on the origin. Bits 0, 1 and 2 of each corner index choose the
	/// positive x, y and z side, so corner 5 (binary 101) is (+x, -y, +z). The triangle list gives
	/// two triangles to each of the six faces.
	/// </summary>
	static GameObject Model(string _name, Vector3 _size, Material _material)
	{
		Vector3 h = _size * 0.5f;
		Vector3[] corners = new Vector3[8];
		for (int i = 0; i < 8; i++)
			corners[i] = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
		Mesh mesh = new Mesh();
		mesh.name = _name;
		mesh.vertices = corners;
		mesh.triangles = new int[] { 0, 2, 3, 0, 3, 1, 5, 7, 6, 5, 6, 4, 4, 6, 2, 4, 2, 0, 1, 3, 7, 1, 7, 5, 1, 5, 4, 1, 4, 0, 2, 6, 7, 2, 7, 3 };

		GameObject model = new GameObject(_name);
		model.AddComponent<MeshFilter>().sharedMesh = mesh;
		model.AddComponent<MeshRenderer>().sharedMaterial = _material;
		return model;
	}

	/// <summary>
	/// Builds a four-wheeled car base with a kinematic body, a driving component, drift marks and
	/// empty pivots for its parts, all raised by the wheel radius.
	/// </summary>
	static GameObject Car(string _name, float _radius)
	{
		GameObject car = new GameObject(_name);
		Rigidbody body = car.AddComponent<Rigidbody>();
		body.mass = 1000f;
		body.drag = 0.1f;
		body.isKinematic = true;
		BoxCollider box = car.AddComponent<BoxCollider>();
		// The 0.3-high box is centred 0.15 above the wheel radius, so its bottom sits at axle
		// height, which is 0.25 for F1.
		box.center = new Vector3(0f, _radius + 0.15f, 0f);
		box.size = new Vector3(0.8f, 0.3f, 1.8f);

		SimpleCar simpleCar = car.AddComponent<SimpleCar>();
		TurnController turnController = car.AddComponent<TurnController>();
		turnController.gizmoOffset = 0.2f;
		turnController.enabled = false;
		simpleCar.CM = Node(car, "CM", new Vector3(0f, _radius, 0f)).transform;
		simpleCar.topSpeed = 25f;
		simpleCar.pushForce = 1000f;
		simpleCar.torqueCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		// Each car gets its own drift-mark object.
		car.AddComponent<DriftMarks2>().driftMarkPrefab = DriftMark();

		CarParts parts = car.AddComponent<CarParts>();
		parts.chassis = Node(car, "chassis", new Vector3(0f, _radius + 0.1f, 0f));
		parts.engine = Node(car, "engine", new Vector3(0f, _radius + 0.3f, -0.45f));
		parts.spoiler = Node(car, "spoiler", new Vector3(0f, _radius + 0.4f, -0.85f));
		parts.wheels = new GameObject[4];

		for (int axis = 0; axis < 2; axis++)
		{
			SimpleCar.WheelsAxis wheelsAxis = new SimpleCar.WheelsAxis();
			wheelsAxis.colliders = new WheelCollider[2];
			wheelsAxis.models = new Transform[2];
			for (int side = 0; side < 2; side++)
			{
				// The axis whose index equals WheelsPosition.Front gets key F and z 0.65. Wheels
				// are stored in parts.wheels at axis * 2 + side, so axis 1, side 0 lands at index
				// 2.
				string key = (axis == (int)SimpleCar.WheelsPosition.Front ? "F" : "R") + (side == 0 ? "L" : "R");
				float x = side == 0 ? -0.45f : 0.45f;
				float z = axis == (int)SimpleCar.WheelsPosition.Front ? 0.65f : -0.65f;

				GameObject wheel = Node(car, "wheel_" + key, new Vector3(x, _radius, z));
				parts.wheels[axis * 2 + side] = wheel;
				wheelsAxis.models[side] = wheel.transform;

				// The collider sits 0.05 above the wheel model and uses the same radius.
				WheelCollider collider = Node(car, "collider_" + key, new Vector3(x, _radius + 0.05f, z)).AddComponent<WheelCollider>();
				collider.radius = _radius;
				collider.suspensionDistance = 0.1f;
				wheelsAxis.colliders[side] = collider;
			}
			simpleCar.wheelAxis[axis] = wheelsAxis;
		}
		return car;
	}

	static GameObject DriftMark()
	{
		GameObject mark = new GameObject("DriftMark");
		CustomLineRender2 line = mark.AddComponent<CustomLineRender2>();
		line.material = new Material(Shader.Find("Unlit/Transparent"));
		line.width = 0.2f;
		return mark;
	}

	/// <summary>
	/// The boat base has no wheels, and its part pivots are fixed offsets along the hull.
	/// </summary>
	static GameObject Boat()
	{
		GameObject boat = new GameObject("Boat");
		Rigidbody body = boat.AddComponent<Rigidbody>();
		body.mass = 150f;
		body.isKinematic = true;
		BoxCollider box = boat.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.15f, 0f);
		box.size = new Vector3(0.9f, 0.3f, 2f);

		boat.AddComponent<SimpleBoat>();

		BoatParts parts = boat.AddComponent<BoatParts>();
		parts.chassis = Node(boat, "chassis", new Vector3(0f, 0.15f, 0f));
		parts.engine = Node(boat, "engine", new Vector3(0f, 0.4f, -0.8f));
		parts.blade = Node(boat, "blade", new Vector3(0f, 0.05f, -1.05f));
		parts.spoiler = Node(boat, "spoiler", new Vector3(0f, 0.5f, -0.6f));
		return boat;
	}
}
