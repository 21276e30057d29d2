/*
 * Drives a gift screen with three choices: watch a rewarded video for random coins, claim a free
 * gift once a saved cooldown expires, or spend coins. Each frame, Update compares the saved
 * timestamp lastTimeEmptyVideo2 with the current time. It uses the result to toggle the free-gift
 * button and show a countdown. The video path subscribes to Fyber callbacks before requesting an
 * ad, and its result handlers unsubscribe again. The free and paid paths dim the buttons, play
 * particles, save, log analytics and then load the main menu after a delay. Money-change messages
 * dim the buy button below 500 coins.
 */
using UnityEngine;
using System.Collections;
using FyberPlugin;
using GameAnalyticsSDK;
using System;

public class ManagerGacha2 : BaseTimer
{
    public BoundingBoxButton buttonVideo;
    public BoundingBoxButton buttonFreeGift;
    /// <summary>
    /// Passed to Blackboard.SetTime when the free gift is claimed, to compute the next time it
    /// becomes available.
    /// </summary>
    public int timeToVideo = 120;

    public BravoText waitTimeText;

    public BoundingBoxButton buttonBuyGift;

    public BoundingBoxButton next;
    /// <summary>
    /// Coins deducted by OnBuyGift; CheckMoneyChange uses a fixed threshold of 500, not this value.
    /// </summary>
    public int coinsSpend;

    /// <summary>
    /// Assigned in OnEarnCoins and dismissed by whichever video callback fires.
    /// </summary>
    private LoadingPopUp loadingPopUp;

    /// <summary>
    /// Index 0 plays for the free gift and index 1 for the paid gift.
    /// </summary>
    public ParticleSystem[] buttonParticles;

    public ParticleForceEditor coinParticles;

    // Use this for initialization
    void Start()
    {
        buttonVideo.onTouch += OnEarnCoins;
        buttonFreeGift.onTouch += OnButtonFreeGift;
        buttonBuyGift.onTouch += OnBuyGift;
        next.onTouch += GoToMainMenu;

        // The first check of the buy button's alpha runs after a fixed-update step, not
        // immediately.
        StartCoroutine(CheckMoneyChangeLater());
    }

    void OnEnable()
    {
        // Paired with OnDisable so that the screen reacts to money changes only while enabled.
        Messenger.AddEvent("OnChangeMoney",CheckMoneyChange);
    }

    void OnDisable()
    {
        Messenger.RemoveCalls("OnChangeMoney",CheckMoneyChange);
    }

    void OnDestroy()
    {
        buttonVideo.onTouch -= OnEarnCoins;
        buttonFreeGift.onTouch -= OnButtonFreeGift;
        buttonBuyGift.onTouch -= OnBuyGift;
        next.onTouch -= GoToMainMenu;
    }

    // Update is called once per frame
    void Update()
    {
        // The saved value is read as ticks; a positive difference means the cooldown is still
        // running.
        DateTime dt = new DateTime(Blackboard.Instance.saveGame.lastTimeEmptyVideo2);  
        TimeSpan timeDiff = dt - System.DateTime.Now;

        if (timeDiff.Ticks > 0)
        {
            // Testing _active means Enable/Disable and the animator swap run only on a state
            // change, not every frame.
            if (_active)
            {
                Disable(buttonFreeGift.transform);
                buttonFreeGift.GetComponentInChildren<Animator>().enabled = false;
                buttonVideo.GetComponentInChildren<Animator>().enabled = true;
            }

            // Only hours, minutes and seconds are shown, so 1 day 2h 5m 3s remaining displays as
            // (02:05:03).
            waitTimeText.SetText(LocalizationManager.getInstance().GetText("GACHA2_GIFT") + " " + (string.Format("({0:00}:{1:00}:{2:00})", timeDiff.Hours, timeDiff.Minutes, timeDiff.Seconds)));
        }
        else
        {
            if (!_active)
            {
                Enable(buttonFreeGift.transform);
                buttonFreeGift.GetComponentInChildren<Animator>().enabled = true;
                buttonVideo.GetComponentInChildren<Animator>().enabled = false;
            }

            waitTimeText.SetText(LocalizationManager.getInstance().GetText("GACHA2_FREE_GIFT"));
        }
    }

