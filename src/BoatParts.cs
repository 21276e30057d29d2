/*
 * Builds and restyles a boat from a part-index map. The vehicle prefab is instantiated, and each
 * chassis, engine, blade and spoiler node is swapped for the resource named after the part and its
 * index. Two combined textures follow the chassis and spoiler, so their colouring is rebuilt after
 * those swaps; changing the engine or blade only swaps the model.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoatParts : VehicleParts {
	public GameObject		chassis;
	public GameObject		engine;
	public GameObject		blade;
	public GameObject		spoiler;

	private CombinedTexture	skinTexture;
	private CombinedTexture	spoilerTexture;

	public static GameObject CreateBoat(Dictionary<string, int> _parts) {
		GameObject boat = Instantiate(Resources.Load(carTypePath[(int)Blackboard.ScenarioType.WATER] + "/vehicle")) as GameObject;
		boat.GetComponent<BoatParts>().Init(_parts);
		return boat;
	}

	/// <summary>
	/// _parts must hold chassis, engine, blade and spoiler keys. path must be set before any
	/// Replace call, because it prefixes every resource name.
	/// </summary>
	void Init(Dictionary<string, int> _parts) {
		category = Blackboard.ScenarioType.WATER;
		path = carTypePath[(int)category] + "/";
		InitCommonParts(_parts);

		skinTexture = new CombinedTexture(this, CombinedTexture.SourceColor.Skin);
		spoilerTexture = new CombinedTexture(this, CombinedTexture.SourceColor.Spoiler);

		chassis = Replace(chassis, "chassis", _parts["chassis"]);
		engine = Replace(engine, "engine", _parts["engine"]);
		blade = Replace(blade, "blade", _parts["blade"]);
		spoiler = Replace(spoiler, "spoiler", _parts["spoiler"]);
		skinTexture.Set(chassis);
		spoilerTexture.Set(spoiler);
		UpdateTextures();
	}

	public void SetChassis(int _idx) {
		chassis = Replace(chassis, "chassis", _idx);
		skinTexture.Set(chassis);
		UpdateTextures();
	}

	public void SetEngine(int _idx) {
		engine = Replace(engine, "engine", _idx);
	}

	public void SetBlade(int _idx) {
		blade = Replace(blade, "blade", _idx);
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
	/// Looks up path + part + "_" + index, so engine 2 becomes path + "engine_2". If no replacement
	/// comes back, the old node is kept and stays active; otherwise the old node is hidden and the
	/// new one returned.
	/// </summary>
	GameObject Replace(GameObject _node, string _part, int _idx) {
		GameObject part = ReplaceNode(_node.transform, path + _part + "_" + _idx);
		if(part == null)
			return _node;

		_node.SetActive(false);
		return part;
	}

	/// <summary>
	/// The combined textures are released here; they are null if Init never ran.
	/// </summary>
	void OnDestroy() {
		if(skinTexture != null)
			skinTexture.Destroy();
		if(spoilerTexture != null)
			spoilerTexture.Destroy();
	}
}
