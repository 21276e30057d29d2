/*
 * Builds a pool of UI image copies at start and, on each click call, scatters them around a screen
 * point and moves them every frame toward a destination transform. Each pooled object is hidden on
 * arrival. All methods share the _animObjects list and the settings in pointer. Start must run
 * before any click method, because those index the pool up to numberOfInstances. Each click stops
 * running coroutines before starting Animation, so only one movement loop drives the pool at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PointConverter : MonoBehaviour
{
	[Header("Parent")]
	public Transform parent;

	[Header("Particles")]
	public PointerData pointer;
	private float _speeder;

	private bool enable_anim = false;

	List<GameObject> _animObjects = new List<GameObject>();

	[Header("Camera setting")]
	public Camera camera;
	public Canvas canvas;
	public AnimationCurve speedAnimationCurve;

	[System.Serializable]
	public class PointerData
	{
		public GameObject instance;
		public Transform destinationPoint;

		/// <summary>
		/// Count of pooled copies; the click methods assume the pool still has at least this many,
		/// so raising it after Start makes them index past the list.
		/// </summary>
		public int numberOfInstances;
		/// <summary>
		/// Per-frame step: a distance in units for MoveTowards, and a 0–1 blend fraction for Lerp
		/// in InitialAnimation.
		/// </summary>
		public float animationSpeed;
		public float multiplierDestinationDistance;
		public float answerTime;

		public Vector2 keyZone;

		/// <summary>
		/// Offset added to the click point and half-width of the random spread around it on each
		/// axis.
		/// </summary>
		public Vector2 distanceSiblings;
	}

	void Start()
	{
		// The trigger collider reports overlaps with the destination without pushing anything
		// away.
		this.pointer.destinationPoint.gameObject.AddComponent<CircleCollider2D>();
		this.pointer.destinationPoint.gameObject.GetComponent<CircleCollider2D>().isTrigger = true;
		SetObjectPool();
	}

	void Update()
	{

	}

	void UpdateAnimation()
	{
		for (int i = 0; i < this._animObjects.Count; i++)
		{
			// MoveTowards moves at most animationSpeed units per call and returns the target
			// exactly once within that step, so the exact Equals test below can succeed.
			this._animObjects[i].transform.position = Vector3.MoveTowards(this._animObjects[i].transform.position, this.pointer.destinationPoint.position, this.pointer.animationSpeed);
			float _distance = Mathf.Floor(Vector3.Distance(this.pointer.destinationPoint.position, this._animObjects[i].transform.position));

			if (this._animObjects[i].transform.position.Equals(this.pointer.destinationPoint.position))
			{
				this._animObjects[i].SetActive(false);
			}

			Debug.Log("DISTANCIA: " + _distance.ToString());
		}
	}

	public void ClickedPointUIOverlay()
	{
		RectTransform _parentCanvas = this.canvas.GetComponent<RectTransform>();
		Vector2 _point = this.camera.ScreenToViewportPoint(Input.mousePosition);
		Vector2 _pointOnScreen = Input.mousePosition;
	}

	public void ClickedPointUICamera()
	{
		RectTransform _parentCanvas = this.canvas.GetComponent<RectTransform>();
		Vector2 _point = this.camera.ScreenToViewportPoint(Input.mousePosition);
		Vector2 _pointOnScreen = Input.mousePosition;

		for (int i = 0; i < this.pointer.numberOfInstances; i++)
		{
			if (!this._animObjects[i].activeInHierarchy)
			{
				this._animObjects[i].SetActive(true);
			}

			// Screen coordinates start at the bottom-left, so subtracting half the canvas size
			// measures from the canvas center. Example: mouse (960,540), canvas 1920x1080,
			// distanceSiblings (20,10) gives (20,10).
			Vector2 _newPointOnScreen = new Vector2(_pointOnScreen.x - (_parentCanvas.sizeDelta.x * .5f) + this.pointer.distanceSiblings.x,
													_pointOnScreen.y - (_parentCanvas.sizeDelta.y * .5f) + this.pointer.distanceSiblings.y);

			// The inner Range picks a value between x−d and x+d, and the outer one picks between x
			// and that value, so the result stays within d of x and leans toward x. Example: x=20,
			// d=20, inner gives 36, outer gives a value from 20 to 36.
			Vector2 _distanceToPointer = new Vector2(this.PosRandomizer(_newPointOnScreen.x, this.PosRandomizer((_newPointOnScreen.x + this.pointer.distanceSiblings.x), (_newPointOnScreen.x - this.pointer.distanceSiblings.x))),
													this.PosRandomizer(_newPointOnScreen.y, this.PosRandomizer((_newPointOnScreen.y + this.pointer.distanceSiblings.y), (_newPointOnScreen.y - this.pointer.distanceSiblings.y))));

			this._animObjects[i].GetComponent<Image>().rectTransform.anchoredPosition = _distanceToPointer;
		}
		// Without this, an older Animation would keep running beside the new one and each object
		// would move two steps per frame.
		StopAllCoroutines();
		StartCoroutine(Animation());
	}

	/// <summary>
	/// Same placement as ClickedPointUICamera, driven by the mouse position.
	/// </summary>
	public void ClickedPoint()
	{
		RectTransform _parentCanvas = this.canvas.GetComponent<RectTransform>();
		Vector2 _point = this.camera.ScreenToViewportPoint(Input.mousePosition);
		Vector2 _pointOnScreen = Input.mousePosition;

		for (int i = 0; i < this.pointer.numberOfInstances; i++)
		{
			if (!this._animObjects[i].activeInHierarchy)
			{
				this._animObjects[i].SetActive(true);
			}

			Vector2 _newPointOnScreen = new Vector2(_pointOnScreen.x - (_parentCanvas.sizeDelta.x * .5f) + this.pointer.distanceSiblings.x,
													_pointOnScreen.y - (_parentCanvas.sizeDelta.y * .5f) + this.pointer.distanceSiblings.y);

			Vector2 _distanceToPointer = new Vector2(this.PosRandomizer(_newPointOnScreen.x, this.PosRandomizer((_newPointOnScreen.x + this.pointer.distanceSiblings.x), (_newPointOnScreen.x - this.pointer.distanceSiblings.x))),
													this.PosRandomizer(_newPointOnScreen.y, this.PosRandomizer((_newPointOnScreen.y + this.pointer.distanceSiblings.y), (_newPointOnScreen.y - this.pointer.distanceSiblings.y))));

			this._animObjects[i].GetComponent<Image>().rectTransform.anchoredPosition = _distanceToPointer;
		}
		StopAllCoroutines();
		StartCoroutine(Animation());
	}

	/// <summary>
	/// Same as ClickedPoint, but it scatters around the projected screen position of _birth instead
	/// of the mouse.
	/// </summary>
	public void ClickedPoint(Transform _birth)
	{
		RectTransform _parentCanvas = this.canvas.GetComponent<RectTransform>();
		Vector2 _point = this.camera.ScreenToViewportPoint(Input.mousePosition);
		Vector2 _pointOnScreen = this.camera.WorldToScreenPoint(_birth.position);

		for (int i = 0; i < this.pointer.numberOfInstances; i++)
		{
			if (!this._animObjects[i].activeInHierarchy)
			{
				this._animObjects[i].SetActive(true);
			}

			Vector2 _newPointOnScreen = new Vector2(_pointOnScreen.x - (_parentCanvas.sizeDelta.x * .5f) + this.pointer.distanceSiblings.x,
													_pointOnScreen.y - (_parentCanvas.sizeDelta.y * .5f) + this.pointer.distanceSiblings.y);

			Vector2 _distanceToPointer = new Vector2(this.PosRandomizer(_newPointOnScreen.x, this.PosRandomizer((_newPointOnScreen.x + this.pointer.distanceSiblings.x), (_newPointOnScreen.x - this.pointer.distanceSiblings.x))),
													this.PosRandomizer(_newPointOnScreen.y, this.PosRandomizer((_newPointOnScreen.y + this.pointer.distanceSiblings.y), (_newPointOnScreen.y - this.pointer.distanceSiblings.y))));

			this._animObjects[i].GetComponent<Image>().rectTransform.anchoredPosition = _distanceToPointer;
		}
		StopAllCoroutines();
		StartCoroutine(Animation());
	}

	IEnumerator InitialAnimation(Vector3 initialPoint)
	{
		// Radii of the ellipse: distanceSiblings plus half of the given point, per axis.
		Vector3 destiny = new Vector3(this.pointer.distanceSiblings.x + (initialPoint.x / 2), this.pointer.distanceSiblings.y + (initialPoint.y / 2), 0);

		List<GameObject> _objs = new List<GameObject>(this._animObjects);

		int _objectsOnScene = _objs.Count;
		// Integer division, e.g. 7 objects give 51. An empty pool throws DivideByZeroException
		// here.
		int _rotation = 360 / _objectsOnScene;

		int _counter = 0;

		while (true)
		{
			for (int i = _objs.Count - 1; i >= 0; i--)
			{
				Vector3 _rotatePos = new Vector3(destiny.x * (Mathf.Cos(_rotation * (i + 1)) * Mathf.PI), destiny.y * (Mathf.Sin(_rotation * (i + 1)) * Mathf.PI), 0);
				// Lerp with a fraction closes that share of the remaining gap each frame; 0.1
				// moves 10% closer.
				_objs[i].transform.position = Vector3.Lerp(_objs[i].transform.position, _rotatePos, this.pointer.animationSpeed);
				float _distance = Mathf.Floor(Vector3.Distance(_rotatePos, _objs[i].transform.position));

				// Counts an object as arrived when its floored distance is 10 or less.
				if (_distance <= 10 && _distance >= 0 || _objs[i].transform.position.Equals(_rotatePos))
				{
					_counter++;
				}
			}

			// _counter is not reset between frames, so arrivals add up across frames until they
			// equal the object count, then Animation takes over.
			if (_objs.Count == _counter)
			{
				StartCoroutine(Animation());
				Debug.LogWarning("Animación 1 terminada");
				yield break;
			}
			else
			{
				yield return null;
			}
		}
	}

	IEnumerator Animation()
	{
		while (true)
		{
			for (int i = 0; i < this._animObjects.Count; i++)
			{
				this._animObjects[i].transform.position = Vector3.MoveTowards(this._animObjects[i].transform.position, this.pointer.destinationPoint.position, this.pointer.animationSpeed);
				float _distance = Mathf.Floor(Vector3.Distance(this.pointer.destinationPoint.position, this._animObjects[i].transform.position));

				if (this._animObjects[i].transform.position.Equals(this.pointer.destinationPoint.position))
				{
					this._animObjects[i].SetActive(false);
				}

				Debug.Log("DISTANCIA: " + _distance.ToString());
			}

			// Inactive objects still get moved above but no longer count, so the loop ends once
			// every object has reached the destination.
			List<GameObject> _activeObjs = this._animObjects.FindAll(x => x.activeInHierarchy);

			if (_activeObjs.Count <= 0)
			{
				Debug.LogWarning("Animacion 2 terminada");
				yield break;
			}
			else
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// The float overload of Random.Range includes both ends.
	/// </summary>
	float PosRandomizer(float pos1, float pos2)
	{
		return Random.Range(pos1, pos2);
	}

	/// <summary>
	/// Only waits timeToInstance seconds, then ends.
	/// </summary>
	IEnumerator Instanciator(float timeToInstance)
	{
		yield return new WaitForSeconds(timeToInstance);
	}

	void SetObjectPool()
	{
		List<GameObject> _tempData = new List<GameObject>();

		for (int i = 0; i < this.pointer.numberOfInstances; i++)
		{
			// Copies are created at the origin and start inactive until a click shows them.
			_tempData.Add(GameObject.Instantiate(this.pointer.instance, Vector2.zero, Quaternion.identity) as GameObject);
			_tempData[i].SetActive(false);

			// Only UI copies are parented; passing true keeps their world position.
			if (_tempData[i].GetComponent<CanvasRenderer>() && this.parent != null)
			{
				_tempData[i].transform.SetParent(this.parent, true);
			}

			// The prefab must carry an Image. Its anchored position is set to the world x,y, and z
			// is aligned with the destination so positions compare equal on arrival.
			_tempData[i].GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(_tempData[i].transform.position.x, _tempData[i].transform.position.y);
			_tempData[i].transform.position = new Vector3(_tempData[i].transform.position.x, _tempData[i].transform.position.y, this.pointer.destinationPoint.position.z);
		}

		// Replaces any earlier pool with the new copies.
		this._animObjects = new List<GameObject>(_tempData);
	}
}
