/*
 * Drives one tier's node on the career map, showing each category's ladder and boss progress and a
 * daily race countdown, and reporting touches as category and item type through onItemClicked.
 * Awake shows only the race and boss buttons of the current build. Start subscribes the buttons
 * and calls Refresh, which colours each progress label by comparing the next opponent's stats with
 * the player's car. OnEnable can pick a button by itself one frame later. Update redraws the daily
 * countdown and calls Refresh once the next daily reset time has passed.
 */
using System;
using UnityEngine;

public class TierNode : MonoBehaviour {
	public enum ItemType {
		Race,
		Boss,
		DailyRace,
		Multiplayer
	};

	/// <summary>
	/// Raised with the category, the item type and the touched button's transform; the daily and
	/// multiplayer buttons report F1 as their category.
	/// </summary>
	public delegate void OnItemClicked(Blackboard.ScenarioType _category, ItemType _type, Transform _transform);
	public event OnItemClicked onItemClicked;

	public int tier;

	public BoundingBoxButton	F1Race;
	public BoundingBoxButton	F1Boss;
	public BoundingBoxButton	OffroadRace;
	public BoundingBoxButton	OffroadBoss;
	public BoundingBoxButton	BoatRace;
	public BoundingBoxButton	BoatBoss;
	public BoundingBoxButton	DailyRace;
	public BoundingBoxButton	Multiplayer;

	public BravoText			F1Progression;
	public BravoText			OffroadProgression;
	public BravoText			BoatProgression;
	public BravoText			F1BossProgression;
	public BravoText			OffroadBossProgression;
	public BravoText			BoatBossProgression;
	public BravoText			DailyProgression;

	/// <summary>
	/// Time of the next daily race reset. It is set only inside Refresh's deferred callback and
	/// read by Update for the countdown and the refresh trigger.
	/// </summary>
	private System.DateTime		nextDailyRace;

	/// <summary>
	/// When true, OnEnable chooses a button on its own and raises onItemClicked for it.
	/// </summary>
	public bool					autoSelect = true;

	void Awake() {
		// Exactly one race button and one boss button stay active, chosen by the build type.
		// SetBossNode can later hide that boss button too, once its boss series is complete.
		F1Race.gameObject.SetActive(BuildManager.Instance.GetTypeBuild() == TypeBuild.SpeedCar);
		OffroadRace.gameObject.SetActive(BuildManager.Instance.GetTypeBuild() == TypeBuild.Dirt);
		BoatRace.gameObject.SetActive(BuildManager.Instance.GetTypeBuild() == TypeBuild.Boat);

		F1Boss.gameObject.SetActive(BuildManager.Instance.GetTypeBuild() == TypeBuild.SpeedCar);
		OffroadBoss.gameObject.SetActive(BuildManager.Instance.GetTypeBuild() == TypeBuild.Dirt);
		BoatBoss.gameObject.SetActive(BuildManager.Instance.GetTypeBuild() == TypeBuild.Boat);
	}

	// Use this for initialization
	void Start () {
		F1Race.onTouch += OnButtonClicked;
		F1Boss.onTouch += OnButtonClicked;
		OffroadRace.onTouch += OnButtonClicked;
		OffroadBoss.onTouch += OnButtonClicked;
		BoatRace.onTouch += OnButtonClicked;
		BoatBoss.onTouch += OnButtonClicked;
		DailyRace.onTouch += OnButtonClicked;
		Multiplayer.onTouch += OnButtonClicked;

		// Subscriptions come before Refresh, so the buttons already respond once their labels are
		// filled in.
		Refresh();
	}

