/*
 * Lets the player cycle through the first three entries of carParts with arrow buttons, framing
 * each one in the menu camera, and confirms with Ok into the workshop. carIdx is a field, so the
 * last choice is kept when leaving and re-entering this state.
 */
using System;
using UnityEngine;

[Serializable]
public class StateWorkshopCarSelect : MainMenuState
{
	public BoundingBoxButton nextCar, previousCar;
	
	private int carIdx = 0;
	
	private void SetCar(int _car, Vector2 _onScreenPos)
	{
		owner.selectedCar = owner.carParts[_car];		
		owner.menuCamera.Set(owner.selectedCar.transform, 1.35f, new Vector2(130f, 0f), _onScreenPos);
	}
	
	public override void Enter ()
	{
		base.Enter ();
		
		nextCar.onTouch += OnNextCarClicked;
		previousCar.onTouch += OnPreviousCarClicked;
		
		SetCar(carIdx, Vector2.one * 0.5f);
	}
	
	public override void Exit ()
	{
		base.Exit ();
		
		nextCar.onTouch -= OnNextCarClicked;
		previousCar.onTouch -= OnPreviousCarClicked;
	}
	
	public override void OnOptionClicked(int _idx, Transform _option)
	{
		if(_option.name == "Ok")
		{
			owner.fsm.ChangeState(owner.stateWorkshop);
		}
	}
	
	public void OnNextCarClicked(BoundingBoxButton _button)
	{
		// Wrapping keeps carIdx between 0 and 2, so from 2 the next index is 0, and from 0 the
		// previous one is 2.
		carIdx = (int)Mathf.Repeat(carIdx + 1, 3f);
		SetCar(carIdx, Vector2.one * 0.5f);
	}
	
	public void OnPreviousCarClicked(BoundingBoxButton _button)
	{
		carIdx = (int)Mathf.Repeat(carIdx - 1, 3f);
		SetCar(carIdx, Vector2.one * 0.5f);
	}
	
	public override void OnBackClicked(BoundingBoxButton _button)
	{
		owner.fsm.ChangeState(owner.stateMainMenu);
	}
}
