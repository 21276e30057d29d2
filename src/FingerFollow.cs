/*
 * Steers a vehicle toward the point under the first touch. The touch is projected onto a
 * horizontal plane at the vehicle's height, and the vehicle drives at full throttle toward that
 * point. It stops when the touch is absent or rests on a UI control, unless alwaysWork is set. An
 * optional marker shows the target point, and its lifetime follows this component.
 */
using UnityEngine;

public class FingerFollow : MonoBehaviour {

	private enum Status {
		Free,
		Moving
	}

    public Camera cam;
	[HideInInspector]
	public IVehicle car;
	RaycastHit hit;
	Ray ray;
	private Vector3 collPoint;

	private Status status;
	private int fingerIdx;

	[HideInInspector]
	public bool alwaysWork;

	private FingerMarker fingerMarker;

	void Start () {
		car = GetComponent<IVehicle>();
		cam = Camera.main;
	}

	public void CreateFingerMarker(GameObject _fingerMarkerPrefab) {
		fingerMarker = ((GameObject)GameObject.Instantiate(_fingerMarkerPrefab)).GetComponent<FingerMarker>();
		fingerMarker.gameObject.SetActive(false);
	}
	
	void FixedUpdate () {

		// Only touch index 0 is considered. A touch on a UI control is ignored unless alwaysWork
		// overrides that.
		if (InputHandler.TouchCount > 0 && (alwaysWork || InputManager.touchInfo[0].uicontrol == null)) {
			Transform carTransform = car.transform;
			ray = cam.ScreenPointToRay(InputHandler.Touches[0].position);		
			Plane plane = new Plane(Vector3.up, carTransform.position);

			float dist;
		    // If the ray misses the plane, no call reaches the car this step. collPoint keeps its
		    // previous value, which the marker still receives below.
		    if (plane.Raycast(ray, out dist)) {
				collPoint = ray.GetPoint(dist);
				
				car.Steer(collPoint - carTransform.position);			
				car.Accelerate(1);
			}
		} else {
			car.Stop ();
		}

		if (fingerMarker != null) {
			fingerMarker.gameObject.SetActive(InputHandler.TouchCount > 0 && (alwaysWork || InputManager.touchInfo[0].uicontrol == null));
			fingerMarker.Set(car.GetComponent<Rigidbody>(), collPoint);
		}
	}

	void OnEnable() {
		if (fingerMarker != null) {
			fingerMarker.gameObject.SetActive(true);
		}
	}

	void OnDisable() {
		if (fingerMarker != null) {
			fingerMarker.gameObject.SetActive(false);
		}
	}

	void OnDestroy() {
		if (fingerMarker != null) {
			Destroy(fingerMarker.gameObject);
		}
	}
}
