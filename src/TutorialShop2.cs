/*
 * Scripts a shop tutorial one step at a time: a mechanic pop-up, then the workshop, a chassis
 * option and a chassis, buying it, a second pop-up, back to the main menu, career, the offroad
 * boss and its Go button. Each step aims the tutorial at one control with SetTarget, narrows the
 * menu with Tutorial.Disable and Tutorial.Enable, and names the next step. It does this either by
 * storing the next step in one of the three Action fields for bottom-bar, buy and back taps, or by
 * adding it to a button's onTouch event. The steps keep no other state, so they only make sense in
 * this order, starting from Begin. Start destroys the component's own game object.
 */
using UnityEngine;
using System;

///////////////////////////////////////////////////////////////////////////////
// The second shop is no longer used.
///////////////////////////////////////////////////////////////////////////////
public class TutorialShop2 : MonoBehaviour
{
    public GameObject tutorialPrefab;
    private Tutorial tutorial;

    //-------------------------------------------------------------------------
    public MenuState2 menuState2;
    private FSM menuState2FSM;
    public Camera camera2D;
    public MenuBottomBar menuBottomBar;
    public GameObject workshopButton;
    public GameObject carSelectOk;
    public GameObject chassisButton;
    private GameObject chassis1Button;
    public GameObject customizeButton;
    public GameObject decalButton;
    public BoundingBoxButton buyButton;
    public BoundingBoxButton buyButton2;
    public BoundingBoxButton equipButton;
    public BoundingBoxButton backButon;
    public GameObject careerButton;
    public BoundingBoxButton offroadBossButton;
    public BoundingBoxButton goButton;
    public Camera camera3D;
    public Transform tierNode;
    public BoundingBoxButton f1RacesButton;

    public MenuCameraController menuCameraController;

    /// <summary>
    /// Each of these three fields holds the step to run on the next tap of its control, and each
    /// step replaces the value with the step after it.
    /// </summary>
    Action onBottomBarClicked;
    Action onBuyButtonClicked;
    Action onBackButtonClicked;

    //-------------------------------------------------------------------------
    void Start()
    {
        // Destroys the whole game object this component sits on as soon as it starts; Unity
        // carries out the destroy at the end of that frame.
        Destroy(gameObject);
    }

    //-------------------------------------------------------------------------
    public void Begin()
    {
        // The rest of this step is passed to the pop-up as its callback, so the workshop target
        // and handler are set from there rather than here.
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_SHOP_2_GOOD_JOB", () =>
        {
            tutorial.SetTarget(camera2D, menuBottomBar, workshopButton);
            Tutorial.Disable(menuBottomBar, workshopButton);
            // Sets the selected car to the first entry of carParts before the workshop step.
            menuState2.selectedCar = menuState2.carParts[0];
            onBottomBarClicked = OnWorkshopClicked;
        });
    }

    //-------------------------------------------------------------------------
    public void OnWorkshopClicked()
    {
        tutorial.SetTarget(camera2D, menuBottomBar, chassisButton);
        // Only the disable is deferred here; the target and the next handler are set at once, so a
        // bar tap that comes before the deferred call already goes to OnChassisOptionClicked.
        TRN2Utils.DoOnNextFrame(this, () =>
        {
            Tutorial.Disable(menuBottomBar, chassisButton);
        });
        onBottomBarClicked = OnChassisOptionClicked;
    }

    //-------------------------------------------------------------------------
    public void OnChassisOptionClicked()
    {
        // Everything here, the handler included, waits for the deferred call, so until it runs
        // onBottomBarClicked still points at this method and a second tap would run it again.
        TRN2Utils.DoOnNextFrame(this, () =>
        {
            tutorial.SetTarget(camera2D, menuBottomBar, menuBottomBar.GetItem(1).gameObject);
            Tutorial.Disable(menuBottomBar, menuBottomBar.GetItem(1).gameObject);
            onBottomBarClicked = OnChassisClicked;
        }
        );
    }

    //-------------------------------------------------------------------------
    public void OnChassisClicked()
    {
        tutorial.SetTarget(camera2D, buyButton, buyButton.gameObject);
        TRN2Utils.DoOnNextFrame(this, () =>
        {
            Tutorial.Disable(menuBottomBar.transform);
            Tutorial.Enable(buyButton.transform);
        });
        // From here on the step is driven by buy taps; onBottomBarClicked is left at
        // OnChassisClicked while the bar is disabled.
        onBuyButtonClicked = OnBuyChassisClicked;
    }

    //-------------------------------------------------------------------------
    public void OnBuyChassisClicked()
    {
        tutorial.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_SHOP_2_SHOWTIME", () =>
        {
            tutorial.SetTarget(camera2D, backButon, backButon.gameObject);
            Tutorial.Disable(equipButton.transform);
            Tutorial.Disable(menuBottomBar.transform);
            Tutorial.Enable(backButon.transform);
            onBackButtonClicked = OnBackClicked;
        });
    }

    //-------------------------------------------------------------------------
    public void OnBackClicked()
    {
        TRN2Utils.DoOnNextFrame(this, () =>
        {
            Tutorial.Disable(menuBottomBar.transform);
            // When the back tap has not led to the main menu, nothing is set and
            // onBackButtonClicked stays OnBackClicked, so the next back tap checks again.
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
        TRN2Utils.DoOnNextFrame(this, () =>
        {
            // The offroad boss button is aimed at through camera3D, unlike the camera2D used by
            // every earlier step.
            tutorial.SetTarget(camera3D, offroadBossButton, offroadBossButton.gameObject);
            Tutorial.Disable(tierNode.transform);
            Tutorial.Enable(offroadBossButton.transform);
        });
        // Added with += and not removed here, so each further call of OnCareerClicked adds another
        // copy, and one touch then runs OnOffroadBossButtonClicked once per copy; the same holds
        // for OnGoClicked below.
        offroadBossButton.onTouch += OnOffroadBossButtonClicked;
    }

    //-------------------------------------------------------------------------
    public void OnOffroadBossButtonClicked(BoundingBoxButton _button)
    {
        tutorial.SetTarget(camera2D, goButton, goButton.gameObject);
        Tutorial.Enable(goButton.transform);
        Tutorial.Disable(tierNode);
        goButton.onTouch += OnGoClicked;
    }

    //-------------------------------------------------------------------------
    public void OnGoClicked(BoundingBoxButton _button)
    {
        // Both offsets go to the race config on the Blackboard singleton, so they stay in force
        // for whatever reads that config next until something else changes them.
        Blackboard.Instance.raceConfig.handicapSettings.handicapOffset = -6;
        Blackboard.Instance.raceConfig.handicapSettings.hardPathOffset = -6;
    }

}
