/*
 * Plays the main tutorial one step at a time, each test starting from a saved tutorial state. The
 * test drives menus and races with taps and held controls, then checks the state that the step
 * leaves in the save. Menu loads the menu at a given step. Race sets up and starts a career race
 * directly. Lap, Results and Says cover driving, waiting for the results screen and dismissing
 * tutorial messages. The steps run from the controls race through RacingSeries, Bosses, Shop and
 * End to Done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using State = SaveGame.TutorialInfo.MaintutorialState;

public class TutorialTests
{
	static Blackboard Board
	{
		get { return Blackboard.Instance; }
	}

	/// <summary>
	/// Opens the menu of the given build with only the tutorial state changed, so the step that
	/// matches that state is the one shown.
	/// </summary>
	static GameHost Menu(State _state, string _build = "f1")
	{
		return Harness.Menu(_build, s => s.tutorialInfo.mainTutorialState = _state);
	}

	/// <summary>
	/// Sets up the first championship race of tier 0 and starts the track directly instead of going
	/// through the menus. The random seed of 2 and keyboard controls keep the race repeatable. For
	/// a boss race, the CPU settings and car come from the first boss race, and both handicap
	/// offsets get _bossOffset. Save comes before Start so the track loads this setup, and the one
	/// frame lets RaceState appear.
	/// </summary>
	static RaceState Race(GameHost _host, string _track, State _state, TierNode.ItemType _type, float _bossOffset = 0f)
	{
		MenuState2.jumpToMap = false;
		Random.InitState(2);
		Board.saveGame.tutorialInfo.mainTutorialState = _state;
		Board.saveGame.gameConfig.controlType = SaveGame.GameConfig.ControlType.KEYBOARD;
		Board.raceConfig.Set(0, false, 1, 2, Blackboard.GameMode.Championship);
		Board.raceConfig.careerSettings.Set(0, _type, 0);
		if (_type == TierNode.ItemType.Boss)
		{
			Board.raceConfig.cpuSettings = Board.careerDef.tier[0].tierRaces[0].bossRaces.races[0].cpuSettings;
			Board.raceConfig.CPUCars[0].carConfig = TRN2Utils.GetBossCar(0, Blackboard.ScenarioType.F1);
			Board.raceConfig.handicapSettings.handicapOffset = Board.raceConfig.handicapSettings.hardPathOffset = _bossOffset;
		}
		Board.Save();
		_host.Start(_track);
		_host.Frames(1);
		return Object.FindObjectOfType<RaceState>();
	}

	/// <summary>
	/// Drives one scripted lap in two halves. Each half is ten short left steers, each followed by
	/// a wait of _turn, and then a straight wait of _straight. The timings passed in decide whether
	/// the car wins or loses.
	/// </summary>
	static void Lap(GameHost _host, float _turn, float _straight)
	{
		for (int half = 0; half < 2; half++)
		{
			for (int i = 0; i < 10; i++)
			{
				_host.Hold("SteerLeft", 0.1f);
				_host.Wait(_turn);
			}
			_host.Wait(_straight);
		}
	}

	/// <summary>
	/// Waits up to 20 seconds for the ranking buttons, plus one more second. It then requires that
	/// neither Retry nor MainMenu is shown, so during the tutorial the results offer only Next.
	/// </summary>
	static List<string> Results(GameHost _host, RaceState _race)
	{
		for (int i = 0; i < 20 && !_race.display.rankings.buttons.gameObject.activeInHierarchy; i++)
			_host.Wait(1f);
		_host.Wait(1f);
		Assert.Null(_host.Find("RetryButton"));
		Assert.Null(_host.Find("MainMenuButton"));
		return _host.ScreenTexts();
	}

	/// <summary>
	/// Checks that a tutorial message starting with the given words is on screen and dismisses it
	/// with OkButton. The waits before and after give the message time to appear and the next
	/// screen time to settle.
	/// </summary>
	static void Says(GameHost _host, string _start)
	{
		_host.Wait(0.3f);
		Assert.Contains(_host.ScreenTexts(), t => t.StartsWith("Text: " + _start));
		Assert.True(_host.Tap("OkButton"));
		_host.Wait(0.5f);
	}

	static MenuState2 MenuState
	{
		get { return Object.FindObjectOfType<MenuState2>(); }
	}

	[Fact]
	public void NewPlayerDrivesTheControlsTutorialInTheFirstRaceAndComesBackToTheMenu()
	{
		MenuState2.jumpToMap = false;
		GameHost host = Harness.Host();
		host.Start("splash");
		host.Wait(1f);
		Assert.Equal("track_F1_01", SceneManager.GetActiveScene().name);
		RaceState race = Object.FindObjectOfType<RaceState>();
		// Holding right and then left moves the race from stateStart to stateCountdown. After the
		// countdown, one lap finishes the race and sets the RacingSeries step.
		Says(host, "Welcome");
		host.Hold("SteerRight", 1.5f);
		Assert.Same(race.stateStart, race.fsm.GetCurrentState());
		host.Hold("SteerLeft", 1.5f);
		Assert.Same(race.stateCountdown, race.fsm.GetCurrentState());
		host.Wait(7.5f);
		Lap(host, 1f, 2f);
		host.Wait(3f);
		Assert.Equal(State.RacingSeries, Board.saveGame.tutorialInfo.mainTutorialState);
		Says(host, "Not bad");
		host.Wait(1f);
		Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
		Assert.NotNull(Object.FindObjectOfType<TutorialRacingSeries>());
	}

	[Theory]
	[InlineData("f1")]
	[InlineData("boat")]
	public void ControlsTutorialWaitsForARealTurnToTheRightBeforeTheLeft(string _build)
	{
		MenuState2.jumpToMap = false;
		GameHost host = Harness.Host(_build);
		host.Start("splash");
		host.Wait(1f);
		RaceState race = Object.FindObjectOfType<RaceState>();
		Says(host, "Welcome");
		// A 0.1-second tap to the right is not accepted as a turn, so the later hold to the left
		// leaves the race in stateStart on both builds.
		host.Hold("SteerRight", 0.1f);
		host.Wait(1.5f);
		host.Hold("SteerLeft", 1.5f);
		Assert.Same(race.stateStart, race.fsm.GetCurrentState());
	}

	[Fact]
	public void RacingSeriesStepLeadsThroughTheCareerMapToTheFirstSeriesRaceAndIgnoresOtherTouches()
	{
		GameHost host = Menu(State.RacingSeries);
		Says(host, "This is the career map");
		// During this step, taps on anything other than the object the tutorial points to are
		// ignored. Workshop leaves the main menu in place, and the boss label opens no Go button.
		host.Tap("Workshop");
		Assert.Same(MenuState.stateMainMenu, MenuState.fsm.GetCurrentState());
		host.Tap("Career");
		Assert.Same(MenuState.stateCareer, MenuState.fsm.GetCurrentState());
		Says(host, "Let's start");
		host.Tap("BossLabel");
		Assert.Null(host.Find("GoButton"));
		host.Tap("Race");
		host.Tap("GoButton");
		host.Wait(1f);
		Assert.StartsWith("track_F1_0", SceneManager.GetActiveScene().name);
		Assert.NotNull(Object.FindObjectOfType<TutorialF1Race>());
	}

	[Theory]
	[InlineData("dirt", State.Offroad, "track_dirt_0")]
	[InlineData("boat", State.Boats, "Water_Track_")]
	public void OffroadAndBoatStepsLeadToTheFirstRaceOfTheirBuild(string _build, State _state, string _scene)
	{
		GameHost host = Menu(_state, _build);
		Assert.True(host.Tap("OkButton"));
		host.Tap("Gacha");
		host.Tap("Career");
		host.Wait(0.5f);
		Assert.True(host.Tap("OkButton"));
		host.Wait(0.5f);
		host.Tap("Race");
		host.Tap("GoButton");
		host.Wait(1f);
		Assert.StartsWith(_scene, SceneManager.GetActiveScene().name);
		Assert.NotNull(Object.FindObjectOfType<TutorialF1Race>());
	}

	[Fact]
	public void SeriesRaceOffersOnlyNextWhichSetsTheBossesStep()
	{
		GameHost host = Harness.KeptObjects();
		// The series race runs with a 1.1-second turn wait per step. Next then sets Bosses and
		// leaves jumpToMap false.
		RaceState race = Race(host, "track_F1_01", State.RacingSeries, TierNode.ItemType.Race);
		host.Wait(5.5f);
		Lap(host, 1.1f, 2f);
		Assert.Contains("NextButton: Next", Results(host, race));
		host.Tap("NextButton");
		Assert.Equal(State.Bosses, Board.saveGame.tutorialInfo.mainTutorialState);
		Assert.False(MenuState2.jumpToMap);
	}

	[Fact]
	public void BossesStepShowsTheBossesAndSetsTheBossRaceUpToBeLost()
	{
		GameHost host = Menu(State.Bosses);
		Says(host, "Let's go back");
		host.Tap("Career");
		Says(host, "You've raced enough");
		host.Wait(1f);
		Assert.Contains("Title: Tier 1 - F1 Boss Race", host.ScreenTexts());
		Assert.True(host.Tap("OkButton"));
		host.Wait(0.5f);
		Says(host, "Tap the boss");
		host.Tap("Race");
		Assert.Null(host.Find("GoButton"));
		host.Tap("Boss");
		host.Tap("GoButton");
		host.Wait(1f);
		Assert.Equal("track_F1_03", SceneManager.GetActiveScene().name);
		// Entering the boss race at this step sets both handicap offsets to 10, which makes this
		// race one the player is meant to lose.
		Assert.Equal(10f, Board.raceConfig.handicapSettings.handicapOffset);
		Assert.Equal(10f, Board.raceConfig.handicapSettings.hardPathOffset);
	}

	[Fact]
	public void LostBossRaceOffersOnlyNextWhichSetsTheShopStep()
	{
		GameHost host = Harness.KeptObjects();
		RaceState race = Race(host, "track_F1_03", State.Bosses, TierNode.ItemType.Boss, 10f);
		host.Wait(4f);
		// Braking left and then right for five seconds each puts the player behind the boss, so
		// the results show second place.
		host.Hold("BrakeLeft", 5f);
		host.Hold("BrakeRight", 5f);
		host.Wait(1.5f);
		Lap(host, 1.1f, 2f);
		List<string> screen = Results(host, race);
		Assert.Contains("Row2: 2. You", screen);
		host.Tap("NextButton");
		Assert.Equal(State.Shop, Board.saveGame.tutorialInfo.mainTutorialState);
	}

	[Fact]
	public void ShopStepGivesCoinsAndDiamondsForAChassisAndADecalThenLeadsToTheBoss()
	{
		GameHost host = Menu(State.Shop);
		Says(host, "Let's go to the workshop");
		host.Tap("Career");
		host.Tap("Workshop");
		host.Wait(0.5f);
		host.Tap("BottomMenu/engine");
		Assert.Same(MenuState.stateWorkshop, MenuState.fsm.GetCurrentState());
		host.Tap("BottomMenu/chassis");
		host.Wait(0.5f);
		host.Tap("chassis_2");
		host.Tap("chassis_1");
		Says(host, "Here's some money");
		// The coins handed out equal the price of the first chassis level exactly, and the
		// diamonds later equal the decal's price, so each gift buys just that one part.
		int price = Board.vehicleSpecs.GetPartSpec(Blackboard.ScenarioType.F1, "chassis", 1).levels[0].cost.prize1;
		Assert.Equal(price, Board.saveGame.money);
		host.Tap("BuyCoins");
		Assert.Equal(1, Board.saveGame.vehiclePartsStatus.Get(Blackboard.ScenarioType.F1, "chassis", 1).level);
		Says(host, "Buy the chassis");
		host.Tap("BackButton");
		Says(host, "A fast car");
		host.Tap("BottomMenu/Customize");
		host.Tap("BottomMenu/decal");
		host.Wait(0.5f);
		Says(host, "Here are some diamonds");
		Assert.Equal(Board.vehicleSpecs.GetPartSpec(Blackboard.ScenarioType.F1, "decal", 1).GetLevel(0).cost.prize2, Board.saveGame.money2);
		host.Tap("decal_2");
		host.Tap("BuyDiamonds");
		Assert.Equal(1, Board.saveGame.vehiclePartsStatus.Get(Blackboard.ScenarioType.F1, "decal", 2).level);
		Says(host, "It looks awesome");
		for (int i = 0; i < 3; i++)
			host.Tap("BackButton");
		host.Wait(0.5f);
		host.Tap("BottomMenu/Career");
		host.Wait(0.5f);
		host.Tap("Boss");
		host.Tap("GoButton");
		host.Wait(1f);
		Assert.Equal("track_F1_03", SceneManager.GetActiveScene().name);
		// After the shop step, the boss race uses a handicap offset of −6 instead of 10.
		Assert.Equal(-6f, Board.raceConfig.handicapSettings.handicapOffset);
	}

	[Fact]
	public void WonBossRaceOffersNextWhichSetsTheEndStep()
	{
		GameHost host = Harness.KeptObjects();
		// The −6 offset from the shop step and shorter straights let the lap end in first place.
		RaceState race = Race(host, "track_F1_03", State.Shop, TierNode.ItemType.Boss, -6f);
		host.Wait(5.5f);
		Lap(host, 1f, 1.2f);
		Assert.Contains("Row1: 1. You", Results(host, race));
		host.Tap("NextButton");
		Assert.Equal(State.End, Board.saveGame.tutorialInfo.mainTutorialState);
	}

	[Fact]
	public void EndMessagesFinishTheTutorial()
	{
		GameHost host = Menu(State.End);
		Says(host, "You've learned everything");
		Says(host, "Now go out there");
		// Reloading shows that Done was written to the save, and the End tutorial object is gone.
		Board.saveGame = new SaveGame();
		Board.Load();
		Assert.Equal(State.Done, Board.saveGame.tutorialInfo.mainTutorialState);
		Assert.Null(Object.FindObjectOfType<TutorialEnd>());
	}
}
