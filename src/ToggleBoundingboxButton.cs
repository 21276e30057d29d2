/*
 * A button that steps to the next item on each click, keeps only that item active, and raises its
 * own onTouch with the new index and item.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleBoundingboxButton : BoundingBoxButton
{
	public delegate void ToggleHandler(ToggleBoundingboxButton _button, int _index, GameObject _item);
	public new event ToggleHandler onTouch;

	public List<GameObject> items = new List<GameObject>();

	private int index;

	public void Set(int _index)
	{
		// The index wraps into the item range, so with 3 items Set(3) shows item 0.
		index = items.Count > 0 ? BravoMaths.Mod(_index, items.Count) : 0;
		for (int i = 0; i < items.Count; i++)
			items[i].SetActive(i == index);
	}

	protected override void Clicked()
	{
		if (items.Count == 0)
			return;
		// The step happens before the base click, so handlers see the new index.
		Set(index + 1);
		base.Clicked();
		if (onTouch != null)
			onTouch(this, index, items[index]);
	}
}
