/*
 * Drives the menus by tapping named objects and checks what they show through the screen texts,
 * each an entry of the form "Name: text". Career and Go are the tap sequences the tests share:
 * opening the career map, then choosing a race and pressing Go. Other tests prepare the save
 * through Harness.Menu's callback and check what was stored by loading it into a fresh SaveGame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
	static MenuState2 Career(GameHost _host)
	{
		Assert.True(_host.Tap("BottomMenu/Career"));
		_host.Wait(0.5f);
		return Object.FindObjectOfType<MenuState2>();
	}

	static void Go(GameHost _host)
	{
		Assert.True(_host.Tap("Race"));
		Assert.True(_host.Tap("GoButton"));
		_host.Wait(0.5f);
	}

	[Fact]
	public void MainMenuShowsCoinsDiamondsFuelAndTheOptions()
	{
		GameHost host = Harness.Menu("f1", s =>
		{
			s.money = 1234;
			s.money2 = 56;
			// The last empty time is set 3.5 units of refill time in the past; with, say, 600
			// seconds per unit that is 2100 s ago. The screen should then show 3 full units, the
			// half unit not counting, and 2 empty ones.
			s.lastTimeEmptyDefault = DateTime.Now.AddSeconds(-3.5 * Blackboard.Instance.gasMeter.secondsPerUnit).Ticks;
		});
		List<string> screen = host.ScreenTexts();
		Assert.Contains("CoinsText: 1234", screen);
		Assert.Contains("DiamondsText: 56", screen);
		Assert.Equal(3, screen.FindAll(t => t == "FuelUnit(Clone): [#]").Count);
		Assert.Equal(2, screen.FindAll(t => t == "FuelEmpty(Clone): [ ]").Count);
		foreach (string option in new[] { "CAREER", "WORKSHOP", "GACHA", "OPTIONS" })
			Assert.Contains("Label: " + option, screen);
	}

	[Fact]
	public void CareerMapShowsTierOneWithItsStagesAndTheBoss()
	{
		GameHost host = Harness.Menu();
		MenuState2 menu = Career(host);
		Assert.Same(menu.stateCareer, menu.fsm.GetCurrentState());
		// The progress label is expected to read 1 over the number of ladder races in tier 0's
		// first race group.
		int stages = Blackboard.Instance.careerDef.tier[0].tierRaces[0].ladderRaces.races.Length;
		List<string> screen = host.ScreenTexts();
		Assert.Contains("TierText: Tier 1", screen);
		Assert.Contains("RaceLabel: F1 RACES", screen);
		Assert.Contains("Progress: 1/" + stages, screen);
		Assert.Contains("BossLabel: BOSS", screen);

		Assert.True(host.Tap("Boss"));
		int bosses = Blackboard.Instance.careerDef.tier[0].tierRaces[0].bossRaces.races.Length;
		// After tapping Boss, the title should count the first boss race out of that group's boss
		// races.
		Assert.Contains("RaceTitle: F1 Boss Race 1/" + bosses, host.ScreenTexts());
	}

	[Fact]
	public void StageAndGoSpendsAFuelUnitSavesAndLoadsTheStageTrack()
	{
		GameHost host = Harness.Menu();
		Career(host);
		Go(host);
		Assert.True(MenuState2.jumpToMap);
		Blackboard board = Blackboard.Instance;
		List<string> tracks = new List<string>();
		// Any circuit of the first ladder race may be loaded, so all their scene names are
		// collected and the active scene must be one of them.
		foreach (CareerDef.Circuit circuit in board.careerDef.tier[0].tierRaces[0].ladderRaces.races[0].circuits)
			tracks.Add(board.stagesDef2.GetStage(Blackboard.ScenarioType.F1, circuit.stage).scene.ToString());
		Assert.Contains(SceneManager.GetActiveScene().name, tracks);
		// A fresh SaveGame before Load makes the check read what was stored, not the object that
		// Go changed in memory.
		board.saveGame = new SaveGame();
		board.Load();
		// Going should have spent exactly one unit of the meter's maxSize.
		Assert.Equal(board.gasMeter.maxSize - 1, board.gasMeter.GetNumUnits());
	}

	[Fact]
	public void GoWithNoFuelOpensTheFuelPopUpInstead()
	{
		GameHost host = Harness.Menu("f1", s =>
		{
			// A last empty time of now leaves no refilled units, so Go has no fuel to spend.
			s.nTimesFuelPopUpShown = 1;
			s.lastTimeEmptyDefault = DateTime.Now.Ticks;
		});
		Career(host);
		Go(host);
		Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
		Assert.NotNull(Object.FindObjectOfType<FuelPopUp>());
		Assert.Contains(host.ScreenTexts(), t => t.StartsWith("Text: You're out of fuel!"));
	}

	[Fact]
	public void BackFromTheCareerMapAndFromTheOptionsReturnsToTheMainScreen()
	{
		GameHost host = Harness.Menu();
		MenuState2 menu = Object.FindObjectOfType<MenuState2>();
		// Both screens are checked the same way; one second after Back is the time allowed for the
		// return to the main state.
		foreach (string option in new[] { "Career", "Options" })
		{
			Assert.True(host.Tap("BottomMenu/" + option));
			host.Wait(0.5f);
			Assert.NotSame(menu.stateMainMenu, menu.fsm.GetCurrentState());
			Assert.True(host.Tap("BackButton"));
			host.Wait(1f);
			Assert.Same(menu.stateMainMenu, menu.fsm.GetCurrentState());
			Assert.Contains("Label: CAREER", host.ScreenTexts());
			Assert.DoesNotContain("BackButtonLabel: BACK", host.ScreenTexts());
		}
	}

	[Fact]
	public void ResetDeletesTheSaveAndGoesThroughSplashToANewGame()
	{
		// The static flag is set only for this test and cleared in finally, so other tests run
		// with it off.
		Debug.isDebugBuild = true;
		try
		{
			GameHost host = Harness.Menu("f1", s => s.money = 1000);
			Blackboard old = Blackboard.Instance;
			List<string> scenes = new List<string>();
			// Records the name of every scene loaded after the reset tap.
			SceneManager.sceneLoaded += (_scene, _mode) => scenes.Add(_scene.name);
			Assert.True(host.Tap("BottomMenu/Options"));
			Assert.True(host.Tap("ResetButton"));

			// The first two loads after Reset must be splash, then main_menu.
			Assert.Equal(new[] { "splash", "main_menu" }, scenes.GetRange(0, 2));
			// A destroyed UnityEngine.Object converts to false, so this checks that the old
			// Blackboard was destroyed.
			Assert.False(old);
			Assert.Equal(0, Blackboard.Instance.saveGame.money);
			// The new game starts at the Controls tutorial stage with no money, unlike the Done
			// stage and 1000 coins that Harness.Menu saved.
			Assert.Equal(SaveGame.TutorialInfo.MaintutorialState.Controls, Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState);
		}
		finally
		{
			Debug.isDebugBuild = false;
		}
	}

	[Fact]
	public void TheSavedLanguageAndMusicVolumeTakeEffectAtTheNextStart()
	{
		GameHost first = Harness.KeptObjects();
		Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState = SaveGame.TutorialInfo.MaintutorialState.Done;
		Blackboard.Instance.saveGame.gameConfig.language = SystemLanguage.Spanish;
		Blackboard.Instance.saveGame.gameConfig.musicVolume = 0.5f;
		Blackboard.Instance.Save();
		try
		{
			// The second host shares the first one's dataPath, so it starts from the save written
			// above.
			GameHost host = new GameHost("f1", first.dataPath);
			host.Start("splash");
			host.Wait(2f);
			Assert.Equal(0.5f, MusicManager.Instance.GetComponent<AudioSource>().volume);
			Career(host);
			// "Nivel" shows that the Spanish texts were loaded.
			Assert.Contains("TierText: Nivel 1", host.ScreenTexts());
		}
		finally
		{
			// The localization instance is shared, so English is restored for later tests even if
			// an assertion fails.
			LocalizationManager.getInstance().LoadLanguage(SystemLanguage.English);
		}
	}

	[Fact]
	public void TheTierIntroAfterTheLastBossShowsTheNewTiersBossThenItsRacesAndNewParts()
	{
		// Setting tier 0's F1 bossStage to 2 is the state treated as the last boss beaten; the
		// first OkButton is expected to lead into the tier intro.
		GameHost host = Harness.Menu("f1", s => s.careerProgression.GetTierProgression(0).Get(Blackboard.ScenarioType.F1).bossStage = 2);
		Assert.True(host.Tap("OkButton"));
		host.Wait(3f);
		Assert.Contains("Title: Tier 2 - F1 Boss Race", host.ScreenTexts());
		Assert.True(host.Tap("OkButton"));
		host.Wait(6f);
		// A localScale of one is taken as the end of the new tier node's reveal after 6 s.
		Assert.Equal(Vector3.one, Object.FindObjectOfType<MenuState2>().stateCareer.careerMap.tierNodes[1].F1Race.transform.localScale);
		Assert.Contains("Text: New races are open, and new parts are waiting for you in the workshop!", host.ScreenTexts());
	}

	[Fact]
	public void TheTierIntroAfterTheLastBossIsSavedWhenTheScriptEnds()
	{
		GameHost host = Harness.Menu("f1", s => s.careerProgression.GetTierProgression(0).Get(Blackboard.ScenarioType.F1).bossStage = 2);
		Assert.True(host.Tap("OkButton"));
		// Runs an empty script; the unlock should already be saved by the time Run returns.
		host.Run(new string[0]);
		Blackboard.Instance.Load();
		Assert.False(Blackboard.Instance.saveGame.careerProgression.GetTierProgression(1).locked);
	}
}
