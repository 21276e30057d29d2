/*
 * Runs one race scene as a finite state machine with start, countdown, race, pause and results
 * states, each a nested serializable class that reaches the race through a back-reference set by
 * Init in Awake. Start builds the player's vehicle and one CPU vehicle per configured entry and
 * registers them with the lap counter. It tunes CPU stats and handicaps against the player, wires
 * HUD and rankings buttons, and enters the start state. While racing, the race state accumulates
 * time and publishes the static racePercent. The player's final lap switches to results, which
 * pays rewards, advances career progress, saves and fills the standings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class RaceState : MonoBehaviour
{
	/// <summary>
	/// Common base for the nested states; Init must run before the FSM enters any of them, because
	/// every state works through owner.
	/// </summary>
	[System.Serializable]
	public class RaceStateBase : FSM.State
	{
		protected RaceState owner;

		public void Init(RaceState _owner)
		{
			owner = _owner;
		}
	}

	[System.Serializable]
	public class StateStart : RaceStateBase
	{
		/// <summary>
		/// Counts Execute calls since Enter so the state can wait at least one full frame with
		/// vehicles frozen.
		/// </summary>
		private int frames;

		public override void Enter()
		{
			frames = 0;
			owner.Freeze(true);
		}

		public override void Execute()
		{
			frames++;
			// Frames must exceed 1, so the earliest move to the countdown is the second Execute
			// after Enter; while Start found a TutorialControls instance, this state never leaves
			// by itself.
			if(frames > 1 && owner.tutorialControls == null)
			{
				owner.fsm.ChangeState(owner.stateCountdown);
			}
		}
	}

	[System.Serializable]
	public class StateCountdown : RaceStateBase
	{
		public override void Enter()
		{
			owner.Freeze(true);
			Countdown countdown = owner.GetCountdown();
			// A finished countdown is not reactivated, so returning here from pause only shows a
			// countdown that is still running.
			if(countdown != null && !countdown.Done()) countdown.gameObject.SetActive(true);
		}

		public override void Execute()
		{
			Countdown countdown = owner.GetCountdown();
			// A missing countdown counts as finished, so scenes without one go straight to racing.
			if(countdown == null || countdown.Done())
			{
				owner.fsm.ChangeState(owner.stateRace);
			}
		}
	}

	[System.Serializable]
	public class StateRace : RaceStateBase
	{
		public override void Enter()
		{
			owner.Freeze(false);
		}

		public override void Execute()
		{
			// Time.deltaTime is scaled, so raceTime stops growing while the pause state holds
			// timeScale at 0.
			owner.raceTime += Time.deltaTime;
			owner.display.hud.SetTime(owner.raceTime);
			// Progress is real distance over the total race length, clamped to 0..1; e.g. 3 laps
			// of length 1000 give 3000, and a distance of 1500 gives 0.5.
			float raceLength = Blackboard.Instance.raceConfig.nLaps * owner.lapCounter.GetLapLength();
			racePercent = Mathf.Clamp01(owner.userData.GetRealDistance() / raceLength);
		}
	}

	[System.Serializable]
	public class StatePause : RaceStateBase
	{
		/// <summary>
		/// Its three buttons are subscribed in Enter and removed in Exit, so their handlers only
		/// react while the game is paused.
		/// </summary>
		public PauseMenu pauseMenu;

		/// <summary>
		/// Set by Pause just before this state is entered; resume returns to it, and it is always
		/// the race or countdown state.
		/// </summary>
		[HideInInspector]
		public FSM.State previousState;

		public override void Enter()
		{
			// timeScale 0 halts physics and every deltaTime-based timer until Exit puts it back to
			// 1.
			Time.timeScale = 0;
			pauseMenu.PlayPauseAnimIn();
			pauseMenu.resumeButton.onTouch += OnResumeClicked;
			pauseMenu.exitButton.onTouch += OnExitClicked;
			pauseMenu.retryButton.onTouch += OnRetryClicked;
		}

		public override void Exit()
		{
			pauseMenu.resumeButton.onTouch -= OnResumeClicked;
			pauseMenu.exitButton.onTouch -= OnExitClicked;
			pauseMenu.retryButton.onTouch -= OnRetryClicked;
			Time.timeScale = 1;
		}

		public void OnResumeClicked(BoundingBoxButton _button)
		{
			// Drops clicks that arrive once the FSM has already left this state.
			if(owner == null || owner.fsm.GetCurrentState() != this) return;

			pauseMenu.PlayPauseAnimOut();
			// Re-applies the saved control configuration and saves before returning to the state
			// that was paused.
			owner.ApplyControl();
			Blackboard.Instance.Save();
			owner.fsm.ChangeState(previousState);
		}

		private void OnExitClicked(BoundingBoxButton _button)
		{
			owner.GoToMap();
		}

		private void OnRetryClicked(BoundingBoxButton _button)
		{
			owner.Retry();
		}
	}

	[System.Serializable]
	public class StateResults : RaceStateBase
	{
		public override void Enter()
		{
			owner.ShowResults();
		}
	}

	/// <summary>
	/// Player progress in 0..1, static so other code can read it without a reference; reset in
	/// Awake, updated while racing and forced to 1 in ShowResults.
	/// </summary>
	public static float racePercent;

	public Blackboard.ScenarioType scenarioType;
	public Display display;
	public LapCounter lapCounter;
	public string giftScene = "gifts";
	/// <summary>
	/// Distance between consecutive CPU handicap targets, used in the offset formula in Start.
	/// </summary>
	public float cpuSpacing = 5f;

	/// <summary>
	/// Serialized so inspector fields such as pauseMenu persist; Awake binds each instance to this
	/// component.
	/// </summary>
	public StateStart stateStart = new StateStart();
	public StateCountdown stateCountdown = new StateCountdown();
	public StateRace stateRace = new StateRace();
	public StatePause statePause = new StatePause();
	public StateResults stateResults = new StateResults();

	[HideInInspector]
	public GameObject carUser;
	[HideInInspector]
	public FSM fsm;

	/// <summary>
	/// Lap counter data for the player's car, compared by reference in OnLapCompleted to detect the
	/// player's finish.
	/// </summary>
	private LapCounter.TargetData userData;
	/// <summary>
	/// Holds the player and every CPU, in creation order; Freeze toggles physics on all of them.
	/// </summary>
	private List<GameObject> vehicles = new List<GameObject>();
	/// <summary>
	/// CPU vehicles only, whose CarIA Freeze switches on and off.
	/// </summary>
	private List<GameObject> cpuVehicles = new List<GameObject>();
	/// <summary>
	/// Display name per vehicle transform, used to build the standings.
	/// </summary>
	private Dictionary<Transform, string> names = new Dictionary<Transform, string>();
	/// <summary>
	/// Targets that completed every lap, each added once, in the order they finished.
	/// </summary>
	private List<LapCounter.TargetData> finishOrder = new List<LapCounter.TargetData>();
	private TutorialControls tutorialControls;
	private float raceTime;
	/// <summary>
	/// Set once a scene load starts so repeated taps never start a second load.
	/// </summary>
	private bool leaving;

	void Awake()
	{
		// Static and global values survive scene loads, so they are reset for this race.
		racePercent = 0;
		Time.timeScale = 1;

		fsm = GetComponent<FSM>();
		if(fsm == null) fsm = gameObject.AddComponent<FSM>();

		stateStart.Init(this);
		stateCountdown.Init(this);
		stateRace.Init(this);
		statePause.Init(this);
		stateResults.Init(this);

		if(display == null) display = FindObjectOfType<Display>();
		if(lapCounter == null) lapCounter = FindObjectOfType<LapCounter>();

		Countdown countdown = GetCountdown();
		// Kept hidden until the countdown state activates it.
		if(countdown != null) countdown.gameObject.SetActive(false);
	}

	void Start()
	{
		Blackboard.RaceConfig raceConfig = Blackboard.Instance.raceConfig;
		SaveGame saveGame = Blackboard.Instance.saveGame;
		tutorialControls = FindObjectOfType<TutorialControls>();

		// Every vehicle shares these two AI paths, index 0 and index 1.
		Circuit easyCircuit = CreateIAPath(0);
		Circuit hardCircuit = CreateIAPath(1);

		// The player takes grid slot CPUCars.Count, the slot after the CPUs, which use 0 to
		// Count-1.
		carUser = CreateVehicle(saveGame.selectedPart.GetParts(scenarioType), "You", raceConfig.CPUCars.Count, easyCircuit, hardCircuit);
		userData = lapCounter.GetTargetData(carUser.transform);

		// Falls back to default handicap values when the race config has none.
		Blackboard.RaceConfig.HandicapSettings handicap = raceConfig.handicapSettings != null ? raceConfig.handicapSettings : new Blackboard.RaceConfig.HandicapSettings();
		// The player's part stat totals, used as the baseline that ApplySettings measures CPU
		// settings against.
		Blackboard.RaceConfig.CPUSettings playerSettings = TRN2Utils.GetCarSpecs(scenarioType);

		int i = 0;
		foreach(var cpuCar in raceConfig.CPUCars)
		{
			// A CPU without its own config copies the player's part selection into a new
			// dictionary.
			Dictionary<string, int> parts = cpuCar.carConfig != null ? cpuCar.carConfig : new Dictionary<string, int>(saveGame.selectedPart.GetParts(scenarioType));
			GameObject cpu = CreateVehicle(parts, cpuCar.name, i, easyCircuit, hardCircuit);
			cpuVehicles.Add(cpu);

			if(raceConfig.cpuSettings != null) ApplySettings(cpu, raceConfig.cpuSettings, playerSettings);

			CarHandicap carHandicap = cpu.GetComponent<CarHandicap>();
			if(carHandicap == null) carHandicap = cpu.AddComponent<CarHandicap>();
			// Worked example: handicapOffset 0, targetCPU 2 and cpuSpacing 5 give CPU 0 an offset
			// of 10, CPU 2 an offset of 0 and CPU 3 an offset of -5.
			float offset = handicap.handicapOffset + (handicap.targetCPU - i) * cpuSpacing;
			carHandicap.Set(scenarioType, lapCounter.GetTargetData(cpu.transform), userData, handicap.minHandicap, handicap.maxHandicap, offset, handicap.hardPathOffset);
			i++;
		}

		TurnController turnController = carUser.GetComponent<TurnController>();
		if(turnController == null) turnController = carUser.AddComponent<TurnController>();
		// Brake buttons are wired here, but the component starts disabled; GetCurrentControl
		// treats it as keyboard control only when it is enabled.
		turnController.brakeControllers[0] = display.brakeButtons[0];
		turnController.brakeControllers[1] = display.brakeButtons[1];
		turnController.enabled = false;

		VehicleFeedback feedback = carUser.GetComponent<VehicleFeedback>();
		if(feedback == null) feedback = carUser.AddComponent<VehicleFeedback>();
		feedback.Set(lapCounter);

		// Instantiates the track helper only once, and only if a prefab is assigned.
		if(display.trackHelperPrefab != null && display.trackHelper == null)
		{
			display.trackHelper = Instantiate(display.trackHelperPrefab);
		}

		display.target = carUser.transform;
		ApplyControl();

		lapCounter.onLapCompleted += OnLapCompleted;
		display.hud.pauseButton.onTouch += OnPauseClicked;
		display.hud.resetButton.onTouch += OnResetClicked;
		display.rankings.buttonMainMenu.onTouch += OnMainMenuClicked;
		display.rankings.buttonRetry.onTouch += OnRetryClicked;
		display.rankings.buttonNext.onTouch += OnNextClicked;
		// All rankings buttons stay off until ShowResults enables them.
		display.rankings.SetButtons(false, false, false);

		fsm.ChangeState(stateStart);
	}

	void OnDestroy()
	{
		if(lapCounter != null) lapCounter.onLapCompleted -= OnLapCompleted;
	}

	private Circuit CreateIAPath(int _idx)
	{
		CircuitConf conf = lapCounter.circuitConf;
		// Without configured AI paths, every index falls back to the lap counter's own circuit.
		if(conf.iaPaths == null || conf.iaPaths.Length == 0) return lapCounter.circuit;

		Circuit path = new Circuit();
		// Clamps the index to the last path, so with only one path configured, index 1 also uses
		// path 0.
		path.SetFromProjection(conf.circuit, conf.iaPaths[Mathf.Min(_idx, conf.iaPaths.Length - 1)]);
		return path;
	}

	private GameObject CreateVehicle(Dictionary<string, int> _parts, string _name, int _gridIdx, Circuit _easyCircuit, Circuit _hardCircuit)
	{
		GameObject vehicle = scenarioType == Blackboard.ScenarioType.WATER ? BoatParts.CreateBoat(_parts) : CarParts.CreateCar(scenarioType, _parts);
		vehicle.name = _name;
		// Unparented so the vehicle sits at the scene root before being placed on the grid.
		vehicle.transform.parent = null;
		lapCounter.circuit.SetTransformOnGoalPos(vehicle.transform, _gridIdx);

		CarIA ia = vehicle.GetComponent<CarIA>();
		// nextPointDist is only set on a newly added CarIA, so a value the vehicle already carries
		// is kept.
		if(ia == null)
		{
			ia = vehicle.AddComponent<CarIA>();
			ia.nextPointDist = 0.5f;
		}
		ia.easyCircuit = _easyCircuit;
		ia.hardCircuit = _hardCircuit;
		// Off until Freeze(false), which enables it for CPUs only; on the player's car,
		// GetCurrentControl reads this flag to detect AI control.
		ia.controEnabled = false;

		if(vehicle.GetComponentInChildren<NitroRadar>() == null)
		{
			GameObject radar = new GameObject("NitroRadar");
			radar.transform.parent = vehicle.transform;
			radar.AddComponent<NitroRadar>();
		}

		// Registration order: the player first, then CPUs, which is the order ShowResults uses for
		// targets that have not finished.
		lapCounter.AddTarget(vehicle.transform);
		vehicles.Add(vehicle);
		names[vehicle.transform] = _name;
		return vehicle;
	}

	/// <summary>
	/// Each CPU stat becomes the player's real physics value plus the scaled gap between the
	/// configured CPU stat and the player's part total; e.g. CPU speed 12, player 10 and factor 2
	/// give topSpeed = player topSpeed + 4. Configured stiffness is divided by 4 before the gap is
	/// taken.
	/// </summary>
	private void ApplySettings(GameObject _cpu, Blackboard.RaceConfig.CPUSettings _settings, Blackboard.RaceConfig.CPUSettings _player)
	{
		float speed = (_settings.speed - _player.speed) * TRN2Utils.GetFactorSpeed(scenarioType);
		float accel = (_settings.accel - _player.accel) * TRN2Utils.GetFactorAccel(scenarioType);
		float handling = (_settings.stiffness / 4f - _player.stiffness) * TRN2Utils.GetFactorHandling(scenarioType);

		SimpleCar car = _cpu.GetComponent<SimpleCar>();
		SimpleCar userCar = carUser.GetComponent<SimpleCar>();
		if(car != null && userCar != null)
		{
			car.topSpeed = userCar.topSpeed + speed;
			car.pushForce = userCar.pushForce + accel;
			// Both axles take their base stiffness from the first wheel collider on the same axle
			// of the player's car.
			car.setFrontStiffness(userCar.wheelAxis[(int)SimpleCar.WheelsPosition.Front].colliders[0].sidewaysFriction.stiffness + handling);
			car.setRearStiffness(userCar.wheelAxis[(int)SimpleCar.WheelsPosition.Rear].colliders[0].sidewaysFriction.stiffness + handling);
		}

		SimpleBoat boat = _cpu.GetComponent<SimpleBoat>();
		SimpleBoat userBoat = carUser.GetComponent<SimpleBoat>();
		// The boat block only applies when both the CPU and the player carry SimpleBoat.
		if(boat != null && userBoat != null)
		{
			boat.engineTopSpeed = userBoat.engineTopSpeed + speed;
			boat.enginePushForce = userBoat.enginePushForce + accel;
			boat.sideDrag = userBoat.sideDrag + handling;
		}
	}

	private Countdown GetCountdown()
	{
		if(display == null) return null;
		if(display.countdown != null) return display.countdown;
		// Prefers the display's own countdown, then the HUD's; returns null when neither exists or
		// there is no display.
		return display.hud != null ? display.hud.countdown : null;
	}

	private void Freeze(bool _frozen)
	{
		// Frozen makes every rigidbody kinematic and turns CPU AI off; every vehicle needs a
		// Rigidbody, and CreateVehicle guarantees each CPU a CarIA.
		foreach(GameObject vehicle in vehicles)
		{
			vehicle.GetComponent<Rigidbody>().isKinematic = _frozen;
		}
		foreach(GameObject cpu in cpuVehicles)
		{
			cpu.GetComponent<CarIA>().controEnabled = !_frozen;
		}
	}

	private SaveGame.GameConfig.ControlType GetCurrentControl()
	{
		// Infers the active control from components on the player's car, checked in this order,
		// and casts -1 when none of them matches.
		if(carUser.GetComponent<FingerFollow>() != null) return SaveGame.GameConfig.ControlType.TOUCH;
		if(carUser.GetComponent<WheelController>() != null) return SaveGame.GameConfig.ControlType.VIRTUAL_WHELL;
		TurnController turnController = carUser.GetComponent<TurnController>();
		if(turnController != null && turnController.enabled) return SaveGame.GameConfig.ControlType.KEYBOARD;
		if(carUser.GetComponent<CarIA>().controEnabled) return SaveGame.GameConfig.ControlType.AI;
		return (SaveGame.GameConfig.ControlType)(-1);
	}

	private void ApplyControl()
	{
		// ShowResults locks control to AI, so saved control settings are not re-applied once
		// results are shown.
		if(fsm.GetCurrentState() == stateResults) return;

		SaveGame.GameConfig gameConfig = Blackboard.Instance.saveGame.gameConfig;
		// The control is switched only when the inferred one differs from the saved type; wheel
		// position and size are applied every time.
		if(GetCurrentControl() != gameConfig.controlType) display.SetControl(gameConfig.controlType);
		display.SetWheel(gameConfig.wheelPosition, gameConfig.wheelSize);
	}

	private void Pause()
	{
		FSM.State current = fsm.GetCurrentState();
		// Only racing or counting down can pause; the state being left is remembered for resume.
		if(current == stateRace || current == stateCountdown)
		{
			statePause.previousState = current;
			fsm.ChangeState(statePause);
		}
	}

	private void OnPauseClicked(BoundingBoxButton _button)
	{
		Pause();
	}

	private void OnResetClicked(BoundingBoxButton _button)
	{
		// Only reacts while racing.
		if(fsm.GetCurrentState() != stateRace) return;

		Circuit circuit = lapCounter.circuit;
		Transform t = carUser.transform;
		// Puts the car on the circuit segment it is on, at its progress fraction, half a unit up;
		// e.g. percent 0.25 places it a quarter of the way to the next point. Velocities are
		// cleared below.
		t.position = Vector3.Lerp(circuit.GetPoint(userData.currentIdx), circuit.GetPoint(userData.currentIdx + 1), userData.percent) + Vector3.up * 0.5f;
		t.rotation = Quaternion.LookRotation(circuit.GetDir(userData.currentIdx));
		Rigidbody body = carUser.GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
	}

	private void OnLapCompleted(LapCounter.TargetData _data, int _nLaps)
	{
		// Fires for each target on each lap; only laps that reach the configured lap count matter.
		if(_nLaps < Blackboard.Instance.raceConfig.nLaps) return;

		if(!finishOrder.Contains(_data)) finishOrder.Add(_data);

		// Only the player's finish ends the race; CPUs that finish afterwards are still added to
		// finishOrder.
		if(_data == userData && fsm.GetCurrentState() != stateResults)
		{
			fsm.ChangeState(stateResults);
		}
	}

	private void ShowResults()
	{
		racePercent = 1;
		display.SetControl(SaveGame.GameConfig.ControlType.AI);

		int position = userData.GetPosition();
		// Positions are 0-based, so first place is 0 and the display shows position + 1.
		bool won = position == 0;
		int reward;
		int reward2;
		GiveCareerRewards(position, out reward, out reward2);

		SaveGame saveGame = Blackboard.Instance.saveGame;
		VehicleFeedback feedback = carUser.GetComponent<VehicleFeedback>();
		int coins = reward;
		// In-race bonus coins from VehicleFeedback are added to the career coin reward; reward2
		// goes to money2 on its own.
		if(feedback != null) coins += feedback.nitroCoins + feedback.driftCoins + feedback.overtakeCoins;
		saveGame.money += coins;
		saveGame.money2 += reward2;
		Blackboard.Instance.Save();

		// Finishers come first in finish order, then the remaining targets in lap counter order.
		List<string> standings = new List<string>();
		foreach(LapCounter.TargetData td in finishOrder)
		{
			standings.Add(names[td.target]);
		}
		for(int i = 0; i < lapCounter.data.Count; i++)
		{
			LapCounter.TargetData td = lapCounter.GetTargetData(i);
			if(!finishOrder.Contains(td)) standings.Add(names[td.target]);
		}

		display.hud.Hide();
		display.topBar.Show();
		Rankings rankings = display.rankings;
		rankings.gameObject.SetActive(true);
		rankings.raceResults.Set(standings);
		// The middle flag is on only when the player did not win.
		rankings.SetButtons(true, !won, true);
		rankings.StartMessageEndAnimation(position + 1, carUser.transform, reward, reward2, true);
	}

	/// <summary>
	/// Both rewards stay 0 without career settings or when those settings are ignored. First,
	/// second and third place scale coin rewards by 1, 0.5 and 0.25; lower places get 0.
	/// </summary>
	private void GiveCareerRewards(int _position, out int _reward, out int _reward2)
	{
		_reward = 0;
		_reward2 = 0;

		Blackboard.RaceConfig raceConfig = Blackboard.Instance.raceConfig;
		if(raceConfig.careerSettings == null || raceConfig.careerSettings.ignoreCareerSettings) return;

		bool won = _position == 0;
		float[] positionFactors = { 1f, 0.5f, 0.25f };
		float factor = _position < positionFactors.Length ? positionFactors[_position] : 0f;

		CareerDef careerDef = Blackboard.Instance.careerDef;
		SaveGame.CareerProgression progression = Blackboard.Instance.saveGame.careerProgression;
		int tier = raceConfig.careerSettings.tier;
		int track = raceConfig.careerSettings.track;
		CareerDef.Tier.TierRaces tierRaces = careerDef.tier[tier].tierRaces[(int)scenarioType];
		SaveGame.CareerProgression.TierProgression.CategoryProgression categoryProgression = progression.GetTierProgression(tier).Get(scenarioType);

		switch(raceConfig.careerSettings.raceType)
		{
		case TierNode.ItemType.Race:
		{
			CareerDef.LadderRace.RaceSet race = tierRaces.ladderRaces.races[track];
			// e.g. reward 100 in second place pays 50; reward2 and stage progress come only with a
			// win.
			_reward = (int)(race.reward * factor);
			if(won)
			{
				_reward2 = race.reward2;
				// Max keeps the stage from dropping when an earlier track is replayed; after a win
				// it is at least track + 1.
				categoryProgression.raceSeriesStage = Mathf.Max(categoryProgression.raceSeriesStage, track + 1);
			}
		}
			break;
		case TierNode.ItemType.Boss:
		{
			CareerDef.BossRace.Race[] races = tierRaces.bossRaces.races;
			// Boss races pay nothing unless the player wins.
			if(won)
			{
				_reward = races[track].reward;
				_reward2 = races[track].reward2;
				categoryProgression.bossStage = Mathf.Max(categoryProgression.bossStage, track + 1);
			}
		}
			break;
		case TierNode.ItemType.DailyRace:
			// Daily races scale the reward of the tier returned by GetHighestTier by the same
			// place factor.
			_reward = (int)(careerDef.tier[progression.GetHighestTier()].dailyRacesReward * factor);
			break;
		}
	}

	private void OnMainMenuClicked(BoundingBoxButton _button)
	{
		GoToMap();
	}

	private void OnRetryClicked(BoundingBoxButton _button)
	{
		Retry();
	}

	private void OnNextClicked(BoundingBoxButton _button)
	{
		// timeScale is global and may still be 0 from pause, so it is restored before loading.
		if(leaving) return;
		leaving = true;
		Time.timeScale = 1;
		SceneLoader.LoadScene(giftScene);
	}

	private void GoToMap()
	{
		if(leaving) return;
		leaving = true;
		Time.timeScale = 1;
		// Static flag read by the main menu scene after loading.
		MenuState2.jumpToMap = true;
		SceneLoader.LoadScene("main_menu");
	}

	/// <summary>
	/// Reloads the active scene at the cost of one gas unit, saved before loading. With no gas it
	/// shows the fuel pop-up and leaves leaving unset, so retry can be tried again.
	/// </summary>
	private void Retry()
	{
		if(leaving) return;

		GasMeter gasMeter = Blackboard.Instance.gasMeter;
		if(gasMeter.GetNumUnits() > 0)
		{
			leaving = true;
			gasMeter.Consume();
			Blackboard.Instance.Save();
			Time.timeScale = 1;
			SceneLoader.LoadScene(SceneManager.GetActiveScene().name);
		}
		else
		{
			CharacterPopUp.ShowFuelPopUp(gasMeter, delegate {}, 0);
		}
	}
}
