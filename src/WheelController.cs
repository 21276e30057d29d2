/*
 * Steers a vehicle from a HUD wheel. The wheel's right axis becomes a ground-plane vector, which
 * is passed through the camera's TransformVector before being sent to the car. The car accelerates
 * only while the wheel is touched, and the optional direction marker is visible only then.
 */
using UnityEngine;

public class WheelController : MonoBehaviour {

	public IVehicle car;
    public HUDWheel hudWheel;
    public TRN2Camera cam;
	private DirectionMarker directionMarker;

	public void CreateDirectionMarker(GameObject _directionMarkerPrefab) {
        this.directionMarker = GameObject.Instantiate(_directionMarkerPrefab).GetComponent<DirectionMarker>();
        this.directionMarker.SetVehicle(GetComponent<IVehicle>());
		this.directionMarker.gameObject.SetActive(false);
	}

	void Start () {
		car = GetComponent<IVehicle>();
	}

	public void Set(Vector3 _steerVector) {
        this.hudWheel.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(_steerVector.z, _steerVector.x) * Mathf.Rad2Deg, Vector3.forward);
	}


	void FixedUpdate () {

		if (hudWheel != null) {

            // Screen-plane x and y of the wheel's right axis become ground-plane x and z. For
            // example, an unrotated wheel gives (1,0,0).
            Vector3 steerVector = hudWheel.transform.right;
            steerVector = new Vector3(steerVector.x, 0, steerVector.y);
            
			steerVector = cam.TransformVector(steerVector);
			car.Steer(steerVector);
			// The vehicle is driven only while a touch is on the wheel itself.
			if (hudWheel.touchesIds.Count > 0) {
				car.Accelerate(1);
			} else {
				car.Stop();
			}

			if (directionMarker != null) {
				directionMarker.SetSteerVector(steerVector);
				directionMarker.gameObject.SetActive(hudWheel.touchesIds.Count > 0);
			}
        
		}

	}

	void OnEnable() {
		if (directionMarker != null) {
			directionMarker.gameObject.SetActive(true);
		}
	}

	void OnDisable() {
		if (directionMarker != null) {
			directionMarker.gameObject.SetActive(false);
		}
	}

	void OnDestroy() {
		if (directionMarker != null) {
			Destroy(directionMarker.gameObject);
		}
	}
}
