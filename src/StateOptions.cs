/*
 * Shows the options screen by playing the pause menu's in-animation; Back saves, stores the main
 * menu as the target and plays the out-animation, whose finish callback makes the actual state
 * change. Debug builds also show a reset button that deletes the save file and reloads the splash
 * scene.
 */
using System;
using UnityEngine;

[Serializable]
public class StateOptions : MainMenuState
{
	private FSM.State nextState;
	
	public BoundingBoxButton resetButton;
	
	public override void Init(MenuState2 _owner)
	{
		base.Init(_owner);
		
		node.GetComponent<PauseMenu>().onPauseAnimFinished += OnAnimOutEnd;
		
		resetButton.gameObject.SetActive(Debug.isDebugBuild);
		
		if(Debug.isDebugBuild)
		{
			resetButton.onTouch += OnResetClicked;
		}
	}
	
	public override void Enter()
	{
		base.Enter();
		
		node.GetComponent<PauseMenu>().PlayPauseAnimIn();
		
		// Cleared on each entry; only OnBackClicked sets it before the out-animation.
		nextState = null;
	}
	
	public override void OnOptionClicked(int _idx, Transform _option)
	{
		
	}
	
	public override void OnBackClicked(BoundingBoxButton _button)
	{
		Blackboard.Instance.Save();
		// Must be set before the animation starts, because OnAnimOutEnd reads it.
		nextState = owner.stateMainMenu;
		node.GetComponent<PauseMenu>().PlayPauseAnimOut();
	}
	
	public void OnAnimOutEnd()
	{
		ChangeState(nextState);
	}
	
	public void OnResetClicked(BoundingBoxButton _resetButton)
	{
		MusicManager.Instance.Stop();
		System.IO.File.Delete(DataStore.persistentDataPath + "/savegame.json");
		                      
		GameObject.Destroy(Blackboard.Instance.gameObject);
		
		SceneLoader.LoadScene("splash", false, null);
	}
}
