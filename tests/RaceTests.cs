using System;
using System.Diagnostics;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RaceTests
{
	readonly ITestOutputHelper log;
	public RaceTests(ITestOutputHelper _log) { log = _log; }

	[Fact]
	public void Probe()
	{
		GameHost host = Harness.KeptObjects();
		Blackboard board = Blackboard.Instance;
		board.saveGame.gameConfig.controlType = SaveGame.GameConfig.ControlType.AI;
		board.raceConfig.Set(0, false, 1, 6, Blackboard.GameMode.Championship);
		board.raceConfig.careerSettings.Set(0, TierNode.ItemType.Race, 0);
		board.raceConfig.cpuSettings = board.careerDef.tier[0].tierRaces[0].ladderRaces.races[0].cpuSettings;
		int money = board.saveGame.money;
		Stopwatch sw = Stopwatch.StartNew();
		host.Start("track_F1_01");
		RaceState race = UnityEngine.Object.FindObjectOfType<RaceState>();
		for (int i = 0; i < 120; i++)
		{
			host.Wait(1f);
			LapCounter.TargetData d = race.lapCounter.GetTargetData(race.carUser.transform);
			log.WriteLine(i + " " + race.fsm.GetCurrentState() + " pos " + d.position + " dist " + d.distance + " laps " + d.laps + " lapLen " + race.lapCounter.GetLapLength() + " pct " + RaceState.racePercent);
			if (race.fsm.GetCurrentState() == race.stateResults) break;
		}
		host.Wait(6f);
		log.WriteLine("elapsed " + sw.ElapsedMilliseconds + " money " + money + " -> " + board.saveGame.money);
		foreach (string t in host.ScreenTexts()) log.WriteLine(t);
	}
}
