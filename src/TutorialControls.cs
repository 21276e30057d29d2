/*
 * Runs the controls tutorial inside a race as a status machine that Update polls each frame, with
 * popups, coroutines and lap events setting the next status. Start keeps the object only when
 * career settings are not ignored and the saved main tutorial state is Controls; otherwise the
 * object destroys itself. When kept, it creates the Tutorial overlay, hides time, position and lap
 * HUD pieces, and disables most pause and HUD buttons. After the welcome popup, the Checks
 * coroutine makes the player steer right and then left before the race FSM enters countdown. Once
 * racing resumes it listens for laps, and Finish advances the saved tutorial state and returns to
 * the main menu.
 */
using UnityEngine;
using System.Collections;

public class TutorialControls : MonoBehaviour
{
    public GameObject tutorialPrefab;
    private Tutorial tutorial;

    public RaceState raceState;
    private FSM raceStateFSM;

    /// <summary>
    /// Set the first time CheckFinger runs, so onCheckOK, and with it the Checks coroutine, fires
    /// once even though Update reaches that case every frame.
    /// </summary>
    public bool bloqueo = false;
    //si ha creido el mensaje q decia que gire a la izq
    public bool check1 = false;

    //si ha careido el mensaje q decis que gire a la derecha
    public bool check2 = false;


    private float limit1, limit2;


    private Animator anim;

    private delegate void OnCheckOK();
    /// <summary>
    /// Subscribed to CheckGiro in Start, raised from the CheckFinger case and unsubscribed in
    /// OnDestroy.
    /// </summary>
    private event OnCheckOK onCheckOK;

    public ///GameObject of the finger
    GameObject tutorialFingerPrefab;

    /// <summary>
    /// None is an idle state: Update does nothing until a popup callback, coroutine or lap event
    /// sets the next status.
    /// </summary>
    private enum Status
    {
        None,
        Welcome,
        AwaitingCountdown,
        AwaitingFirstLap,
        AwaitingSecondLap,
        AwaitingPause,
        AwaitingControlChange,
        CheckFinger,
        AwaitingResume,
        AwaitingWheelClick,
        AwaitingWheelPosition,
        AwaitingFourthLap
    }
    private Status status;

    private System.Action<TutorialFingerGuide.Direction> onFingerChanged;

    /// <summary>
    /// Guards the lap-one branch of OnLapCompleted so Finish is not called again by a later lap-one
    /// event.
    /// </summary>
    private bool _controlSelected = false;

    private void Start()
    {
   
        onCheckOK += CheckGiro;
        Blackboard.Instance.saveGame.gameConfig.controlType = SaveGame.GameConfig.ControlType.KEYBOARD;
        if (!Blackboard.Instance.raceConfig.careerSettings.ignoreCareerSettings 
            && Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Controls)
        {
            tutorial = Instantiate(tutorialPrefab).GetComponent<Tutorial>();
            tutorial.transform.parent = transform;

            status = Status.Welcome;
            // While the welcome popup is up the control type is TOUCH; the popup callback sets it
            // back to KEYBOARD and applies it to the Display.
            Blackboard.Instance.saveGame.gameConfig.controlType = SaveGame.GameConfig.ControlType.TOUCH;
            
            TRN2Utils.DoOnNextFrame(this, delegate(){
                raceState.display.hud.transform.FindChild("TimePivot_anchor").gameObject.SetActive(false);
                raceState.display.hud.transform.FindChild("positionPivot_anchor").gameObject.SetActive(false);
                raceState.display.hud.transform.FindChild("lapsPivot_anchor").gameObject.SetActive(false);
                            
                // Removes VehicleFeedback from the player's car for the tutorial race.
                Destroy(raceState.carUser.GetComponent<VehicleFeedback>());
                tutorial.blocker.enabled = false;
                tutorial.tutorialUIControl.GetComponent<Collider>().enabled = false;
                
                // Several of these are re-enabled later in the AwaitingResume case, except exit,
                // retry and the control toggle.
                Tutorial.Disable(raceState.statePause.pauseMenu.exitButton.transform);
                Tutorial.Disable(raceState.statePause.pauseMenu.retryButton.transform);
                Tutorial.Disable(raceState.statePause.pauseMenu.toggleControlButton.transform);
                Tutorial.Disable(raceState.statePause.pauseMenu.toggleWheelPosition.transform);
                Tutorial.Disable(raceState.statePause.pauseMenu.toggleWheelSize.transform);
                Tutorial.Disable(raceState.display.topBar.moneyButton.transform);
                Tutorial.Disable(raceState.display.topBar.money2Button.transform);
                Tutorial.Disable(raceState.display.hud.resetButton.transform);
                Tutorial.Disable(raceState.display.hud.pauseButton.transform);
                
            });
            
        }
        else {
            Destroy(gameObject);
        }
        
    }

