/*
 * Shows a horizontal row of numbered stage buttons and a selector marker, with left and right
 * buttons that step through them and onSelectionChanged reporting the chosen index. Each call to
 * SetNumStages rebuilds the row from pooled copies of a hidden template button, locks stages past
 * the maximum index and calls Select with the given stage. SetNumStages has to run before any left
 * or right touch, since both read the stage buttons.
 */
using UnityEngine;

public class TrackSelector : MonoBehaviour {
	public delegate void OnSelectionChanged(int _selection);

	public event OnSelectionChanged onSelectionChanged;

	public Camera				cam;
	public BoundingBoxButton	leftButton;
	public BoundingBoxButton	rightButton;
	public Transform			middleButton;
	public Transform			selector;

	/// <summary>
	/// Horizontal distance in world units between adjacent stage buttons.
	/// </summary>
	float						stageSpacing = 26.0f;

	bool						cachedRefs = false;
	Vector3						startPos;
	Vector3						rightButtonPos0;

	Transform[]					buttons;
	int							selected;
	int							maxIdx;

	// Use this for initialization
	void Start () {
		// The template is hidden; only the pooled copies created in SetNumStages are shown.
		middleButton.gameObject.SetActive(false);

		leftButton.onTouch += OnLeftClicked;
		rightButton.onTouch += OnRightClicked;
	}
	
	public void SetNumStages(int _numStages, int _selected, int _max) {
		maxIdx = _max;

		// Cache stuff
		if(!cachedRefs) {
			// Offsets are stored once, relative to this object, because later calls move the right
			// button and would otherwise shift the layout each time.
			startPos = middleButton.position - transform.position;
			rightButtonPos0 = rightButton.transform.position - transform.position;
			cachedRefs = true;
		}

		// Clear previous buttons
		if(buttons != null) {
			foreach(Transform child in buttons) {
				child.gameObject.SetActive(false);
			}
		}

		// Stage i is placed i * 26 units to the right of the template's position, so four stages
		// span 0 to 78.
		buttons = new Transform[_numStages];
		for(int i = 0 ; i < _numStages ; ++i) {
			buttons[i] = PoolManager.Get(middleButton.gameObject, transform.position + startPos + Vector3.right * stageSpacing * i, Quaternion.identity).transform;
			buttons[i].gameObject.SetActive(true);
			buttons[i].parent = transform;
			buttons[i].localScale = Vector3.one;
			BravoMaths.SetCameraRenderRecursive(buttons[i].transform, cam);

			BravoText		text		= TRN2Utils.GetChild(buttons[i].transform, "text").GetComponent<BravoText>();
			GameObject		lockGO		= TRN2Utils.GetChild(buttons[i].transform, "lock").gameObject;
			GameObject		warningGO	= TRN2Utils.GetChild(buttons[i].transform, "warning").gameObject;

			// Stages up to _max show their number, and those after _selected also show a warning.
			// Stages past _max show only a lock.
			if(i <= _max) {
				text.SetText("" + (i + 1));
				text.gameObject.SetActive(true);
				lockGO.SetActive(false);
				warningGO.SetActive(i > _selected);
			}
			else {
				text.gameObject.SetActive(false);
				lockGO.gameObject.SetActive(true);
				warningGO.SetActive(false);
			}
		}
		
		// Moves the right button past the last stage by the same spacing, for example 78 units
		// further for four stages.
		rightButton.transform.position = transform.position + rightButtonPos0 + transform.right * stageSpacing * (_numStages - 1);
		Select(_selected);
	}

	void Select(int _idx) {
		// Locked stages cannot be selected. With maxIdx 2, pressing right at stage 2 still calls
		// Select(3), which clamps back to 2 and raises onSelectionChanged with 2 again.
		_idx = Mathf.Min(_idx, maxIdx);
		// Only x and y follow the stage button; the selector keeps its own depth.
		selector.transform.position = new Vector3(buttons[_idx].transform.position.x, buttons[_idx].transform.position.y, selector.transform.position.z);
		selected = _idx;

		if(onSelectionChanged != null) {
			onSelectionChanged(selected);
		}
	}

	void OnLeftClicked(BoundingBoxButton _left) {
		// React to touch
		if(selected > 0) {
			Select(selected - 1);
		}
	}

	void OnRightClicked(BoundingBoxButton _right) {
		// React to touch
		if(selected < buttons.Length - 1) {
			Select(selected + 1);
		}
	}
}
