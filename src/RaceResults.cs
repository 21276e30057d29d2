/*
 * Fills numbered result rows from a list of names and hides rows beyond the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceResults : MonoBehaviour
{
	public BravoText[] rows;

	public void Set(List<string> _names)
	{
		for(int i = 0; i < rows.Length; i++)
		{
			rows[i].gameObject.SetActive(i < _names.Count);
			if(i < _names.Count) rows[i].SetText((i + 1) + ". " + _names[i]);
		}
	}
}
