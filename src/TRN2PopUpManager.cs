/*
 * Queues pop-ups by priority. Each new pop-up goes into waiting, and it is shown at once only if
 * its priority is at least minPriority and at least every shown priority; otherwise it is
 * deactivated. When a shown pop-up is removed or minPriority changes, ShowNext shows the highest
 * waiting pop-up that passes minPriority and, while others are still shown, strictly beats them.
 * Destroyed pop-ups are pruned from both lists before any comparison.
 */
using UnityEngine;
using System.Collections.Generic;

public class TRN2PopUpManager : MonoBehaviour
{
	private static TRN2PopUpManager instance;

	private List<TRN2PopUp> shown = new List<TRN2PopUp>();
	private List<TRN2PopUp> waiting = new List<TRN2PopUp>();
	private int minPriority;

	public static TRN2PopUpManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<TRN2PopUpManager>();
				if (instance == null)
				{
					GameObject go = new GameObject("TRN2PopUpManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<TRN2PopUpManager>();
				}
			}
			return instance;
		}
	}

	public static bool Instantiated()
	{
		return instance != null;
	}

	public void Instantiated(TRN2PopUp _popUp)
	{
		// A pop-up that is already known is ignored, so it is never queued twice.
		if (waiting.Contains(_popUp) || shown.Contains(_popUp))
			return;
		waiting.Add(_popUp);
		if (CanShowNow(_popUp))
			Show(_popUp);
		else
			_popUp.gameObject.SetActive(false);
	}

	/// <summary>
	/// This can only promote a pop-up, because a lowered priority never hides one that is already
	/// shown.
	/// </summary>
	public void PriorityUpdated(TRN2PopUp _popUp)
	{
		if (waiting.Contains(_popUp) && CanShowNow(_popUp))
			Show(_popUp);
	}

	public void SetMinPriority(int _minPriority)
	{
		minPriority = _minPriority;
		ShowNext();
	}

	public void Removed(TRN2PopUp _popUp)
	{
		waiting.Remove(_popUp);
		if (shown.Remove(_popUp))
			ShowNext();
	}

	private int TopShownPriority()
	{
		// For example, shown priorities 2 and 5 give 5, while an empty list gives int.MinValue, so
		// only minPriority limits.
		shown.RemoveAll(p => p == null);
		int top = int.MinValue;
		foreach (TRN2PopUp p in shown)
			top = Mathf.Max(top, p.priority);
		return top;
	}

	private bool CanShowNow(TRN2PopUp _popUp)
	{
		// Ties pass here, so equal priorities can be shown together, unlike in ShowNext.
		return _popUp.priority >= minPriority && _popUp.priority >= TopShownPriority();
	}

	private void ShowNext()
	{
		waiting.RemoveAll(p => p == null);
		int top = TopShownPriority();
		TRN2PopUp next = null;
		foreach (TRN2PopUp p in waiting)
		{
			// Among waiting pop-ups with equal priority, the one added first wins.
			if (p.priority >= minPriority && (shown.Count == 0 || p.priority > top) && (next == null || p.priority > next.priority))
				next = p;
		}
		if (next != null)
			Show(next);
	}

	private void Show(TRN2PopUp _popUp)
	{
		waiting.Remove(_popUp);
		shown.Add(_popUp);
		_popUp.gameObject.SetActive(true);
		_popUp.fsm.ChangeState(_popUp.stateIn);
	}
}
