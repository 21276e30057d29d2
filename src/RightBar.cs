/*
 * Slides pivot with a one-second QuadOut tween between the bar's own position and a point 390
 * units to its left. Each call destroys any running tween first, so two tweens never drive pivot
 * at the same time.
 */
using UnityEngine;

/// <summary>
/// Side bar that slides in and out of the screen.
/// </summary>
public class RightBar : MonoBehaviour {
	public Transform pivot;
	private GoTween tween;

	public void Awake()
	{
		pivot.localPosition = Vector3.zero;
	}
	
	public void Show()
	{
		if (tween != null) {
			tween.destroy();
		}
		
		tween = Go.to(pivot, 1f, new GoTweenConfig().position(transform.position - Vector3.right * 390, false).setEaseType(GoEaseType.QuadOut));
	}

	public void Hide()
	{
		if (tween != null) {
			tween.destroy();
		}
		
		tween = Go.to(pivot, 1f, new GoTweenConfig().position(transform.position, false).setEaseType(GoEaseType.QuadOut));
	}
}
