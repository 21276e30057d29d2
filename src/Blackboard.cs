/*
 * Holds the game's shared state on one persistent object. On Awake it registers itself as
 * Instance, loads career, vehicle, game-parameter and stage data from JSON resources, builds two
 * gas meters whose stored times live in the save game, and finally loads or creates the save and
 * applies its language and volumes. Save writes JSON to the persistent data path; it runs on
 * pause, on quit, and whenever a gas meter stores a new time. The class also defines the race
 * configuration types passed between menu and race.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class Blackboard : MonoBehaviour
{
	/// <summary>
	/// The numeric values 0 to 2 index per-category arrays such as the vehicle resource paths, and
	/// NewGame loops over them.
	/// </summary>
	public enum ScenarioType
	{
		F1 = 0,
		DIRT = 1,
		WATER = 2,
	}

	public enum GameMode
	{
		SINGLE_PLAYER,
		Championship,
	}

	public enum Team
	{
		Red,
		Blue,
	}

	public enum StageState
	{
		Locked,
		Unlocked,
		Completed,
	}

	[Serializable]
	public class RaceConfig
	{
		[Serializable]
		public class CPUSettings
		{
			public float speed;
			public float accel;
			public float stiffness;

			public CPUSettings()
			{
			}

			public CPUSettings(float _speed, float _accel, float _stiffness)
			{
				speed = _speed;
				accel = _accel;
				stiffness = _stiffness;
			}

			public bool LessEqual(CPUSettings _other)
			{
				float mine = speed + accel + stiffness / 4f;
				float other = _other.speed + _other.accel + _other.stiffness;
				return mine < other || Mathf.Approximately(mine, other);
			}
		}

		[Serializable]
		public class HandicapSettings
		{
			public int targetCPU;
			public float handicapOffset;
			public float hardPathOffset;
			public float minHandicap;
			public float maxHandicap;
		}

		public class CareerSettings
		{
			/// <summary>
			/// This stays true until Set stores a tier, race type and track.
			/// </summary>
			public bool ignoreCareerSettings = true;
			public int tier;
			public TierNode.ItemType raceType;
			public int track;

			public void Set(int _tier, TierNode.ItemType _raceType, int _track)
			{
				tier = _tier;
				raceType = _raceType;
				track = _track;
				ignoreCareerSettings = false;
			}
		}

		public class CPUCar
		{
			public string name;
			public Dictionary<string, int> carConfig;
		}

		public int circuitIdx;
		public bool mirror;
		public int nLaps;
		public int nCars;
		public GameMode gameMode;
		public CPUSettings cpuSettings = new CPUSettings();
		public HandicapSettings handicapSettings = new HandicapSettings();
		public CareerSettings careerSettings = new CareerSettings();
		public List<CPUCar> CPUCars = new List<CPUCar>();

		public RaceConfig()
		{
			// Defaults are circuit 0, not mirrored, 3 laps, 6 cars and Championship.
			Set(0, false, 3, 6, GameMode.Championship);
		}

		public void Set(int _circuitIdx, bool _mirror, int _nLaps, int _nCars, GameMode _gameMode)
		{
			circuitIdx = _circuitIdx;
			mirror = _mirror;
			nLaps = _nLaps;
			nCars = _nCars;
			gameMode = _gameMode;

			// The CPU list is rebuilt on every call, with one entry per car besides the player. So
			// 6 cars give CPU 1 to CPU 5, and 1 or fewer give an empty list; any earlier carConfig
			// is dropped.
			CPUCars = new List<CPUCar>();
			for (int i = 0; i < _nCars - 1; i++)
			{
				CPUCar car = new CPUCar();
				car.name = "CPU " + (i + 1);
				CPUCars.Add(car);
			}
		}
	}

	public class AssynchMatchInfo
	{
		public User user = new User();
	}

	class SaveGameContractResolver : DefaultContractResolver
	{
		/// <summary>
		/// Only fields are serialized, public or marked SerializeField, skipping NonSerialized and
		/// readonly ones; properties are never written.
		/// </summary>
		protected override List<MemberInfo> GetSerializableMembers(Type _type)
		{
			List<MemberInfo> members = new List<MemberInfo>();
			foreach (FieldInfo field in _type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (field.IsNotSerialized || field.IsInitOnly)
				{
					continue;
				}
				if (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
				{
					members.Add(field);
				}
			}
			return members;
		}

		protected override JsonProperty CreateProperty(MemberInfo _member, MemberSerialization _memberSerialization)
		{
			JsonProperty property = base.CreateProperty(_member, _memberSerialization);
			// Each property is forced readable and writable, so private SerializeField fields are
			// read and written too.
			property.Readable = true;
			property.Writable = true;
			return property;
		}
	}

	public static Blackboard Instance;

	public GameObject characterInfoPopUpPrefab;
	public GameObject gachaPopUp2;

	public SaveGame saveGame;
	public CareerDef careerDef;
	public VehicleSpecs vehicleSpecs;
	public GameParams gameParams;
	public StagesDef2 stagesDef2;
	public RaceConfig raceConfig = new RaceConfig();
	public AssynchMatchInfo assynchMatchInfo = new AssynchMatchInfo();
	public GasMeter gasMeter;
	public GasMeter multiplayerGasMeter;

	/// <summary>
	/// Replace makes loading swap in new objects and lists instead of filling those made by
	/// constructors, so default entries are not merged with saved ones. Enums are written as names.
	/// </summary>
	static JsonSerializerSettings saveSettings = new JsonSerializerSettings
	{
		ContractResolver = new SaveGameContractResolver(),
		ObjectCreationHandling = ObjectCreationHandling.Replace,
		Converters = { new StringEnumConverter() },
		Formatting = Formatting.Indented,
	};

	static string SavePath
	{
		get { return DataStore.persistentDataPath + "/savegame.json"; }
	}

	/// <summary>
	/// Reads a JSON TextAsset from Resources with default serializer settings. A missing resource
	/// makes .text throw.
	/// </summary>
	public static T LoadData<T>(string _name)
	{
		return JsonConvert.DeserializeObject<T>(Resources.Load<TextAsset>(_name).text);
	}

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);

		careerDef = LoadData<CareerDef>("career");
		vehicleSpecs = LoadData<VehicleSpecs>("vehicle_specs");
		gameParams = LoadData<GameParams>("game_params");

		// The stages file must have the keys stagesF1, stagesOffroad and stagesBoat; a missing one
		// throws.
		Dictionary<string, List<StagesDef2.StageDef>> stages = LoadData<Dictionary<string, List<StagesDef2.StageDef>>>("stages");
		stagesDef2 = GetComponent<StagesDef2>();
		if (stagesDef2 == null)
		{
			stagesDef2 = gameObject.AddComponent<StagesDef2>();
		}
		stagesDef2.stagesF1 = stages["stagesF1"];
		stagesDef2.stagesOffroad = stages["stagesOffroad"];
		stagesDef2.stagesBoat = stages["stagesBoat"];

		// The meter callbacks read and write saveGame only when invoked, and saveGame is assigned
		// by Load at the end of Awake. Each stored time is written to disk at once.
		gasMeter = new GasMeter(gameParams.gasMaxUnits, gameParams.gasSecondsPerUnit,
			() => saveGame.lastTimeEmptyDefault,
			_time => { saveGame.lastTimeEmptyDefault = _time; Save(); });
		multiplayerGasMeter = new GasMeter(gameParams.multiplayerGasMaxUnits, gameParams.multiplayerGasSecondsPerUnit,
			() => saveGame.lastTimeEmptyMultiplayer,
			_time => { saveGame.lastTimeEmptyMultiplayer = _time; Save(); });

		Load();
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Save()
	{
		Directory.CreateDirectory(DataStore.persistentDataPath);
		File.WriteAllText(SavePath, JsonConvert.SerializeObject(saveGame, saveSettings));
	}

	public void Load()
	{
		SaveGame loaded = null;
		// A missing file, an unreadable file or a literal null in it all lead to a new game. Only
		// JsonException is caught, so I/O errors propagate.
		if (File.Exists(SavePath))
		{
			try
			{
				loaded = JsonConvert.DeserializeObject<SaveGame>(File.ReadAllText(SavePath), saveSettings);
			}
			catch (JsonException e)
			{
				Debug.LogError("Save file unreadable, starting a new game: " + e.Message);
			}
		}
		saveGame = loaded != null ? loaded : NewGame();
		// Unknown means no language was chosen, so none is loaded.
		if (saveGame.gameConfig.language != SystemLanguage.Unknown)
		{
			LocalizationManager.getInstance().LoadLanguage(saveGame.gameConfig.language);
		}
		MusicManager.Instance.SetVolume(saveGame.gameConfig.musicVolume);
		SoundManager.Instance.setVolume(saveGame.gameConfig.fxVolume);
	}

	void OnApplicationPause(bool _paused)
	{
		// The game saves only when pausing, not on resume.
		if (_paused)
		{
			Save();
		}
	}

	void OnApplicationQuit()
	{
		Save();
	}

	SaveGame NewGame()
	{
		SaveGame game = new SaveGame();
		// Covers F1, DIRT and WATER in turn. For each part attribute, the status of the selected
		// part is raised to at least level 1, so a new game starts with its selected parts at
		// level 1 or higher.
		for (int i = 0; i < 3; i++)
		{
			ScenarioType category = (ScenarioType)i;
			Dictionary<string, int> parts = game.selectedPart.GetParts(category);
			foreach (string part in VehicleSpecs.GetAttributes(category, true))
			{
				SaveGame.VehiclePartsStatus.Status status = game.vehiclePartsStatus.Get(category, part, parts[part]);
				if (status != null)
				{
					status.level = Mathf.Max(1, status.level);
				}
			}
		}
		return game;
	}

	public void SetTime(int _minutes, ref long _ticks)
	{
		// Stores local-clock ticks. ButtonSkipUpgrade compares against DateTime.Now.Ticks, so both
		// sides use local time.
		_ticks = DateTime.Now.AddMinutes(_minutes).Ticks;
	}

	public void AskForIntersital()
	{
		// Nothing is requested when saveGame.IapDisabledAds is set.
		if (saveGame.IapDisabledAds)
		{
			return;
		}
		Debug.Log("Interstitial ad requested: the ad service has none to show");
	}
}
