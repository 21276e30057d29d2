/*
 * Keeps a camera at a fixed height above a target transform and shifts it so the target sits at a
 * point inside a margin-bounded viewport area. Start computes that area, and Step reads it. Each
 * physics tick, FixedUpdate re-syncs the cached target through SetTarget and calls Step. With
 * lap-counter data, Step looks ahead along the circuit, turns the camera gradually and smooths the
 * aim point; otherwise it uses the target's own forward and position. Step then casts a viewport
 * ray onto the target's height plane and translates the camera so the ray lands on the aim point.
 */
using UnityEngine;

#pragma warning disable

public class RaceCamera : TRN2Camera 
{
	[System.Serializable]
	public class Margins 
	{
		public float top;
		public float bottom;
		public float left;
		public float right;
	}

	public Transform target;
	public float height;
	public float adjustForce = 1;
	public int camDisp = 5;
	public float camFilter = 0.02f;
	public float camFilterPos = 0.1f;
	public Margins margins;
	public LapCounter lapCounter;

	private AudioListener audioListener;
	private Transform cachedTarget;
	private Transform targetCachedTransform;
	private Vector3 carViewportPos;
	private Vector2 areaCenter;
	private Vector2 areaDims;

	private Vector3 targetDir;
	private Vector3 targetPos;

	private void Start()
	{
		// When a listener already exists, audioListener stays null, so SetTarget never reparents
		// anything.
		AudioListener listener = (AudioListener) FindObjectOfType(typeof(AudioListener));
		if(listener == null)
		{
			audioListener = new GameObject("Audio Listener").AddComponent<AudioListener>();
		}

		// We get the viewport area
		areaDims = new Vector2(1-margins.left-margins.right, 1-margins.bottom-margins.top);
		// Viewport y grows upward, so the top margin is taken from 1. With left=right=0.1,
		// bottom=0.2 and top=0, areaDims is (0.8, 0.8) and areaCenter is (0.5, 0.6).
		areaCenter = new Vector2(margins.left + areaDims.x/2, 1-(margins.top + areaDims.y/2));

		if(mirror)
		{
			Water water = (Water) FindObjectOfType(typeof(Water));
			if(water != null)
			{
				Camera cameraRefract, cameraReflect;
				water.CreateWaterObjects(GetComponent<Camera>(), out cameraRefract, out cameraReflect);
				// The reflection camera gets its own TRN2Camera carrying the same mirror flag.
				TRN2Camera reflectScene = cameraReflect.gameObject.AddComponent<TRN2Camera>();
				reflectScene.mirror = mirror;
			}
		}
	}

	private void FixedUpdate()
	{
		if(target != null)
		{
			// A target reassigned from outside differs from cachedTarget, which routes it through
			// SetTarget so the listener follows it.
			if(cachedTarget != target)
			{
				SetTarget(target);
			}

			if(!target.gameObject.activeSelf)
			{
				// targetCachedTransform is not cleared, so the Step call below still runs this
				// tick on the deactivated transform.
				target = cachedTarget = null;

				if(audioListener != null)
				{
					audioListener.transform.parent = null;
				}
			}

			Step(adjustForce, camFilter, camFilterPos);
		}
	}

	public void SetTarget(Transform _target)
	{
		target = _target;
		targetCachedTransform = _target;
		cachedTarget = _target;

		if(audioListener != null)
		{
			audioListener.transform.parent = cachedTarget;
			audioListener.transform.position = cachedTarget.position;
			audioListener.transform.rotation = cachedTarget.rotation;
		}
	}

