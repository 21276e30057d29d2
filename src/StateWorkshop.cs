/*
 * Builds the workshop screen for the selected vehicle. It shows the car or boat icon set, places a
 * level badge and a pending-parts notification over bottom-bar separators, frames the camera and
 * fills the spec bars. Picking a part category opens the shop at the best next piece, Customize
 * goes to the customize state, and the arrow buttons cycle through three vehicles. Badges and
 * notifications come from PoolManager, and the button handlers are added in Enter. Exit returns
 * the pooled objects and removes the handlers, so each Enter starts from an empty bar with no
 * stacked handlers.
 */
using System;
using UnityEngine;

[Serializable]
public class StateWorkshop : MainMenuState
{
	public Transform[] carIcons, boatIcons;
	
	public CarSpecsBar2 speedBar;
	public CarSpecsBar2 accelBar;
	public CarSpecsBar2 handlingBar;
	
	public BoundingBoxButton screenshotButton;
	
	public GameObject notificationPrefab;
	public GameObject levelPrefab;
	
	public BoundingBoxButton nextCar, previousCar;
	
	public override void Enter()
	{
		if(owner.selectedCar == null)
		{
			// When no vehicle has been chosen yet, the build index from BuildManager picks the
			// default entry in carParts.
			owner.selectedCar = owner.carParts[BuildManager.Instance.GetIntBuild()];
		}
		
		// Both icon sets are hidden first, so only the set matching the vehicle's category stays
		// visible.
		foreach(Transform _boatIcon in boatIcons)
		{
			_boatIcon.gameObject.SetActive(false);
		}
		
		foreach(Transform _carIcon in carIcons)
		{
			_carIcon.gameObject.SetActive(false);
		}
		
		options = owner.selectedCar.category == Blackboard.ScenarioType.WATER ? boatIcons : carIcons;
		foreach(Transform _option in options)
		{
			_option.gameObject.SetActive(true);
		}
		
		base.Enter();
		
		for(int i = 0; i < options.Length; i++)
		{
			Transform _option = options[i];
			
			// Customize has no part level, so it gets no badge; every other option gets one on
			// separator i+1.
			if(options[i].name == "Customize")
				continue;
			
			GameObject _level = PoolManager.Get(levelPrefab, Vector3.zero, Quaternion.identity);
			_level.SetActive(true);
			_level.transform.parent = owner.bottomBar.GetSeparatorAtPos(i+1);
			_level.transform.localPosition = new Vector3(-18.51025f, 24.39987f, 0);
			
			UpdateLevel(_option, _level.transform);
		}
		
		for(int i = 0; i < options.Length; i++)
		{
			Transform _option = options[i];
			
			// A notification appears only when the count is above 0; a count of 3 shows "3".
			int _nParts = owner.barTop.workshopButton.GetNParts(owner.selectedCar.category, _option.name);
			
			if(_nParts > 0)
			{
				Transform _notification = PoolManager.Get(notificationPrefab, Vector3.zero, Quaternion.identity).transform;
				_notification.gameObject.SetActive(true);
				_notification.parent = owner.bottomBar.GetSeparatorAtPos(i+1);
				_notification.localPosition = new Vector3(-13f, 168.87f, 0);
				
				_notification.FindChild("Text").GetComponent<BravoText>().SetText("" + _nParts);
			}
		}
		
		owner.menuCamera.Set(owner.selectedCar.transform, 1.75f, new Vector2(130f, 0f), new Vector2(.7f, .45f));

		Blackboard.RaceConfig.CPUSettings _specs = TRN2Utils.GetCarSpecs(owner.selectedCar.category);
		
		speedBar.Set(_specs.speed);
		accelBar.Set(_specs.accel);
		handlingBar.Set(_specs.stiffness);
		
		screenshotButton.onTouch += OnScreenshotClicked;
		
		nextCar.onTouch += OnNextCarClicked;
		previousCar.onTouch += OnPreviousCarClicked;
	}
	
	private void UpdateLevel(Transform _option, Transform _level)
	{
		Transform _lvlText = _level.FindChild("LvlText");
	 	if(_lvlText  != null)
		{
			// Stored part indices start at 0, so a saved index of 2 is shown as level 3.
			int _current = Blackboard.Instance.saveGame.selectedPart.Get(owner.selectedCar.category, _option.name) + 1;
		
			_lvlText.GetComponent<BravoText>().SetText("" + _current);
		}
	}
	
	public override void OnOptionClicked(int _idx, Transform _option)
	{
		if(_option.name == "Customize")
		{
			owner.fsm.ChangeState(owner.stateWorkshopCustomizeCar);
		}
		else
		{
			int _level;
			Blackboard.RaceConfig.CPUSettings _specs;
			int _nextPart = TRN2Utils.GetBestNextPiece(owner.selectedCar.category, _option.name, out _level, out _specs);
			
			// When GetBestNextPiece returns -1, the shop opens on the part currently selected
			// instead.
			if(_nextPart == -1)
			{
				_nextPart = Blackboard.Instance.saveGame.selectedPart.Get(owner.selectedCar.category,_option.name);
			}
			
			owner.GoToShop(owner.selectedCar.category, _option.name, _nextPart);
		}
	}
	
	public void OnScreenshotClicked(BoundingBoxButton _button)
	{
		// backState is set before the change, so the screenshot state knows where to return.
		owner.stateShareScreenshot.backState = this;
		
		ChangeState(owner.stateShareScreenshot);
		
		// Categories not listed here keep the camera framing set in Enter.
		switch(owner.selectedCar.category)
		{
			case Blackboard.ScenarioType.F1:
			case Blackboard.ScenarioType.DIRT:
				owner.menuCamera.Set(owner.selectedCar.transform, 1.35f, new Vector2(130f, 0f), new Vector2(.5f, .4f));
				break;
			
			case Blackboard.ScenarioType.WATER:
				owner.menuCamera.Set(owner.selectedCar.transform, 1.15f, new Vector2(130f, 0f), new Vector2(.5f, .5f));
				break;
		}
	}
	
	public override void OnBackClicked(BoundingBoxButton _button)
	{
		Blackboard.Instance.Save();
		owner.fsm.ChangeState(owner.stateMainMenu);
	}
	
	private int GetSelectedCarIdx()
	{
		// Falls back to index 0 when selectedCar is not found in carParts.
		int retVal = 0;
		for(int i = 0; i < owner.carParts.Length; i++)
		{
			if(owner.carParts[i] == owner.selectedCar)
			{
				retVal = i;
				break;
			}
		}
		return retVal;
	}
	
	public void OnNextCarClicked(BoundingBoxButton _button)
	{
		// Mathf.Repeat wraps over three entries: from index 2 the next is 0, and from 0 the
		// previous is 2.
		owner.selectedCar = owner.carParts[(int)Mathf.Repeat(GetSelectedCarIdx() + 1, 3f)];
		owner.fsm.ChangeState(owner.stateWorkshop);
	}
	
	public void OnPreviousCarClicked(BoundingBoxButton _button)
	{
		owner.selectedCar = owner.carParts[(int)Mathf.Repeat(GetSelectedCarIdx() - 1, 3f)];
		owner.fsm.ChangeState(owner.stateWorkshop);
	}
	
	public override void Exit()
	{
		base.Exit();
		
		screenshotButton.onTouch -= OnScreenshotClicked;
		
		nextCar.onTouch -= OnNextCarClicked;
		previousCar.onTouch -= OnPreviousCarClicked;
		
		TRN2Utils.ReturnAllPoolObjects(notificationPrefab);
		TRN2Utils.ReturnAllPoolObjects(levelPrefab);
	}
}