	public void OnEnable() {
		if(autoSelect) {
			// Do it with a one-frame delay to allow first rendering
			TRN2Utils.DoOnNextFrame(this, () =>{
				// Multiplayer is chosen only when it is enabled, there are multiplayer gas units
				// left and the regular gas meter is empty.
				if(		Blackboard.Instance.saveGame.multiplayerEnabled
				&&	Blackboard.Instance.multiplayerGasMeter.GetNumUnits() > 0
				&&	Blackboard.Instance.gasMeter.GetNumUnits() == 0) {
					OnButtonClicked(Multiplayer);
				}
				else {
					// First, if there is a boss race we can do, do it
					SaveGame.CareerProgression.TierProgression tierProgression = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(tier);

					int		minIdx = int.MaxValue;
					int		minType = -1;

					// The loop walks the first three scenario values and uses their int values as
					// indexes into tierRaces and the button arrays, so their order must match F1,
					// offroad, boat.
					for(Blackboard.ScenarioType i = Blackboard.ScenarioType.F1 ; (int)i < 3 ; ++i) {
						Blackboard.RaceConfig.CPUSettings 	carSpecs = TRN2Utils.GetCarSpecs(i);
						CareerDef.BossRace.Race[]			bossRacers = Blackboard.Instance.careerDef.tier[tier].tierRaces[(int)i].bossRaces.races;
						int									bossStage = tierProgression.Get(i).bossStage;

						// A category counts only if it has an unbeaten boss whose cpuSettings are
						// LessEqual to the player's car specs. Among those, the lowest boss stage
						// wins, and ties go to the earlier category because of the strict
						// comparison. For example, F1 at stage 2 and offroad at stage 1 both
						// qualifying gives offroad.
						if(bossStage < bossRacers.Length && bossRacers[bossStage].cpuSettings.LessEqual(carSpecs) && bossStage < minIdx) {
							minIdx = bossStage;
							minType = (int)i;
						}
					}

					// Found any?
					if(minType != -1) {
						// Same category order as the loop, so minType picks the matching boss
						// button.
						OnButtonClicked(new BoundingBoxButton[] {F1Boss, OffroadBoss, BoatBoss}[minType]);
					}
					else {
						minIdx = int.MaxValue;
						minType = -1;

						for(Blackboard.ScenarioType i = Blackboard.ScenarioType.F1 ; (int)i < 3 ; ++i) {
							Blackboard.RaceConfig.CPUSettings 	carSpecs = TRN2Utils.GetCarSpecs(i);
							CareerDef.LadderRace.RaceSet[]		ladderRaces = Blackboard.Instance.careerDef.tier[tier].tierRaces[(int)i].ladderRaces.races;
							int									ladderStage = tierProgression.Get(i).raceSeriesStage;
						}

						// Found any?
						if(minType != -1) {
							OnButtonClicked(new BoundingBoxButton[] {F1Race, OffroadRace, BoatRace}[minType]);
						}
						// If not, try the daily race if it is enabled
						else if(Blackboard.Instance.saveGame.dailyRacesEnabled && Blackboard.Instance.saveGame.careerProgression.dailyRacesInfo.GetRaceIndex() < 3) {
							OnButtonClicked(DailyRace);
						}
						// If we could not find anything, simply pick the race of this build
						else {
							// GetIntBuild is used directly as an index into the race buttons, so
							// it must be 0, 1 or 2.
							OnButtonClicked(new BoundingBoxButton[] {F1Race, OffroadRace, BoatRace}[BuildManager.Instance.GetIntBuild()]);
						}
					}
				}
			});
		}
	}

