/*
 * Positions a pointer sprite, which bobs endlessly, on the top or bottom edge of given bounds.
 */
using UnityEngine;

public class TutorialPointer : MonoBehaviour  {

	public exSprite sprite;
	public RectangleMarker rectangle;

	void Start() {
		Go.to(sprite.transform, .3f, new GoTweenConfig().localPosition(Vector3.up * 50f).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineOut));
	}

	public void SetBounds(Bounds _bounds) {
		// Bounds centred less than 213 units above the parent get the pointer upright on their top
		// edge; others get it rotated 180 degrees on the bottom edge.
		if(transform.parent.position.y - _bounds.center.y > -213f) {
			transform.position = _bounds.center + Vector3.up * _bounds.size.y * .5f;
			transform.rotation = Quaternion.identity;
		} else {
			transform.position = _bounds.center - Vector3.up * _bounds.size.y * .5f;
			transform.rotation = Quaternion.Euler(0f, 0f, 180f);
		}
	}
}
