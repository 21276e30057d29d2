/*
 * Checks the game state model directly, with little UI involved. It covers a save and load round
 * trip, the fuel meter's unit count derived from a timestamp, parts that are still being
 * delivered, the daily race counter, and the numbering of categories and part levels. Most of the
 * tests start from Harness.KeptObjects so that Blackboard.Instance and its gas meter and specs
 * exist.
 */
using System;
using Xunit;

public class StateTests
{
	[Fact]
	public void SaveMadeChangedAndLoadedComesBackEqual()
	{
		Harness.KeptObjects();
		Blackboard board = Blackboard.Instance;
		board.saveGame.money = 1234;
		board.saveGame.money2 = 56;
		board.saveGame.vehiclePartsStatus.Get(Blackboard.ScenarioType.F1, "engine", 1).level = 2;
		board.saveGame.careerProgression.GetTierProgression(0).f1BossStage.raceSeriesStage = 2;
		board.saveGame.careerProgression.GetTierProgression(1).locked = false;
		board.Save();

		// A new SaveGame followed by Load makes every value checked below come from storage.
		board.saveGame = new SaveGame();
		board.Load();

		Assert.Equal(1234, board.saveGame.money);
		Assert.Equal(56, board.saveGame.money2);
		Assert.Equal(2, board.saveGame.vehiclePartsStatus.Get(Blackboard.ScenarioType.F1, "engine", 1).level);
		Assert.Equal(2, board.saveGame.careerProgression.GetTierProgression(0).f1BossStage.raceSeriesStage);
		Assert.False(board.saveGame.careerProgression.GetTierProgression(1).locked);
		// Unlocking tier 1 is enough for GetHighestTier to report 1, even though only tier 0 has
		// boss progress.
		Assert.Equal(1, board.saveGame.careerProgression.GetHighestTier());
	}

	[Fact]
	public void FuelMeterLosesAUnitOnConsumeAndGainsItBackAfterItsRefillTime()
	{
		Harness.KeptObjects();
		Blackboard board = Blackboard.Instance;
		GasMeter meter = board.gasMeter;
		Assert.Equal(meter.maxSize, meter.GetNumUnits());
		Assert.Equal(TimeSpan.Zero, meter.TimeUntilNextDelivery());

		meter.Consume();
		Assert.Equal(meter.maxSize - 1, meter.GetNumUnits());
		// Right after Consume, the wait for the first delivery is up to one full unit. The
		// 2-second margin allows for time passing during the test.
		Assert.InRange(meter.SecondsForFirstDelivery(), meter.secondsPerUnit - 2, meter.secondsPerUnit);

		// Moving the empty time back by one unit's duration brings back the consumed unit, which
		// shows that the unit count is computed from lastTimeEmptyDefault and the clock.
		board.saveGame.lastTimeEmptyDefault -= TimeSpan.TicksPerSecond * meter.secondsPerUnit;
		Assert.Equal(meter.maxSize, meter.GetNumUnits());

		// Consuming maxSize + 1 times still leaves 0 units, so the count does not go below zero.
		for (int i = 0; i < meter.maxSize + 1; i++)
			meter.Consume();
		Assert.Equal(0, meter.GetNumUnits());
		meter.FillOneUnit();
		Assert.Equal(1, meter.GetNumUnits());
		meter.Fill();
		Assert.Equal(meter.maxSize, meter.GetNumUnits());
	}

	[Fact]
	public void APartBeingDeliveredCountsAtItsPreviousLevel()
	{
		SaveGame.VehiclePartsStatus.Status status = new SaveGame.VehiclePartsStatus.Status();
		status.level = 2;
		// With level 2 and a delivery 5 minutes ahead the part counts as level 1. Once the date is
		// 5 minutes in the past it counts as 2.
		status.deliveryDate = DateTime.Now.AddMinutes(5).Ticks;
		Assert.True(status.IsBeingDelivered());
		Assert.Equal(1, status.GetLevel());

		status.deliveryDate = DateTime.Now.AddMinutes(-5).Ticks;
		Assert.False(status.IsBeingDelivered());
		Assert.Equal(2, status.GetLevel());
	}

	[Fact]
	public void DailyRacesCounterStartsAgainAfterADay()
	{
		Harness.KeptObjects();
		SaveGame.CareerProgression.DailyRacesInfo daily = new SaveGame.CareerProgression.DailyRacesInfo();
		daily.Increase();
		daily.Increase();
		Assert.Equal(2, daily.GetRaceIndex());

		// Putting the last daily race 25 hours back makes the index start again at 0, and the next
		// Increase gives 1.
		daily.dailyRaceTime = DateTime.Now.AddHours(-25).Ticks;
		Assert.Equal(0, daily.GetRaceIndex());
		daily.Increase();
		Assert.Equal(1, daily.GetRaceIndex());
	}

	[Fact]
	public void CategoryNamesAndPartLevelsCountFromOne()
	{
		Assert.Equal("f1", VehicleSpecs.CategoryToStr(Blackboard.ScenarioType.F1));
		Assert.Equal("offroad", VehicleSpecs.CategoryToStr(Blackboard.ScenarioType.DIRT));
		Assert.Equal("boat", VehicleSpecs.CategoryToStr(Blackboard.ScenarioType.WATER));
		// Every ScenarioType must survive CategoryToStr followed by StrToCategory.
		foreach (Blackboard.ScenarioType type in Enum.GetValues(typeof(Blackboard.ScenarioType)))
			Assert.Equal(type, VehicleSpecs.StrToCategory(VehicleSpecs.CategoryToStr(type)));

		Harness.KeptObjects();
		VehicleSpecs.PartSpec engine = Blackboard.Instance.vehicleSpecs.GetPartSpec(Blackboard.ScenarioType.F1, "engine", 0);
		// Part levels are numbered from 1: GetLevel(1) is levels[0] and GetLevel(2) is levels[1].
		// An unknown part name gives null.
		Assert.Same(engine.levels[0], engine.GetLevel(1));
		Assert.Same(engine.levels[1], engine.GetLevel(2));
		Assert.Null(Blackboard.Instance.vehicleSpecs.GetPartSpec(Blackboard.ScenarioType.F1, "no-such-part", 0));
	}
}
