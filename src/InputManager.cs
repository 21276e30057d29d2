/*
 * Routes touches to UIControl components. Every enabled manager joins a static list, but touch
 * processing runs once per frame, using shared touchInfo slots indexed by finger id. A new touch
 * raycasts through managers ordered by camera depth, highest first, and binds the finger to the
 * first enabled UIControl on the hit collider or its ancestors. Moves and releases then go to that
 * bound control, projected onto a plane captured when its first finger landed. Escape taps the
 * back control of the first manager in that order that has one active.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InputManager : MonoBehaviour
{
	public class TouchInfo
	{
		public UIControl uicontrol;
		public InputManager inputManager;
		public Vector3 collPoint;
		public int fingerId;
		public Camera camera;

		public TouchInfo(int _fingerId)
		{
			fingerId = _fingerId;
		}
	}

	public class TouchCollision
	{
		public TouchInfo touchInfo;
		public Ray touchRay;

		public TouchCollision(TouchInfo _touchInfo, Ray _touchRay)
		{
			touchInfo = _touchInfo;
			touchRay = _touchRay;
		}
	}

	/// <summary>
	/// Ten slots, one per finger id; touches with ids outside 0 to 9 are skipped.
	/// </summary>
	public static TouchInfo[] touchInfo = CreateTouchInfo(10);

	public UIControl backUIControl;

	private static List<InputManager> managers = new List<InputManager>();
	/// <summary>
	/// Shared across instances, so only the first manager updated in a frame processes input.
	/// </summary>
	private static int lastFrame = -1;
	private Camera managerCamera;

	private static TouchInfo[] CreateTouchInfo(int _count)
	{
		TouchInfo[] infos = new TouchInfo[_count];
		for (int i = 0; i < _count; i++)
			infos[i] = new TouchInfo(i);
		return infos;
	}

	void OnEnable()
	{
		managers.Add(this);
	}

	void OnDisable()
	{
		managers.Remove(this);
	}

	void Update()
	{
		if (lastFrame == Time.frameCount)
			return;
		lastFrame = Time.frameCount;

		foreach (Touch touch in InputHandler.Touches)
		{
			if (touch.fingerId < 0 || touch.fingerId >= touchInfo.Length)
				continue;
			TouchInfo info = touchInfo[touch.fingerId];
			switch (touch.phase)
			{
				case TouchPhase.Began:
					// A Began on a finger still bound to a control first releases that control,
					// which keeps touchesIds consistent.
					if (info.uicontrol != null)
						TouchUp(info, touch.position);
					TouchDown(info, touch.position);
					break;
				case TouchPhase.Moved:
					TouchMoved(info, touch.position);
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					TouchUp(info, touch.position);
					break;
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
			PressBackControl();
	}

	private Camera GetCamera()
	{
		if (managerCamera == null)
		{
			managerCamera = GetComponent<Camera>();
			if (managerCamera == null)
				managerCamera = GetComponentInChildren<Camera>();
		}
		return managerCamera;
	}

	private static List<InputManager> SortedManagers()
	{
		// The list is reversed before sorting because OrderByDescending is stable, so at equal
		// depth the most recently enabled manager comes first.
		List<InputManager> newestFirst = new List<InputManager>(managers);
		newestFirst.Reverse();
		return newestFirst
			.Where(m => m != null && m.enabled && m.GetCamera() != null && m.GetCamera().enabled)
			.OrderByDescending(m => m.GetCamera().depth)
			.ToList();
	}

	private static UIControl FindControl(Transform _hit)
	{
		// Walks up the hierarchy, so a collider on a child still reaches the control on an
		// ancestor.
		for (Transform t = _hit; t != null; t = t.parent)
		{
			UIControl control = t.GetComponent<UIControl>();
			if (control != null && control.enabled)
				return control;
		}
		return null;
	}

	private static Ray GetRay(TouchInfo _info, Vector2 _position)
	{
		// Falls back to the camera stored at touch down, and without any camera to a ray from the
		// last contact point.
		Camera camera = _info.inputManager != null && _info.inputManager.GetCamera() != null ? _info.inputManager.GetCamera() : _info.camera;
		if (camera == null)
			return new Ray(_info.collPoint, Vector3.forward);
		return camera.ScreenPointToRay(_position);
	}

	private static void TouchDown(TouchInfo _info, Vector2 _position)
	{
		foreach (InputManager manager in SortedManagers())
		{
			Camera camera = manager.GetCamera();
			Ray ray = camera.ScreenPointToRay(_position);
			RaycastHit hit;
			if (!Physics.Raycast(ray, out hit, Mathf.Infinity, camera.cullingMask))
				continue;
			UIControl control = FindControl(hit.collider.transform);
			if (control == null)
				continue;

			_info.uicontrol = control;
			_info.inputManager = manager;
			_info.camera = camera;
			_info.collPoint = hit.point;
			// The drag plane and hit offset are set only for a control's first finger, so further
			// fingers share them.
			if (control.touchesIds.Count == 0)
			{
				control.collisionPlane.SetNormalAndPosition(control.transform.forward.normalized, hit.point);
				control.relativeHitPosition = control.transform.position - hit.point;
			}
			control.touchesIds.Add(_info.fingerId);
			control.OnTouchDown(new TouchCollision(_info, ray));
			// If the handler rebound the touch to another control, that control also records this
			// finger id.
			if (_info.uicontrol != null && !_info.uicontrol.touchesIds.Contains(_info.fingerId))
				_info.uicontrol.touchesIds.Add(_info.fingerId);
			// Only the first manager with a hit on a control takes the touch; hits without a
			// control fall through to lower cameras.
			return;
		}
	}

	private static void TouchMoved(TouchInfo _info, Vector2 _position)
	{
		if (_info.uicontrol == null)
			return;
		Ray ray = GetRay(_info, _position);
		float enter;
		// The contact point updates only when the ray meets the plane; otherwise the previous
		// point is kept.
		if (_info.uicontrol.collisionPlane.Raycast(ray, out enter))
			_info.collPoint = ray.GetPoint(enter);
		_info.uicontrol.OnTouchMoved(new TouchCollision(_info, ray));
	}

	private static void TouchUp(TouchInfo _info, Vector2 _position)
	{
		UIControl control = _info.uicontrol;
		if (control != null)
		{
			Ray ray = GetRay(_info, _position);
			float enter;
			if (control.collisionPlane.Raycast(ray, out enter))
				_info.collPoint = ray.GetPoint(enter);
			control.touchesIds.Remove(_info.fingerId);
			control.OnTouchUp(new TouchCollision(_info, ray));
		}
		// Bindings are cleared even when no control was bound.
		_info.uicontrol = null;
		_info.inputManager = null;
		_info.camera = null;
	}

	private static void PressBackControl()
	{
		foreach (InputManager manager in SortedManagers())
		{
			UIControl control = manager.backUIControl;
			if (control == null || !control.enabled || !control.gameObject.activeInHierarchy)
				continue;

			Camera camera = manager.GetCamera();
			// Builds a synthetic tap at the back control's own screen position using finger id -1,
			// which is never added to touchesIds.
			Ray ray = camera.ScreenPointToRay(camera.WorldToScreenPoint(control.transform.position));
			TouchInfo info = new TouchInfo(-1);
			info.uicontrol = control;
			info.inputManager = manager;
			info.camera = camera;
			info.collPoint = control.transform.position;
			control.OnTouchDown(new TouchCollision(info, ray));
			// The up event is skipped if the down handler cleared the binding.
			if (info.uicontrol != null)
				info.uicontrol.OnTouchUp(new TouchCollision(info, ray));
			return;
		}
	}
}
