/*
 * Drives a tutorial overlay that highlights one target at a time. SetTarget stores a camera and a
 * collider. Each Update projects the eight corners of that collider's local box onto this object's
 * plane, then sizes the touch control and the pointer to fit. While it exists, the pop-up minimum
 * priority is 10 and the delivery and new-parts components are off; OnDestroy restores them.
 * Static helpers dim or restore whole hierarchies by alpha, and this also switches their
 * colliders.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public Camera tutorialCamera;
	public TutorialUIControl tutorialUIControl;
	public TutorialPointer tutorialPointer;
	public RectangleMarker rectangleMarker;
	public Collider blocker;

	void Awake() {
		// 10 is the same priority that ShowCharacterPopUp passes for its own pop-ups. Each
		// component is switched off only if one is found in the scene.
		TRN2PopUpManager.Instance.SetMinPriority(10);
		DeliveryManager deliveryManager = FindObjectOfType<DeliveryManager>();
		if(deliveryManager != null) deliveryManager.enabled = false;
		NewPartsChecker newPartsChecker = FindObjectOfType<NewPartsChecker>();
		if(newPartsChecker != null) newPartsChecker.enabled = false;
	}

	void OnDestroy() {
		// The priority is reset only when Instantiated() reports that the manager exists.
		if(TRN2PopUpManager.Instantiated()) TRN2PopUpManager.Instance.SetMinPriority(0);
		DeliveryManager deliveryManager = FindObjectOfType<DeliveryManager>();
		if(deliveryManager != null) deliveryManager.enabled = true;
		NewPartsChecker newPartsChecker = FindObjectOfType<NewPartsChecker>();
		if(newPartsChecker != null) newPartsChecker.enabled = true;
	}
		
	/// <summary>
	/// These fields are set by SetTarget and read every Update. targetBoxCollider stays null when
	/// the target has no BoxCollider.
	/// </summary>
	private Camera targetCamera;
	private GameObject targetCollider;
	private BoxCollider targetBoxCollider;

	public void SetTarget(Camera _targetCamera, UIControl _targetUIControl, GameObject _targetCollider) {
		// A null UI control clears the highlight. targetCollider becomes null, so Update stops
		// resizing, and the pointer is hidden. On every other path, _targetCamera and
		// _targetCollider must be non-null.
		if(_targetUIControl == null) {
			targetCollider = null;
			tutorialUIControl.SetUIControl(null, null);
			tutorialPointer.gameObject.SetActive(false);
			return;
		}

		// Warns when the camera does not render the target's layer. For example, layer 8 needs bit
		// 1<<8 = 256 set in cullingMask.
		if((_targetCamera.cullingMask & (1 << _targetUIControl.gameObject.layer)) == 0) {
			Debug.LogWarning("The camera assigned is not watching the UIcontrol");
		}

		targetCamera = _targetCamera;
		targetCollider = _targetCollider;
		targetBoxCollider = _targetCollider.GetComponent<BoxCollider>();
		tutorialUIControl.SetUIControl(_targetCamera, _targetUIControl);
		tutorialPointer.gameObject.SetActive(true);
	}

	void Update() {
		if(targetCollider != null) {
			// A BoxCollider gives its exact local box. Any other target falls back to
			// TRN2Utils.GetLocalBounds.
			Bounds localBounds = targetBoxCollider != null ? new Bounds(targetBoxCollider.center, targetBoxCollider.size) : TRN2Utils.GetLocalBounds(targetCollider);

			Transform t = targetCollider.transform;
			// All eight box corners are moved into world space, so the target's rotation and scale
			// are included.
			Vector3[] tPoints = { 
				t.TransformPoint(new Vector3(localBounds.min.x, localBounds.min.y, localBounds.min.z)),
				t.TransformPoint(new Vector3(localBounds.min.x, localBounds.min.y, localBounds.max.z)),
				t.TransformPoint(new Vector3(localBounds.min.x, localBounds.max.y, localBounds.min.z)),
				t.TransformPoint(new Vector3(localBounds.min.x, localBounds.max.y, localBounds.max.z)),
				t.TransformPoint(new Vector3(localBounds.max.x, localBounds.min.y, localBounds.min.z)),
				t.TransformPoint(new Vector3(localBounds.max.x, localBounds.min.y, localBounds.max.z)),
				t.TransformPoint(new Vector3(localBounds.max.x, localBounds.max.y, localBounds.min.z)),
				t.TransformPoint(new Vector3(localBounds.max.x, localBounds.max.y, localBounds.max.z))
			};

			// Starting from the float extremes means the first projected point replaces both min
			// and max.
			Vector3 uiMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 uiMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

			foreach(Vector3 v in tPoints) {
				// Each corner is mapped from targetCamera's view through tutorialCamera onto a
				// plane that passes through this object and faces its forward.
				Vector3 uiPoint = TRN2Utils.GetTargetOnPlaneFromCamera(targetCamera, tutorialCamera, new Plane(transform.forward, transform.position), v);
				uiMin.Set(Mathf.Min(uiMin.x, uiPoint.x), Mathf.Min(uiMin.y, uiPoint.y), Mathf.Min(uiMin.z, uiPoint.z));
				uiMax.Set(Mathf.Max(uiMax.x, uiPoint.x), Mathf.Max(uiMax.y, uiPoint.y), Mathf.Max(uiMax.z, uiPoint.z));
			}

			localBounds.center = Vector3.zero;
			// SetMinMax replaces the center and extents, so the result is the axis-aligned box
			// around all projected corners.
			localBounds.SetMinMax(uiMin, uiMax);
			tutorialUIControl.SetBounds(localBounds);
			tutorialPointer.SetBounds(localBounds);
		}
	}

	public static void Enable(Transform _t) {
		ChangeButtonAlpha(_t, 1f);
	}

	public static void Disable(Transform _t) {
		// Any alpha other than exactly 1 also turns colliders off, so dimmed items cannot be
		// touched.
		ChangeButtonAlpha(_t, 0.35f);
	}

	/// <summary>
	/// Dims the whole bar, then restores only _item. The bar's own collider is switched back on
	/// after dimming turned it off.
	/// </summary>
	public static void Disable(MenuBottomBar _menuBottomBar, GameObject _item) {
		Disable(_menuBottomBar.transform);
		Enable(_item.transform);
		_menuBottomBar.GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// Changes only the first visual that matches, checked in this order: exSprite,
	/// EasyFontTextMesh, exSpriteBorder, then a renderer whose shader name starts with the MatCap
	/// prefix. Each keeps its rgb and takes the new alpha. After that, the collider and every child
	/// are handled, the children recursively.
	/// </summary>
	private static void ChangeButtonAlpha(Transform _transform, float _alpha) {
		//exSprite
		exSprite sprite = _transform.GetComponent<exSprite>();
		if(sprite != null) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, _alpha);
		} else {
			//EasyFontTextMesh
			EasyFontTextMesh textMesh = _transform.GetComponent<EasyFontTextMesh>();
			if(textMesh != null) {
				textMesh.FontColorTop = new Color(textMesh.FontColorTop.r, textMesh.FontColorTop.g, textMesh.FontColorTop.b, _alpha);
				textMesh.FontColorBottom = new Color(textMesh.FontColorBottom.r, textMesh.FontColorBottom.g, textMesh.FontColorBottom.b, _alpha);
				textMesh.OutlineColor = new Color(textMesh.OutlineColor.r, textMesh.OutlineColor.g, textMesh.OutlineColor.b, _alpha);
			} else {
				//exSpriteBorder
				exSpriteBorder border = _transform.GetComponent<exSpriteBorder>();
				if(border != null) {
					border.color = new Color(border.color.r, border.color.g, border.color.b, _alpha);
				} else {
					//Material 
					if(_transform.GetComponent<Renderer>() != null && _transform.GetComponent<Renderer>().sharedMaterial.shader.name.StartsWith("Bravo/MatCap/MatCap Diffuse")) {
						// The color is read from material but written to sharedMaterial, so every
						// renderer that shares that material is affected.
						Color c = _transform.GetComponent<Renderer>().material.GetColor("_Color");
						_transform.GetComponent<Renderer>().sharedMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, _alpha));
					}
				}
			}
		}

		if(_transform.GetComponent<Collider>() != null) _transform.GetComponent<Collider>().enabled = (_alpha == 1);
		foreach(Transform child in _transform) {
			ChangeButtonAlpha(child, _alpha);
		}
	}

	public void ShowCharacterPopUp(CharacterPopUp.Character _character, string _text, TRN2PopUp.OnPopUpDismissed _onPopUpDismissed) {
		// Clears any highlight first. The pop-up uses priority 10, and _onPopUpDismissed runs when
		// it closes.
		SetTarget(null, null, null);
		CharacterPopUp.ShowCharacterTutorialPopUp(_character, _text, _onPopUpDismissed, 10);
	}

	/// <summary>
	/// Reparents the menu camera under _parent with no local rotation, 300 units along the parent's
	/// forward, and moves it to the named layer.
	/// </summary>
	public void SetMenuCamera(MenuCameraController menuCameraController, Transform _parent, string _layer) {
		menuCameraController.transform.parent = _parent;
		menuCameraController.transform.localRotation = Quaternion.identity;
		menuCameraController.transform.localPosition = Vector3.forward * 300f;
		menuCameraController.gameObject.layer = LayerMask.NameToLayer(_layer);
	}

	/// <summary>
	/// Inserts a new pivot between _t and its parent. The pivot copies _t's world position,
	/// rotation and local scale, and then _t becomes its child.
	/// </summary>
	public static Transform CreateDummy(Transform _t) {
		Transform pivotT = new GameObject(_t.name + "_pivot").transform;
		pivotT.position = _t.position;
		pivotT.rotation = _t.rotation;
		pivotT.localScale = _t.localScale;
		pivotT.parent = _t.parent;
		_t.parent = pivotT;
    	return pivotT;
	}
}
