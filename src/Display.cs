/*
 * Runs the on-screen layer of a race for one followed car. It builds the race camera, the top bar
 * and the car markers, then passes race events on to the HUD. Awake creates the camera first
 * because Start, CreateCarMarker and SetTarget all use it. Start subscribes to the LapCounter's
 * position, wrong-way and lap events. Update watches the public target and viewport fields, so
 * setting either from outside takes effect on the next frame. SetTarget moves the nitro, overtake
 * and drift subscriptions to the new car, and their handlers place feedback messages at a
 * projected screen point.
 */
using UnityEngine;

public class Display : MonoBehaviour {
	public Transform target;
	/// <summary>
	/// Last target applied by SetTarget. Update compares it with target to notice a direct
	/// assignment to the public field.
	/// </summary>
	private Transform previousTarget;
	public HUDRace hud;
	public HudWatchRaceResults hudWatchRaceResults;
	public FeedbackMsgManager feedbackMsgManager;
	public Transform finalLapTxt;
	public Transform wrongWayTxt;
	public BravoText assynchMultiplayerMessage;
	public Transform markers;
	public Camera camera2D;
	public Rankings rankings;
	public Countdown countdown;

	/// <summary>
	/// Normalized screen rect shared by camera2D and the race camera. The default covers the whole
	/// screen.
	/// </summary>
	public Rect viewport = new Rect(0, 0, 1, 1);
	/// <summary>
	/// Starts as an empty rect, so it differs from the default viewport and the first Update
	/// applies the viewport to both cameras.
	/// </summary>
	private Rect previousViewport = new Rect();

	public GameObject fingerMarkerPrefab;
	public GameObject directionMarkerPrefab;
	public GameObject carMarkerPrefab;

	[HideInInspector]
	public CarMarker[] positionMarkers;
	[HideInInspector]
	public CarMarker[] ghostMarkers = new CarMarker[2];
	[HideInInspector]
	public CarMarker targetMarker;

	public GameObject cameraPrefab;
	[HideInInspector]
	public RaceCamera raceCamera;

	public AudioClip finalLapSound;
	public AudioClip wrongWaySound;
	private AudioSource wrongWayAudioSource;

	public GameObject topBarPrefab;
	public Transform topBarReference;
	public TopBar topBar;

	public GameObject trackHelperPrefab;
	[HideInInspector]
	public GameObject trackHelper;

	/// <summary>
	/// Copied into the TurnController's two brake slots when keyboard control is chosen.
	/// </summary>
	public HoldButton[] brakeButtons = new HoldButton[2];

	private LapCounter lapCounter;

	public void Awake () {
		// The camera is created in Awake rather than Start because Start, CreateCarMarker and
		// SetTarget dereference raceCamera.
		raceCamera = ((GameObject)Instantiate (cameraPrefab)).GetComponent<RaceCamera> ();
		raceCamera.transform.rotation = Quaternion.Euler (new Vector3 (46.5f, 0, 0));
		raceCamera.transform.parent = transform;

		raceCamera.mirror = Blackboard.Instance.raceConfig.mirror;
		// Toggles the camera mode once so that one mode's follow component and field of view are
		// applied at startup. The handler ignores its button argument. Which mode ends up active
		// depends on RaceCamera's enabled state in the prefab.
		OnCameraClicked(new BoundingBoxButton());
	}

	// Use this for initialization
	public void Start () {

		if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.SINGLE_PLAYER) {
			positionMarkers = new CarMarker[3];
			// Colors for 1st, 2nd and 3rd, with channels written out of 255. For example, 1st is
			// (255, 200, 0).
			Color[] positionMarkersColors = new Color[] {new Color(1, 200.0f / 255.0f, 0.0f), new Color(200.0f / 255.0f, 225.0f / 255.0f, 240.0f / 255.0f), new Color(205.0f / 255.0f, 140.0f / 255.0f, 70.0f / 255.0f)};
			for(int i = 0; i < positionMarkers.Length; i++) {
				// Labels run from ToOrdinal(1) to ToOrdinal(3). Each marker starts with no target
				// and stays hidden until OnPositionChanged assigns a car.
				positionMarkers[i] = CreateCarMarker(null, TRN2Utils.ToOrdinal(i + 1), positionMarkersColors[i]);
				positionMarkers[i].gameObject.SetActive(false);
			}
		}