    void OnEarnCoins(BoundingBoxButton _button)
    {
        loadingPopUp = TRN2Utils.ShowLoadingPopUp("LOADING");

        // All four failure events share one handler; subscribing before the request ensures that
        // no early callback is missed.
        FyberCallback.AdFinished += OnVideoFinished;
        FyberCallback.AdNotAvailable += OnVideoNotAvariable;
        FyberCallback.NativeError += OnVideoNotAvariable;
        FyberCallback.RequestFail += OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError += OnVideoNotAvariable;

        FyberManager.Instance.RewardedVideoRequest();

        // The flag is cleared after its first use, so later taps log "other_time" instead of
        // "first_time".
        if (Blackboard.Instance.saveGame.firstGacha2EarnCoins)
        {
            GameAnalytics.NewDesignEvent("Gacha2Button:first_time" + ":" + Blackboard.Instance.saveGame.careerProgression.GetHighestTier() + ":" + Blackboard.Instance.raceConfig.circuitIdx + ":" + _button.name);
            Blackboard.Instance.saveGame.firstGacha2EarnCoins = false;
        }
        else
        {
            GameAnalytics.NewDesignEvent("Gacha2Button:other_time" + ":" + Blackboard.Instance.saveGame.careerProgression.GetHighestTier() + ":" + Blackboard.Instance.raceConfig.circuitIdx + ":" + _button.name);
        }
    }

    void OnVideoFinished(AdResult result)
    {
        // Returning here skips UnSubscribeAll, so the handlers stay subscribed for the next ad
        // result.
        if (result.AdFormat != AdFormat.REWARDED_VIDEO)
            return;

        Debug.Log("video closed with result: " + result.Status + "and message: " + result.Message);

        if (result.Message == "CLOSE_FINISHED")
        {
            // The integer Range excludes its maximum, so the reward is 50 to 150 coins inclusive.
            int coins = UnityEngine.Random.Range(50, 151);

            SetCoinsCoins(coins);
            
            loadingPopUp.Dismiss(() => { });

            coinParticles.AbsortionParticlesHandler();

            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coin", coins, "gacha2", "videoGacha");
        }
        else if (result.Message == "CLOSE_ABORTED")
        {
            loadingPopUp.Dismiss(() => { });
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Info, "canceled");
        }
        else
            OnVideoNotAvariable(result.AdFormat);
            

