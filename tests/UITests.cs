/*
 * Drives pop-ups through the test host. An info pop-up is shown, checked by its screen text and
 * closed by tapping its OK button. A minimum priority set on the pop-up manager keeps a new pop-up
 * inactive until the minimum is lowered.
 */
using UnityEngine;
using Xunit;

public class UITests
{
	[Fact]
	public void InfoPopUpShowsItsTextAndItsOkButtonClosesItThroughTheTouchInput()
	{
		GameHost host = Harness.KeptObjects();
		bool dismissed = false;
		TRN2Utils.ShowInfoPopUp("CONNECTION_ERROR", () => dismissed = true);
		host.Wait(0.5f);
		Assert.Contains(host.ScreenTexts(), t => t.Contains("Connection error"));

		Assert.True(host.Tap("OkButton"));
		host.Wait(0.5f);
		Assert.True(dismissed);
		Assert.Null(Object.FindObjectOfType<InfoPopUp>());
	}

	[Fact]
	public void PopUpsBelowTheMinimumPriorityWaitUntilItIsLowered()
	{
		GameHost host = Harness.KeptObjects();
		// The pop-up is still created while priority 10 holds it back, so the test can keep a
		// reference and watch it become active.
		TRN2PopUpManager.Instance.SetMinPriority(10);
		InfoPopUp first = TRN2Utils.ShowInfoPopUp("first", null);
		host.Wait(0.5f);
		Assert.False(first.gameObject.activeSelf);

		TRN2PopUpManager.Instance.SetMinPriority(0);
		host.Wait(0.5f);
		Assert.True(first.gameObject.activeSelf);
		Assert.Contains("Text: first", host.ScreenTexts());
	}
}
