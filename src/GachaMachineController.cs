/*
 * Runs a gacha machine as a small state machine: idle, lever rotating, ball falling, then a
 * reward. Start adds an FSM component, gives each inspector-configured state its owner and enters
 * idle. InsertCoins acts only from idle, uses up a free round if there is one, and starts the
 * lever. The falling state waits three seconds, switches back to idle and then calls GetReward.
 * GetReward rolls a reward, applies it to the save data either at once or through popup callbacks,
 * shows a preview popup, and restores the bottom bar and the price.
 */
using UnityEngine;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class GachaMachineController : MonoBehaviour {

	[System.Serializable]
	public class GachaMachineState : FSM.State {

		protected GachaMachineController owner;

		public void Init(GachaMachineController _owner) {
			owner = _owner;
		}

	}

	public Transform spawnPoint;
	public MenuState2 menu;
	public MenuCamera menuCamera;
	public AudioClip insertCoin;
	public AudioClip itemWon;
	public AudioClip ballFalling;

	/// <summary>
	/// These are serialized so their own fields (pivot, lever, ball prefab) come from the
	/// inspector; Start only wires the owner.
	/// </summary>
	public GachaMachineController.StateIdle stateIdle;
	public GachaMachineController.StateRotating stateRotating;
	public GachaMachineController.StateBallFalling stateBallFalling;

	public GameObject carPreviewPrefab;
	public GameObject coinPreview;
	public GameObject fuelPreview;

	[HideInInspector]
	public FSM fsm;

	public ParticleForceEditor coinParticles;

	public enum RewardType {
		Decal, 
		TintableDecal,
		BodyColor, 
		SpoilerColor, 
		Skid, 
		Neon, 
		CarPart,
		Coins,
		Fuel
	}

	/// <summary>
	/// GetRewardType uses category indexes from the game params to index this array, so those
	/// indexes must stay in 0..6; a two-type category picks uniformly between its types.
	/// </summary>
	private RewardType[][] rewardCategories = {
		new []{RewardType.BodyColor, RewardType.SpoilerColor},
		new []{RewardType.Decal},
		new []{RewardType.TintableDecal, RewardType.Skid},
		new []{RewardType.Neon},
		new []{RewardType.CarPart},
		new []{RewardType.Coins},
		new []{RewardType.Fuel}
	};

	// Use this for initialization
	private void Start () {
	
		fsm = gameObject.AddComponent<FSM>();
		stateIdle.Init(this);
		stateRotating.Init(this);
		stateBallFalling.Init(this);
		fsm.ChangeState(stateIdle);
	}
	
	public void InsertCoins() {
		// Presses during the lever or ball animation are ignored.
		if(fsm.GetCurrentState() != stateIdle) {
			return;
		}

		menu.barBottom.Hide();

		SoundManager.Instance.Play2DSound(insertCoin);

		// Free rounds only count down to zero; an insert with none left changes nothing here.
		if(Blackboard.Instance.saveGame.gachaFreeRounds > 0) {
			Blackboard.Instance.saveGame.gachaFreeRounds--;
		}

		fsm.ChangeState(stateRotating);
	}

	public bool IsLocked() {
		return fsm.GetCurrentState() != stateIdle;
	}

	/// <summary>
	/// The first draws follow the scripted gachaRewardSequence, indexed by the premium use count.
	/// After that a category is picked by relative weight. Example with chances {1,2,1}: total 4; a
	/// roll of 2.5 becomes 1.5 after category 0 and -0.5 after category 1, so category 1 wins.
	/// </summary>
	private RewardType GetRewardType(int _gachaUses) {

		int[] rewardsSequence = Blackboard.Instance.gameParams.gachaRewardSequence;
		float[] rewardsChance = Blackboard.Instance.gameParams.gachaDefaultChances;

		int categoryIdx;

		if(_gachaUses < rewardsSequence.Length) {
			categoryIdx = rewardsSequence[_gachaUses];
		}
		else {

			// get an idx based on relative chance
			float totalChance = 0f;
			for(int i = 0; i < rewardsChance.Length; i++) {
				totalChance += rewardsChance[i];
			}

			float accum = Random.Range(0f, totalChance);
			categoryIdx = 0;
			// The loop stops before the last index, so the last category takes whatever is left if
			// float leftovers keep accum positive.
			for(; categoryIdx < rewardsChance.Length - 1; categoryIdx++) {
				accum -= rewardsChance[categoryIdx];

				if(accum <= 0f)
					break;
			}
		}

		// pick one reward type in the category
		return rewardCategories[categoryIdx][Random.Range(0, rewardCategories[categoryIdx].Length)];

	}

	private void GetReward() {

		// Integer Range excludes the max, so this is 0..100. Values below 80 give coins or fuel;
		// fuel needs a second roll below 50 and a gas meter that is not full.
		int random = Random.Range(0,101);
		RewardType rewardType;

		if(random < 80) {
			rewardType = Random.Range(0, 101) < 50 && Blackboard.Instance.gasMeter.GetNumUnits() < Blackboard.Instance.gasMeter.maxSize ? RewardType.Fuel : RewardType.Coins;
		}
		else {
			// Post-increment passes the old count, so gachaUses counts only premium draws,
			// starting from sequence index 0.
			rewardType = GetRewardType(Blackboard.Instance.saveGame.gachaUses++);
		}

		Blackboard.ScenarioType category = Blackboard.ScenarioType.F1;
		switch (BuildManager.Instance.GetTypeBuild()) {
		case TypeBuild.SpeedCar: category = Blackboard.ScenarioType.F1; break;
		case TypeBuild.Dirt: category = Blackboard.ScenarioType.DIRT; break;
		case TypeBuild.Boat: category = Blackboard.ScenarioType.WATER; break;
		}
		VehicleSpecs vehicleSpecs = Blackboard.Instance.vehicleSpecs;

		string partName = string.Empty;
		int partIdx = -1;
		string message = string.Empty;
		Transform preview = null;


		switch(rewardType) {
		
			case RewardType.Decal: {

				// Only indexes with a decals/decal_i resource are eligible; the tintable case
				// checks the same path with a "t" suffix.
				int decalSize = vehicleSpecs.GetSize(category, "decal");

				List<int> validIndexes = new List<int>();
				for(int i = 0; i < decalSize; i++) {
					if(Resources.Load("decals/decal_" + i) != null) {
						validIndexes.Add(i);
					}
				}

				partName = "decal";
				partIdx = validIndexes[Random.Range(0, validIndexes.Count)];
				message += LocalizationManager.getInstance().GetText("GACHA_REWARD_DECAL");
				break;
			}

			case RewardType.TintableDecal: {

				int decalSize = vehicleSpecs.GetSize(category, "decal");
				
				List<int> validIndexes = new List<int>();
				for(int i = 0; i < decalSize; i++) {
					if(Resources.Load("decals/decal_" + i + "t") != null) {
						validIndexes.Add(i);
					}
				}
				
				partName = "decal";
				partIdx = validIndexes[Random.Range(0, validIndexes.Count)];
				message += LocalizationManager.getInstance().GetText("GACHA_REWARD_DECAL_TINTABLE");
				break;
			}

			case RewardType.BodyColor: {

				partName = "skinColor";
				partIdx = Random.Range(0, vehicleSpecs.GetSize(category, "skinColor"));
				message += LocalizationManager.getInstance().GetText("GACHA_REWARD_SKIN_COLOR");
				break;
			}
		
			case RewardType.SpoilerColor: {
		
				partName = "spoilerColor";
				partIdx = Random.Range(0, vehicleSpecs.GetSize(category, "spoilerColor"));
				message += LocalizationManager.getInstance().GetText("GACHA_REWARD_SPOILER_COLOR");
				break;
		
			}
		
			case RewardType.Skid: {
		
				partName = "skid";
				partIdx = Random.Range(0, vehicleSpecs.GetSize(category, "skid"));
				// The index comes from the build's category size, but the category is then reset
				// at random to enum value 0 or 1, and every later lookup (parts, status, shop,
				// message suffix) uses that new value.
				category = (Blackboard.ScenarioType)Random.Range(0,2);
				message += LocalizationManager.getInstance().GetText("GACHA_REWARD_SKID_COLOR");
				break;
		
			}
		
			case RewardType.Neon: {
		
				partName = "neon";
				partIdx = Random.Range(0, vehicleSpecs.GetSize(category, "neon"));
				message += LocalizationManager.getInstance().GetText("GACHA_REWARD_NEON_LIGHTS");
				break;
		
			}

			case RewardType.CarPart: {

				// Boats get a chassis and other builds a skin.
				partName = category == Blackboard.ScenarioType.WATER ? "chassis" : "skin";		
				
				int highestNewTier = Blackboard.Instance.saveGame.careerProgression.GetHighestTier();
				List<int> validPartIdxs = new List<int>();

				int partSize = vehicleSpecs.GetSize(category, partName);
				// Starts at the highest career tier and lists parts whose first level is in that
				// tier, cost zero in prize1 and nonzero in prize2. If none match, it drops one
				// tier and retries until it finds some or the tier goes below zero.
				for(; validPartIdxs.Count == 0 && highestNewTier >= 0; highestNewTier--) {
					for(int i = 0; i < partSize; i++) {

						VehicleSpecs.PartSpec partSpec = vehicleSpecs.GetPartSpec(category, partName, i);
						if(partSpec.levels[0].tier == highestNewTier && partSpec.levels[0].cost.prize1 == 0 && partSpec.levels[0].cost.prize2 != 0) {
							validPartIdxs.Add(i);
						}

					}
				}

				partIdx = validPartIdxs[Random.Range(0, validPartIdxs.Count)];
				message += vehicleSpecs.GetPartSpec(category, partName, partIdx).name;

				break;

			}

			case RewardType.Coins: {
				// 75..150 coins; money is only added when the popup's OK callback runs.
				int quantity = Random.Range(75, 151);
				partName = quantity + " coins";
				message += LocalizationManager.getInstance().GetText("Coins");
				preview = (Instantiate(coinPreview) as GameObject).transform;		
				TRN2Utils.ChangeLayerRecursively(preview.gameObject, LayerMask.NameToLayer("InfoPopUp"));
				coinParticles.AbsortionParticlesHandler();

				GachaPopUp.ShowGachaPopUpOK(message, preview, "OK",
				delegate {
					Blackboard.Instance.saveGame.money += quantity;
				}
				);
				menu.barBottom.Show();
				menu.stateGacha.ResetPrice();

				// Coin and fuel rewards return here, skipping the part status, the save and the
				// analytics event below.
				return;
			}
		
			case RewardType.Fuel: {
				partName = "fuel";
				message += LocalizationManager.getInstance().GetText("+1 Fuel");
				preview = (Instantiate(fuelPreview) as GameObject).transform;		
				TRN2Utils.ChangeLayerRecursively(preview.gameObject, LayerMask.NameToLayer("InfoPopUp"));

				GachaPopUp.ShowGachaPopUpOK(message, preview, "OK",
				delegate {
					// The fuel unit is granted only on OK.
					Blackboard.Instance.gasMeter.FillOneUnit();
				}
				);

				menu.barBottom.Show();
				menu.stateGacha.ResetPrice();
				return;

			}

		}

		// A copy of the selected parts lets the preview show the new part on the player's current
		// setup without changing the saved selection.
		Dictionary<string, int> parts = new Dictionary<string, int>(Blackboard.Instance.saveGame.selectedPart.GetParts(category));
		parts[partName] = partIdx;


		preview = (Instantiate(carPreviewPrefab) as GameObject).transform;		
		preview.GetComponent<CarPreview>().Set(category, parts, partName == "neon", partName == "skid");
		TRN2Utils.ChangeLayerRecursively(preview.gameObject, LayerMask.NameToLayer("InfoPopUp"));
		preview.localScale = Vector3.one * (category == Blackboard.ScenarioType.WATER ? 200.0f : 400.0f);

		// Indexed by the category's numeric value, so this order must follow the ScenarioType
		// values.
		string[] postfixs = new []{ "GACHA_REWARD_FOR_F1", "GACHA_REWARD_FOR_OFFROAD", "GACHA_REWARD_FOR_BOAT"};
		message += " " + LocalizationManager.getInstance().GetText(postfixs[(int)category]);

		if(partName != string.Empty) {

			// Winning marks the part as owned at level 1 or more and clears its delivery date.
			SaveGame.VehiclePartsStatus.Status status = Blackboard.Instance.saveGame.vehiclePartsStatus.Get(category, partName, partIdx);
			status.level = Mathf.Max(1, status.level);
			status.deliveryDate = 0;

			// Common attributes are stored as owned but are not equipped automatically.
			if(System.Array.IndexOf(VehicleSpecs.GetCommonAttributes(), partName) == -1) {
				Blackboard.Instance.saveGame.selectedPart.Set(category, partName, partIdx);
			}
			
			// refresh button to show new part
			menu.barTop.workshopButton.Refresh();
			Blackboard.Instance.Save();
		}
		
		SoundManager.Instance.Play2DSound(itemWon);

		// Music goes to the configured volume while the popup is shown, then is divided by the
		// gacha factor again.
		MusicManager.Instance.SetVolume(Blackboard.Instance.saveGame.gameConfig.musicVolume);
		// The first button opens the shop on the won part; the second does nothing.
		GachaPopUp.ShowGachaPopUpOKCancel(message, preview, "GACHA_SEE_PRIZE", "GACHA_SEE_LATER",
		delegate {
			menu.GoToShop(category, partName, partIdx);
		},
		delegate {
		}
		);		
		MusicManager.Instance.SetVolume(Blackboard.Instance.saveGame.gameConfig.musicVolume / menu.stateGacha.turnDownVolumeFactor);
		menu.barBottom.Show();
		menu.stateGacha.ResetPrice();

		GameAnalytics.NewDesignEvent("GachaPremium:" + partName);

	}

	[System.Serializable]
	public class StateIdle : GachaMachineController.GachaMachineState {
		
		public Transform gachaPivot;
	
		public override void Enter () {
			// Frames the whole machine; while free rounds remain, each return to idle starts
			// another round.
			owner.menuCamera.Set(gachaPivot, 6.5f, new Vector2(130,0), new Vector2(0.5f, 0.55f));
			owner.menuCamera.SetAngleXLim(45,135);

			if(Blackboard.Instance.saveGame.gachaFreeRounds > 0) {
				owner.InsertCoins();
			}

		}
	}

	[System.Serializable]
	public class StateRotating : GachaMachineController.GachaMachineState {

		/// <summary>
		/// At 200 degrees per second the 180-degree turn takes about 0.9 s; the last frame can
		/// overshoot because the step is not clamped.
		/// </summary>
		private const float speed = 200.0f;

		public GameObject lever;

		private float rotationAmount;

		public override void Enter() {
			rotationAmount = 180;
			owner.menuCamera.Set(owner.spawnPoint, 2.0f, new Vector2(90,0), new Vector2(0.5f, 0.75f));
			owner.menuCamera.SetAngleXLim(45,135);
		}

		public override void Execute() {

			// The check comes before the subtraction, so the switch happens on the frame after the
			// amount reaches zero.
			if(rotationAmount <= 0) {
				ChangeState(owner.stateBallFalling);
			}
			else {
				rotationAmount -= speed * Time.deltaTime;
				lever.transform.Rotate(Vector3.left, speed * Time.deltaTime);
			}

		}

	}

	[System.Serializable]
	public class StateBallFalling : GachaMachineController.GachaMachineState {

		public GameObject rewardPrefab;

		private float remainingTime;
		private GameObject sphere;

		public override void Enter() {
			// A small random offset, a random rotation and a fixed torque make each fall
			// different.
			sphere = Instantiate(rewardPrefab, owner.spawnPoint.position + Random.onUnitSphere * 0.01f, Random.rotation) as GameObject;
			sphere.GetComponent<Rigidbody>().AddRelativeTorque(new Vector3(0.5f, 0.3f, 0.1f) * 15);
			SoundManager.Instance.Play2DSound(owner.ballFalling);
			remainingTime = 3.0f;
		}

		public override void Execute() {

			remainingTime -= Time.deltaTime;

			// The ball is removed and idle is entered before the reward is computed.
			if(remainingTime <= 0) {
				Destroy(sphere);
				ChangeState(owner.stateIdle);
				owner.GetReward();
			}

		}
	}
}
