/*
 * Slides the bar's pivot into place on Show and 300 units down on Hide, deactivating the object
 * once the slide ends.
 */
using UnityEngine;

public class BottomBar : MonoBehaviour
{
	public Transform pivot;

	GoTween tween;

	public void Show()
	{
		// Killing the running tween stops an unfinished Hide from deactivating the bar after Show.
		if(tween != null)
			tween.destroy();

		gameObject.SetActive(true);
		tween = Go.to(pivot, 0.25f, new GoTweenConfig().position(transform.position)
													.setEaseType(GoEaseType.QuadOut));
	}

	public void Hide()
	{
		if(tween != null)
			tween.destroy();

		tween = Go.to(pivot, 0.25f, new GoTweenConfig().position(transform.position + Vector3.down * 300.0f)
													   .setEaseType(GoEaseType.QuadOut)
													   .onComplete((t) => {
															gameObject.SetActive(false);
													   }));
	}
}
