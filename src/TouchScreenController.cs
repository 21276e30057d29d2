/*
 * A UIControl that ignores touch-down events through an empty override.
 */
using UnityEngine;

public class TouchScreenController : UIControl {

    public override void OnTouchDown(InputManager.TouchCollision _collisionInfo) { }
}