    ///Activate all the fingers
    private void activateFingers ()
    {
        //all the fingers of the tuto
        GameObject[] fingers = GameObject.FindGameObjectsWithTag("FingerTuto");

        foreach (GameObject go in fingers)
            go.GetComponent<exSprite>().enabled = true;
    }

    ///Deactivate all the fingers
    private void DeactivateFingers ()
    {
        //all the fingers of the tuto
        GameObject[] fingers = GameObject.FindGameObjectsWithTag("FingerTuto");
        
        // Called once the steering check has ended, to hide every sprite tagged FingerTuto.
        foreach (GameObject go in fingers)
            go.GetComponent<exSprite>().enabled = false;
    }

    private void Update ()
    {
        switch (status)
        {
            case Status.Welcome:
                ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_CONTROLS_WELCOME",() =>
                                   {
                    
                    tutorial.SetTarget(null, null, null);
                    status = Status.CheckFinger;
                    Blackboard.Instance.saveGame.gameConfig.controlType = SaveGame.GameConfig.ControlType.KEYBOARD; 
                    Display display = FindObjectOfType<Display>();
                    if (display != null)
                        {
                        display.SetControl(Blackboard.Instance.saveGame.gameConfig.controlType);
                        display.SetWheel(Blackboard.Instance.saveGame.gameConfig.wheelPosition, Blackboard.Instance.saveGame.gameConfig.wheelSize);
                    
                        // Left steering is blocked so the first turn must be to the right; Checks
                        // unblocks it after that turn.
                        TurnController tc = display.target.GetComponent<TurnController>();
                        tc.blockWheelLeft = true;
                        AnimPlay("fingerEscale");

                    }

                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:1:StartTutorial");
                });
                // Cleared right after showing the popup so it is not shown again next frame; the
                // popup's callback later moves the status to CheckFinger.
                status = Status.None;
                break;
            case Status.AwaitingCountdown:
                // raceStateFSM is only assigned at the end of Checks, just before this status is
                // set, so it is never read earlier here.
                if (raceStateFSM.GetCurrentState() != raceState.stateCountdown)
                {

                    Display d = FindObjectOfType<Display>();
                    TurnController tc = d.target.GetComponent<TurnController>();
                    tc.blockWheel = false;
                    status = Status.AwaitingResume;
                }
                    
                break;
            case Status.AwaitingPause:
                if (raceStateFSM.GetCurrentState() == raceState.statePause)
                {
                    tutorial.SetTarget(raceState.statePause.pauseMenu.GetComponent<Camera>(), raceState.statePause.pauseMenu.toggleControlButton.GetComponent<BoundingBoxButton>(), raceState.statePause.pauseMenu.toggleControlButton.gameObject);
             
                    Tutorial.Disable(raceState.statePause.pauseMenu.toggleControlButton.transform);
                    Tutorial.Disable(raceState.statePause.pauseMenu.fxVolumeSlider.transform.parent.parent);
                    Tutorial.Disable(raceState.statePause.pauseMenu.musicVolumeSlider.transform.parent.parent);
                    Tutorial.Disable(raceState.statePause.pauseMenu.toggleWheelSize.transform);
                    Tutorial.Enable(raceState.statePause.pauseMenu.toggleWheelPosition.transform);
                    Tutorial.Disable(raceState.statePause.pauseMenu.toggleLanguageButton.transform);
                    status = Status.AwaitingControlChange;
                }
                break;
            case Status.AwaitingControlChange:
                
                // The control toggle is forced to index 1 every frame; the state moves on only
                // when the saved config reads KEYBOARD with the wheel on the right.
                raceState.statePause.pauseMenu.toggleControlButton.Set(1);
                
                if (Blackboard.Instance.saveGame.gameConfig.controlType == SaveGame.GameConfig.ControlType.KEYBOARD &&
                    Blackboard.Instance.saveGame.gameConfig.wheelPosition == SaveGame.GameConfig.WheelPosition.Right)
                {
                    tutorial.SetTarget(raceState.statePause.pauseMenu.GetComponent<Camera>(), raceState.statePause.pauseMenu.resumeButton, raceState.statePause.pauseMenu.resumeButton.gameObject);
                    Tutorial.Enable(raceState.statePause.pauseMenu.toggleControlButton.transform);
                    Tutorial.Enable(raceState.statePause.pauseMenu.resumeButton.transform);
                    status = Status.AwaitingResume;

                }
                break;
            case Status.AwaitingResume:
                // Once the race state is current, the car is made non-kinematic so it can move
                // again, the overlay points at the HUD wheel, and the pause menu and reset button
                // are re-enabled apart from exit, retry and the control toggle.
                if (raceStateFSM.GetCurrentState() == raceState.stateRace)
                {
                    raceState.display.target.GetComponent<Rigidbody>().isKinematic = false;
                    Display d = raceState.display;
                    tutorial.SetTarget(d.camera2D, d.hud.wheel, d.hud.wheel.gameObject);
                    status = Status.AwaitingWheelClick;
                    Tutorial.Enable(raceState.statePause.pauseMenu.transform);
                    Tutorial.Disable(raceState.statePause.pauseMenu.exitButton.transform);
                    Tutorial.Disable(raceState.statePause.pauseMenu.retryButton.transform);
                    Tutorial.Disable(raceState.statePause.pauseMenu.toggleControlButton.transform);
                    Tutorial.Enable(raceState.display.hud.resetButton.transform);
                }
                break;
            case Status.CheckFinger:
                Display d1 = FindObjectOfType<Display>();
                if (d1 != null)
                {
                    // The car is held kinematic every frame while the steering check runs.
                    d1.target.GetComponent<Rigidbody>().isKinematic = true;
                }
                if (!bloqueo)
                {
                    bloqueo = true;
                    onCheckOK();
                    
                    if (Input.touchCount > 0)
                    {
                        d1.target.GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
               
                break;
            // Lasts one frame: the lap handler is subscribed once because the status changes
            // immediately.
            case Status.AwaitingWheelClick:
                tutorial.SetTarget(null, null, null);
                raceState.lapCounter.onLapCompleted += OnLapCompleted;
                status = Status.AwaitingSecondLap;
                break;
        }
    }

    private void CheckGiro()
    {
        StartCoroutine(Checks());
    }

    /// <summary>
    /// The Display's Animator is looked up on first use and cached; if none is found the call does
    /// nothing, and the lookup is retried on the next call.
    /// </summary>
    private void AnimPlay(string name)
    {
        if (anim == null)
        {
            anim = FindObjectOfType<Display>().GetComponent<Animator>();
            if (anim == null)
                return;
        }
        // Rebind resets the Animator before the named state is played.
        anim.Rebind();
        anim.Play(name);
    }

    
    IEnumerator Checks()
    {
        // Waits one fixed step before reading the wheel's starting yaw.
        yield return new WaitForFixedUpdate();
        Display display = FindObjectOfType<Display>();
        TurnController tc = display.target.GetComponent<TurnController>();
        float yRotation = tc.directionMarkerProp.transform.localEulerAngles.y;

        float turnedAngle = 0;
        float lastYaw = yRotation;

        //vemos si gira a la derecha
        tc.blockWheel = false;

        int turnNumber = 1;
        while (true)
        {
            // Adds the absolute per-frame yaw change; DeltaAngle handles wrap-around, so going
            // from 350 to 10 adds 20 rather than 340. Back-and-forth movement also adds up.
            turnedAngle += Mathf.Abs(Mathf.DeltaAngle(lastYaw, tc.directionMarkerProp.transform.localEulerAngles.y));
          
            //l√≠mite para que haya girado lo suifciente hacia un lado
            if (turnedAngle > 70)
            {
                if (turnNumber == 1) GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:2:PushRight");
                // The wheel is reset to its starting yaw before the other direction is unlocked.
                yield return StartCoroutine(ResetWheel(tc, yRotation));
                
                tc.blockWheelLeft = false;
                tc.blockWheelRight = true;

                turnedAngle = 0;

                 turnNumber++;
                 AnimPlay("fingerIzq");
            }
           
           
            if (turnNumber > 2)
            {   tc.blockWheelRight = false;
                AnimPlay("none");
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:3:PushLeft");
                break;
            }

            lastYaw = tc.directionMarkerProp.transform.localEulerAngles.y; 
            yield return null;

        }        
        
        // The wheel is blocked around the FSM switch to countdown and then released; the status
        // then waits for countdown to end.
        tc.blockWheel = true;
        DeactivateFingers();
        raceStateFSM = raceState.GetComponent<FSM>();
        raceStateFSM.ChangeState(raceState.stateCountdown);
        tc.blockWheel = false;
        status = Status.AwaitingCountdown;
    }

    /// <summary>
    /// Each frame the yaw is lerped from its current value toward yRotation with t growing by
    /// deltaTime, so it runs about one second and closes in faster than linearly. After that the
    /// direction is reset and applied to the car.
    /// </summary>
    private IEnumerator ResetWheel(TurnController tc, float yRotation)
    {
        tc.blockWheel = true;
        float t = 0;
        while(t < 1)
        {
             tc.directionMarkerProp.transform.localEulerAngles = new Vector3(
                tc.directionMarkerProp.transform.localEulerAngles.x, 
                Mathf.Lerp(tc.directionMarkerProp.transform.localEulerAngles.y, yRotation, t), 
                tc.directionMarkerProp.transform.localEulerAngles.z);
            t += Time.deltaTime;
            yield return null;
        }
        tc.Set(tc.ResetDirection());
        tc.SteerCar();
        tc.blockWheel = false;
    }

    public void NextInstruction(int nInstruction)
    {
    }

    /// <summary>
    /// Only instruction 1 sets a threshold, 40 degrees with right blocked. Any other value leaves
    /// maxRotation at 0, so the loop ends on its first check.
    /// </summary>
    IEnumerator CheckNextInstruction(int nInstruction, TurnController tc)
    {
        Vector3 eulerAngles = tc.directionMarkerProp.transform.localEulerAngles;
        float yRotation = eulerAngles.y;
        float maxRotation = 0;

        switch (nInstruction)
        {
            case 1://check1 if the steeringWheel turns left enough
                tc.blockWheelRight = true;
                maxRotation = 40;
                break;
            default:
                break;
        }
        while (true)
        {
            float rotation = tc.directionMarkerProp.transform.localEulerAngles.y - yRotation;
            if(Mathf.Abs(rotation) >= maxRotation)
            {
                break;
            }
            yield return null;
        }

            tc.blockWheelLeft = false;
            tc.blockWheelRight = false;
            tc.GetComponent<Rigidbody>().isKinematic = true;
    }

    public void OnFingerChanged(TutorialFingerGuide.Direction _direction)
    {
        // Freezes game time; TutorialFingerGuide keeps its particles moving with unscaled time
        // while timeScale is 0.
        Time.timeScale = 0;
    }

    public void OnLapCompleted(LapCounter.TargetData _targetData, int _nLaps)
    {
        // Lap events for any car other than the player's are ignored.
        if (_targetData.target != raceState.carUser.transform) return;
        switch (status)
        {
            case Status.AwaitingSecondLap:
                // The first lap ends the tutorial, and _controlSelected is set so a repeated
                // lap-one event does nothing. A count above one moves the status to
                // AwaitingFourthLap, which calls Finish when an event reports two laps.
                if (_nLaps == 1 && !_controlSelected )
                {
                    raceState.display.target.GetComponent<Rigidbody>().isKinematic = true;
                    tutorial.SetTarget(null, null, null);
                    Finish();
                    _controlSelected = true;
                }
                else if (_nLaps > 1)
                {
                    status = Status.AwaitingFourthLap;
                }
                break;
            case Status.AwaitingFourthLap:
                if (_nLaps == 2)
                {
                    raceState.display.target.GetComponent<Rigidbody>().isKinematic = true;
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:4:EndFirstRace");
                    Finish();
                }
                break;
        }
    }

    /// <summary>
    /// Example: currentIdx 3, percent 0.5, _disp 8 and segments of length 10 give dist 8 + 5 = 13.
    /// That is above 10, so dist becomes 3 on segment 4, and the point lies 30% of the way from
    /// point 4 to point 5. The height is copied from the target.
    /// </summary>
    public static Vector3 SuggestedFingerPos(LapCounter.TargetData _targetData, float _disp, Circuit _circuit)
    {
        int currentIdx = _targetData.currentIdx;
        float dist = _disp + (_circuit.GetLength(currentIdx) * _targetData.percent);
        while (dist > _circuit.GetLength(currentIdx))
        {
            dist -= _circuit.GetLength(currentIdx);
            ++currentIdx;
        }
        Vector3 point = Vector3.Lerp(_circuit.GetPoint(currentIdx), _circuit.GetPoint(currentIdx + 1), dist / _circuit.GetLength(currentIdx));
        point.y = _targetData.target.position.y;
        return point;
    }

    public void Finish()
    {
        // The saved enum advances by 1 plus the build's integer; for example, a build value of 0
        // moves it one step. It is saved before the closing popup appears.
        Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState += 1 + BuildManager.Instance.GetIntBuild();
        Blackboard.Instance.Save();
        ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_CONTROLS_END", 
                           () =>
                           {
                                // The main menu loads only after the closing popup is dismissed.
                                SceneLoader.LoadScene("main_menu");   
                            }
                           );
    }

    public void OnApplicationPause(bool _pauseStatus)
    {
        // On returning from the background (_pauseStatus false), the pause state's resume handler
        // is called on the next frame.
        if (!_pauseStatus)
        {
            TRN2Utils.DoOnNextFrame(this, () => raceState.statePause.OnResumeClicked(null));
        }
    }

    private void ShowCharacterPopUp(CharacterPopUp.Character _character, string _text, TRN2PopUp.OnPopUpDismissed _onPopUpDismissed)
    {
        // Clears the overlay target so nothing is highlighted while the popup is up.
        tutorial.SetTarget(null, null, null);
        CharacterPopUp.ShowCharacterPopUp(_character, _text, _onPopUpDismissed, 10);
    }

    private void OnDestroy ()
    {
        onCheckOK -= CheckGiro;
    }

}
