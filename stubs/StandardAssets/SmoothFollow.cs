// Stand-in for Unity's standard-asset SmoothFollow: the camera follows its target from behind and above, easing its height and heading.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10f;
	public float height = 5f;
	public float heightDamping = 2f;
	public float rotationDamping = 3f;

	private void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		float wantedAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		float angle = transform.eulerAngles.y;
		float delta = Mathf.Repeat(wantedAngle - angle + 180f, 360f) - 180f;
		angle += delta * Mathf.Clamp01(rotationDamping * Time.deltaTime);
		float currentHeight = Mathf.Lerp(transform.position.y, wantedHeight, heightDamping * Time.deltaTime);
		Vector3 position = target.position - Quaternion.Euler(0f, angle, 0f) * Vector3.forward * distance;
		position.y = currentHeight;
		transform.position = position;
		transform.rotation = Quaternion.LookRotation(target.position - position);
	}
}