        // Runs after the finished, aborted and other-result branches alike.
        UnSubscribeAll();
    }

    /// <summary>
    /// Generic so that the same method can be attached to each Fyber failure event; the argument is
    /// ignored.
    /// </summary>
    void OnVideoNotAvariable<T>(T adFormat)
    {
        loadingPopUp.Dismiss(() => 
            { 
                TRN2Utils.ShowInfoPopUp("ERROR", () => 
                    { 
                    }); 
            });
       UnSubscribeAll();
    }

    /// <summary>
    /// Mirrors every subscription made in OnEarnCoins.
    /// </summary>
    void UnSubscribeAll()
    {
        FyberCallback.AdFinished -= OnVideoFinished;
        FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
        FyberCallback.NativeError -= OnVideoNotAvariable;
        FyberCallback.RequestFail -= OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable;
    }

    void OnButtonFreeGift(BoundingBoxButton _button)
    {
        // Dims all three buttons once a choice has been made.
        ChangeButtonAlpha(buttonVideo.transform, 0.35f);
        ChangeButtonAlpha(buttonBuyGift.transform, 0.35f);
        ChangeButtonAlpha(buttonFreeGift.transform, 0.35f);

        ExecuteParticles(buttonParticles[0]);

        Blackboard.Instance.saveGame.gachaFreeRounds++;

        // SetTime writes into the saved field by ref; the following Save keeps the cooldown across
        // restarts.
        Blackboard.Instance.SetTime(timeToVideo, ref Blackboard.Instance.saveGame.lastTimeEmptyVideo2);
        Blackboard.Instance.Save();

        if (Blackboard.Instance.saveGame.firstGacha2FreeGift)
        {
            GameAnalytics.NewDesignEvent("Gacha2Button:first_time" + ":" + Blackboard.Instance.saveGame.careerProgression.GetHighestTier() + ":" + Blackboard.Instance.raceConfig.circuitIdx + ":" + _button.name);
            Blackboard.Instance.saveGame.firstGacha2FreeGift = false;
        }
        else
        {
            GameAnalytics.NewDesignEvent("Gacha2Button:other_time" + ":" + Blackboard.Instance.saveGame.careerProgression.GetHighestTier() + ":" + Blackboard.Instance.raceConfig.circuitIdx + ":" + _button.name);
        }

        
        // The delay leaves time for the particles before the scene changes.
        StartCoroutine(GoToMainMenuDelay());
    }

    void OnBuyGift(BoundingBoxButton _button)
    {
        // Stops listening first, so that a later OnChangeMoney event cannot raise the buy button
        // back to alpha 1 after it is dimmed below.
        Messenger.RemoveCalls("OnChangeMoney", CheckMoneyChange);

        ChangeButtonAlpha(buttonBuyGift.transform, 0.35f);
        ChangeButtonAlpha(buttonVideo.transform, 0.35f);
        ChangeButtonAlpha(buttonFreeGift.transform, 0.35f);

        ExecuteParticles(buttonParticles[1]);

        // A negative amount deducts the price; SetCoinsCoins also dims the video button.
        SetCoinsCoins(-coinsSpend);
        Blackboard.Instance.saveGame.gachaFreeRounds++;
        Blackboard.Instance.Save();

        // The sink event logs the positive price.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coin", coinsSpend, "gacha2", "premiumGacha");

        if (Blackboard.Instance.saveGame.firstGacha2BuyGift)
        {
            GameAnalytics.NewDesignEvent("Gacha2Button:first_time" + ":" + Blackboard.Instance.saveGame.careerProgression.GetHighestTier() + ":" + Blackboard.Instance.raceConfig.circuitIdx + ":" + _button.name);
            Blackboard.Instance.saveGame.firstGacha2BuyGift = false;
        }
        else
        {
            GameAnalytics.NewDesignEvent("Gacha2Button:other_time" + ":" + Blackboard.Instance.saveGame.careerProgression.GetHighestTier() + ":" + Blackboard.Instance.raceConfig.circuitIdx + ":" + _button.name);
        }

        StartCoroutine(GoToMainMenuDelay());
    }

    void CheckMoneyChange()
    {
        // For example, 499 coins dims the buy button to 0.35, and 500 restores full alpha.
        if (Blackboard.Instance.saveGame.money < 500)
        {
            ChangeButtonAlpha(buttonBuyGift.transform, 0.35f);
        }
        else
        {
            ChangeButtonAlpha(buttonBuyGift.transform, 1);
        }
    }

    void SetCoinsCoins(int coins)
    {
        Blackboard.Instance.saveGame.money += coins;

        ChangeButtonAlpha(buttonVideo.transform, 0.35f);
    }

    void GoToMainMenu(BoundingBoxButton _button)
    {
        GoToMainMenu();
    }

    IEnumerator GoToMainMenuDelay()
    {
        yield return new WaitForSeconds(1.5f);
        GoToMainMenu();
    }

    IEnumerator CheckMoneyChangeLater()
    {
        yield return new WaitForFixedUpdate();
        CheckMoneyChange();
    }

    void GoToMainMenu()
    {
        SceneLoader.LoadScene("main_menu", false);
    }



    /// <summary>
    /// Activates the particle object if needed, then plays it only when it is not already alive, so
    /// repeated calls do not restart a running effect.
    /// </summary>
    void ExecuteParticles(ParticleSystem p)
    {
        if (!p.gameObject.activeSelf)
        {
            p.gameObject.SetActive(true);
        }

        if(!p.IsAlive())
        {
            p.Play();
        }
    }
}
