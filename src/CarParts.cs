/*
 * Builds and restyles a car from a part-index map. The category's vehicle prefab is instantiated,
 * and its chassis, engine, spoiler and wheels are swapped for resources named after the part and
 * index. A skin texture is painted onto every chassis mesh, and two combined textures follow the
 * chassis and spoiler so their colouring is rebuilt after those swaps. Replacing wheels also
 * rewires the SimpleCar wheel axes to the new models.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarParts : VehicleParts {
	public GameObject		chassis;
	public GameObject		engine;
	public GameObject[]		wheels;			// front left, front right, rear left, rear right
	public GameObject		spoiler;

	private Texture2D		skin;
	private CombinedTexture	skinTexture;
	private CombinedTexture	spoilerTexture;

	public static GameObject CreateCar(Blackboard.ScenarioType _category, Dictionary<string, int> _parts) {
		GameObject car = Instantiate(Resources.Load(carTypePath[(int)_category] + "/vehicle")) as GameObject;
		car.GetComponent<CarParts>().Init(_category, _parts);
		return car;
	}

	/// <summary>
	/// _parts must hold chassis, engine, spoiler, wheel and skin keys. path is set first, because
	/// every resource name starts with it.
	/// </summary>
	void Init(Blackboard.ScenarioType _category, Dictionary<string, int> _parts) {
		category = _category;
		path = carTypePath[(int)_category] + "/";
		InitCommonParts(_parts);

		skinTexture = new CombinedTexture(this, CombinedTexture.SourceColor.Skin);
		spoilerTexture = new CombinedTexture(this, CombinedTexture.SourceColor.Spoiler);

		chassis = Replace(chassis, "chassis", _parts["chassis"]);
		engine = Replace(engine, "engine", _parts["engine"]);
		spoiler = Replace(spoiler, "spoiler", _parts["spoiler"]);
		ReplaceWheels(_parts["wheel"]);
		LoadSkin(_parts["skin"]);
		spoilerTexture.Set(spoiler);
		UpdateTextures();
	}

	public void SetChassis(int _idx) {
		chassis = Replace(chassis, "chassis", _idx);
		// The new chassis has its own materials, so the stored skin is painted on again and the
		// skin texture rebound.
		ApplySkin();
		UpdateTextures();
	}

	public void SetEngine(int _idx) {
		engine = Replace(engine, "engine", _idx);
	}

	public void SetSkin(int _idx) {
		LoadSkin(_idx);
		UpdateTextures();
	}

	public void SetWheels(int _idx) {
		ReplaceWheels(_idx);
	}

	public void SetSpoiler(int _idx) {
		spoiler = Replace(spoiler, "spoiler", _idx);
		spoilerTexture.Set(spoiler);
		UpdateTextures();
	}

	protected override void UpdateTextures() {
		skinTexture.UpdateTexture();
		spoilerTexture.UpdateTexture();
	}

	/// <summary>
	/// If ReplaceNode gives nothing, the current node is kept and stays active; otherwise it is
	/// hidden and the new node returned. For example, spoiler 3 loads path + "spoiler_3".
	/// </summary>
	GameObject Replace(GameObject _node, string _part, int _idx) {
		GameObject part = ReplaceNode(_node.transform, path + _part + "_" + _idx);
		if(part == null)
			return _node;

		_node.SetActive(false);
		return part;
	}

	void ReplaceWheels(int _idx) {
		for(int i = 0; i < wheels.Length; i++)
			wheels[i] = Replace(wheels[i], "wheel", _idx);

		SimpleCar car = GetComponent<SimpleCar>();
		// This needs at least four wheels and a SimpleCar. Wheels 0 and 1 become the front axle
		// models, and 2 and 3 the rear.
		car.wheelAxis[(int)SimpleCar.WheelsPosition.Front].models = new Transform[] { wheels[0].transform, wheels[1].transform };
		car.wheelAxis[(int)SimpleCar.WheelsPosition.Rear].models = new Transform[] { wheels[2].transform, wheels[3].transform };
	}

	void LoadSkin(int _idx) {
		skin = Resources.Load(path + "skin_" + _idx) as Texture2D;
		// A missing skin is logged, and the chassis materials keep their current texture.
		if(skin == null)
			Debug.LogError("Resource " + path + "skin_" + _idx + " not found");
		ApplySkin();
	}

	void ApplySkin() {
		if(skin != null) {
			// Renderer.material gives each renderer its own material instance, so this texture
			// change does not reach other objects sharing the original material.
			foreach(MeshRenderer mr in chassis.GetComponentsInChildren<MeshRenderer>())
				mr.material.SetTexture("_MainTex", skin);
		}
		skinTexture.Set(chassis);
	}

	void OnDestroy() {
		if(skinTexture != null)
			skinTexture.Destroy();
		if(spoilerTexture != null)
			spoilerTexture.Destroy();
	}
}
