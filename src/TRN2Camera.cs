/*
 * Flips the attached camera's image horizontally while mirror is set, by scaling the projection's
 * x axis by -1 before each cull. The mirrored flag restores the default projection once after
 * mirror is cleared. currentScale keeps the direction conversions consistent with the flip.
 */
using UnityEngine;

public class TRN2Camera : MonoBehaviour
{
	public bool mirror = false;
	private bool mirrored = false;
	private Vector3 currentScale = Vector3.one;

	protected void OnPreCull()
	{
		if (mirror)
		{
			currentScale = new Vector3(-1, 1, 1);
			GetComponent<Camera>().ResetProjectionMatrix();
			// Resetting first keeps the flip from compounding across frames.
			GetComponent<Camera>().projectionMatrix *= Matrix4x4.Scale(currentScale);
			mirrored = true;
		}
		else if (mirrored)
		{
			currentScale = Vector3.one;
			GetComponent<Camera>().ResetProjectionMatrix();
			mirrored = false;
		}
	}
	
	void OnPreRender()
	{
		if (mirror)
		{
			// A negative x scale reverses triangle winding, so backface culling stays inverted
			// until OnPostRender restores it.
			GL.SetRevertBackfacing(true);
		}
	}
	
	void OnPostRender()
	{
		if (mirror)
		{
			GL.SetRevertBackfacing(false);
		}
	}

	public Vector3 TransformVector(Vector3 _v)
	{
		_v.x *= currentScale.x;
		_v.y *= currentScale.y;
		_v.z *= currentScale.z;
		_v = GetComponent<Camera>().transform.localToWorldMatrix.MultiplyVector(_v);
		return _v;
	}

	public Vector3 InverseTransformVector(Vector3 _v)
	{
		_v = GetComponent<Camera>().transform.worldToLocalMatrix.MultiplyVector(_v);
		_v.x *= currentScale.x;
		_v.y *= currentScale.y;
		_v.z *= currentScale.z;
		return _v;
	}
}
