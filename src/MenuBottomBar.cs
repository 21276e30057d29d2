/*
 * Horizontal, drag-scrollable bar of menu items. SetItems reparents the given transforms under a
 * pivot and spaces them evenly across the bar, never narrower than minItemWidth. It also reuses or
 * grows a pool of separators at the item boundaries. A touch that moves past dragThreshold scrolls
 * the pivot; one that does not is a tap, resolved to an item index from the release point.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuBottomBar : UIControl
{
	public delegate void OnOptionClicked(int _idx, Transform _option);
	public event OnOptionClicked onOptionClicked;

	public delegate void OnMenuResized(List<Transform> _separators, Transform[] _items);
	public event OnMenuResized onMenuResized;

	public Transform pivot;
	public Transform bottomRight;
	public Transform marker;
	public float minItemWidth = 150f;
	public float dragThreshold = 10f;

	private Transform[] items = new Transform[0];
	private List<Transform> separators = new List<Transform>();
	private float itemW;
	private float touchStartX;
	private float pivotStartX;
	private bool dragging;

	public void SetItems(Transform[] _items)
	{
		Clear();

		items = _items;

		// Items are laid out from local x 0 to the bottomRight corner's x, vertically centred at
		// half the corner's y.
		Vector3 _corner = transform.InverseTransformPoint(bottomRight.position);
		float _middle = _corner.y * 0.5f;
		// For example, a 600-wide bar with 3 items gives 200 each; with 5 items, 120 is raised to
		// minItemWidth 150, so the bar overflows and can scroll.
		itemW = items.Length > 0 ? Mathf.Max(minItemWidth, _corner.x / items.Length) : _corner.x;

		pivot.localPosition = Vector3.zero;

		for(int i = 0; i < items.Length; i++)
		{
			items[i].parent = pivot;
			items[i].localPosition = new Vector3((i + 0.5f) * itemW, _middle, 0f);
			items[i].gameObject.SetActive(true);
		}

		// There is always one separator more than there are items. The pool only grows, and
		// separators beyond those in use stay hidden after Clear.
		for(int i = 0; i <= items.Length; i++)
		{
			if(i == separators.Count)
			{
				Transform _separator = new GameObject("Separator" + i).transform;
				_separator.parent = pivot;
				separators.Add(_separator);
			}

			separators[i].localPosition = new Vector3(i * itemW, _middle, 0f);
			separators[i].gameObject.SetActive(true);
		}

		// Only the separators in use are passed to listeners.
		if(onMenuResized != null)
			onMenuResized(separators.GetRange(0, items.Length + 1), items);
	}

	public void Clear()
	{
		foreach(Transform _item in items)
		{
			if(_item != null)
				_item.gameObject.SetActive(false);
		}

		foreach(Transform _separator in separators)
		{
			_separator.gameObject.SetActive(false);
		}

		items = new Transform[0];

		if(marker != null)
			marker.gameObject.SetActive(false);
	}

	public Transform GetItem(int _idx)
	{
		return items[_idx];
	}

	public Transform GetSeparatorAtPos(int _idx)
	{
		return separators[_idx];
	}

	public float GetItemW()
	{
		return itemW;
	}

	public void MarkItem(int _idx)
	{
		if(marker != null)
		{
			marker.parent = pivot;
			marker.localPosition = items[_idx].localPosition;
			marker.gameObject.SetActive(true);
		}
	}

	public override void OnTouchDown(InputManager.TouchCollision _collision)
	{
		touchStartX = transform.InverseTransformPoint(_collision.touchInfo.collPoint).x;
		pivotStartX = pivot.localPosition.x;
		dragging = false;
	}

	public override void OnTouchMoved(InputManager.TouchCollision _collision)
	{
		float _dx = transform.InverseTransformPoint(_collision.touchInfo.collPoint).x - touchStartX;

		if(Mathf.Abs(_dx) > dragThreshold)
			dragging = true;

		if(dragging)
		{
			float _barW = transform.InverseTransformPoint(bottomRight.position).x;
			// For example, a bar 600 wide with five 150-wide items gives a limit of -150; content
			// narrower than the bar cannot scroll.
			float _minX = Mathf.Min(0f, _barW - items.Length * itemW);
			pivot.localPosition = new Vector3(Mathf.Clamp(pivotStartX + _dx, _minX, 0f), pivot.localPosition.y, pivot.localPosition.z);
		}
	}

	public override void OnTouchUp(InputManager.TouchCollision _collision)
	{
		// A drag never counts as a tap.
		if(dragging)
			return;

		// Measured in pivot space, so the current scroll offset is included.
		int _idx = Mathf.FloorToInt(pivot.InverseTransformPoint(_collision.touchInfo.collPoint).x / itemW);

		if(_idx >= 0 && _idx < items.Length && onOptionClicked != null)
			onOptionClicked(_idx, items[_idx]);
	}
}