	public void Refresh() {
		CareerDef.Tier.TierRaces[]	tierRaces = Blackboard.Instance.careerDef.tier[tier].tierRaces;

		// The ladder and boss labels are only set when the tier defines races. The daily and
		// multiplayer part below runs either way.
		if(tierRaces.Length > 0) {
			SetLadderNode(F1Race,		F1Progression,		Blackboard.ScenarioType.F1);
			SetLadderNode(OffroadRace,	OffroadProgression,	Blackboard.ScenarioType.DIRT);
			SetLadderNode(BoatRace,		BoatProgression,	Blackboard.ScenarioType.WATER);

			SetBossNode(F1Boss,			F1BossProgression,		Blackboard.ScenarioType.F1);
			SetBossNode(OffroadBoss,	OffroadBossProgression,	Blackboard.ScenarioType.DIRT);
			SetBossNode(BoatBoss,		BoatBossProgression,	Blackboard.ScenarioType.WATER);
		}

		// Wait a frame to let blackboard update
		TRN2Utils.DoOnNextFrame(Blackboard.Instance, () =>{
			if(Blackboard.Instance.saveGame.multiplayerEnabled)
				Tutorial.Enable(Multiplayer.transform);
			else
				Tutorial.Disable(Multiplayer.transform);

			nextDailyRace = Blackboard.Instance.saveGame.careerProgression.dailyRacesInfo.GetDateForNextDay();
			int				numRacesForTheDay = Blackboard.Instance.saveGame.careerProgression.dailyRacesInfo.GetRaceIndex();

			if(!Blackboard.Instance.saveGame.dailyRacesEnabled || numRacesForTheDay >= 3) {
				Tutorial.Disable(DailyRace.transform);

				DailyProgression.SetText("");
				DailyRace.transform.Find("Daily_Stars").gameObject.SetActive(false);
			}
			else {
				Tutorial.Enable(DailyRace.transform);

				// Shows progress through the three daily races as a whole percent. For example,
				// one race done gives 100 * 1 / 3 = 33.3, truncated to "33%".
				DailyProgression.SetText("" + (int) (100.0f * numRacesForTheDay / 3.0f) + "%");
				DailyRace.transform.Find("Daily_Stars").gameObject.SetActive(true);
			}
		});
	}

	void SetBossNode(BoundingBoxButton _node, BravoText _text, Blackboard.ScenarioType _category) {
		CareerDef.Tier.TierRaces[]			tierRaces = Blackboard.Instance.careerDef.tier[tier].tierRaces;
		SaveGame.CareerProgression.TierProgression	tierProgression = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(tier);

		int									bossStage = tierProgression.Get(_category).bossStage;
		CareerDef.BossRace.Race[]			bossRacers = tierRaces[(int)_category].bossRaces.races;

		// If we already completed the boss
		if(bossStage == bossRacers.Length) {
			_node.gameObject.SetActive(false);
		}
		else {
			// For example, stage 1 of 4 bosses shows "25%".
			_text.SetText("" + bossStage * 100.0f / bossRacers.Length + "%");

			Blackboard.RaceConfig.CPUSettings		racerSpecs = bossRacers[bossStage].cpuSettings;
			float									extra		 = racerSpecs.stiffness / 4.0f;

			Blackboard.RaceConfig.CPUSettings		carSpecs = TRN2Utils.GetCarSpecs(_category);
			// The opponent's stiffness counts only a quarter while the car's counts in full. For
			// example, an opponent with 3, 3, 4 scores 7 and a car with 2, 2, 2 scores 6, so
			// higher is false. The label turns red and the warning child is shown.
			bool									higher = racerSpecs.accel + racerSpecs.speed + extra < carSpecs.accel + carSpecs.speed + carSpecs.stiffness;

			TRN2Utils.GetChild(_node.transform, "warning").gameObject.SetActive(!higher);
			_text.GetComponent<EasyFontTextMesh>().FontColorTop		= (higher ? Color.green : Color.red);
			_text.GetComponent<EasyFontTextMesh>().FontColorBottom	= (higher ? Color.green : Color.red);
		}
	}

