/*
 * Drives a vehicle from an on-screen HUD wheel. Keyboard horizontal input and touches on either
 * half of the screen rotate the wheel each physics step. The wheel's orientation is turned into a
 * ground-plane steering vector, while two hold buttons switch between accelerating, stopping and
 * reverse. CreateDirectionMarker must be called before Start, because Start feeds the initial
 * heading straight to the marker. Brake state is tracked in a small list driven by the buttons'
 * press and release events.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurnController : MonoBehaviour {

	private const float ACCELERATION = 1f;

	public DirectionMarker directionMarkerProp {
		get {
			return directionMarker;
		}
	}

	public IVehicle car;
    public HUDWheel hudWheel;
    public float sense = 3;
	public float acceleration = ACCELERATION;
	public float brakesForce = 0.005f;
    public TRN2Camera cam;
    public HoldButton[] brakeControllers = new HoldButton[2];
    public Material brake;
    public Material rearDir;

    [Range(0.0f, 1.0f)]
    public float gizmoOffset;
    private bool _brakesActive;
    public bool blockWheel;
    public bool blockWheelLeft;
    public bool blockWheelRight;
    private List<int> _brakesTouches = new List<int>();
    private DirectionMarker directionMarker;

	void Start () {
        Vector3 steer = ResetDirection();
        this.Set(steer);
		directionMarker.SetSteerVector(steer);
        // Touch zones are fixed from the screen size at Start. Each zone starts gizmoOffset of the
        // screen height up from the bottom, so touches lower than that are ignored.
        this.leftRect = new Rect(0f, Screen.height * gizmoOffset, Screen.width / 2, Screen.height);
        this.rightRect = new Rect(Screen.width / 2, Screen.height * gizmoOffset, Screen.width / 2, Screen.height);
    }

    public void CreateDirectionMarker(GameObject _directionMarkerPrefab) {
        this.directionMarker = GameObject.Instantiate(_directionMarkerPrefab).GetComponent<DirectionMarker>();
        this.directionMarker.SetVehicle(GetComponent<IVehicle>());
        this.directionMarker.gameObject.SetActive(true);
    }

	/// <summary>
	/// Also caches the IVehicle that FixedUpdate drives.
	/// </summary>
	public Vector3 ResetDirection() {
        this.car = GetComponent<IVehicle>();
        return this.car.transform.forward;
	}

	public void Set(Vector3 _steerVector) {
        // Inverse of SteerCar. Steering straight ahead (0,0,1) gives atan2(1,0) = 90°, which turns
        // the wheel's right axis to (0,1,0), and SteerCar maps that back to (0,0,1).
        this.hudWheel.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(_steerVector.z, _steerVector.x) * Mathf.Rad2Deg, Vector3.forward);
	}

    [ExecuteInEditMode]
    void OnDrawGizmos()
    {
        // Draws a 1000-unit-tall rectangle with the camera's aspect ratio, plus a red line at the
        // gizmoOffset height, to preview where the touch zones begin.
        Vector3 a = new Vector3(0,500, 0), b = new Vector3(0, -500, 0), c, d;
        c = new Vector3(1000 * Camera.main.aspect, 500, 0);
        d = new Vector3(1000 * Camera.main.aspect, -500, 0);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(a, b);
        Gizmos.DrawLine(c, d);
        Gizmos.DrawLine(a, c);
        Gizmos.DrawLine(b, d);
        Gizmos.color = Color.red;
        Vector3 f, g;
        f= new Vector3(0, -500 + 1000 * gizmoOffset, 0);
        g = new Vector3(1000 * Camera.main.aspect, -500 + 1000 * gizmoOffset, 0);
        Gizmos.DrawLine(f, g);
    }

	private Rect leftRect; 
	private Rect rightRect; 
	
	void FixedUpdate () {

        if (this.blockWheel) {
            return;
        }
        // Rotation accumulates every step. Each held touch adds sense degrees per step, and a
        // touch in each half cancels out.
        hudWheel.transform.Rotate(0,0, -Input.GetAxis("Horizontal") * sense);
        if (Input.touchCount > 0) {
            foreach (Touch t in Input.touches) {
                if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Moved) {
                    if (!blockWheelLeft && leftRect.Contains(t.position)) {
                        hudWheel.transform.Rotate(0, 0, 1 * sense);
                    }
                    if (!blockWheelRight && rightRect.Contains(t.position)) {
                        hudWheel.transform.Rotate(0, 0, -1 * sense);
                    }
                }
            }
        }
		Vector3 steerVector = SteerCar ();

		// With no brake held the vehicle accelerates. Two entries in the brake list select
		// reverse, and one entry stops the vehicle.
		if (!_brakesActive)
		{
			car.Accelerate (acceleration);
		}
		else if (_brakesTouches.Count >= 2)
		{
			car.RearGear ();
		}else
			car.Stop ();

		if (directionMarker != null) {
			directionMarker.SetSteerVector(steerVector);
			directionMarker.gameObject.SetActive(true);
		}

	}

	void OnEnable() {
		// Only element 0 is checked, yet both buttons are subscribed.
		if (brakeControllers[0] != null) {
			this.brakeControllers[0].onButtonDown += this.OnActiveBrakes;
			this.brakeControllers[1].onButtonDown += this.OnActiveBrakes;
			this.brakeControllers[0].onButtonReleased += this.OnResetBrakes;
			this.brakeControllers[1].onButtonReleased += this.OnResetBrakes;
		}
		if (directionMarker != null) {
			directionMarker.gameObject.SetActive(true);
		}
	}
	
	void OnDisable() {
        this.brakeControllers[0].onButtonDown -= this.OnActiveBrakes;
        this.brakeControllers[1].onButtonDown -= this.OnActiveBrakes;
        this.brakeControllers[0].onButtonReleased -= this.OnResetBrakes;
        this.brakeControllers[1].onButtonReleased -= this.OnResetBrakes;

        if (directionMarker != null) {
			directionMarker.gameObject.SetActive(false);
		}
	}
	
	void OnDestroy() {
		if (directionMarker != null) {
			Destroy(directionMarker.gameObject);
		}
	}

	#region Brakes

	public void OnActiveBrakes(HoldButton button)
    {
        _brakesActive = true;

        // The list acts as a press counter capped at two. A press that arrives when it is already
        // full starts the count over at one.
        if (_brakesTouches.Count == 2) {
            _brakesTouches.Clear();
        }
        _brakesTouches.Add(_brakesTouches.Count + 1);

        // Buttons that are not currently touched switch to the rearDir material while any brake is
        // active.
        foreach (HoldButton brakeButton in brakeControllers) {
            if (brakeButton.touchesIds.Count <= 0) {
                brakeButton.GetComponent<MeshRenderer>().material = rearDir;
            }
        }
    }

    public void OnResetBrakes(HoldButton button)
    {
        // Each release drops one press. When none remain, the brakes are released and both buttons
        // go back to the brake material.
        acceleration = ACCELERATION;
        if (_brakesTouches.Count > 0) _brakesTouches.RemoveAt(0);
        
        if (_brakesTouches.Count < 1) {
            _brakesActive = false;
            foreach (HoldButton brakeButton in brakeControllers) {
                brakeButton.GetComponent<MeshRenderer>().material = brake;
            }
        }

        if (_brakesTouches.Count > 2) {
            _brakesTouches.Clear();
        }
    }
	#endregion

	/// <summary>
	/// Maps the HUD wheel's screen-plane right axis (x, y) onto the ground plane (x, z), then hands
	/// it to the vehicle.
	/// </summary>
	public Vector3 SteerCar ()
	{
        Vector3 right = hudWheel.transform.right;
        right = new Vector3(right.x, 0, right.y);
		car.Steer (right);
        return right;
     }
}