	public void Step(float _adjustForce, float _camFilter, float _camFilterPos)
	{
		if(lapCounter != null)
		{
			LapCounter.TargetData td = lapCounter.GetTargetData(targetCachedTransform);
			if(td != null)
			{
				Circuit circuit = lapCounter.circuit;
				int currentIdx = td.currentIdx;
				// This is the distance from the start of the current segment plus the camDisp
				// lookahead. With length 10, percent 0.5 and camDisp 5 it is 10, which still fits
				// segment 0; with percent 0.8 it is 13, giving 3 into the next segment.
				float frameDist = camDisp + circuit.GetLength(currentIdx) * td.percent;
				while(frameDist > circuit.GetLength(currentIdx))
				{
					frameDist -= circuit.GetLength(currentIdx); currentIdx++;
				}

				// The blend weight is how far frameDist lies into the chosen segment.
				targetDir = Vector3.Lerp(circuit.GetDir(currentIdx), circuit.GetDir(currentIdx + 1), frameDist / circuit.GetLength(currentIdx));

				Vector3 targetDirFlatIn;
				if(targetDir.x > 0)
				{
					targetDirFlatIn = new Vector3(targetDir.x, 0, -targetDir.z);
				}
				else
				{
					targetDirFlatIn = new Vector3(-targetDir.x, 0, -targetDir.z);				
				}

				// The angle is measured around world up against a screen-proportioned reference.
				// Only the _camFilter fraction of it is applied each step, so the camera turns
				// gradually.
				float angle = BravoMaths.GetSignedAngle(Vector3.up, transform.right * Screen.width - transform.forward * Screen.height, targetDirFlatIn);
				transform.Rotate(Vector3.up, angle * _camFilter, Space.World);

				Vector3 wayPoint = Vector3.Lerp(circuit.GetPoint(td.currentIdx), circuit.GetPoint(td.currentIdx + 1), td.percent);
				// Exponential smoothing: at 0.1 the aim point covers 10% of the remaining gap each
				// call.
				targetPos += (wayPoint - targetPos) * _camFilterPos;

				// This fixes the height
				targetPos.y = targetCachedTransform.position.y;
			}
			DebugDrawer.Instance.DrawPoint(targetPos, Color.green);
		}
		else
		{
			targetDir = targetCachedTransform.forward;
			targetPos = targetCachedTransform.position;
		}

		transform.position = new Vector3(transform.position.x, targetCachedTransform.position.y + height, transform.position.z);

		Vector3 targetPosInScreen = BravoMaths.VectorProjectionOverPlane(InverseTransformVector(targetDir), Vector3.up).normalized;
		// A camera-space direction along +x maps to the area's left edge, for example (0.1, 0.6)
		// with the area above.
		targetPosInScreen = new Vector3(areaCenter.x, areaCenter.y, 0) + new Vector3(-targetPosInScreen.x * 0.5f * areaDims.x, - targetPosInScreen.z * 0.5f * areaDims.y, 0) ;
		
		// With the default adjustForce of 1, the point snaps to its goal at once.
		carViewportPos += (targetPosInScreen - carViewportPos) * _adjustForce;
		Ray ray = GetComponent<Camera>().ViewportPointToRay(carViewportPos);
		Plane plane = new Plane(Vector3.up, targetCachedTransform.position); 
		float distance;
		plane.Raycast(ray, out distance);
		Vector3 surfacePoint = ray.GetPoint(distance);

		// Translating the camera keeps the ray direction, so targetPos now appears at
		// carViewportPos.
		transform.position += (targetPos - surfacePoint);
	}
	
	public void OnDrawGizmosSelected()
	{
		// Draws the area
		Vector3 downLeftPoint = GetComponent<Camera>().ViewportToWorldPoint( new Vector3( margins.left, 1.0f - margins.top, GetComponent<Camera>().nearClipPlane + 1) );
		Vector3 downRightPoint = GetComponent<Camera>().ViewportToWorldPoint( new Vector3( 1.0f - margins.right, 1.0f - margins.top, GetComponent<Camera>().nearClipPlane + 1) );		
		Vector3 upLeftPoint = GetComponent<Camera>().ViewportToWorldPoint( new Vector3( margins.left, margins.bottom, GetComponent<Camera>().nearClipPlane + 1) );
		Vector3 upRightPoint = GetComponent<Camera>().ViewportToWorldPoint( new Vector3( 1.0f - margins.right, margins.bottom, GetComponent<Camera>().nearClipPlane + 1) );
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(downLeftPoint, downRightPoint);
		Gizmos.DrawLine(downRightPoint, upRightPoint);
		Gizmos.DrawLine(upRightPoint, upLeftPoint);
		Gizmos.DrawLine(upLeftPoint, downLeftPoint);
	}

	public void OnDrawGizmos()
	{
		if(lapCounter != null)
		{
			LapCounter.TargetData td = lapCounter.GetTargetData(targetCachedTransform);
			if(td != null)
			{
				Gizmos.color = Color.red;
				// Marks, in red, the position returned by TutorialControls for the current lap
				// data and lookahead.
				Gizmos.DrawWireSphere(TutorialControls.SuggestedFingerPos(td, camDisp, lapCounter.circuit), 0.1f);
			}
		}
	}

}