	void SetLadderNode(BoundingBoxButton _node, BravoText _text, Blackboard.ScenarioType _category) {
		CareerDef.Tier.TierRaces[]			tierRaces = Blackboard.Instance.careerDef.tier[tier].tierRaces;
		SaveGame.CareerProgression.TierProgression	tierProgression = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(tier);

		int									ladderStage = tierProgression.Get(_category).raceSeriesStage;
		CareerDef.LadderRace.RaceSet[]		ladderRaces = tierRaces[(int)_category].ladderRaces.races;
		// A completed ladder stores a stage past the end. The stage is clamped to the last race,
		// so 5 with 3 races shows "3/3" and that race's specs.
		ladderStage = Mathf.Min(ladderStage, ladderRaces.Length - 1);

		_text.SetText("" + (ladderStage + 1) + "/" + ladderRaces.Length);

		Blackboard.RaceConfig.CPUSettings		racerSpecs = ladderRaces[ladderStage].cpuSettings;
		float									extra		 = racerSpecs.stiffness / 4.0f;

		Blackboard.RaceConfig.CPUSettings		carSpecs = TRN2Utils.GetCarSpecs(_category);
		// Same strength test as SetBossNode: green when the car beats the next ladder opponent,
		// red otherwise.
		bool									higher = racerSpecs.accel + racerSpecs.speed + extra < carSpecs.accel + carSpecs.speed + carSpecs.stiffness;

		_text.GetComponent<EasyFontTextMesh>().FontColorTop		= (higher ? Color.green : Color.red);
		_text.GetComponent<EasyFontTextMesh>().FontColorBottom	= (higher ? Color.green : Color.red);
	}

	void OnButtonClicked(BoundingBoxButton _button) {
		// React to touch and do the callback
		if(onItemClicked != null) {
			// Buttons are matched by reference, and a button that matches none of these raises
			// nothing.
			if(_button == F1Race)
				onItemClicked(Blackboard.ScenarioType.F1, ItemType.Race, _button.transform);
			else if(_button == F1Boss)
				onItemClicked(Blackboard.ScenarioType.F1, ItemType.Boss, _button.transform);
			else if(_button == OffroadRace)
				onItemClicked(Blackboard.ScenarioType.DIRT, ItemType.Race, _button.transform);
			else if(_button == OffroadBoss)
				onItemClicked(Blackboard.ScenarioType.DIRT, ItemType.Boss, _button.transform);
			else if(_button == BoatRace)
				onItemClicked(Blackboard.ScenarioType.WATER, ItemType.Race, _button.transform);
			else if(_button == BoatBoss)
				onItemClicked(Blackboard.ScenarioType.WATER, ItemType.Boss, _button.transform);
			else if(_button == DailyRace)
				onItemClicked(Blackboard.ScenarioType.F1, ItemType.DailyRace, _button.transform);
			else if(_button == Multiplayer)
				onItemClicked(Blackboard.ScenarioType.F1, ItemType.Multiplayer, _button.transform);
		}
	}

	void Update() {
		TimeSpan remainingTime = nextDailyRace - DateTime.Now;

		// Once the reset time has passed, Refresh is called. Because Refresh recomputes
		// nextDailyRace one frame later, this can fire on more than one frame.
		if(remainingTime.CompareTo(TimeSpan.Zero) < 0) {
			Refresh();
		}

		// When all three daily races are used, the label shows the time to the next reset as
		// hh:mm:ss instead of a percentage.
		if(Blackboard.Instance.saveGame.dailyRacesEnabled && Blackboard.Instance.saveGame.careerProgression.dailyRacesInfo.GetRaceIndex() >= 3) {

			DailyProgression.SetText(string.Format("{0:00}:{1:00}:{2:00}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds));
		}
	}

	/// <summary>
	/// Returns the middle of the axis-aligned box spanned by the direct children's positions. With
	/// no children the extreme starting values cancel out to the zero vector.
	/// </summary>
	public Vector3 GetCenter() {
		Vector3 maxV = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		Vector3 minV = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		foreach(Transform child in transform) {
			maxV = new Vector3(Mathf.Max(maxV.x, child.position.x), Mathf.Max(maxV.y, child.position.y), Mathf.Max(maxV.z, child.position.z));
			minV = new Vector3(Mathf.Min(minV.x, child.position.x), Mathf.Min(minV.y, child.position.y), Mathf.Min(minV.z, child.position.z));
		}

		return (maxV + minV) * 0.5f;
	}

	public void OnDrawGizmosSelected() {
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(GetCenter(), new Vector3(1.24f, 0.01f, 1.24f));
	}
}
