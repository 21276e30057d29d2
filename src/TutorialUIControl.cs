/*
 * A touch control that Tutorial sizes over the highlighted target. It passes presses on to that
 * target. SetBounds turns a world-space box into this collider's local box. OnTouchDown casts the
 * first touch from the target's camera against the target's collider, then calls the target's
 * OnTouchDown with a collision built from that hit.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TutorialUIControl : UIControl {

	private Camera targetCamera;
	private UIControl targetUIControl;
	private BoxCollider boxCollider;

	void Start() {
		// SetBounds uses boxCollider, which is assigned only here.
		boxCollider = GetComponent<BoxCollider>();
	}

	public void SetUIControl(Camera _targetCamera, UIControl _targetUIControl) {
		targetCamera = _targetCamera;
		targetUIControl = _targetUIControl;
	}

	public void SetBounds(Bounds _bounds) {
		// Both corners are moved into local space and the collider is rebuilt from them. For
		// example, local min (-1,-2,0) and max (3,2,0) give size (4,4,0) and center (1,0,0).
		_bounds.min = boxCollider.transform.InverseTransformPoint(_bounds.min);
		_bounds.max = boxCollider.transform.InverseTransformPoint(_bounds.max);
		boxCollider.size = _bounds.max - _bounds.min;
		boxCollider.center = (_bounds.max + _bounds.min) * .5f;
	}

	public override void OnTouchDown(InputManager.TouchCollision _collisionInfo) {
		if(targetUIControl != null) {
			Ray touchRay = targetCamera.ScreenPointToRay(InputHandler.Touches[0].position);
			RaycastHit hit;
			targetUIControl.GetComponent<Collider>().Raycast(touchRay, out hit, Mathf.Infinity);
			
			UIControl uicontrol = targetUIControl;
			InputManager.TouchInfo touchInfo = _collisionInfo.touchInfo;

			// The plane and hit offset are set only when the target has no touches yet, which
			// treats this as a fresh press.
			if(uicontrol.touchesIds.Count == 0) {
				uicontrol.collisionPlane.SetNormalAndPosition(uicontrol.transform.forward.normalized, hit.point);
				uicontrol.relativeHitPosition = uicontrol.transform.position - hit.point;
			}

			touchInfo.uicontrol = uicontrol;
			touchInfo.inputManager = targetCamera.GetComponent<InputManager>();
			if(touchInfo.inputManager == null) Debug.LogWarning("Input manager not found in camera");
			touchInfo.collPoint = hit.point;
			touchInfo.uicontrol.OnTouchDown(new InputManager.TouchCollision(touchInfo, touchRay));
			// This control's own touch ids are cleared after forwarding.
			touchesIds.Clear();
		}
	}

	public override void OnTouchUp(InputManager.TouchCollision _collisionInfo) {
		Debug.Log("Hello?");
	}
}