		targetMarker = CreateCarMarker(null, "You", Color.white);

		lapCounter = FindObjectOfType(typeof(LapCounter)) as LapCounter;

		// Without a LapCounter, the lap HUD is never set, no race events are subscribed and
		// wrongWayAudioSource stays null.
		if(lapCounter != null) {
			hud.SetLaps(1);
			hud.SetTotalLaps(Blackboard.Instance.raceConfig.nLaps);
	
			raceCamera.lapCounter = lapCounter;
			// A separate source lets the looping wrong-way sound be stopped on its own.
			wrongWayAudioSource = gameObject.AddComponent<AudioSource>();

			lapCounter.onPositionChanged += OnPositionChanged;
			lapCounter.onWrongWayChanged += OnWrongWayChanged;
			lapCounter.onLapCompleted += OnLapCompleted;
		}
		else {
			Debug.Log("Couldn't find lapCounter, the display is not going to work properly");
		}

		RaceState raceState = FindObjectOfType(typeof(RaceState)) as RaceState;
		// Water scenarios override the camera's height and camDisp.
		if(raceState != null && raceState.scenarioType == Blackboard.ScenarioType.WATER) {
			raceCamera.height = 22.08f;
			raceCamera.camDisp = 20;
		}

		hud.cameraButton.onTouch += OnCameraClicked;

		// Pulses the wrong-way text between its scale and 0.75, every 0.3 s, forever. The tween
		// keeps running while the text is hidden, since SetWrongWayVisible only toggles active
		// state.
		Go.to (wrongWayTxt, 0.3f, new GoTweenConfig().scale (0.75f).setIterations (-1, GoLoopType.PingPong).setEaseType (GoEaseType.SineOut));

		topBar = ((GameObject)Instantiate (topBarPrefab)).GetComponent<TopBar>();
		// The top bar sits at zero local offset under topBarReference. The back button is hidden,
		// Rankings reuses its money buttons, and the bar starts hidden.
		topBar.transform.parent = topBarReference;
		topBar.transform.localPosition = Vector3.zero;

		topBar.pivot.GetComponent<HUDGuide>().fovFixer = camera2D.GetComponent<FovFixer>();

