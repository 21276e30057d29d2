/*
 * Holds the player's saved state for a racing game: settings, two currencies, per-team vehicle
 * stats, stage states, chosen parts, part upgrade and delivery status, career tiers, daily race
 * counters and tutorial progress. Lookups in SelectedPart, VehiclePartsStatus and
 * CareerProgression create missing entries on first access, so a new save fills in gradually. Part
 * lookups first ask Blackboard.Instance.vehicleSpecs and return null or -1 for unknown parts.
 * Changes to money, money2 and musicVolume go through setters that raise Messenger events,
 * including the assignments made in the constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;

[System.Serializable]
public class SaveGame {
    public SaveGame()
    {
        gameConfig = new GameConfig();
        // The setter compares against the old value of 0, so this raises "MusicEnable" while the
        // save is being built.
        gameConfig.musicVolume = 1f;
        gameConfig.fxVolume = 0.5f;
        gameConfig.language = UnityEngine.SystemLanguage.Unknown;
        gameConfig.controlType = GameConfig.ControlType.TOUCH;

        character = new List<CharacterInfo>();
        selectedPart = new SelectedPart();
        vehiclePartsStatus = new VehiclePartsStatus();
        careerProgression = new CareerProgression();
        stageState = new List<StageInfo>();
        tutorialInfo = new TutorialInfo();


        // Both assignments go through the setters, so construction also raises "OnChangeMoney" and
        // "CheckPartAvariable".
        money = 0;
        money2 = 0;

        // stageState must already exist here, because Stage reads it.
        Stage(0).state = Blackboard.StageState.Unlocked;

    }

    public Blackboard.Team team;

    public CharacterInfo Character(int _idx)
    {
        return TRN2Utils.Safe(character, _idx);
    }

    public StageInfo Stage(int _idx)
    {
        return TRN2Utils.Safe(stageState, _idx);
    }

    /// <summary>
    /// The team's enum value is the index into character. WATER and any category not listed both
    /// read the boat list.
    /// </summary>
    public Car GetCarData(Blackboard.Team _team, Blackboard.ScenarioType _category, int _idx)
    {
        switch (_category)
        {
            case Blackboard.ScenarioType.F1:
                return Character((int)_team).F1(_idx);
            case Blackboard.ScenarioType.DIRT:
                return Character((int)_team).Buggy(_idx);
            case Blackboard.ScenarioType.WATER:
            default:
                return Character((int)_team).Boat(_idx);
        }
    }

    public GameConfig gameConfig;

    /// <summary>
    /// The backing fields carry SerializeField so Unity stores the amounts even though they are
    /// private.
    /// </summary>
    [UnityEngine.SerializeField]
    private int _money;
    [UnityEngine.SerializeField]
    private int _money2;

    /// <summary>
    /// Every assignment, including one that keeps the same amount, raises both events so listeners
    /// can refresh.
    /// </summary>
    public int money
    {
        set
        {
            _money = value;
            Messenger.CallEvent("OnChangeMoney");
            Messenger.CallEvent("CheckPartAvariable");
        }

        get
        {

            return _money;
        }
    }

    /// <summary>
    /// Unlike money, this raises only the part availability check, not "OnChangeMoney".
    /// </summary>
    public int money2
    {
        set
        {
            _money2 = value;
            Messenger.CallEvent("CheckPartAvariable");
        }

        get
        {

            return _money2;
        }
    }

    public SelectedPart selectedPart;
    public VehiclePartsStatus vehiclePartsStatus;
    public CareerProgression careerProgression;
    public List<CharacterInfo> character;
    public List<StageInfo> stageState;

    public TutorialInfo tutorialInfo;
    public int nAffordableItems;
    public int gachaUses;
    public int upgragesCount;
    public string parseUser;
    public int instantDeliveryUsed;
    public string careerURL;
    public string vehicleSpecsURL;

    [HideInInspector]
    public int lossesCounter;
    [HideInInspector]
    public int runCount;
    [HideInInspector]
    public int fuelCountPupUp;
    public int nTimesFuelPopUpShown;

    public bool multiplayerEnabled;
    public bool dailyRacesEnabled;
    public bool IapDisabledAds;

    public int sessionsSinceLastAd;

    public long lastTimeEmptyDefault;
    public long lastTimeEmptyMultiplayer;
    public long lastTimeEmptyVideo;
    public long lastTimeEmptyVideo2;
    public int gachaFreeRounds;

    [HideInInspector]
    public string lastRaceId = string.Empty;

    public bool soundActive = true;

    /// <summary>
    /// These flags start true in a fresh save.
    /// </summary>
    public bool firstRace = true;
    public bool firstWin = true;
    public bool firstLose = true;
    public bool firstPause = true;
    public bool firstExit = true;
    public bool firstGacha2FreeGift = true;
    public bool firstGacha2BuyGift = true;
    public bool firstGacha2EarnCoins = true;

    public string lastRace = string.Empty;

    //SUB CLASSES
    [System.Serializable]
    public class Car
    {
        public ShopItemState shopState;
        public int speedLevel;
        public int accelLevel;
        public int handlingLevel;
    }

    [System.Serializable]
    public class CharacterInfo
    {
        public List<Car> f1 = new List<Car>();
        public List<Car> buggy = new List<Car>();
        public List<Car> boat = new List<Car>();

        public Car F1(int _idx)
        {
            return TRN2Utils.Safe(f1, _idx);
        }

        public Car Buggy(int _idx)
        {
            return TRN2Utils.Safe(buggy, _idx);
        }

        public Car Boat(int _idx)
        {
            return TRN2Utils.Safe(boat, _idx);
        }
    }

    [System.Serializable]
    public class StageInfo
    {
        public Blackboard.StageState state;
    }

    [System.Serializable]
    public class GameConfig
    {
        public SystemLanguage language;
        public float _musicVolume;
        public float fxVolume;
        public ControlType controlType;
        public WheelPosition wheelPosition;
        public WheelSize wheelSize;

        /// <summary>
        /// The checks run before _musicVolume changes, so musicVolume still reads the old value.
        /// For example, 0 to 0.5 raises "MusicEnable", 1 to 0 raises "MusicDisable", and 0.5 to 0.8
        /// raises neither.
        /// </summary>
        public float musicVolume
        {
            set {
                if(value != _musicVolume)
                {
                    if (Math.Abs(musicVolume) < float.Epsilon)
                    {
                        Messenger.CallEvent("MusicEnable");
                    }
                    if(value < 0.001f && Math.Abs(musicVolume) > 0)
                    {
                        Messenger.CallEvent("MusicDisable");
                    }
                }                
                _musicVolume = value;
            }
            get { return _musicVolume; }
        }        

        public enum ControlType
        {
            TOUCH,
            VIRTUAL_WHELL,
            KEYBOARD,
            AI,
        }

        public enum WheelPosition
        {
            Left,
            Right,
        }

        public enum WheelSize
        {
            Big,
            Small,
        }
    }

    public enum ShopItemState
    {
        Available,
        Purchased,
    }

    [System.Serializable]
    public class SelectedPart
    {
        /// <summary>
        /// Maps a category name, then a part name, to the chosen index. The constructor seeds "f1",
        /// "offroad" and "boat" with starting skin and spoiler colours.
        /// </summary>
        public  Dictionary<string, Dictionary<string, int>> data = new Dictionary<string,Dictionary<string, int>>();

        public SelectedPart()
        {
            data["f1"] = new Dictionary<string, int>();
            data["f1"]["skinColor"] = 1;
            data["f1"]["spoilerColor"] = 1;

            data["offroad"] = new Dictionary<string, int>();
            data["offroad"]["skinColor"] = 22;
            data["offroad"]["spoilerColor"] = 22;

            data["boat"] = new Dictionary<string, int>();
            data["boat"]["skinColor"] = 35;
            data["boat"]["spoilerColor"] = 35;


        }

        /// <summary>
        /// Returns null when vehicleSpecs has no spec at index 0 for the part. Otherwise it creates
        /// the category and part entries as needed, with a new part starting at 0, and returns the
        /// category dictionary.
        /// </summary>
        private Dictionary<string, int> SafeGet(Blackboard.ScenarioType _category, string _part)
        {
            string category = VehicleSpecs.CategoryToStr(_category);
            if (Blackboard.Instance.vehicleSpecs.GetPartSpec(category, _part, 0) == null)
            {
                return null;
            }

            if (!data.ContainsKey(category))
            {
                data[category] = new Dictionary<string, int>();
            }

            Dictionary<string, int> d = data[category];
            if (!d.ContainsKey(_part))
            {
                d[_part] = 0;
            }

            return d;
        }

        public int Get(Blackboard.ScenarioType _category, string _part)
        {
            Dictionary<string, int> d = SafeGet(_category, _part);
            // -1 means the part is unknown to vehicleSpecs, so callers can tell it apart from a
            // stored 0.
            return d != null ? d[_part] : -1;
        }

        /// <summary>
        /// Unknown parts are ignored without an error.
        /// </summary>
        public void Set(Blackboard.ScenarioType _category, string _part, int _value)
        {
            Dictionary<string, int> d = SafeGet(_category, _part);

            if (d != null)
            {
                d[_part] = _value;
            }
        }

        /// <summary>
        /// Calls Get for each attribute so that every known part has an entry before the category
        /// dictionary is returned. That dictionary is the live store, so edits to it change the
        /// save.
        /// </summary>
        public Dictionary<string, int> GetParts (Blackboard.ScenarioType _category)
        {
            var category = VehicleSpecs.CategoryToStr(_category);  
            var attributes = VehicleSpecs.GetAttributes(_category, true);
            foreach(string att in attributes)
            {
                Get(_category, att);
            }   

            return data[category];        
        }
    }

    [System.Serializable]
    public class VehiclePartsStatus
    {
        [System.Serializable]
        public class Status
        {
            /// <summary>
            /// When a delivery is pending, level already holds the upgraded value.
            /// </summary>
            public int level;
            /// <summary>
            /// Ticks of the arrival time, where 0 means no delivery has been recorded.
            /// </summary>
            public long deliveryDate;

            public bool IsBeingDelivered()
            {
                return DateTime.Now.Ticks - deliveryDate < 0;
            }

            /// <summary>
            /// Hides the upgrade until it arrives. For example, level 3 with deliveryDate still in
            /// the future reports 2, and once that time has passed it reports 3.
            /// </summary>
            public int GetLevel()
            {
                if (deliveryDate == 0)
                {
                    return level;
                }
                else
                {
                    return IsBeingDelivered() ? level - 1 : level;
                }
            }
        }

        public class DeliveryInfo
        {
            public DeliveryInfo(string _category, string _carPart, string _carPartIdx, DateTime _deliveryDate)
            {
                category = _category;
                carPart = _carPart;
                carPartIdx = _carPartIdx;
                deliveryDate = _deliveryDate;
            }
            public string category;
            public string carPart;
            public string carPartIdx;
            public DateTime deliveryDate;
        }

        /// <summary>
        /// Category name, then part name, then part index as a string, for example index 2 stored
        /// under "2".
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<string, Status>>> data = new Dictionary<string, Dictionary<string, Dictionary<string, Status>>>();

        public Status Get(Blackboard.ScenarioType _category, string _part, int _idx)
        {
            return Get(VehicleSpecs.CategoryToStr(_category), _part, _idx);
        }

        /// <summary>
        /// Returns null for parts that vehicleSpecs does not know and for the "common" category.
        /// Otherwise it creates the nested entries on demand, with a new Status at level 0 and no
        /// delivery.
        /// </summary>
        public Status Get (string category, string _part, int _idx)
        {
            var vehicleSpecs = Blackboard.Instance.vehicleSpecs;
            if (vehicleSpecs.GetPartSpec(category, _part, _idx) == null) 
            {
                return null;
            }

            if (category == "common") 
            {
                Debug.LogError("Error, trying to access part by common category!");
                return null; 
            }

            if (!data.ContainsKey(category)) 
            {
                data[category] = new Dictionary<string, Dictionary<string, Status>>();
            }

            var datacat = data[category];
            if (!datacat.ContainsKey(_part)) {
                datacat[_part] = new Dictionary<string, Status>();
            }

            Dictionary<string, Status> dp = datacat[_part];
            if (!dp.ContainsKey("" + _idx)) 
            {
                dp["" + _idx] = new Status();
            }

            return dp["" + _idx];
        }

        /// <summary>
        /// Gathers every status whose deliveryDate is nonzero, including deliveries that have
        /// already arrived, because nothing here resets the date.
        /// </summary>
        public List<DeliveryInfo> GetPartsNotifications()
        {
            List<DeliveryInfo> ret = new List<DeliveryInfo>();
            foreach (var cat in data.Keys)
            {
                foreach (var part in data[cat].Keys)
                {
                    foreach (var partIdx in data[cat][part].Keys)
                    {
                        if (data[cat][part][partIdx].deliveryDate != 0)
                        {
                            ret.Add(new DeliveryInfo(cat, part, partIdx, new DateTime(data[cat][part][partIdx].deliveryDate)));
                        }
                    }
                }
            }

            return ret;
        }
    }

    [System.Serializable]
    public class CareerProgression
    {
        [System.Serializable]
        public class TierProgression
        {
            /// <summary>
            /// New tiers start locked. GetTierProgression unlocks tier 0 when it is first created.
            /// </summary>
            public bool locked = true;

            [System.Serializable]
            public class CategoryProgression
            {
                public int bossStage;
                public int raceSeriesStage;
            }

            public CategoryProgression f1BossStage = new CategoryProgression();
            public CategoryProgression offroadBossStage = new CategoryProgression();
            public CategoryProgression boatBossStage = new CategoryProgression();

            /// <summary>
            /// Scenario types other than these three return null.
            /// </summary>
            public CategoryProgression Get(Blackboard.ScenarioType _scenarioType)
            {
                switch (_scenarioType)
                {
                    case Blackboard.ScenarioType.F1:
                        return f1BossStage;
                    case Blackboard.ScenarioType.DIRT:
                        return offroadBossStage;
                    case Blackboard.ScenarioType.WATER:
                        return boatBossStage;
                    default:
                        return null;
                }
            }
        }

        [System.Serializable]
        public class DailyRacesInfo
        {
            /// <summary>
            /// Ticks of the start of the current daily window. The default of 0 is so far in the
            /// past that the first Increase always opens a new window.
            /// </summary>
            public long dailyRaceTime = 0;
            public int dailyRaceIndex = 0;

            /// <summary>
            /// Once more than 24 hours have passed since the window started, the stored index is
            /// stale and 0 is reported instead.
            /// </summary>
            public int GetRaceIndex()
            {
                DateTime raceTime = new DateTime(dailyRaceTime);
                if ((DateTime.Now - raceTime).TotalHours > 24)
                {
                    return 0;
                }

                return dailyRaceIndex;
            }

            /// <summary>
            /// When the window has expired, the new start is today's configured start time, or
            /// yesterday's if that time is still ahead. For example, with a 10:00 start and the
            /// clock at 08:00, the window starts yesterday at 10:00. The index is reset, and the
            /// increment then makes it 1.
            /// </summary>
            public void Increase()
            {
                DateTime raceTime = new DateTime(dailyRaceTime);
                if ((DateTime.Now - raceTime).TotalHours > 24)
                {
                    DateTime dt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Blackboard.Instance.gameParams.dailyRacesStartTimeHour, Blackboard.Instance.gameParams.dailyRacesStartTimeMinutes, 0);
                    if ((DateTime.Now - dt).TotalSeconds < 0)
                    {
                        dt = dt.AddDays(-1);
                    }

                    dailyRaceTime = dt.Ticks;
                    dailyRaceIndex = 0;
                }
                dailyRaceIndex++;
            }

            /// <summary>
            /// Returns the next occurrence of the configured start time: today if it has not passed
            /// yet, otherwise tomorrow. An exact match on the second counts as today.
            /// </summary>
            public DateTime GetDateForNextDay()
            {
                DateTime dt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Blackboard.Instance.gameParams.dailyRacesStartTimeHour, Blackboard.Instance.gameParams.dailyRacesStartTimeMinutes, 0);

                if ((DateTime.Now - dt).TotalSeconds > 0)
                {
                    dt = dt.AddDays(1);
                }

                return dt;
            }
        }

        /// <summary>
        /// Keyed by the tier number as a string, for example tier 1 under "1".
        /// </summary>
        public Dictionary<string, TierProgression> tiersProgression = new Dictionary<string, TierProgression>();
        public DailyRacesInfo dailyRacesInfo = new DailyRacesInfo();

        /// <summary>
        /// Creates the tier on first request, so asking for a tier also adds it to the save.
        /// </summary>
        public TierProgression GetTierProgression(int _tier)
        {
            if (!tiersProgression.ContainsKey("" + _tier))
            {
                tiersProgression.Add("" + _tier, new TierProgression());
                if (_tier == 0)
                {
                    tiersProgression["" + _tier].locked = false;
                }
            }

            return tiersProgression["" + _tier];
        }

        /// <summary>
        /// Counts unlocked tiers in order from 1 and stops at the first missing or locked one,
        /// without checking tier 0. For example, with "1" and "2" unlocked and "3" locked, the
        /// result is 2.
        /// </summary>
        public int GetHighestTier()
        {
            int high = 0;
            while (tiersProgression.ContainsKey("" + (high + 1)) && !tiersProgression["" + (high + 1)].locked)
            {
                high++;
            }
            return high;
        }
    }

    [System.Serializable]
    public class TutorialInfo
    {
        /// <summary>
        /// A new save starts at Controls, the enum's first value.
        /// </summary>
        public MaintutorialState mainTutorialState;

        public enum MaintutorialState
        {
            Controls,
            RacingSeries,
            Offroad,
            Boats,
            Bosses,
            Shop,
            End,
            Done,
        }
    }
}
