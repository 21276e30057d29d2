/*
 * Runs the gacha screen of the main menu. On entry it idles the machine and lowers the music, and
 * on exit it restores the music. The Video option requests a rewarded video and subscribes result
 * handlers on FyberCallback. A fully watched video adds a free round, resets the video timer and
 * inserts coins into the machine. An aborted video only dismisses the loading popup, and errors
 * show an error popup. The rewarded-video result paths and the error path remove all five
 * handlers, so the next request starts without old subscriptions.
 */
using System;
using UnityEngine;
using FyberPlugin;

[Serializable]
public class StateGacha : MainMenuState
{ 
	public float turnDownVolumeFactor = 1.5f;
	public GachaMachineController gachaMachine;
	
	public BravoText priceTxt;
 	private LoadingPopUp loadingPopUp;
 	
	public int timeToVideo = 7;
	
	public override void Init(MenuState2 _owner)
	{
		base.Init(_owner);
		ResetPrice();
	}
	
	public void ResetPrice()
	{
		// Negative free-round counts are shown as 0, so a count of -2 displays 0.
		int _price = Blackboard.Instance.saveGame.gachaFreeRounds >= 0 ? Blackboard.Instance.saveGame.gachaFreeRounds : 0;
		
		priceTxt.SetText(_price);
	}
	
	public override void Enter()
	{
		base.Enter();
		if(gachaMachine.fsm != null)
		{
			gachaMachine.fsm.ChangeState(gachaMachine.stateIdle);
		}
		
		// Music plays at the saved volume divided by turnDownVolumeFactor; with a saved volume of
		// 0.9 and the default 1.5, it drops to 0.6.
		MusicManager.Instance.SetVolume(Blackboard.Instance.saveGame.gameConfig.musicVolume / turnDownVolumeFactor);
	}
	
	public override void Exit()
	{
		base.Exit();
		MusicManager.Instance.SetVolume(Blackboard.Instance.saveGame.gameConfig.musicVolume);
		
		Messenger.CallEvent("CheckPartAvariable");
	}
	
	public override void OnOptionClicked(int _idx, Transform _option)
	{
		// Back2 leaves the screen only when no free rounds remain.
		if(_option.name == "Back2" && Blackboard.Instance.saveGame.gachaFreeRounds <= 0)
		{
			ChangeState(owner.stateMainMenu);
		}
		
		if(_option.name == "Video" && _option.GetComponent<TimerVideo>().active)
		{
			// The popup is kept in loadingPopUp so that whichever result handler fires can dismiss
			// it.
			loadingPopUp = TRN2Utils.ShowLoadingPopUp("LOADING");
			
			FyberCallback.AdFinished += OnVideoFinished;
			
			FyberCallback.AdNotAvailable += OnVideoNotAvariable;
			FyberCallback.NativeError += OnVideoNotAvariable;
			FyberCallback.RequestFail += OnVideoNotAvariable;
			FyberCallback.VirtualCurrencyError += OnVideoNotAvariable;
			
			FyberManager.Instance.RewardedVideoRequest();
		}
	}
	
	public override void OnBackClicked(BoundingBoxButton _button)
	{
		if (gachaMachine.IsLocked())
			return;
		
		ChangeState(owner.stateMainMenu);
	}
	
	//////////////////////////////////////////////
	/// VIDEO VC
	
	private void OnVideoFinished(AdResult result)
	{
		if (result.AdFormat == AdFormat.REWARDED_VIDEO)
		{
			Debug.Log("video closed with result: " + result.Status + "and message: " + result.Message);
			
			if (result.Message == "CLOSE_FINISHED")
			{
				Blackboard.Instance.saveGame.gachaFreeRounds++;		
				// lastTimeEmptyVideo is passed by ref, so SetTime can write straight into the save
				// data field.
				Blackboard.Instance.SetTime(timeToVideo, ref Blackboard.Instance.saveGame.lastTimeEmptyVideo);
				
				gachaMachine.InsertCoins();
				
				loadingPopUp.Dismiss(delegate {	});
			}
			
			// user closed the video early, there is no reward, player might be upset so don't display "ad not available dialog"
			else if (result.Message == "CLOSE_ABORTED")
			{
				loadingPopUp.Dismiss(delegate {	});
			}
			else
			{
				// Any other close message is treated as an unavailable video, which shows the
				// error popup and unsubscribes; the removals below then run again with no further
				// effect.
				OnVideoNotAvariable(result.AdFormat);
			}
		}
		else
			return;
		
		FyberCallback.AdFinished -= OnVideoFinished;

		FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
		FyberCallback.NativeError -= OnVideoNotAvariable;
		FyberCallback.RequestFail -= OnVideoNotAvariable;
		FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable;
	}

	/// <summary>
	/// Generic so that one method group can be subscribed to the four error events whatever their
	/// parameter types; the argument itself is not used.
	/// </summary>
	private void OnVideoNotAvariable<T>(T adFormat)
	{
		loadingPopUp.Dismiss(delegate {	TRN2Utils.ShowInfoPopUp("ERROR", () => {}); });
		
		FyberCallback.AdFinished -= OnVideoFinished;

        FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
        FyberCallback.NativeError -= OnVideoNotAvariable;
        FyberCallback.RequestFail -= OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable;
	}
}