		topBar.backButton.gameObject.SetActive(false);
		rankings.moneyButton = topBar.moneyButton;
		rankings.money2Button = topBar.money2Button;
		topBar.HideInstant();
	}

	// Update is called once per frame
	void Update () {
		// SetTarget also updates previousTarget, so this fires once per change.
		if(target != previousTarget) {
			SetTarget(target);
		}

		if(previousViewport != viewport) {
			previousViewport = viewport;

			// Both cameras get the same rect so the 2D markers stay aligned over the 3D view.
			camera2D.GetComponent<Camera>().rect = viewport;
			raceCamera.GetComponent<Camera>().rect = viewport;
		}

		// The H key shows the HUD again.
		if (Input.GetKeyDown (KeyCode.H)) {
			hud.Show ();
		}

	}

	public void SetWrongWayVisible(bool _value) {
		wrongWayTxt.gameObject.SetActive(_value);
	}

	public void ShowFinalLap() {
		// Starts at zero scale. It bounces to full size over 1 s, holds until 2 s, then shrinks
		// over 0.5 s and is deactivated.
		finalLapTxt.transform.localScale = Vector3.zero;
		finalLapTxt.gameObject.SetActive (true);
		GoTweenFlow flow = new GoTweenFlow ();
		flow.insert (0f,  new GoTween (finalLapTxt.transform, 1f, new GoTweenConfig().scale (1f).setEaseType (GoEaseType.BounceOut)));
		flow.insert (2f,  new GoTween (finalLapTxt.transform, 0.5f, new GoTweenConfig().scale (0f).setEaseType (GoEaseType.QuadOut)
		                                                            .onComplete( c =>{
			finalLapTxt.gameObject.SetActive(false);} )));
		flow.play ();
	}

	public void ShowAssynchMultiplayerMessage(string _message) {
		assynchMultiplayerMessage.SetText (_message);
		// Keeps y and z and sets x to 0. The message starts 3000 units to the right and slides to
		// x = 0 over 1 s.
		Vector3 localPosition = new Vector3 (0, assynchMultiplayerMessage.transform.localPosition.y, assynchMultiplayerMessage.transform.localPosition.z);
		assynchMultiplayerMessage.transform.localPosition = localPosition + (Vector3.right * 3000);

		assynchMultiplayerMessage.gameObject.SetActive (true);

		Go.to (assynchMultiplayerMessage.transform, 1f, new GoTweenConfig ().localPosition (localPosition).setEaseType(GoEaseType.QuadOut));
	}

	public void HideAssynchMultiplayerMessage() {
		// Slides from x = 0 to x = -3000 over 1 s whatever the current x is, then deactivates the
		// message.
		Vector3 localPosition = new Vector3 (0, assynchMultiplayerMessage.transform.localPosition.y, assynchMultiplayerMessage.transform.localPosition.z);
		Go.to (assynchMultiplayerMessage.transform, 1f, new GoTweenConfig ().localPosition (localPosition - (Vector3.right * 3000)).setEaseType (GoEaseType.QuadIn)
		       .onComplete( c =>{
			assynchMultiplayerMessage.gameObject.SetActive(false);} ));
	}

	public CarMarker CreateCarMarker(Transform _target, string _text, Color _color) {
		// Each marker is parented under markers and set up with both cameras so it can project its
		// target onto the 2D layer. The same color is passed for both SetColor arguments.
		CarMarker carMarker = ((GameObject)Instantiate(carMarkerPrefab)).GetComponent<CarMarker>();
		carMarker.transform.parent = markers;
		carMarker.Set(camera2D, raceCamera.GetComponent<Camera>(), _target, 0.58f);
		carMarker.SetText(_text);
		carMarker.SetColor(_color, _color);
		return carMarker;
	}

	public void SetTarget(Transform _target) {
		// Unsubscribes from the old car before subscribing to the new one. Without this, handlers
		// would keep firing for a car no longer followed.
		if(previousTarget != null) {
			VehicleFeedback lastVehicle = previousTarget.GetComponent<VehicleFeedback>();
			if(lastVehicle != null) {
				lastVehicle.onNitroTaken -= OnNitroTaken;
				lastVehicle.onOvertakenDone -= OnOvertakenDone;
				lastVehicle.onDriftDone -= OnDriftDone;

				// The camera's KineticEffect also listens to nitro, so it is detached and attached
				// together with the Display handlers.
				KineticEffect kineticEffect = raceCamera.GetComponent<KineticEffect>();
				if(kineticEffect != null) lastVehicle.onNitroTaken -= kineticEffect.OnNitroTaken;
			}
		}
		
		target = _target;
		previousTarget = _target;

		if(target != null) {
			VehicleFeedback vehicle = target.GetComponent<VehicleFeedback>();
			if(vehicle != null) {
				vehicle.onNitroTaken += OnNitroTaken;
				vehicle.onOvertakenDone += OnOvertakenDone;
				vehicle.onDriftDone += OnDriftDone;

				KineticEffect kineticEffect = raceCamera.GetComponent<KineticEffect>();
				if(kineticEffect != null) vehicle.onNitroTaken += kineticEffect.OnNitroTaken;
			}
		}

		if(targetMarker != null) {
			// targetMarker takes the new target only if neither ghost marker already points at it,
			// so one car never carries two labels.
			if(ghostMarkers[0] == null || ghostMarkers[0].target != target) {
				if(ghostMarkers[1] == null || ghostMarkers[1].target != target) {
					targetMarker.target = target;
				}
			}
		}

		// Both follow components get the target because OnCameraClicked switches which one is
		// enabled.
		raceCamera.GetComponent<RaceCamera>().SetTarget(target);
		raceCamera.GetComponent<SmoothFollow>().target = target;

		// The track helper is shown only when the target has a CarIA; otherwise it is hidden.
		CarIA ia = target.GetComponent<CarIA>();

		if(trackHelper != null) {
			if(ia != null) {
				trackHelper.GetComponent<TrackHelper>().SetTarget(ia);
				trackHelper.SetActive(true);
			}
			else {
				trackHelper.SetActive(false);
				
			}
		}

		// Pushes the target's current position right away, so the HUD and position markers match
		// the new car without waiting for the next event.
		LapCounter.TargetData targetData = lapCounter != null ? lapCounter.GetTargetData(target) : null;
		if(targetData != null) OnPositionChanged(targetData, targetData.GetPosition ());
	}

	public void OnCameraClicked(BoundingBoxButton _button) {
		// Switches between two modes. One is SmoothFollow with a 60° field of view. The other is
		// RaceCamera with 30° and the rotation reset to a 45° pitch.
		if(raceCamera.enabled) {
			raceCamera.enabled = false;
			raceCamera.GetComponent<SmoothFollow>().enabled = true;
			raceCamera.GetComponent<Camera>().fieldOfView = 60;
		}
		else {
			raceCamera.enabled = true;
			raceCamera.GetComponent<SmoothFollow>().enabled = false;
			raceCamera.GetComponent<Camera>().fieldOfView = 30;

			raceCamera.transform.rotation = Quaternion.Euler(45, 0, 0);
		}
	}

	public void SetControl(SaveGame.GameConfig.ControlType _control) {
		// Clears every control on the target, then installs the chosen one. FingerFollow and
		// WheelController are destroyed and re-added, while TurnController is only toggled. The
		// HUD wheel is hidden unless VIRTUAL_WHELL is chosen, and CarIA drives only for AI. This
		// needs a target with a CarIA, and for KEYBOARD an existing TurnController.
		Transform controlTransform = target;
		FingerFollow fingerFollow = controlTransform.GetComponent<FingerFollow>();
		if(fingerFollow != null) Destroy(fingerFollow);

		TurnController turnController = controlTransform.GetComponent<TurnController>();
		if(turnController != null) turnController.enabled = false;
		
		WheelController wheelController = controlTransform.gameObject.GetComponent<WheelController>();
		if(wheelController != null) Destroy(wheelController);
		
		hud.wheel.gameObject.SetActive(false);
		CarIA carIa = controlTransform.gameObject.GetComponent<CarIA>();
		carIa.controEnabled = false;
		switch(_control) {
		case SaveGame.GameConfig.ControlType.TOUCH:
			fingerFollow = controlTransform.gameObject.AddComponent<FingerFollow>();
			fingerFollow.CreateFingerMarker(fingerMarkerPrefab);
			break;
		case SaveGame.GameConfig.ControlType.KEYBOARD:
			turnController = controlTransform.gameObject.GetComponent<TurnController>();
			turnController.enabled = true;
			turnController.cam = raceCamera;
			turnController.hudWheel = hud.wheel;
			turnController.brakeControllers[0] = brakeButtons[0];
			turnController.brakeControllers[1] = brakeButtons[1];
			turnController.CreateDirectionMarker(directionMarkerPrefab);
			break;
		case SaveGame.GameConfig.ControlType.VIRTUAL_WHELL:
			wheelController = controlTransform.gameObject.AddComponent<WheelController>();
			wheelController.cam = raceCamera;
			wheelController.hudWheel = hud.wheel;
			// The wheel starts aligned with the car's forward direction projected onto the
			// horizontal plane.
			wheelController.Set((BravoMaths.VectorProjectionOverPlane(target.transform.forward, Vector3.up)));
			hud.wheel.gameObject.SetActive(true);
			wheelController.CreateDirectionMarker(directionMarkerPrefab);
			break;
		case SaveGame.GameConfig.ControlType.AI:
			carIa.controEnabled = true;
			carIa.path = CarIA.Path.HARD;
			break;
		}
	}

	public void SetWheel(SaveGame.GameConfig.WheelPosition _wheelPosition, SaveGame.GameConfig.WheelSize _wheelSize) {
		// Reparents the wheel to the chosen side's pivot and zeroes its offset. The size scales
		// the parents of both pivots to 0.5 or 1.
		switch(_wheelPosition) {
		case SaveGame.GameConfig.WheelPosition.Left:
			hud.wheel.transform.parent = hud.wheelPivotLeft;
			break;
		case SaveGame.GameConfig.WheelPosition.Right:
			hud.wheel.transform.parent = hud.wheelPivotRight;
			break;
		}
		
		hud.wheel.transform.localPosition = Vector3.zero;
		
		switch(_wheelSize) {
		case SaveGame.GameConfig.WheelSize.Small:
			hud.wheelPivotLeft.parent.localScale = Vector3.one * 0.5f;
			hud.wheelPivotRight.parent.localScale = Vector3.one * 0.5f;
			break;
		case SaveGame.GameConfig.WheelSize.Big:
			hud.wheelPivotLeft.parent.localScale = Vector3.one;
			hud.wheelPivotRight.parent.localScale = Vector3.one;
			break;
		}
	}

	public void OnPositionChanged(LapCounter.TargetData _data, int _newPos) {
		// _newPos is zero-based, so the HUD shows it plus one. For example, 0 becomes position 1.
		if(_data.target == target) hud.SetPosition(_newPos + 1);

		// Only positions 0 to 2 have markers. A marker is hidden when its car is the one already
		// labeled "You". For example, if the followed car takes position 1, positionMarkers[1] is
		// deactivated.
		if(positionMarkers != null && _newPos < positionMarkers.Length) {
			positionMarkers[_newPos].target = _data.target;
			positionMarkers[_newPos].gameObject.SetActive((targetMarker == null || targetMarker.target != _data.target));
		}
	}

	public void OnWrongWayChanged(LapCounter.TargetData _data, bool _value) {
		// Reacts only to the followed car. Looping is switched on after Play3DSound starts the
		// clip on the dedicated source.
		if(_data.target == target) {
			SetWrongWayVisible(_value);
			if(_value) {
				SoundManager.Instance.Play3DSound(wrongWaySound, wrongWayAudioSource, 1f);
				wrongWayAudioSource.loop = true;
			}
			else {
				wrongWayAudioSource.Stop();
			}
		}
	}

	public void OnLapCompleted(LapCounter.TargetData _data, int _nLaps) {
		if(_data.target == target) {
			// _nLaps counts completed laps, so the HUD shows the current lap. With nLaps = 3,
			// completing lap 2 triggers the final-lap banner. A 1-lap race skips the banner. When
			// _nLaps reaches nLaps, the race is over and the wheel is hidden.
			hud.SetLaps(_nLaps + 1);

			if(Blackboard.Instance.raceConfig.nLaps != 1 && _nLaps == Blackboard.Instance.raceConfig.nLaps -1) {
				ShowFinalLap();
				SoundManager.Instance.Play2DSound(finalLapSound);
			}

			if(_nLaps == Blackboard.Instance.raceConfig.nLaps) {
				hud.wheel.gameObject.SetActive(false);
			}
		}
	}

	private void OnNitroTaken(Turbo _turbo, TurboTrigger _trigger, int _chain, int _coins) {
		// Anchors the message at the followed car, projected onto feedbackMsgManager's plane.
		Vector3 positionOnPlane = TRN2Utils.GetTargetOnPlaneFromCamera(raceCamera.GetComponent<Camera>(), camera2D, feedbackMsgManager.transform, target);
		if(_chain == 1) {
			feedbackMsgManager.ShowMessage("FEEDBACK_NITRO", positionOnPlane , _coins);
		}
		else {
			// For chains above 1, "%" in the localized text is replaced by the chain count. For
			// example, 3 turns "%" into "3".
			feedbackMsgManager.ShowMessage(LocalizationManager.getInstance().GetText("FEEDBACK_NITRO_CHAIN").Replace("%", string.Empty + _chain), positionOnPlane, _coins);
		}
	}

	private void OnOvertakenDone(int _oldPos, int _newPos, Transform _vehicleOvertaken, int _coins) {
		// Anchored at the overtaken car rather than the followed one.
		Vector3 positionOnPlane = TRN2Utils.GetTargetOnPlaneFromCamera(raceCamera.GetComponent<Camera>(), camera2D, feedbackMsgManager.transform, _vehicleOvertaken);
		feedbackMsgManager.ShowMessage("FEEDBACK_OVERTAKE", positionOnPlane, _coins);
	}

	private void OnDriftDone(float _length, int _coins) {
		Vector3 positionOnPlane = TRN2Utils.GetTargetOnPlaneFromCamera(raceCamera.GetComponent<Camera>(), camera2D, feedbackMsgManager.transform, target);
		feedbackMsgManager.ShowMessage("FEEDBACK_DRIFT", positionOnPlane, _coins);
	}
}
