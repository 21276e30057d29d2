/*
 * Widens the camera's view on screens narrower than referenceAspect by scaling the orthographic
 * size or vertical field of view captured in Awake.
 */
using UnityEngine;

public class FovFixer : MonoBehaviour
{
	public Camera cam;
	public float referenceAspect = 16f / 9f;

	private float referenceSize;
	private float referenceFov;

	void Awake()
	{
		if(cam == null) cam = GetComponent<Camera>();
		referenceSize = cam.orthographicSize;
		referenceFov = cam.fieldOfView;
		Fix();
	}

	void Update()
	{
		Fix();
	}

	public void Fix()
	{
		// For example, 16/9 on a 4/3 screen gives a factor of 1.333, while wider screens keep a
		// factor of 1.
		float factor = Mathf.Max(1f, referenceAspect / cam.aspect);
		if(cam.orthographic)
		{
			cam.orthographicSize = referenceSize * factor;
		}
		else
		{
			cam.fieldOfView = 2f * Mathf.Atan(Mathf.Tan(referenceFov * 0.5f * Mathf.Deg2Rad) * factor) * Mathf.Rad2Deg;
		}
	}
}
