/*
 * Each frame compares now with the saved lastTimeEmptyVideo tick count. While that time is still
 * ahead, it disables the control and shows the remaining time as hh:mm:ss; otherwise it re-enables
 * the control and shows "Video".
 */
using UnityEngine;
using System;

public class TimerVideo : BaseTimer {
	public BravoText waitTimeText;
	public MenuBottomBar menuBottomBar;

	public bool active{
		get { return _active; }
	}

	void Update(){
		DateTime then = new DateTime(Blackboard.Instance.saveGame.lastTimeEmptyVideo);
		TimeSpan ts = then - DateTime.Now;
		if(ts.Ticks > 0){
			if(_active)
				Disable(menuBottomBar, menuBottomBar.GetItem(0).gameObject);
			waitTimeText.SetText(string.Format("({0:00}:{1:00}:{2:00})", ts.Hours, ts.Minutes, ts.Seconds));
		}
		else{
			if(!_active)
				Enable(base.transform);
			waitTimeText.SetText("Video");
		}
	}
	
	MenuBottomBar FindRecursive(Transform target){
		if(target == null)
			return null;
		MenuBottomBar b = target.GetComponent<MenuBottomBar>();
		bool found = b != null;
		return found ? b : FindRecursive(target.parent);
	}
}
