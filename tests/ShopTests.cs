/*
 * Drives the shop, gift and gacha screens through taps on a game host and checks what the save
 * holds afterwards. Each test builds its starting save through a callback, runs the scene for a
 * short time, then taps named objects and compares screen texts and saved values. The helpers that
 * re-read the save after each purchase make sure the results were written to storage and are not
 * only held in memory. Rewarded videos and store purchases get their outcome from static fields on
 * FyberManager and StoreManager, which are set before the tap.
 */
using System;
using FyberPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class ShopTests
{
	/// <summary>
	/// Replaces the save in Blackboard with a fresh SaveGame and loads it, so the returned values
	/// come from what was last saved and not from the live object. The live saveGame is swapped as
	/// a side effect, so any later reads in the same test see the reloaded copy.
	/// </summary>
	static SaveGame Saved()
	{
		Blackboard.Instance.saveGame = new SaveGame();
		Blackboard.Instance.Load();
		return Blackboard.Instance.saveGame;
	}

	/// <summary>
	/// Starts the gift scene with the main tutorial already marked Done, so no tutorial step takes
	/// over the screen. The callback edits the save before Save, because the scene only sees values
	/// that are stored when it starts. The half-second wait lets the scene build its buttons before
	/// the first tap.
	/// </summary>
	static GameHost Gifts(Action<SaveGame> _setUp)
	{
		GameHost host = Harness.KeptObjects();
		Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState = SaveGame.TutorialInfo.MaintutorialState.Done;
		_setUp(Blackboard.Instance.saveGame);
		Blackboard.Instance.Save();
		host.Start(RaceScenes.giftScene);
		host.Wait(0.5f);
		return host;
	}

	/// <summary>
	/// Opens the fuel pop-up from an f1 menu with a chosen number of diamonds. Setting the empty
	/// time to now plus (170 − secondsPerUnit) seconds puts the next fuel unit 170 seconds away,
	/// which is 2:50 and shows as "(00:02:". nTimesFuelPopUpShown is set to 1 before the menu
	/// loads.
	/// </summary>
	static GameHost EmptyTank(int _diamonds)
	{
		GameHost host = Harness.Menu("f1", s =>
		{
			s.money2 = _diamonds;
			s.nTimesFuelPopUpShown = 1;
			s.lastTimeEmptyDefault = DateTime.Now.AddSeconds(170 - Blackboard.Instance.gasMeter.secondsPerUnit).Ticks;
		});
		Assert.True(host.Tap("Fuel"));
		host.Wait(0.5f);
		return host;
	}

	[Fact]
	public void AFreeRoundOpensTheGachaWhoseSpinShowsAndSavesAColourFromTheRewardSequence()
	{
		GameHost host = Harness.Menu("f1", s =>
		{
			s.gachaFreeRounds = 1;
			s.gachaUses = 2;
		});
		MenuState2 menu = Object.FindObjectOfType<MenuState2>();
		Assert.Same(menu.stateGacha, menu.fsm.GetCurrentState());
		// Reseeding before every one of the 180 frames makes each random draw during the spin
		// start from the same state, so the colour it lands on is the same on every run.
		for (int i = 0; i < 180; i++)
		{
			Random.InitState(0);
			host.Frames(1);
		}
		Assert.Contains("Text: New spoiler colour for your F1 car", host.ScreenTexts());

		// The colour the spin chose is read from the live save and then checked against the
		// reloaded one. Its part level must be 1, and the gacha counters move from 1 free round
		// and 2 uses to 0 and 3.
		int colour = Blackboard.Instance.saveGame.selectedPart.GetParts(Blackboard.ScenarioType.F1)["spoilerColor"];
		SaveGame saved = Saved();
		Assert.Equal(3, saved.gachaUses);
		Assert.Equal(0, saved.gachaFreeRounds);
		Assert.Equal(colour, saved.selectedPart.GetParts(Blackboard.ScenarioType.F1)["spoilerColor"]);
		Assert.Equal(1, saved.vehiclePartsStatus.Get(Blackboard.ScenarioType.F1, "spoilerColor", colour).level);
	}

	[Fact]
	public void GachaVideoNotAvailableClosesTheLoadingPopUpAndAnInfoPopUpSaysSo()
	{
		GameHost host = Harness.Menu();
		Assert.True(host.Tap("BottomMenu/Gacha"));
		host.Wait(0.5f);
		// No ad result is set here, and that alone is enough for the Video tap to end with the
		// error pop-up and no loading pop-up left open.
		Assert.True(host.Tap("Video"));
		host.Wait(0.5f);
		Assert.Null(Object.FindObjectOfType<LoadingPopUp>());
		Assert.NotNull(Object.FindObjectOfType<InfoPopUp>());
		Assert.Contains("Text: Something went wrong. Please try again later.", host.ScreenTexts());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AVideoClosedWithAnErrorClosesTheLoadingPopUpAndAnInfoPopUpSaysSo(bool _gifts)
	{
		GameHost host = _gifts ? Gifts(s => { }) : Harness.Menu();
		if (!_gifts)
			Assert.True(host.Tap("BottomMenu/Gacha"));
		host.Wait(0.5f);
		// The result is set before the tap so that the ad opened by the tap closes with this error
		// status.
		FyberManager.nextResult = new AdResult(AdFormat.REWARDED_VIDEO, AdStatus.Error, "ERROR");
		Assert.True(host.Tap(_gifts ? "VideoButton" : "Video"));
		host.Wait(0.5f);
		Assert.Null(Object.FindObjectOfType<LoadingPopUp>());
		Assert.Contains("Text: Something went wrong. Please try again later.", host.ScreenTexts());
	}

	[Fact]
	public void AFinishedGachaVideoGivesTheMachineARoundAndStartsItsWait()
	{
		GameHost host = Harness.Menu();
		Assert.True(host.Tap("BottomMenu/Gacha"));
		host.Wait(0.5f);
		FyberManager.nextResult = new AdResult(AdFormat.REWARDED_VIDEO, AdStatus.OK, "CLOSE_FINISHED");
		Assert.True(host.Tap("Video"));
		host.Wait(0.5f);
		Assert.Null(Object.FindObjectOfType<LoadingPopUp>());
		Assert.True(Object.FindObjectOfType<MenuState2>().stateGacha.gachaMachine.IsLocked());
		// A finished video locks the machine and pushes the video wait more than six minutes past
		// now.
		Assert.True(Blackboard.Instance.saveGame.lastTimeEmptyVideo > DateTime.Now.AddMinutes(6).Ticks);
	}

	[Fact]
	public void FreeGiftWaitsForItsTimerThenSavesARoundAndANewWaitAndReturnsToTheMenu()
	{
		// The free-gift wait is put 30 minutes ahead, so the first tap gives nothing and the timer
		// reads 00:29 followed by some number of seconds.
		GameHost host = Gifts(s => s.lastTimeEmptyVideo2 = DateTime.Now.AddMinutes(30).Ticks);
		Assert.True(host.Tap("FreeGiftButton"));
		Assert.Equal(0, Blackboard.Instance.saveGame.gachaFreeRounds);
		Assert.Contains(host.ScreenTexts(), t => t.StartsWith("WaitTime: Next free gift in (00:29:"));

		// Moving the wait to now and running one frame makes the button usable. The second tap
		// saves one round and a new wait more than 100 minutes away, and after two seconds the
		// active scene is main_menu again.
		Blackboard.Instance.saveGame.lastTimeEmptyVideo2 = DateTime.Now.Ticks;
		host.Frames(1);
		Assert.True(host.Tap("FreeGiftButton"));
		SaveGame saved = Saved();
		Assert.Equal(1, saved.gachaFreeRounds);
		Assert.True(saved.lastTimeEmptyVideo2 > DateTime.Now.AddMinutes(100).Ticks);
		host.Wait(2f);
		Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PaidGiftTakesItsCoinsAndSavesARound()
	{
		// Starting with 600 coins and ending with 100 shows that the paid gift costs 500 coins and
		// adds one round.
		GameHost host = Gifts(s => s.money = 600);
		Assert.True(host.Tap("PaidGiftButton"));
		SaveGame saved = Saved();
		Assert.Equal(100, saved.money);
		Assert.Equal(1, saved.gachaFreeRounds);
	}

	[Fact]
	public void PaidGiftIsRefusedWithTooFewCoinsAndNextReturnsToTheMenu()
	{
		// With 499 coins, one short of the 500 price, the tap leaves both the coins and the rounds
		// unchanged.
		GameHost host = Gifts(s => s.money = 499);
		Assert.True(host.Tap("PaidGiftButton"));
		Assert.Equal(499, Blackboard.Instance.saveGame.money);
		Assert.Equal(0, Blackboard.Instance.saveGame.gachaFreeRounds);
		Assert.True(host.Tap("NextButton"));
		Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void EmptyTankFuelPopUpShowsTheTimeToTheNextUnitAndRefillsWithDiamonds()
	{
		// Starting with 7 diamonds and ending with 2 means a refill costs 5 diamonds and fills the
		// meter back to maxSize.
		GameHost host = EmptyTank(7);
		Assert.Contains(host.ScreenTexts(), t => t.StartsWith("WaitTime: (00:02:"));
		Assert.True(host.Tap("RefillButton"));
		host.Wait(0.5f);
		Assert.Null(Object.FindObjectOfType<FuelPopUp>());
		SaveGame saved = Saved();
		Assert.Equal(2, saved.money2);
		Assert.Equal(Blackboard.Instance.gasMeter.maxSize, Blackboard.Instance.gasMeter.GetNumUnits());
	}

	[Fact]
	public void RefillWithTooFewDiamondsOpensTheDiamondsShop()
	{
		// With 4 diamonds, fewer than the 5 a refill costs, the diamonds shop opens and the meter
		// stays at 0.
		GameHost host = EmptyTank(4);
		Assert.True(host.Tap("RefillButton"));
		host.Wait(0.5f);
		Assert.Contains("Title: Diamonds", host.ScreenTexts());
		Assert.Equal(4, Blackboard.Instance.saveGame.money2);
		Assert.Equal(0, Blackboard.Instance.gasMeter.GetNumUnits());
	}

	[Fact]
	public void CoinsBoughtWithDiamondsAreAddedAndSaved()
	{
		// Buy_coins_1 turns 5 of the 50 diamonds into 500 coins, and the reload proves both values
		// were saved.
		GameHost host = Harness.Menu("f1", s => s.money2 = 50);
		Assert.True(host.Tap("Coins"));
		host.Wait(0.5f);
		Assert.True(host.Tap("Buy_coins_1"));
		SaveGame saved = Saved();
		Assert.Equal(500, saved.money);
		Assert.Equal(45, saved.money2);
	}

	[Fact]
	public void CoinsWithTooFewDiamondsOfferTheDiamondsShop()
	{
		GameHost host = Harness.Menu("f1", s => s.money2 = 4);
		Assert.True(host.Tap("Coins"));
		host.Wait(0.5f);
		Assert.True(host.Tap("Buy_coins_1"));
		host.Wait(0.5f);
		Assert.Equal(0, Blackboard.Instance.saveGame.money);
		// After the refusal message, OkButton replaces the coins shop with the diamonds shop
		// instead of stacking the two.
		Assert.True(host.Tap("OkButton"));
		host.Wait(1f);
		Assert.Contains("Title: Diamonds", host.ScreenTexts());
		Assert.DoesNotContain("Title: Coins", host.ScreenTexts());
	}

	[Fact]
	public void ADiamondPackRefusedByTheStoreAddsNothingAndSaysSo()
	{
		GameHost host = Harness.Menu("f1", s => s.money2 = 50);
		Assert.True(host.Tap("Diamonds"));
		host.Wait(0.5f);
		Assert.True(host.Tap("Buy_diamonds_1"));
		host.Wait(0.5f);
		Assert.Null(Object.FindObjectOfType<LoadingPopUp>());
		Assert.Contains("Text: Connection error. Please try again later.", host.ScreenTexts());
		Assert.Equal(50, Saved().money2);
	}

	[Fact]
	public void ADiamondPackPaidInTheStoreAddsItsDiamondsAndIsSaved()
	{
		GameHost host = Harness.Menu("f1", s => s.money2 = 50);
		Assert.True(host.Tap("Diamonds"));
		host.Wait(0.5f);
		// Without this flag the store refuses the purchase, as in the test above. With it, the
		// pack's quantity from gameParams is added and IapDisabledAds is set.
		StoreManager.nextPurchaseSucceeds = true;
		Assert.True(host.Tap("Buy_diamonds_1"));
		host.Wait(0.5f);
		Assert.Null(Object.FindObjectOfType<CoinsPopUp3>());
		SaveGame saved = Saved();
		Assert.Equal(50 + Blackboard.Instance.gameParams.getPackQuantity("diamonds_1"), saved.money2);
		Assert.True(saved.IapDisabledAds);
	}
}
