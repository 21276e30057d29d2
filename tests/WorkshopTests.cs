/*
 * Tests the workshop and parts shop from end to end. Each test opens the menu with a seeded save
 * and taps named buttons. It then checks screen texts, the fitted car models and the save. Saved
 * calls Blackboard.Load before returning the save, while some checks read the live saveGame
 * without loading.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class WorkshopTests
{
	/// <summary>
	/// Every status and selection check is keyed to the F1 scenario, which matches the "f1" menu
	/// that Shop opens.
	/// </summary>
	const Blackboard.ScenarioType F1 = Blackboard.ScenarioType.F1;

	/// <summary>
	/// Tap results are not asserted here, so a missing tab only shows up in later checks.
	/// </summary>
	static GameHost Shop(string _part, Action<SaveGame> _setUp)
	{
		GameHost host = Harness.Menu("f1", _setUp);
		host.Tap("Workshop");
		host.Tap("BottomMenu/" + _part);
		return host;
	}

	/// <summary>
	/// Each text must equal a whole entry among the screen texts, such as "CoinsText: 850", not
	/// merely a part of one.
	/// </summary>
	static void Shows(GameHost _host, params string[] _texts)
	{
		foreach (string text in _texts)
			Assert.Contains(text, _host.ScreenTexts());
	}

	/// <summary>
	/// The returned status is changed in place by set-ups, so it must be a reference type shared
	/// with the save.
	/// </summary>
	static SaveGame.VehiclePartsStatus.Status Status(SaveGame _save, string _part, int _idx)
	{
		return _save.vehiclePartsStatus.Get(F1, _part, _idx);
	}

	static SaveGame Saved()
	{
		Blackboard.Instance.Load();
		return Blackboard.Instance.saveGame;
	}

	static MenuState2 Menu
	{
		get { return UnityEngine.Object.FindObjectOfType<MenuState2>(); }
	}

	/// <summary>
	/// Identifies a fitted part by its shared mesh name, for example engine_0 or engine_1.
	/// </summary>
	static string Model(GameObject _part)
	{
		return _part.GetComponent<MeshFilter>().sharedMesh.name;
	}

	/// <summary>
	/// Owns engine level 1, the Sport engine. A future date keeps it in delivery, a past date makes
	/// it arrive when the menu loads, and 0 marks it as delivered.
	/// </summary>
	static void OwnSportEngine(SaveGame _save, long _deliveryDate)
	{
		Status(_save, "engine", 1).level = 1;
		Status(_save, "engine", 1).deliveryDate = _deliveryDate;
	}

	[Fact]
	public void WorkshopShowsTheBuildsVehicleAndItsPartOptions()
	{
		GameHost host = Harness.Menu("dirt");
		Assert.True(host.Tap("Workshop"));
		Assert.Equal(Blackboard.ScenarioType.DIRT, Menu.selectedCar.category);
		Assert.True(Menu.selectedCar.gameObject.activeInHierarchy);
		Assert.Same(Menu.selectedCar.transform, Menu.menuCamera.target);
		Assert.Equal("engine_0", Model(((CarParts)Menu.selectedCar).engine));
		Shows(host, "Label: CHASSIS", "Label: ENGINE", "Label: SKIN", "Label: WHEELS", "Label: SPOILER", "Label: CUSTOMIZE", "LvlText: 1", "SpeedBarName: SPEED");
	}

	[Fact]
	public void PartsShopShowsALevelsPricesAndTheBarsOfWhatItChanges()
	{
		GameHost host = Shop("engine", null);
		// With nothing bought, the shop shows the next level: its prices, the current bar values
		// and the gain it would add.
		Shows(host, "PartName: F1 engine Sport", "BuyCoinsPrice: 150", "BuyDiamondsPrice: 1", "SpeedBarValue: 0.2", "SpeedBarValueDif: +0.02",
			"AccelerationBarValueDif: +0.02", "HandlingBarValue: 0.24");

		Assert.True(host.Tap("engine_0"));
		Shows(host, "PartName: F1 engine Standard", "UpgradeCoinsPrice: 160", "SpeedBarValue: 0.19", "SpeedBarValueDif: +0.01");
	}

	[Fact]
	public void BuyingALevelWithCoinsTakesTheCoinsStartsItsDeliveryAndIsSaved()
	{
		GameHost host = Shop("engine", s => s.money = 1000);
		Assert.True(host.Tap("BuyCoins"));
		// The countdown is matched only by its prefix, because its seconds depend on timing.
		host.Wait(2f);
		// 1000 - 150 coins leaves 850.
		Shows(host, "CoinsText: 850", "SkipCost: 1");
		Assert.Contains(host.ScreenTexts(), t => t.StartsWith("DeliveryTime: 00:00:2"));
		SaveGame saved = Saved();
		Assert.Equal(850, saved.money);
		Assert.Equal(1, Status(saved, "engine", 1).level);
		Assert.True(Status(saved, "engine", 1).IsBeingDelivered());
		// A level still in delivery is not fitted, so the selection stays at 0.
		Assert.Equal(0, saved.selectedPart.Get(F1, "engine"));
	}

	[Fact]
	public void WithTooFewCoinsNothingIsTakenAndTheCoinsShopOpens()
	{
		GameHost host = Shop("engine", s => s.money = 100);
		Assert.True(host.Tap("BuyCoins"));
		Shows(host, "Title: Coins");
		// The live save still holds 100 coins, and the loaded save shows no level bought.
		Assert.Equal(100, Blackboard.Instance.saveGame.money);
		Assert.Equal(0, Status(Saved(), "engine", 1).level);
	}

	[Fact]
	public void SkippingTheDeliveryWithDiamondsDeliversAndFitsItAtOnce()
	{
		GameHost host = Shop("engine", s => { s.money = 1000; s.money2 = 5; });
		host.Tap("BuyCoins");
		// The skip costs one diamond (5 → 4), clears the delivery date and fits level 1. The panel
		// then shows the next level's upgrade price.
		Assert.True(host.Tap("SkipButton"));
		Shows(host, "UpgradeCoinsPrice: 300");
		SaveGame saved = Saved();
		Assert.Equal(4, saved.money2);
		Assert.Equal(0, Status(saved, "engine", 1).deliveryDate);
		Assert.Equal(1, saved.selectedPart.Get(F1, "engine"));
	}

	[Fact]
	public void SkippingWithTooFewDiamondsOpensTheDiamondsShopAndKeepsTheDelivery()
	{
		// The set-up gives no diamonds, so the skip cannot be paid.
		GameHost host = Shop("engine", s => OwnSportEngine(s, DateTime.Now.AddMinutes(10).Ticks));
		host.Tap("engine_1");
		Assert.True(host.Tap("SkipButton"));
		Shows(host, "Title: Diamonds");
		Assert.True(Status(Blackboard.Instance.saveGame, "engine", 1).IsBeingDelivered());
	}

	[Fact]
	public void WhenADeliveryDatePassesThePartArrivedPopUpOffersToEquipIt()
	{
		GameHost host = Harness.Menu("f1", s => OwnSportEngine(s, DateTime.Now.AddMinutes(-1).Ticks));
		Shows(host, "Text: Your new F1 engine Sport has arrived at the workshop!");
		Assert.True(host.Tap("EquipButton"));
		Shows(host, "PartName: F1 engine Sport");
		// Two back taps return to the menu, where carParts[0] shows the equipped engine.
		host.Tap("BackButton");
		host.Tap("BackButton");
		Assert.Equal("engine_1", Model(((CarParts)Menu.carParts[0]).engine));
		SaveGame saved = Saved();
		Assert.Equal(0, Status(saved, "engine", 1).deliveryDate);
		Assert.Equal(1, saved.selectedPart.Get(F1, "engine"));
	}

	[Fact]
	public void EquipFitsAnOwnedPartAndSavesIt()
	{
		GameHost host = Shop("engine", s => OwnSportEngine(s, 0));
		Assert.True(host.Tap("engine_1"));
		Assert.True(host.Tap("EquipPart"));
		Shows(host, "UpgradeCoinsPrice: 300");
		Assert.Equal(1, Saved().selectedPart.Get(F1, "engine"));
	}

	[Fact]
	public void CustomisingChoosesAPaintAndADecalColourAndSavesThem()
	{
		// The money falls from 1000 to 800, so the paint and decal purchases cost 200 together.
		GameHost host = Shop("Customize", s => s.money = 1000);
		host.Tap("skinColor");
		Assert.True(host.Tap("skinColor_2"));
		Assert.True(host.Tap("BuyCoins"));
		host.Tap("BackButton");
		host.Tap("decal");
		Assert.True(host.Tap("decal_2"));
		Assert.True(host.Tap("BuyCoins"));
		// The car and the save must both hold this button's position in the decal colour list.
		GameObject colour = host.Find("DecalColor(Clone)");
		int colourIdx = Menu.stateWorkshopParts.decalColorsScrollList.GetIndex(colour.GetComponent<BoundingBoxButton>());
		Assert.True(host.Tap("DecalColor(Clone)"));
		host.Tap("BackButton");
		// Three back taps close the decal colours, the customise panel and the workshop.
		host.Tap("BackButton");
		host.Tap("BackButton");
		Assert.Equal(2, Menu.carParts[0].skinColor);
		Assert.Equal(colourIdx, Menu.carParts[0].decalColor);
		SaveGame saved = Saved();
		Assert.Equal(800, saved.money);
		Assert.Equal(2, saved.selectedPart.Get(F1, "skinColor"));
		Assert.Equal(2, saved.selectedPart.Get(F1, "decal"));
		Assert.Equal(colourIdx, saved.selectedPart.Get(F1, "decalColor"));
	}

	[Fact]
	public void ScreenshotButtonSavesAPngOfTheScreenSize()
	{
		GameHost host = Harness.Menu();
		host.Tap("Workshop");
		Assert.True(host.Tap("ScreenshotButton"));
		Assert.True(host.Tap("ScreenShot"));
		// The screenshot is found by its name prefix and must be the only match.
		string[] files = Directory.GetFiles(host.dataPath, "Pony*");
		Assert.Single(files);
		byte[] png = File.ReadAllBytes(files[0]);
		// The file must begin with the eight-byte PNG signature. The IHDR chunk that follows
		// stores width and height as big-endian 32-bit values at offsets 16 and 20.
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[0..8]);
		Assert.Equal(Screen.width, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
		Assert.Equal(Screen.height, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
	}
}
