/*
 * Walks the player through a scripted garage sequence while the saved tutorial state is Shop: buy
 * a chassis, back out, choose and buy a decal, then open the career map and start a boss race.
 * Progress lives in four Action fields. Start subscribes the bottom bar, both buy buttons and the
 * back button once, each forwarding to its field, and every step reassigns the field for the next
 * touch. A step usually shows a mechanic popup, moves the highlight with SetTarget and calls
 * Tutorial.Enable or Disable on the controls involved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialShop : MonoBehaviour
{
    //-------------------------------------------------------------------------
    public GameObject tutorialPrefab;
    /// <summary>
    /// Created from tutorialPrefab in Start; every step uses it for popups, the highlight target,
    /// the blocker and the camera.
    /// </summary>
    private Tutorial tutorial;

    //-------------------------------------------------------------------------
    public MenuState2 menuState2;
    private FSM menuState2FSM;
    public Camera camera2D;
    public MenuBottomBar menuBottomBar;
    public GameObject workshopButton;
    public GameObject carSelectOk;
    public GameObject chassisButton;
    public GameObject chassisButtonBoat;
    private GameObject chassis1Button;
    public GameObject customizeButton;
    public GameObject decalButton;
    public BoundingBoxButton buyButton;
    public BoundingBoxButton buyButton2;
    public BoundingBoxButton equipButton;
    public BoundingBoxButton backButon;
    public GameObject careerButton;
    public BoundingBoxButton f1BossButton;
    public BoundingBoxButton dirtBossButton;
    public BoundingBoxButton boatBossButton;
    public BoundingBoxButton goButton;
    public Camera camera3D;
    public Transform tierNode;
    public BoundingBoxButton f1RacesButton;
    public MenuCameraController menuCameraController;

    /// <summary>
    /// Each field holds the step that the matching control's next touch runs. The forwarding
    /// lambdas in Start call whatever is stored at that moment, so replacing a field switches the
    /// step without resubscribing.
    /// </summary>
    Action onBottomBarClicked;
    Action onBuyButtonClicked;
    Action onBuyButton2Clicked;
    Action onBackButtonClicked;

    //-------------------------------------------------------------------------
    void Start()
    {

        if (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Shop)
        {
            // Auto-select is turned off on the first career tier node; the map steps later target
            // boss buttons directly.
            menuState2.stateCareer.careerMap.tierNodes[0].autoSelect = false;

            // Ensures at least one gas unit when the meter is empty; a meter that is not empty is
            // left as it is.
            if (Blackboard.Instance.gasMeter.GetNumUnits() == 0)
                Blackboard.Instance.gasMeter.FillOneUnit();

            tutorial = (Instantiate(tutorialPrefab) as GameObject).GetComponent<Tutorial>();
            tutorial.transform.parent = transform;
            // Points the menu camera at the tutorial's own camera under the "Tutorial" label;
            // OnDecalOptionClicked switches back to "Default" and OnDecalPurchased returns here.
            tutorial.SetMenuCamera(menuCameraController, tutorial.tutorialCamera.transform, "Tutorial");

                TRN2Utils.DoOnNextFrame(this, () =>
                {
                    Tutorial.Disable(menuState2.barTop.transform);
                    Tutorial.Disable(menuState2.stateWorkshop.nextCar.transform);
                    Tutorial.Disable(menuState2.stateWorkshop.previousCar.transform);
                    Tutorial.Disable(menuState2.stateWorkshop.screenshotButton.transform);

                    // Resets save data for the sequence. The first tier's F1 boss stage goes to 0,
                    // F1 chassis 0 and decal 0 are selected, and F1 chassis 1 and decals 1, 2 and
                    // 27 drop to level 0. These are the same parts that later steps price and
                    // offer.
                    Blackboard.Instance.saveGame.careerProgression.GetTierProgression(0).f1BossStage.bossStage = 0;
                    Blackboard.Instance.saveGame.selectedPart.Set(Blackboard.ScenarioType.F1, "chassis", 0);
                    Blackboard.Instance.saveGame.vehiclePartsStatus.Get(Blackboard.ScenarioType.F1, "chassis", 1).level = 0;
                    Blackboard.Instance.saveGame.selectedPart.Set(Blackboard.ScenarioType.F1, "decal", 0);
                    Blackboard.Instance.saveGame.vehiclePartsStatus.Get(Blackboard.ScenarioType.F1, "decal", 1).level = 0;
                    Blackboard.Instance.saveGame.vehiclePartsStatus.Get(Blackboard.ScenarioType.F1, "decal", 2).level = 0;
                    Blackboard.Instance.saveGame.vehiclePartsStatus.Get(Blackboard.ScenarioType.F1, "decal", 27).level = 0;

                    // The forwarders are subscribed one frame late, while Begin runs in this
                    // frame; Begin only assigns onBottomBarClicked inside its popup callback.
                    menuBottomBar.onOptionClicked += (_idx, option) => onBottomBarClicked();
                    buyButton.onTouch += _button => onBuyButtonClicked();
                    buyButton2.onTouch += _button => onBuyButton2Clicked();
                    backButon.onTouch += _button => onBackButtonClicked();
                });

            Begin();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    //-------------------------------------------------------------------------
    public void Begin()
    {
        // First step: after the popup closes, workshopButton is highlighted and the next
        // bottom-bar click runs OnWorkshopClicked. The two-argument Disable receives the bar
        // together with the one button this step expects.
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_SHOP_BUY_CHASIS", () => 
            { GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:14:PopUpFinishBoss");
            
            tutorial.SetTarget(camera2D, menuBottomBar, workshopButton); 
            
            Tutorial.Disable(menuBottomBar, workshopButton);
            onBottomBarClicked = OnWorkshopClicked;});
    }

    //-------------------------------------------------------------------------
    public void OnWorkshopClicked()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:15:StartGarage");
        // Boat builds have their own chassis button and every other build type uses chassisButton.
        // The highlight moves at once, while the Disable call waits a frame.
        if (BuildManager.Instance.GetTypeBuild() == TypeBuild.Boat)
        {
            tutorial.SetTarget(camera2D, menuBottomBar, chassisButtonBoat);
            TRN2Utils.DoOnNextFrame(this, () =>
            {
                Tutorial.Disable(menuBottomBar, chassisButtonBoat);
            });
        }
        else
        {
            tutorial.SetTarget(camera2D, menuBottomBar, chassisButton);
            TRN2Utils.DoOnNextFrame(this, () =>
            {
                Tutorial.Disable(menuBottomBar, chassisButton);
            });
        }

        onBottomBarClicked = OnChassisOptionClicked;
    }
    //-------------------------------------------------------------------------
    public void OnChassisOptionClicked()
    {
        // The whole step waits a frame, including the analytics event and the handler swap, so
        // GetItem(1), the bar's second item, is read one frame after the click.
        TRN2Utils.DoOnNextFrame(this, () =>
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:16:PushChassis");
            tutorial.SetTarget(camera2D, menuBottomBar, menuBottomBar.GetItem(1).gameObject);
            Tutorial.Disable(menuBottomBar, menuBottomBar.GetItem(1).gameObject);
            onBottomBarClicked = OnChassisClicked;
        }
        );
    }

    //-------------------------------------------------------------------------
    public void OnChassisClicked()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:17:BuyChassis");

        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_SHOP_GIVE_MONEY", () =>
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:18:PopUpInvite");
            // Money is set to exactly the chassis price, not added to it, e.g. a level-0 prize1
            // cost of 500 leaves a balance of 500 whatever the player had before.
            int price = Blackboard.Instance.vehicleSpecs.GetPartSpec(Blackboard.ScenarioType.F1, "chassis", 1).levels[0].cost.prize1;
            Blackboard.Instance.saveGame.money = price;
            tutorial.SetTarget(camera2D, buyButton, buyButton.gameObject);
            // Only buyButton is enabled here; its forwarder then runs OnBuyChassisClicked.
            Tutorial.Enable(buyButton.transform);
            onBuyButtonClicked = OnBuyChassisClicked;
        });
    }

    //-------------------------------------------------------------------------
    public void OnBuyChassisClicked()
    {
        // After this popup, equip is disabled and the back button becomes the highlighted way out.
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_SHOP_TRY_AGAIN", () =>
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:19:BuyChassis2");
            tutorial.SetTarget(camera2D, backButon, backButon.gameObject);
            Tutorial.Disable(equipButton.transform);
            Tutorial.Enable(backButon.transform);
            onBackButtonClicked = OnBackFromChassisClicked;
        });
    }

    //-------------------------------------------------------------------------
    public void OnBackFromChassisClicked()
    {
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_SHOP_GIVE_DECAL", () =>
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:20:PushGoBack");
            // Shifts the bar's pivot 600 units toward negative x before customizeButton is
            // highlighted.
            menuBottomBar.pivot.Translate(Vector3.left * 600f);
            tutorial.SetTarget(camera2D, menuBottomBar, customizeButton);
            Tutorial.Disable(backButon.transform);
            Tutorial.Disable(menuBottomBar, customizeButton);
            onBottomBarClicked = OnCustomizeButtonClicked;
        });
    }

    //-------------------------------------------------------------------------
    public void OnCustomizeButtonClicked()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:21:PushTinning");
        // Follows the OnWorkshopClicked pattern: the highlight moves now and the Disable call
        // waits a frame.
        tutorial.SetTarget(camera2D, menuBottomBar, decalButton);
        TRN2Utils.DoOnNextFrame(this, () =>
        {
            Tutorial.Disable(menuBottomBar, decalButton);
        });
        onBottomBarClicked = OnDecalOptionClicked;
    }

    //-------------------------------------------------------------------------
    public void OnDecalOptionClicked()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:22:PushSticker");
        TRN2Utils.DoOnNextFrame(this, () =>
        {
            // Builds decals 1, 2 and 27 for the scenario that matches the build: DIRT for Dirt,
            // WATER for Boat, and F1 for any other type. It then loads them into the parts screen
            // and switches the menu FSM to that screen.
            List<StateWorkshopParts.Item> items = new List<StateWorkshopParts.Item>();
            switch(BuildManager.Instance.GetTypeBuild())
            {
                case TypeBuild.Dirt:
                    items.Add(new StateWorkshopParts.Item(Blackboard.ScenarioType.DIRT, "decal", 1));
                    items.Add(new StateWorkshopParts.Item(Blackboard.ScenarioType.DIRT, "decal", 2));
                    items.Add(new StateWorkshopParts.Item(Blackboard.ScenarioType.DIRT, "decal", 27));
                    break;
                case TypeBuild.Boat:
                    items.Add(new StateWorkshopParts.Item(Blackboard.ScenarioType.WATER, "decal", 1));
                    items.Add(new StateWorkshopParts.Item(Blackboard.ScenarioType.WATER, "decal", 2));
                    items.Add(new StateWorkshopParts.Item(Blackboard.ScenarioType.WATER, "decal", 27));
                    break; 
                default:
                    items.Add(new StateWorkshopParts.Item(Blackboard.ScenarioType.F1, "decal", 1));
                    items.Add(new StateWorkshopParts.Item(Blackboard.ScenarioType.F1, "decal", 2));
                    items.Add(new StateWorkshopParts.Item(Blackboard.ScenarioType.F1, "decal", 27));
                    break;
            }
            menuState2.stateWorkshopParts.Set(items);
            menuState2.fsm.ChangeState(menuState2.stateWorkshopParts);
        });

        // This popup starts right away, while the parts-screen switch above happens a frame later.
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_SHOP_GIVE_DECAL_REWARD", () =>
        {
            // money2 is set, not added, to decal 1's level-0 prize2 taken from the F1 spec,
            // whichever build type filled the list.
            Blackboard.Instance.saveGame.money2 = Blackboard.Instance.vehicleSpecs.GetPartSpec(Blackboard.ScenarioType.F1, "decal", 1).GetLevel(0).cost.prize2;
            // Restores the menu camera, clears the highlight and turns off the blocker, so the
            // player picks a decal freely; bottom-bar clicks now only re-highlight buyButton2.
            tutorial.SetMenuCamera(menuCameraController, menuState2.menuCamera.transform, "Default");
            tutorial.SetTarget(null, null, null);
            tutorial.blocker.enabled = false;
            Tutorial.Enable(menuBottomBar.transform);
            Tutorial.Enable(buyButton2.transform);
            onBottomBarClicked = () =>
            {
                tutorial.SetTarget(camera2D, buyButton2, buyButton2.gameObject);
            };
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:23:ChooseSticker");
            onBuyButton2Clicked = OnDecalPurchased;
        });
    }

    //-------------------------------------------------------------------------
    public void OnDecalPurchased()
    {

        // Reverses the free-choice setup from OnDecalOptionClicked: the blocker is back on and the
        // tutorial camera is restored.
        tutorial.blocker.enabled = true;
        tutorial.SetMenuCamera(menuCameraController, tutorial.tutorialCamera.transform, "Tutorial");
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:24:BuySticker");
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_SHOP_GIVE_DECAL_LOOKS_AWESOME", () =>
        {
            tutorial.SetTarget(camera2D, backButon, backButon.gameObject);
            Tutorial.Enable(backButon.transform);
            onBackButtonClicked = OnBackFromDecalClciked;
        }
        );
        
    }


    //-------------------------------------------------------------------------
    public void OnBackFromDecalClciked()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:25:PushGoBack2");
        TRN2Utils.DoOnNextFrame(this, () =>
        {
            Tutorial.Disable(menuBottomBar.transform);
            // Checks one frame after the touch whether the FSM has reached the main menu. If it
            // has not, nothing changes and onBackButtonClicked still points here, so the next back
            // touch checks again.
            if (menuState2.fsm.GetCurrentState() == menuState2.stateMainMenu)
            {
                tutorial.SetTarget(camera2D, menuBottomBar, careerButton);
                Tutorial.Disable(backButon.transform);
                Tutorial.Disable(menuBottomBar, careerButton);
                onBottomBarClicked = OnCareerClicked;
            }
        });
    }

    //-------------------------------------------------------------------------
    public void OnCareerClicked()
    {
        // Bottom-bar clicks are swallowed from here on, so another bar click cannot rerun this
        // step.
        onBottomBarClicked = () => { };
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:27:PushMap3"); TRN2Utils.DoOnNextFrame(this, () =>
        {
            // Chooses the boss button by build type, as the decal list does: Dirt and Boat have
            // their own buttons and any other type uses f1BossButton. All three are subscribed
            // directly to OnF1BossButtonClicked rather than through a forwarder.
            switch (BuildManager.Instance.GetTypeBuild())
            {
                case TypeBuild.Dirt:
                    tutorial.SetTarget(camera3D, dirtBossButton, dirtBossButton.gameObject);
                    Tutorial.Disable(tierNode.transform);
                    Tutorial.Enable(dirtBossButton.transform);
                    dirtBossButton.onTouch += OnF1BossButtonClicked;
                    break;
                case TypeBuild.Boat:
                    tutorial.SetTarget(camera3D, boatBossButton, boatBossButton.gameObject);
                    Tutorial.Disable(tierNode.transform);
                    Tutorial.Enable(boatBossButton.transform);
                    boatBossButton.onTouch += OnF1BossButtonClicked;
                    break;
                default:
                    tutorial.SetTarget(camera3D, f1BossButton, f1BossButton.gameObject);
                    Tutorial.Disable(tierNode.transform);
                    Tutorial.Enable(f1BossButton.transform);
                    f1BossButton.onTouch += OnF1BossButtonClicked;
                    break;
            }
        });
    }

    //-------------------------------------------------------------------------
    public void OnF1BossButtonClicked(BoundingBoxButton _button)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:28:PushSecondBoss");
        tutorial.SetTarget(camera2D, goButton, goButton.gameObject);
        Tutorial.Enable(goButton.transform);
        // The tier node stays disabled, so goButton is the only target enabled in this step.
        Tutorial.Disable(tierNode);
        goButton.onTouch += OnGoClicked;
    }

    //-------------------------------------------------------------------------
    public void OnGoClicked(BoundingBoxButton _button)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:29:ComeOn3");
        // Writes -6 into both handicap offsets of Blackboard's raceConfig. The tutorial state is
        // not advanced here and stays Shop, the state TutorialBossRaceWinning waits for; that
        // class's OnRaceEnd moves it on.
        Blackboard.Instance.raceConfig.handicapSettings.handicapOffset = -6;
        Blackboard.Instance.raceConfig.handicapSettings.hardPathOffset = -6;
    }

}
