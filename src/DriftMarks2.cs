/*
 * Leaves a pooled trail behind each child wheel collider while the car drifts. A trail starts when
 * the wheel is grounded, velocity points more than 25 degrees off the heading and speed exceeds 3.
 * It ends when the wheel lifts, the angle falls under 15 or speed drops below 3. A count of live
 * trails starts the burn particles with the first trail, then stops them and raises the finish
 * event when it returns to zero.
 */
using UnityEngine;

public class DriftMarks2 : MonoBehaviour
{
	public GameObject driftMarkPrefab;
	public ParticleSystem burnWheels;
	public Color color = Color.black;
	
	public delegate void OnWheelMarkFinished(float _length);
	public event OnWheelMarkFinished onWheelMarkFinished;

	private WheelMark[] wheelMarks;
	private int nWheelMarksActive = 0;

	private class WheelMark
	{
		public CustomLineRender2 lineRenderer;
		public WheelCollider wheelCollider;
	}

	void Start()
	{
		WheelCollider[] wheelList = gameObject.GetComponentsInChildren<WheelCollider>();

		wheelMarks = new WheelMark[wheelList.Length];
		for(int i = 0; i < wheelList.Length; ++i)
		{
			wheelMarks[i] = new WheelMark();
			wheelMarks[i].wheelCollider = wheelList[i];
		}
	}
	
	void Update ()
	{
		float driftAngle = Vector3.Angle(transform.forward, GetComponent<Rigidbody>().velocity);
		foreach(WheelMark m in wheelMarks)
		{
			if(m.lineRenderer)
			{
				// A sqrMagnitude of 9 means a speed of 3. Between 15 and 25 degrees a running
				// trail continues but no new one starts, so trails do not toggle on and off at a
				// single threshold.
				if(!m.wheelCollider.isGrounded || driftAngle < 15.0f || GetComponent<Rigidbody>().velocity.sqrMagnitude < 9.0f)
				{
					nWheelMarksActive--;
					//Check if no more WheelMarks are active to start the RoadMark
					if(nWheelMarksActive == 0)
					{
						if(onWheelMarkFinished != null) onWheelMarkFinished(m.lineRenderer.GetLength());
						if(burnWheels)
						{
							burnWheels.enableEmission = false;
							burnWheels.Stop();
						}
					}
					//Stop this WheelMark
					m.lineRenderer.target = null;
					m.lineRenderer = null;
				}
			}
			else if(m.wheelCollider.isGrounded && driftAngle > 25.0f && GetComponent<Rigidbody>().velocity.sqrMagnitude > 9.0f)
			{
				m.lineRenderer = PoolManager.Get<CustomLineRender2>(driftMarkPrefab, Vector3.zero, Quaternion.identity);
				if(m.lineRenderer)
				{
					nWheelMarksActive++;
					if(burnWheels && nWheelMarksActive == 1)
					{
						burnWheels.enableEmission = true;
						burnWheels.Play();
						burnWheels.startColor = color;
					}
					m.lineRenderer.gameObject.SetActive(true);
					if(m.lineRenderer.gameObject.GetComponent<Renderer>())
					{
						m.lineRenderer.gameObject.GetComponent<Renderer>().sharedMaterial.SetColor("_Color", color);
					}
					m.lineRenderer.target = m.wheelCollider.transform;
					m.lineRenderer.Clear();
				}
			}
		}
	}
}
