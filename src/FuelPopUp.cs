/*
 * Offers ways to refill a GasMeter: spend diamonds, buy through the store, or watch a rewarded
 * Fyber video, plus buttons that fill the meter directly in debug builds. Set must run first,
 * because Update and every fill handler use the gasMeter it stores. Button handlers are attached
 * on entering the idle state and detached on leaving it. The video path subscribes to five Fyber
 * events, and whichever handler fires removes all five. Each completed choice closes the pop up
 * through characterPopUp.Dismiss with the callback stored by Set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FyberPlugin;
using GameAnalyticsSDK;

/// <summary>
/// Pop up offering ways to refill the fuel.
/// </summary>
public class FuelPopUp : CharacterPopUpMenu
{
	//Interface fields
	public BoundingBoxButton video;
	public BoundingBoxButton okButton;
	public BoundingBoxButton refillIAPButton;
	public BoundingBoxButton refillDiamondButton;
	public BravoText refillDiamondPrice;
	public BravoText waitTimeText;
	public GameObject developNode;
	
	public BoundingBoxButton refillButton;
	public BoundingBoxButton fillOneButton;

	public BravoText timeText;
	public BravoText timeOneText;
	
	/// <summary>
	/// Assigned only in Set; Update reads it every frame, so Set has to be called before the first
	/// frame.
	/// </summary>
	private GasMeter gasMeter;
	TRN2PopUp.OnPopUpDismissed onOkClicked;
	private LoadingPopUp loadingPopUp;
	
	/// <summary>
	/// Passes parameters from the old pop ups.
	/// </summary>
	/// <param name="_gasMeter">Gas meter to refill.</param>
	/// <param name="_onPopUpDismissed">Callback run when the pop up is dismissed.</param>
	public void Set(GasMeter _gasMeter, TRN2PopUp.OnPopUpDismissed _onPopUpDismissed)
	{
		gasMeter = _gasMeter;
		onOkClicked = _onPopUpDismissed;		

        // In store mode the refill IAP button is passed to Tutorial.Disable until product info
        // arrives; the label is the localized MESSAGE_REFILL text plus the price in parentheses on
        // a new line, so a price of 0.99 adds "\n(0.99)".
        if (Blackboard.Instance.gameParams.refillCostByIAP)
        {
			Tutorial.Disable(refillIAPButton.transform);
			
            // Init store
            StoreManager.Initialize(delegate()
            {		
                // The failure delegates for initialization and for the product lookup are empty,
                // so either error leaves the buttons as they were before the call.
                StoreManager.GetProductInfo("refill", delegate(string _id, IStore.PublicProductInfo _info)
                {
                    // Show refill price
                    string txt = LocalizationManager.getInstance().GetText("MESSAGE_REFILL") + "\n(" + _info.price + ")";

                    if (refillIAPButton != null)
                    {
						refillDiamondButton.gameObject.SetActive(true);						
						refillIAPButton.gameObject.SetActive(false);
						Tutorial.Enable(refillIAPButton.transform);
                        refillIAPButton.GetComponentInChildren<BravoText>().SetText(txt);
                    }
                },
                delegate(string _id, string _msg)
                {
                });
            },
            delegate(string _error)
            {
            });

        }
        else
		{
			// Diamond mode shows the diamond button with its cost taken from gameParams.
			refillDiamondButton.gameObject.SetActive(true);
			refillIAPButton.gameObject.SetActive(false);
			
			var price = Blackboard.Instance.gameParams.refillCostInDiamonds.ToString();
			refillDiamondPrice.SetText(price);
		}
		
	}
	
	void Start()
	{
		// The develop node holds the debug fill buttons and timers and is shown only in debug
		// builds.
		if (Debug.isDebugBuild)
		{
			developNode.SetActive(true);
		}
		else
		{
			developNode.SetActive(false);
		}
		//count how many times will be displayed the fuel popup
		Blackboard.Instance.saveGame.fuelCountPupUp++;
		GameAnalytics.NewDesignEvent("FuelPopUpGasolina:" + Blackboard.Instance.saveGame.fuelCountPupUp);
	}
	
	public override void OnEnterIdleState()
	{
		okButton.onTouch += OnOkClicked;
		video.onTouch += OnVideoClicked;
		refillDiamondButton.onTouch += OnRefillDiamondClicked;
		if (Debug.isDebugBuild)
		{
			// The debug buttons are hooked only under the same debug-build check that
			// OnExitIdleState uses to unhook them.
			refillButton.onTouch += OnRefillClicked;
			fillOneButton.onTouch += OnfillOneClicked;
		}
	}
	
	public override void OnExitIdleState()
	{
		okButton.onTouch -= OnOkClicked;
		video.onTouch -= OnVideoClicked;
		if (Blackboard.Instance.gameParams.refillCostByIAP)
		{
			refillIAPButton.onTouch -= OnRefillIAPClicked;
		}
		else
		{
			refillDiamondButton.onTouch -= OnRefillDiamondClicked;
		}
		if (Debug.isDebugBuild)
		{
			refillButton.onTouch -= OnRefillClicked;
			fillOneButton.onTouch -= OnfillOneClicked;
		}
	}
	
	void Update()
	{
		// Only the Hours, Minutes and Seconds parts are formatted, so a span of 1 day 2:03:04
		// shows as (02:03:04); a zero or negative span shows (00:00:00).
		TimeSpan time = gasMeter.TimeUntilNextDelivery();
		if (time.Ticks > 0) {
			waitTimeText.SetText(String.Format("({0:00}:{1:00}:{2:00})", time.Hours, time.Minutes, time.Seconds));
		} else {
			waitTimeText.SetText("(00:00:00)");
		}
		if(Debug.isDebugBuild)
		{
			timeOneText.SetText(String.Format("{0:00}:{1:00}:{2:00}",time.Hours,time.Minutes,time.Seconds));
			// The same variable is reused: timeOneText gets the time to the next delivery and
			// timeText gets the time until the meter is full.
			time = gasMeter.TimeUntilFull();
			timeText.SetText(String.Format("{0:00}:{1:00}:{2:00}",time.Hours,time.Minutes,time.Seconds));
		}
	}
	
	void OnOkClicked(BoundingBoxButton _button)
	{		
		characterPopUp.Dismiss(onOkClicked);
	}
	
	void OnVideoClicked(BoundingBoxButton _button)
	{
		// Kept in a field so the Fyber callbacks can close it later.
		loadingPopUp = TRN2Utils.ShowLoadingPopUp("LOADING");
		
		//Subscribe to fyber callbacks on video ad finished, request failed
		FyberCallback.AdFinished += OnVideoFinished;
		// Every failure event goes to the same generic handler; both handlers remove all five
		// subscriptions, so the next request starts from a clean set.
		FyberCallback.AdNotAvailable += OnVideoNotAvariable;
		FyberCallback.NativeError += OnVideoNotAvariable;
		FyberCallback.RequestFail += OnVideoNotAvariable;
		FyberCallback.VirtualCurrencyError += OnVideoNotAvariable;

		FyberManager.Instance.RewardedVideoRequest();
	}

    IEnumerator OnVideoFinished(){
        yield return new WaitForSeconds(4.0f);
        OnVideoNotAvariable(string.Empty);
    }
	
	void FillForVideo(){
		// Grants one unit for a finished video, then closes the loading pop up and this pop up.
		gasMeter.FillOneUnit();
		loadingPopUp.Dismiss(delegate()
		{
		});
		characterPopUp.Dismiss(onOkClicked);
	}
	
	void OnVideoFinished(AdResult result)
	{		
		if(result.AdFormat == AdFormat.REWARDED_VIDEO)
		{ 
			Debug.Log("video closed with result: " + result.Status +  "and message: "+ result.Message);
			// "CLOSE_FINISHED" grants fuel and "CLOSE_ABORTED" only closes the loading pop up;
			// other messages change nothing apart from the unsubscription below.
			if(result.Message == "CLOSE_FINISHED")
			{
				FillForVideo();
			}
			if(result.Message == "CLOSE_ABORTED")
			{
				loadingPopUp.Dismiss(delegate()
				{
				});				
			}
		}
		
		// Unsubscribes whatever the ad format was.
		FyberCallback.AdFinished -= OnVideoFinished;
		FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
		FyberCallback.NativeError -= OnVideoNotAvariable;
		FyberCallback.RequestFail -= OnVideoNotAvariable;
		FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable;
	}
	
	/// <summary>
	/// Generic so one method can be attached to failure events with different argument types; the
	/// argument is ignored. It closes this pop up, shows an ERROR info pop up, and once that is
	/// dismissed opens a new fuel pop up for Blackboard.Instance.gasMeter with an empty callback.
	/// </summary>
	void OnVideoNotAvariable<T>(T adFormat)
	{
		characterPopUp.Dismiss(onOkClicked);
		loadingPopUp.Dismiss(delegate()
		{
			TRN2Utils.ShowInfoPopUp("ERROR", delegate() {
				CharacterPopUp.ShowFuelPopUp(Blackboard.Instance.gasMeter, delegate()
				{
				}, 0);
			});
		});
		
		FyberCallback.AdFinished -= OnVideoFinished;
		FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
		FyberCallback.NativeError -= OnVideoNotAvariable;
		FyberCallback.RequestFail -= OnVideoNotAvariable;
		FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable;
	}
	
	void OnRefillDiamondClicked(BoundingBoxButton _button)
	{
		// An equal balance is enough: a cost of 10 with 10 diamonds fills the meter, leaves 0 and
		// saves. A smaller balance closes this pop up and opens the coins pop up with type 1.
		if (Blackboard.Instance.saveGame.money2 >= Blackboard.Instance.gameParams.refillCostInDiamonds)
		{
			gasMeter.Fill();
			Blackboard.Instance.saveGame.money2 -= Blackboard.Instance.gameParams.refillCostInDiamonds;
			Blackboard.Instance.Save();
			characterPopUp.Dismiss(onOkClicked);
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Diamond", Blackboard.Instance.gameParams.refillCostInDiamonds, "buyGasoline", "BuyFuel");
		}
		else
		{
			characterPopUp.Dismiss(onOkClicked);
			TRN2Utils.ShowCoinsPopUp(1);
		}		
	}

    void OnRefillIAPClicked(BoundingBoxButton _button)
    {
        // This local shadows the loadingPopUp field, so the video callbacks never see it.
        LoadingPopUp loadingPopUp = TRN2Utils.ShowLoadingPopUp("CONNECTING");

        // On success the meter is filled and this pop up is dismissed after the loading pop up
        // closes; on failure the store's error text is shown.
        StoreManager.PurchaseProduct("refill",
            delegate(string _id)
            {
                gasMeter.Fill();
                loadingPopUp.Dismiss(delegate()
                {
                    characterPopUp.Dismiss(onOkClicked);               
                });
            },
            delegate(string _error)
            {
                loadingPopUp.Dismiss(delegate()
                {
                    TRN2Utils.ShowInfoPopUp(_error, delegate()
                    {
                            
                    });
                 
                });
            }
        );

        // Runs right after the purchase starts, before either store callback.
        characterPopUp.Dismiss(onOkClicked);
    }

	void OnRefillClicked(BoundingBoxButton _button)
	{
		// Debug-only handlers: one fills the meter completely, the other adds a single unit.
		gasMeter.Fill();
	}
	
	void OnfillOneClicked(BoundingBoxButton _button)
	{
		gasMeter.FillOneUnit();
	}
}
