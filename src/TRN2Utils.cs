/*
 * Static helpers shared across the game: part color palettes, ordinal and time formatting,
 * handicap factors and part stat totals read from the Blackboard singleton, and a search for the
 * cheapest stat-raising upgrade. Other helpers build boss cars and random quick races, load remote
 * images in a coroutine, create pop-ups from Resources, defer actions through a MonoBehaviour and
 * handle transforms, bounds and plane projection. Most methods read Blackboard.Instance, so it
 * must be initialized first. The upgrade search calls GetCarSpecs to compare a car's totals before
 * and after a change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public static class TRN2Utils
{
	/// <summary>
	/// Swatch palette that GetThumbnail indexes by piece index modulo its length.
	/// </summary>
	public static Color[] colorsArray = new Color[]
	{
		Color256(255, 255, 255), Color256(220, 30, 30), Color256(240, 120, 20), Color256(250, 210, 20),
		Color256(140, 200, 40), Color256(30, 160, 60), Color256(20, 170, 160), Color256(30, 140, 220),
		Color256(30, 60, 180), Color256(110, 50, 190), Color256(190, 40, 160), Color256(240, 100, 150),
		Color256(20, 20, 20), Color256(130, 15, 15), Color256(150, 70, 10), Color256(170, 140, 10),
		Color256(80, 120, 20), Color256(15, 90, 35), Color256(10, 100, 95), Color256(15, 80, 130),
		Color256(15, 30, 100), Color256(60, 25, 110), Color256(110, 20, 90), Color256(150, 50, 85),
		Color256(128, 128, 128), Color256(255, 140, 140), Color256(255, 190, 130), Color256(255, 240, 150),
		Color256(200, 240, 140), Color256(140, 220, 160), Color256(140, 230, 225), Color256(150, 200, 255),
		Color256(140, 160, 240), Color256(190, 160, 240), Color256(240, 160, 230), Color256(200, 200, 200),
	};

	public static Color[] neonColorsArray = new Color[]
	{
		Color256(0, 0, 0), Color256(0, 255, 255), Color256(255, 0, 255), Color256(0, 255, 0),
		Color256(255, 0, 0), Color256(0, 80, 255), Color256(255, 255, 0), Color256(255, 255, 255),
	};

	/// <summary>
	/// Converts 0-255 channels to Unity's 0-1 floats; alpha stays at 1.
	/// </summary>
	public static Color Color256(int _r, int _g, int _b)
	{
		return new Color(_r / 255f, _g / 255f, _b / 255f);
	}

	public static T Safe<T>(List<T> _list, int _idx) where T : new()
	{
		// Grows the list with new default items until the index exists; e.g. a two-item list asked
		// for index 4 gains three items.
		while (_list.Count <= _idx)
		{
			_list.Add(new T());
		}
		return _list[_idx];
	}

	public static Vector3 Lerp(Vector3 _from, Vector3 _to, float _t)
	{
		// Unclamped, so t outside 0..1 extrapolates, unlike Vector3.Lerp.
		return _from + (_to - _from) * _t;
	}

	public static string GetOrdinalSufix(int _n)
	{
		// Last two digits 11 to 13 always take "th" (111th, 112th); otherwise the last digit
		// decides: 21st, 22nd, 103rd. Absolute values are used, so -1 gives "st".
		int lastTwo = Math.Abs(_n) % 100;
		if (lastTwo >= 11 && lastTwo <= 13)
		{
			return "th";
		}
		switch (Math.Abs(_n) % 10)
		{
			case 1: return "st";
			case 2: return "nd";
			case 3: return "rd";
			default: return "th";
		}
	}

	public static string ToOrdinal(int _n)
	{
		return _n + GetOrdinalSufix(_n);
	}

	public static string TimeToString(float _seconds)
	{
		// Works in floored hundredths, with negatives clamped to 0: 75.456 s gives 7545, which
		// yields minutes 1, seconds 15 and hundredths 45, so "1:15.45"; minutes never wrap into
		// hours.
		int hundredths = Mathf.FloorToInt(Mathf.Max(0f, _seconds) * 100f);
		return string.Format("{0}:{1:00}.{2:00}", hundredths / 6000, (hundredths / 100) % 60, hundredths % 100);
	}

	public static float GetFactorSpeed(Blackboard.ScenarioType _category)
	{
		// Indexed by the category's integer value, so handicapFactors needs an entry for every
		// category.
		return Blackboard.Instance.gameParams.handicapFactors[(int)_category].speed;
	}

	public static float GetFactorAccel(Blackboard.ScenarioType _category)
	{
		return Blackboard.Instance.gameParams.handicapFactors[(int)_category].accel;
	}

	public static float GetFactorHandling(Blackboard.ScenarioType _category)
	{
		return Blackboard.Instance.gameParams.handicapFactors[(int)_category].handling;
	}

	public static Blackboard.RaceConfig.CPUSettings GetCarSpecs(Blackboard.ScenarioType _category)
	{
		return GetCarSpecs(_category, Blackboard.Instance.saveGame.selectedPart.GetParts(_category));
	}

	/// <summary>
	/// Sums speed, acceleration and handling of each equipped part at its saved upgrade level;
	/// handling goes into stiffness. Parts missing from the dictionary or without a spec are
	/// skipped.
	/// </summary>
	public static Blackboard.RaceConfig.CPUSettings GetCarSpecs(Blackboard.ScenarioType _category, Dictionary<string, int> _parts)
	{
		Blackboard.RaceConfig.CPUSettings specs = new Blackboard.RaceConfig.CPUSettings();
		foreach (string part in VehicleSpecs.GetAttributes(_category, false))
		{
			int idx;
			if (!_parts.TryGetValue(part, out idx))
			{
				continue;
			}
			VehicleSpecs.PartSpec spec = Blackboard.Instance.vehicleSpecs.GetPartSpec(_category, part, idx);
			if (spec == null)
			{
				continue;
			}
			VehicleSpecs.PartSpec.Level level = spec.GetLevel(Blackboard.Instance.saveGame.vehiclePartsStatus.Get(_category, part, idx).GetLevel());
			specs.speed += level.speed;
			specs.accel += level.acceleration;
			specs.stiffness += level.handling;
		}
		return specs;
	}

	static float Sum(Blackboard.RaceConfig.CPUSettings _specs)
	{
		return _specs.speed + _specs.accel + _specs.stiffness;
	}

	/// <summary>
	/// For one part slot, tries each piece's next level and keeps the cheapest candidate that
	/// raises the total stat sum of the current car; returns -1 when no candidate qualifies.
	/// </summary>
	static int FindBestNextPiece(Blackboard.ScenarioType _category, string _part, out int _level, out Blackboard.RaceConfig.CPUSettings _specs, out float _cost)
	{
		SaveGame saveGame = Blackboard.Instance.saveGame;
		VehicleSpecs vehicleSpecs = Blackboard.Instance.vehicleSpecs;
		Dictionary<string, int> parts = saveGame.selectedPart.GetParts(_category);
		float current = Sum(GetCarSpecs(_category, parts));
		int highestTier = saveGame.careerProgression.GetHighestTier();

		int best = -1;
		_level = 0;
		_specs = null;
		_cost = float.MaxValue;

		int size = vehicleSpecs.GetSize(_category, _part);
		for (int idx = 0; idx < size; idx++)
		{
			VehicleSpecs.PartSpec spec = vehicleSpecs.GetPartSpec(_category, _part, idx);
			SaveGame.VehiclePartsStatus.Status status = saveGame.vehiclePartsStatus.Get(_category, _part, idx);
			int next = status.GetLevel() + 1;
			// Skips pieces still being delivered and pieces whose next level would exceed their
			// level count.
			if (status.IsBeingDelivered() || next > spec.levels.Count)
			{
				continue;
			}
			VehicleSpecs.PartSpec.Level nextLevel = spec.GetLevel(next);
			// Levels from a tier above the highest reached tier are not offered.
			if (nextLevel.tier > highestTier)
			{
				continue;
			}

			Dictionary<string, int> newParts = new Dictionary<string, int>(parts);
			newParts[_part] = idx;
			Blackboard.RaceConfig.CPUSettings specs = GetCarSpecs(_category, newParts);
			// GetCarSpecs counts the swapped-in piece at its saved level, so that level's stats
			// are swapped for the next level's.
			VehicleSpecs.PartSpec.Level counted = spec.GetLevel(status.GetLevel());
			specs.speed += nextLevel.speed - counted.speed;
			specs.accel += nextLevel.acceleration - counted.acceleration;
			specs.stiffness += nextLevel.handling - counted.handling;
			if (Sum(specs) <= current)
			{
				continue;
			}

			// Coin price, or the diamond price converted with coinsPerDiamond when there is no
			// coin price; e.g. 0 coins and 5 diamonds at 100 per diamond cost 500.
			float cost = nextLevel.cost.prize1 > 0 ? nextLevel.cost.prize1 : nextLevel.cost.prize2 * Blackboard.Instance.gameParams.coinsPerDiamond;
			// Strict comparison keeps the first piece among equal costs.
			if (cost < _cost)
			{
				best = idx;
				_cost = cost;
				_level = next;
				_specs = specs;
			}
		}
		return best;
	}

	public static int GetBestNextPiece(Blackboard.ScenarioType _category, string _part, out int _level, out Blackboard.RaceConfig.CPUSettings _specs)
	{
		float cost;
		return FindBestNextPiece(_category, _part, out _level, out _specs, out cost);
	}

	/// <summary>
	/// Picks the cheapest improvement across every part slot. When none exists it returns -1, but
	/// still sets _part to the first attribute and _idx to that slot's selected piece.
	/// </summary>
	public static int GetBestNextPiece(Blackboard.ScenarioType _category, out string _part, out int _idx)
	{
		List<string> attributes = VehicleSpecs.GetAttributes(_category, false);
		float bestCost = float.MaxValue;
		_part = attributes[0];
		_idx = -1;
		foreach (string part in attributes)
		{
			int level;
			Blackboard.RaceConfig.CPUSettings specs;
			float cost;
			int idx = FindBestNextPiece(_category, part, out level, out specs, out cost);
			if (idx != -1 && cost < bestCost)
			{
				bestCost = cost;
				_part = part;
				_idx = idx;
			}
		}

		if (_idx == -1)
		{
			_idx = Blackboard.Instance.saveGame.selectedPart.Get(_category, _part);
			return -1;
		}
		return _idx;
	}

	/// <summary>
	/// Every attribute the true flag yields starts at piece 0, then the tier's boss car entries
	/// override them.
	/// </summary>
	public static Dictionary<string, int> GetBossCar(int _tier, Blackboard.ScenarioType _category)
	{
		Dictionary<string, int> car = new Dictionary<string, int>();
		foreach (string part in VehicleSpecs.GetAttributes(_category, true))
		{
			car[part] = 0;
		}
		foreach (KeyValuePair<string, int> part in Blackboard.Instance.careerDef.tier[_tier].tierRaces[(int)_category].bossCar)
		{
			car[part.Key] = part.Value;
		}
		return car;
	}

	/// <summary>
	/// Picks a random stage for the build's category and a random ladder race from the highest
	/// tier. It copies that race's CPU settings, computes a handicap from all of that tier's races
	/// against the player's specs, keeps laps, cars and mode, then loads the stage scene.
	/// </summary>
	public static void LoadRandomCircuit()
	{
		Blackboard blackboard = Blackboard.Instance;
		Blackboard.ScenarioType category = (Blackboard.ScenarioType)BuildManager.Instance.GetIntBuild();

		List<StagesDef2.StageDef> stages = blackboard.stagesDef2.GetStagesList()[(int)category];
		StagesDef2.StageDef stage = stages[UnityEngine.Random.Range(0, stages.Count)];

		CareerDef.LadderRace.RaceSet[] races = blackboard.careerDef.tier[blackboard.saveGame.careerProgression.GetHighestTier()].tierRaces[(int)category].ladderRaces.races;
		int raceIdx = UnityEngine.Random.Range(0, races.Length);
		Blackboard.RaceConfig.CPUSettings[] racesCPU = new Blackboard.RaceConfig.CPUSettings[races.Length];
		for (int i = 0; i < races.Length; i++)
		{
			racesCPU[i] = races[i].cpuSettings;
		}

		Blackboard.RaceConfig raceConfig = blackboard.raceConfig;
		raceConfig.cpuSettings = races[raceIdx].cpuSettings;
		raceConfig.handicapSettings = StateCareer.GetHandicap(racesCPU, GetCarSpecs(category), raceIdx);
		// Integer Random.Range excludes its maximum, so this flag is a 50/50 choice.
		raceConfig.Set(stage.circuitIndex, UnityEngine.Random.Range(0, 2) == 1, raceConfig.nLaps, raceConfig.nCars, raceConfig.gameMode);

		SceneLoader.LoadScene("" + stage.scene);
	}

	public static int GetAssynchPlayerIdx(Match _match)
	{
		User user = Blackboard.Instance.assynchMatchInfo.user;
		// Returns 1 only when the local user matches player1 by objectId; any null along the way
		// gives 0.
		if (user != null && _match.player1 != null && _match.player1.user != null && _match.player1.user.objectId == user.objectId)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Coroutine that polls the download task once per frame, so the main thread never blocks on
	/// it.
	/// </summary>
	public static IEnumerator LoadImage(string _url, GameObject _image)
	{
		Task<byte[]> download;
		using (HttpClient client = new HttpClient())
		{
			download = client.GetByteArrayAsync(_url);
			while (!download.IsCompleted)
			{
				yield return null;
			}
		}

		// A failed or cancelled download only logs a warning and ends the coroutine.
		if (download.Status != TaskStatus.RanToCompletion)
		{
			Debug.LogWarning("Image not loaded: " + _url);
			yield break;
		}

		// LoadImage replaces the 2x2 placeholder size. The texture is destroyed if decoding fails
		// or the target object is gone.
		Texture2D texture = new Texture2D(2, 2);
		if (texture.LoadImage(download.Result) && _image != null)
		{
			_image.GetComponent<Renderer>().material.mainTexture = texture;
		}
		else
		{
			UnityEngine.Object.Destroy(texture);
		}
	}

	public static void ReturnAllPoolObjects(GameObject _prefab)
	{
		PoolManager.ReturnAllPoolObjects(_prefab);
	}

	static T InstantiatePopUp<T>(string _path) where T : Component
	{
		// Loads the prefab from Resources by path, instantiates it and returns its component of
		// type T.
		return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(_path))).GetComponent<T>();
	}

	public static LoadingPopUp ShowLoadingPopUp(string _key)
	{
		LoadingPopUp popUp = InstantiatePopUp<LoadingPopUp>("PopUps/LoadingPopUp");
		popUp.SetText(_key);
		return popUp;
	}

	public static InfoPopUp ShowInfoPopUp(string _text, TRN2PopUp.OnPopUpDismissed _onPopUpDismissed)
	{
		InfoPopUp popUp = InstantiatePopUp<InfoPopUp>("PopUps/InfoPopUp");
		popUp.Set(_text, _onPopUpDismissed);
		return popUp;
	}

	public static CharacterPopUp ShowOkCancelPopUp(string _text, TRN2PopUp.OnPopUpDismissed _onOkClicked, TRN2PopUp.OnPopUpDismissed _onCancelClicked)
	{
		return CharacterPopUp.ShowCharacterPopUpOKCancel(CharacterPopUp.Character.Mechanic, _text, "MNU_BTN_OK", "OPTION_CANCEL", _onOkClicked, _onCancelClicked);
	}

	public static CoinsPopUp3 ShowCoinsPopUp(int _moneyType)
	{
		// 0 selects the coins pop-up; any other value selects diamonds.
		return InstantiatePopUp<CoinsPopUp3>(_moneyType == 0 ? "PopUps/CoinsPopUp3Coins" : "PopUps/CoinsPopUp3Diamonds");
	}

	public static void DoOnNextFrame(MonoBehaviour _owner, Action _action)
	{
		// The coroutine runs on _owner, so it stops if the owner is destroyed or deactivated
		// before it fires.
		_owner.StartCoroutine(OnNextFrame(_action));
	}

	static IEnumerator OnNextFrame(Action _action)
	{
		yield return null;
		_action();
	}

	public static void DoAfterSeconds(MonoBehaviour _owner, float _seconds, Action _action)
	{
		_owner.StartCoroutine(AfterSeconds(_seconds, _action));
	}

	static IEnumerator AfterSeconds(float _seconds, Action _action)
	{
		// WaitForSeconds uses scaled time, so while timeScale is 0 the action waits.
		yield return new WaitForSeconds(_seconds);
		_action();
	}

	public static void ChangeLayerRecursively(GameObject _object, int _layer)
	{
		_object.layer = _layer;
		foreach (Transform child in _object.transform)
		{
			ChangeLayerRecursively(child.gameObject, _layer);
		}
	}

	/// <summary>
	/// World-space union of renderer bounds, then collider bounds, then a zero-size box at the
	/// object's position. Seeding from the first element keeps the origin out of the union.
	/// </summary>
	public static Bounds GetBounds(GameObject _object)
	{
		Renderer[] renderers = _object.GetComponentsInChildren<Renderer>();
		if (renderers.Length > 0)
		{
			Bounds bounds = renderers[0].bounds;
			foreach (Renderer renderer in renderers)
			{
				bounds.Encapsulate(renderer.bounds);
			}
			return bounds;
		}

		Collider[] colliders = _object.GetComponentsInChildren<Collider>();
		if (colliders.Length > 0)
		{
			Bounds bounds = colliders[0].bounds;
			foreach (Collider collider in colliders)
			{
				bounds.Encapsulate(collider.bounds);
			}
			return bounds;
		}

		return new Bounds(_object.transform.position, Vector3.zero);
	}

	public static Bounds GetLocalBounds(GameObject _object)
	{
		Bounds world = GetBounds(_object);
		Transform t = _object.transform;
		Vector3 min = world.min;
		Vector3 max = world.max;
		Bounds local = new Bounds(t.InverseTransformPoint(min), Vector3.zero);
		// Bits 0, 1 and 2 of i pick max over min for x, y and z; e.g. i = 5 is (max.x, min.y,
		// max.z). The box encloses all eight corners in local space.
		for (int i = 0; i < 8; i++)
		{
			Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
			local.Encapsulate(t.InverseTransformPoint(corner));
		}
		return local;
	}

	public static Transform GetChild(Transform _parent, string _name)
	{
		// Depth-first: a child's whole subtree is searched before its next sibling; returns null
		// when nothing matches.
		foreach (Transform child in _parent)
		{
			if (child.name == _name)
			{
				return child;
			}
			Transform found = GetChild(child, _name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static Vector3 GetTargetOnPlaneFromCamera(Camera _camera, Camera _planeCamera, Plane _plane, Vector3 _target)
	{
		// Casts a ray from the plane camera through the screen point where the first camera sees
		// the target; returns the ray origin when the plane is not hit.
		Ray ray = _planeCamera.ScreenPointToRay(_camera.WorldToScreenPoint(_target));
		float distance;
		if (_plane.Raycast(ray, out distance))
		{
			return ray.GetPoint(distance);
		}
		return ray.origin;
	}

	public static Vector3 GetTargetOnPlaneFromCamera(Camera _camera, Camera _planeCamera, Transform _plane, Transform _target)
	{
		// The plane's normal is the transform's forward, passing through its position.
		return GetTargetOnPlaneFromCamera(_camera, _planeCamera, new Plane(_plane.forward, _plane.position), _target.position);
	}

	public static void CreateHUDGuideAnims(HUDGuide _guide, out GoTweenFlow _animIn, out GoTweenFlow _animOut)
	{
		_animIn = new GoTweenFlow();
		_animOut = new GoTweenFlow();
		// Both flows always exist; they stay empty when there is no guide.
		if (_guide == null)
		{
			return;
		}

		foreach (Transform anchor in _guide.transform)
		{
			Vector3 rest = anchor.localPosition;
			// Direct children tween in to their current position and out 1000 units along their
			// dominant axis; e.g. rest (-200, 50) exits to (-1200, 50). Ties in size and zero y go
			// upward.
			Vector3 away = Mathf.Abs(rest.x) > Mathf.Abs(rest.y)
				? new Vector3(Mathf.Sign(rest.x), 0f, 0f)
				: new Vector3(0f, rest.y < 0f ? -1f : 1f, 0f);
			_animIn.insert(0f, new GoTween(anchor, 0.3f, new GoTweenConfig().localPosition(rest).setEaseType(GoEaseType.QuadOut)));
			_animOut.insert(0f, new GoTween(anchor, 0.3f, new GoTweenConfig().localPosition(rest + away * 1000f).setEaseType(GoEaseType.QuadIn)));
		}
	}

	/// <summary>
	/// Builds a new unparented object with an icon sprite scaled by _size and a label half a size
	/// below it. The label shows the spec name, or the part and index when there is no spec.
	/// </summary>
	public static Transform GetThumbnail(Blackboard.ScenarioType _category, string _part, int _idx, float _size)
	{
		VehicleSpecs.PartSpec spec = Blackboard.Instance.vehicleSpecs.GetPartSpec(_category, _part, _idx);

		Transform thumbnail = new GameObject(_part + "_" + _idx).transform;

		GameObject icon = new GameObject("icon");
		icon.transform.parent = thumbnail;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one * _size;
		exSprite sprite = icon.AddComponent<exSprite>();
		switch (_part)
		{
			case "skinColor":
			case "spoilerColor":
			case "decalColor":
			case "skid":
				// Color parts wrap the index around their palette length; other parts stay white.
				sprite.color = colorsArray[_idx % colorsArray.Length];
				break;
			case "neon":
				sprite.color = neonColorsArray[_idx % neonColorsArray.Length];
				break;
			default:
				sprite.color = Color.white;
				break;
		}

		GameObject label = new GameObject("name");
		label.transform.parent = thumbnail;
		label.transform.localPosition = new Vector3(0f, -_size * 0.5f, 0f);
		label.AddComponent<TextMesh>().text = spec != null ? spec.name : _part + " " + _idx;

		return thumbnail;
	}
}
