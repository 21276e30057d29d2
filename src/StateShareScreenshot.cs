/*
 * The screenshot-sharing state: it hides the bottom bar while active, and back returns to
 * backState, or to the main menu when backState is unset.
 */
using UnityEngine;

[System.Serializable]
public class StateShareScreenshot : MainMenuState
{
	[HideInInspector]
	public MainMenuState backState;

	public override void Enter()
	{
		base.Enter();

		owner.bottomBar.gameObject.SetActive(false);
	}

	public override void OnBackClicked(BoundingBoxButton _button)
	{
		ChangeState(backState != null ? backState : owner.stateMainMenu);
	}

	public override void Exit()
	{
		base.Exit();

		owner.bottomBar.gameObject.SetActive(true);
	}
}
