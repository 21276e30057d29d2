/*
 * Horizontal scrolling strip of buttons. Fit places each button's centre using its scaled
 * BoxCollider width plus gap. When the content fits inside this object's BoxCollider it is centred
 * there; otherwise scrolling is limited so the content stays in view. Dragging then shifts every
 * button by the clamped scroll offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollList2 : UIControl
{
	public float gap;
	public List<BoundingBoxButton> buttons = new List<BoundingBoxButton>();

	private List<float> positions = new List<float>();
	private float scroll;
	private float minScroll;
	private float dragStartX;
	private float dragStartScroll;

	public void AddItem(BoundingBoxButton _button)
	{
		buttons.Add(_button);
		_button.transform.parent = transform;
		Fit();
	}

	public int GetIndex(UIControl _button)
	{
		return buttons.IndexOf(_button as BoundingBoxButton);
	}

	public void Fit()
	{
		if (buttons.Count == 0)
		{
			// With no registered buttons, the child buttons are gathered in hierarchy order.
			foreach (Transform child in transform)
			{
				BoundingBoxButton button = child.GetComponent<BoundingBoxButton>();
				if (button != null)
					buttons.Add(button);
			}
		}

		positions.Clear();
		float x = 0f;
		foreach (BoundingBoxButton button in buttons)
		{
			float width = ItemWidth(button);
			positions.Add(x + width * 0.5f);
			x += width + gap;
		}
		float contentWidth = buttons.Count > 0 ? x - gap : 0f;
		BoxCollider area = GetComponent<BoxCollider>();
		float viewWidth = area != null ? area.size.x : contentWidth;
		float left = area != null ? area.center.x - viewWidth * 0.5f : -contentWidth * 0.5f;
		if (contentWidth < viewWidth)
			left += (viewWidth - contentWidth) * 0.5f;
		for (int i = 0; i < positions.Count; i++)
			positions[i] += left;
		// For example, a 400-wide view with 600 of content gives minScroll -200, so scroll ranges
		// from -200 to 0; content narrower than the view cannot scroll.
		minScroll = Mathf.Min(0f, viewWidth - contentWidth);
		scroll = Mathf.Clamp(scroll, minScroll, 0f);
		Place();
	}

	public override void OnTouchDown(InputManager.TouchCollision _collisionInfo)
	{
		dragStartX = transform.InverseTransformPoint(_collisionInfo.touchInfo.collPoint).x;
		dragStartScroll = scroll;
	}

	public override void OnTouchMoved(InputManager.TouchCollision _collisionInfo)
	{
		float x = transform.InverseTransformPoint(_collisionInfo.touchInfo.collPoint).x;
		// Measured from the drag start rather than from the last move, so the scroll tracks the
		// finger without accumulating error.
		scroll = Mathf.Clamp(dragStartScroll + x - dragStartX, minScroll, 0f);
		Place();
	}

	private float ItemWidth(BoundingBoxButton _button)
	{
		BoxCollider box = _button.GetComponent<BoxCollider>();
		// A button without a BoxCollider counts as zero width.
		return box != null ? box.size.x * _button.transform.localScale.x : 0f;
	}

	private void Place()
	{
		for (int i = 0; i < buttons.Count && i < positions.Count; i++)
		{
			Vector3 p = buttons[i].transform.localPosition;
			buttons[i].transform.localPosition = new Vector3(positions[i] + scroll, p.y, p.z);
		}
	}
}
