/*
 * Drives races, mostly on track_F1_01, and checks results, saves, the lap counter, the CPU
 * handicap and the touch and key controls. Helpers set up the board before Race starts the track.
 * Player picks the control type, CareerRace prepares a seeded career race with CPU cars slower
 * than the player, Place puts an object at a fractional point index along the circuit, and Finger
 * builds touches. Several tests register bare GameObjects with the lap counter to read its
 * projections directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RaceTests
{
	const string track = "track_F1_01";

	static RaceState Race(GameHost _host)
	{
		_host.Start(track);
		_host.Frames(1);
		return Object.FindObjectOfType<RaceState>();
	}

	static GameHost Player(SaveGame.GameConfig.ControlType _control)
	{
		GameHost host = Harness.KeptObjects();
		Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState = SaveGame.TutorialInfo.MaintutorialState.Done;
		Blackboard.Instance.saveGame.gameConfig.controlType = _control;
		return host;
	}

	static Blackboard CareerRace(TierNode.ItemType _type, int _race, int _cars, float _cpuSlower)
	{
		// A fixed seed makes the random parts of the race repeat between runs.
		Random.InitState(2);
		Blackboard board = Blackboard.Instance;
		// AI control lets the player's car drive itself to the finish.
		board.saveGame.gameConfig.controlType = SaveGame.GameConfig.ControlType.AI;
		board.saveGame.tutorialInfo.mainTutorialState = SaveGame.TutorialInfo.MaintutorialState.Done;
		board.raceConfig.Set(0, false, 1, _cars, Blackboard.GameMode.Championship);
		board.raceConfig.careerSettings.Set(0, _type, _race);
		Blackboard.RaceConfig.CPUSettings player = TRN2Utils.GetCarSpecs(Blackboard.ScenarioType.F1);
		// CPU speed and accel are the player's minus _cpuSlower, and CPU stiffness is four times
		// the player's. For a player speed of 1.0 and a _cpuSlower of 0.3, the CPU speed is 0.7.
		board.raceConfig.cpuSettings = new Blackboard.RaceConfig.CPUSettings(player.speed - _cpuSlower, player.accel - _cpuSlower, player.stiffness * 4f);
		return board;
	}

	static void RunToResults(GameHost _host, RaceState _race)
	{
		// Waits in one-second steps, at most 100, until the results state is current and the
		// ranking buttons are active. The assert below fails if 100 s were not enough, and one
		// more second passes before the texts are read.
		for (int i = 0; i < 100 && !(_race.fsm.GetCurrentState() == _race.stateResults && _race.display.rankings.buttons.gameObject.activeInHierarchy); i++)
			_host.Wait(1f);
		Assert.True(_race.display.rankings.buttons.gameObject.activeInHierarchy);
		_host.Wait(1f);
	}

	static void Place(GameObject _go, Circuit _circuit, float _at)
	{
		// _at is a point index with a fraction: 3.5 gives i = 3 and a spot halfway from point 3 to
		// point 4, while n + 0.5 asks GetPoint for indexes n and n + 1.
		int i = Mathf.FloorToInt(_at);
		_go.transform.position = Vector3.Lerp(_circuit.GetPoint(i), _circuit.GetPoint(i + 1), _at - i);
	}

	static SaveGame.CareerProgression.TierProgression.CategoryProgression Progress(Blackboard _board, int _tier)
	{
		return _board.saveGame.careerProgression.GetTierProgression(_tier).Get(Blackboard.ScenarioType.F1);
	}

	static Touch Finger(int _id, string _on, TouchPhase _phase, GameHost _host)
	{
		Touch touch = new Touch();
		touch.fingerId = _id;
		// With no target name, the touch lands at a fixed screen point, (200, 400).
		touch.position = _on == null ? new Vector2(200f, 400f) : GameHost.ScreenPoint(_host.Find(_on));
		touch.phase = _phase;
		return touch;
	}

	static RaceState KeyboardRace(out GameHost _host)
	{
		_host = Player(SaveGame.GameConfig.ControlType.KEYBOARD);
		RaceState race = Race(_host);
		_host.Wait(6f);
		return race;
	}

	[Fact]
	public void LadderRaceRunsToItsResultsAndSavesTheRewardForThePlayersPosition()
	{
		GameHost host = Harness.KeptObjects();
		Blackboard board = CareerRace(TierNode.ItemType.Race, 0, 3, 0.3f);
		RaceState race = Race(host);
		int place = 0;
		// Keeps the user car's place from its lap events, turning GetPosition's zero-based value
		// into a 1-based place.
		race.lapCounter.onLapCompleted += (_data, _laps) => place = _data.target == race.carUser.transform ? _data.GetPosition() + 1 : place;
		RunToResults(host, race);

		List<string> screen = host.ScreenTexts();
		Assert.Contains("EndPosition: " + place, screen);
		Assert.Contains("Row" + place + ": " + place + ". You", screen);
		// Reward shares by place: first gets all, second half, third a quarter. A reward of 150 in
		// second place gives (int)(150 × 0.5) = 75.
		float[] factors = { 1f, 0.5f, 0.25f };
		int reward = (int)(board.careerDef.tier[0].tierRaces[0].ladderRaces.races[0].reward * factors[place - 1]);
		Assert.Contains("ScorePoints: " + reward, screen);
		board.saveGame = new SaveGame();
		board.Load();
		Assert.Contains("TotalCoins: " + board.saveGame.money, screen);
		// The series stage is expected to move to 1 only on a win.
		Assert.Equal(place == 1 ? 1 : 0, Progress(board, 0).raceSeriesStage);
	}

	[Fact]
	public void WonLastBossRaceAdvancesTheBossStageAndUnlocksTheNextTier()
	{
		GameHost host = Harness.KeptObjects();
		Blackboard board = CareerRace(TierNode.ItemType.Boss, 1, 2, 0.3f);
		// With bossStage at 1 before the race, winning should raise it to 2.
		Progress(board, 0).bossStage = 1;
		RaceState race = Race(host);
		RunToResults(host, race);

		Assert.Contains("EndPosition: 1", host.ScreenTexts());
		board.saveGame = new SaveGame();
		board.Load();
		Assert.Equal(2, Progress(board, 0).bossStage);
		// The next tier is still locked right after the race, and is unlocked once the main menu's
		// tier intro is confirmed with OkButton.
		Assert.True(board.saveGame.careerProgression.GetTierProgression(1).locked);

		Assert.True(host.Tap("MainMenuButton"));
		host.Wait(2f);
		Assert.Contains(host.ScreenTexts(), t => t.Contains("Tier 2"));
		Assert.True(host.Tap("OkButton"));
		host.Wait(6f);
		board.saveGame = new SaveGame();
		board.Load();
		Assert.False(board.saveGame.careerProgression.GetTierProgression(1).locked);
	}

	[Fact]
	public void PauseStopsTheRaceAndShowsThePauseMenuAndResumeGoesOn()
	{
		GameHost host = Harness.Host();
		RaceState race = Race(host);
		host.Wait(5f);
		// The lap counter's target 0 is followed to see whether the race moves.
		LapCounter.TargetData leader = race.lapCounter.GetTargetData(0);

		Assert.True(host.Tap("PauseButton"));
		float distance = leader.GetRealDistance();
		host.Wait(1f);
		Assert.Same(race.statePause, race.fsm.GetCurrentState());
		Assert.Equal(0f, Time.timeScale);
		// With timeScale at 0, the leader's distance must not change over the paused second; after
		// Resume it must gain more than 5.
		Assert.Equal(distance, leader.GetRealDistance());
		Assert.Contains("PauseTitle: PAUSE", host.ScreenTexts());

		Assert.True(host.Tap("ResumeButton"));
		host.Wait(1f);
		Assert.Same(race.stateRace, race.fsm.GetCurrentState());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(leader.GetRealDistance() > distance + 5f);
		Assert.DoesNotContain("PauseTitle: PAUSE", host.ScreenTexts());
	}

	[Fact]
	public void TheWheelTurnedAlongTheTrackOnScreenDrivesTheCarRoundALap()
	{
		GameHost host = Player(SaveGame.GameConfig.ControlType.VIRTUAL_WHELL);
		host.Start("track_F1_02");
		host.Wait(4f);
		RaceState race = Object.FindObjectOfType<RaceState>();
		Camera camera = race.display.raceCamera.GetComponent<Camera>();
		LapCounter.TargetData data = race.lapCounter.GetTargetData(race.carUser.transform);
		// Up to 120 drags of 0.5 s each, a minute of driving, to finish one lap.
		for (int i = 0; i < 120 && data.laps == 0; i++)
		{
			Vector3 car = camera.WorldToScreenPoint(race.carUser.transform.position);
			// Aims at the circuit point three ahead of the car's current index, with both
			// positions turned into screen space; the drag is 80 pixels in that direction.
			Vector3 ahead = camera.WorldToScreenPoint(race.lapCounter.circuit.GetPoint(data.currentIdx + 3));
			Vector3 drag = (ahead - car).normalized * 80f;
			Assert.True(host.Drag("Wheel", drag.x, drag.y, 0.5f));
			// No drag may leave the car flagged as going the wrong way.
			Assert.False(data.wrongWay);
		}
		Assert.Equal(1, data.laps);
	}

	[Fact]
	public void LapIsCompletedOnCrossingTheLineAndPositionsFollowTheCircuitDistance()
	{
		GameHost host = Harness.Host();
		LapCounter counter = Race(host).lapCounter;
		Circuit circuit = counter.circuit;
		int n = circuit.GetNPoints();
		GameObject a = new GameObject("A");
		GameObject b = new GameObject("B");
		Place(a, circuit, 1.5f);
		// B starts two points ahead of A, so B leads with position 0 and A has 1.
		Place(b, circuit, 3.5f);
		LapCounter.TargetData dataA = counter.AddTarget(a.transform);
		LapCounter.TargetData dataB = counter.AddTarget(b.transform);
		List<int> laps = new List<int>();
		List<int> positions = new List<int>();
		counter.onLapCompleted += (_data, _laps) => laps.Add(_data == dataA ? _laps : -1);
		counter.onPositionChanged += (_data, _position) => positions.Add(_data == dataA ? _position : -1);
		host.Frames(1);
		Assert.Equal(0, dataB.GetPosition());
		Assert.Equal(1, dataA.GetPosition());

		positions.Clear();
		// A is moved one point a frame through the rest of the lap, to i + 0.5 for i from 2 to n -
		// 1, passing B without crossing the line.
		for (int i = 2; i < n; i++)
		{
			Place(a, circuit, i + 0.5f);
			host.Frames(1);
		}
		Assert.Empty(laps);
		Assert.Equal(0, dataA.GetPosition());
		Assert.Equal(1, dataB.GetPosition());
		// A must have reported position 0 at least once while overtaking.
		Assert.Contains(0, positions);

		// Index n + 0.5 is just past the line, in the second lap.
		Place(a, circuit, n + 0.5f);
		host.Frames(1);
		Assert.Equal(new[] { 1 }, laps);
		// The distance is one lap plus half of segment 0.
		Assert.Equal(counter.GetLapLength() + circuit.GetLength(0) * 0.5f, dataA.GetRealDistance(), 2);
	}

	[Fact]
	public void DrivingBackwardsRaisesWrongWayAfterItsTimeAndForwardClearsIt()
	{
		GameHost host = Harness.Host();
		LapCounter counter = Race(host).lapCounter;
		GameObject car = new GameObject("Car");
		float at = 20f;
		Place(car, counter.circuit, at);
		LapCounter.TargetData data = counter.AddTarget(car.transform);
		List<bool> events = new List<bool>();
		counter.onWrongWayChanged += (_data, _value) => { if (_data == data) events.Add(_value); };

		// The car goes back 0.02 of a point per frame. After 60 frames (1.2 points) nothing has
		// been raised; by 120 frames (2.4 points) exactly one true has arrived, so the wrong-way
		// delay lies between these frame counts.
		for (int i = 0; i < 60; i++)
		{
			Place(car, counter.circuit, at -= 0.02f);
			host.Frames(1);
		}
		Assert.Empty(events);
		for (int i = 0; i < 60; i++)
		{
			Place(car, counter.circuit, at -= 0.02f);
			host.Frames(1);
		}
		Assert.Equal(new[] { true }, events);
		// A spot half a point ahead of the last one should clear the flag within one frame.
		Place(car, counter.circuit, at + 0.5f);
		host.Frames(1);
		Assert.Equal(new[] { true, false }, events);
	}

	[Fact]
	public void APointNearTheTrackProjectsToItsSegmentAndAPointBeforeTheLineToANegativeDistance()
	{
		GameHost host = Harness.Host();
		RaceState race = Race(host);
		LapCounter counter = race.lapCounter;
		Circuit circuit = counter.circuit;
		int n = circuit.GetNPoints();
		GameObject near = new GameObject("Near");
		// A spot a quarter of the way along segment 7, moved 3 units sideways along the horizontal
		// perpendicular of the segment direction; the sideways offset should not change the
		// projection.
		near.transform.position = Vector3.Lerp(circuit.GetPoint(7), circuit.GetPoint(8), 0.25f) + Vector3.Cross(circuit.GetDir(7), Vector3.up) * 3f;
		LapCounter.TargetData data = counter.AddTarget(near.transform);
		Assert.Equal(7, data.currentIdx);
		Assert.Equal(0.25f, data.percent, 3);
		Assert.Equal(circuit.GetDistance(7) + circuit.GetLength(7) * 0.25f, data.GetRealDistance(), 2);

		GameObject before = new GameObject("Before");
		// Half a point before the last point, so before the line: the index should be -2 and the
		// distance minus the last segment and half of the one before it.
		Place(before, circuit, n - 1.5f);
		data = counter.AddTarget(before.transform);
		Assert.Equal(-2, data.currentIdx);
		Assert.Equal(-(circuit.GetLength(-1) + circuit.GetLength(-2) * 0.5f), data.GetRealDistance(), 2);
		// The player's car is expected to start 1.5 units behind the line for each CPU car, to one
		// decimal.
		Assert.Equal(-1.5f * Blackboard.Instance.raceConfig.CPUCars.Count, counter.GetTargetData(race.carUser.transform).GetRealDistance(), 1);
	}

	[Fact]
	public void HandicapSlowsACPUCarAheadAndSpeedsOneBehindAsTheRaceGoesOn()
	{
		GameHost host = Harness.KeptObjects();
		Blackboard.RaceConfig config = Blackboard.Instance.raceConfig;
		config.Set(0, false, 1, 2, Blackboard.GameMode.Championship);
		// Handicap limits of -1 and 2 make the expected values easy to tell apart.
		config.handicapSettings.minHandicap = -1f;
		config.handicapSettings.maxHandicap = 2f;
		config.handicapSettings.hardPathOffset = 10f;
		RaceState race = Race(host);
		CarHandicap handicap = Object.FindObjectOfType<CarHandicap>();
		SimpleCar car = handicap.GetComponent<SimpleCar>();
		CarIA ia = handicap.GetComponent<CarIA>();
		Circuit circuit = race.lapCounter.circuit;
		float factor = TRN2Utils.GetFactorSpeed(Blackboard.ScenarioType.F1);
		host.Frames(1);
		float topSpeed = car.topSpeed;

		// A static race progress of 1 is the full-strength case; 0.25 is tried further down.
		RaceState.racePercent = 1f;
		// Point 8 puts the CPU car ahead. Its handicap should drop to the minimum, -1, which
		// lowers top speed by one factor step and puts it on the easy path.
		Place(handicap.gameObject, circuit, 8f);
		host.Frames(2);
		Assert.Equal(-1f, handicap.handicap);
		Assert.Equal(topSpeed - factor, car.topSpeed, 3);
		Assert.Equal(CarIA.Path.EASY, ia.path);

		// Point n - 8 is behind the line, so the car is behind. Its handicap should reach the
		// maximum, 2, adding 2 × factor to top speed and switching it to the hard path.
		Place(handicap.gameObject, circuit, circuit.GetNPoints() - 8f);
		host.Frames(2);
		Assert.Equal(2f, handicap.handicap);
		Assert.Equal(topSpeed + 2f * factor, car.topSpeed, 3);
		Assert.Equal(CarIA.Path.HARD, ia.path);

		// With race progress at 0.25, the same spot ahead gives -1 × 0.25 = -0.25, and the path is
		// expected to stay HARD.
		RaceState.racePercent = 0.25f;
		Place(handicap.gameObject, circuit, 8f);
		host.Frames(2);
		Assert.Equal(-0.25f, handicap.handicap);
		Assert.Equal(CarIA.Path.HARD, ia.path);
	}

	[Fact]
	public void ChosenControlTypeIsKeptAfterARaceOnTheFirstTrack()
	{
		GameHost host = Player(SaveGame.GameConfig.ControlType.TOUCH);
		Blackboard board = Blackboard.Instance;
		Race(host);
		host.Wait(5f);
		// A pause and resume on the first track; the reload below shows that TOUCH was kept in the
		// save.
		Assert.True(host.Tap("PauseButton"));
		Assert.True(host.Tap("ResumeButton"));

		board.saveGame = new SaveGame();
		board.Load();
		Assert.Equal(SaveGame.GameConfig.ControlType.TOUCH, board.saveGame.gameConfig.controlType);
	}

	[Fact]
	public void AHardTurnAtSpeedDriftsAndTheResultsPayTheDrift()
	{
		GameHost host = Player(SaveGame.GameConfig.ControlType.KEYBOARD);
		Blackboard board = Blackboard.Instance;
		board.raceConfig.Set(0, false, 1, 6, Blackboard.GameMode.Championship);
		RaceState race = Race(host);
		VehicleFeedback feedback = race.carUser.GetComponent<VehicleFeedback>();
		host.Wait(6f);
		// A LeftArrow step of 1.5 after six seconds of racing with 6 cars should earn drift coins.
		host.Step("key", "LeftArrow", "1.5");
		host.Wait(2f);
		Assert.True(feedback.driftCoins > 0);

		// AI takes over to finish the race.
		race.display.SetControl(SaveGame.GameConfig.ControlType.AI);
		RunToResults(host, race);
		List<string> screen = host.ScreenTexts();
		// The text right after the drift score name is its points, which must not be zero; this
		// relies on ScreenTexts keeping screen order.
		Assert.NotEqual("ScorePoints: 0", screen[screen.IndexOf("ScoreName: Drift") + 1]);
		board.saveGame = new SaveGame();
		board.Load();
		Assert.Contains("TotalCoins: " + board.saveGame.money, screen);
	}

	[Fact]
	public void AfterTheControlsAreSetAgainTheBrakesStopTheCarBothReverseItAndOneLetGoStillBrakes()
	{
		RaceState race = KeyboardRace(out GameHost host);
		SimpleCar car = race.carUser.GetComponent<SimpleCar>();
		// Setting KEYBOARD again on a race already in KEYBOARD is the case under test.
		race.display.SetControl(SaveGame.GameConfig.ControlType.KEYBOARD);
		// One finger on BrakeLeft for 3 s should bring the car below a speed of 0.5.
		Input.SetTouches(Finger(0, "BrakeLeft", TouchPhase.Began, host));
		host.Wait(3f);
		Rigidbody body = race.carUser.GetComponent<Rigidbody>();
		Assert.True(body.velocity.magnitude < 0.5f);

		// Both brakes held plus a short LeftArrow should reverse the car. This shows as a velocity
		// along the car's forward below -1, negative rear motor torque, and equal nonzero steering
		// on both front wheels.
		Input.SetTouches(Finger(0, "BrakeLeft", TouchPhase.Stationary, host), Finger(1, "BrakeRight", TouchPhase.Began, host));
		Input.SetKey(KeyCode.LeftArrow, true);
		host.Wait(0.2f);
		Input.SetKey(KeyCode.LeftArrow, false);
		host.Wait(2f);
		Assert.True(Vector3.Dot(body.velocity, race.carUser.transform.forward) < -1f);
		WheelCollider rear = car.wheelAxis[(int)SimpleCar.WheelsPosition.Rear].colliders[0];
		WheelCollider[] front = car.wheelAxis[(int)SimpleCar.WheelsPosition.Front].colliders;
		Assert.True(rear.motorTorque < 0f);
		Assert.NotEqual(0f, front[0].steerAngle);
		Assert.Equal(front[0].steerAngle, front[1].steerAngle);

		// Letting go of BrakeRight while BrakeLeft stays down should cut motor torque and keep
		// braking.
		Input.SetTouches(Finger(0, "BrakeLeft", TouchPhase.Stationary, host), Finger(1, "BrakeRight", TouchPhase.Ended, host));
		host.Wait(0.5f);
		Assert.Equal(0f, rear.motorTorque);
		Assert.True(rear.brakeTorque > 0f);
	}

	[Fact]
	public void ASecondFingerSteersWhileTheFirstHoldsABrake()
	{
		RaceState race = KeyboardRace(out GameHost host);
		Transform wheel = race.display.hud.wheel.transform;
		Quaternion before = wheel.rotation;
		// Finger 0 holds the brake while finger 1 touches the fixed spot, which should turn the
		// HUD wheel by more than 10 degrees within 0.2 s.
		Input.SetTouches(Finger(0, "BrakeLeft", TouchPhase.Began, host), Finger(1, null, TouchPhase.Began, host));
		host.Wait(0.2f);
		Assert.True(Quaternion.Angle(before, wheel.rotation) > 10f);
	}
}
