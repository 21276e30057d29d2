/*
 * Raises the object by height, or lowers it back to where it sat, at speed units per second; 0.25
 * at 0.5 takes half a second.
 */
using UnityEngine;

public class CarJack : MonoBehaviour {
	public enum Direction { Up, Down }

	public Direction	direction = Direction.Down;
	public float		height = 0.25f;
	public float		speed = 0.5f;

	private float		lift;
	private Vector3		placed;

	void Start() {
		placed = transform.localPosition;
	}

	void Update() {
		// If something else moved the object, its new place becomes the base and the lift restarts
		// from 0.
		if(transform.localPosition != placed)
			lift = 0f;

		float next = Mathf.MoveTowards(lift, direction == Direction.Up ? height : 0f, speed * Time.deltaTime);
		transform.localPosition += Vector3.up * (next - lift);
		lift = next;
		placed = transform.localPosition;
	}
}
