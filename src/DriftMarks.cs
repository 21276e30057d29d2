/*
 * Draws fading skid trails behind each wheel collider found under the vehicle. Each wheel runs a
 * two-state machine. When its ground contact slips sideways beyond driftThreshold, it takes a
 * pooled line renderer. Then each frame it writes the wheel's position into successive vertices
 * until the timer, ground contact or the vertex supply runs out. IsDrifting reports whether any
 * wheel is mid-trail. The remaining public methods pause the marks or temporarily swap the
 * threshold.
 */
using UnityEngine;

public class DriftMarks : MonoBehaviour {

	private enum State { None, Drift };

	/// <summary>
	/// Per-wheel trail state. lineVertexIndex is a float so the write position can advance by less
	/// than one vertex per frame.
	/// </summary>
	private class WheelMark {
		public CustomLineRenderer lineRenderer;
		public WheelCollider wheel;
		public float driftTimer;
		public float lineVertexIndex;
		public State currentState;
	}

	public GameObject driftMarkPrefab;

    public float driftDuration = 1.50f;
    public float driftThreshold = 0.01f;
    public float driftMarkThickness = 0.1f;

    private bool enableDriftMark = true;

	WheelMark[] wheelMarks;
	int driftingWheelCount = 0;
    /// <summary>
    /// Captured in Awake, before any caller can change driftThreshold, so ResetDriftThreshold can
    /// restore the inspector value.
    /// </summary>
    float originalDriftThreshold;

    void Awake() {
        originalDriftThreshold = driftThreshold;
    }

	void Start () {
		// Wheels are gathered once. Colliders added to the hierarchy later get no trail.
		WheelCollider[] allWheels = gameObject.GetComponentsInChildren<WheelCollider>();

		int wheelCount = allWheels.Length;
		wheelMarks = new WheelMark[wheelCount];
		for (int i = 0; i < wheelCount; i++) {
			wheelMarks[i] = new WheelMark();
			wheelMarks[i].wheel = allWheels[i];
			wheelMarks[i].currentState = State.None;
		}

		driftingWheelCount = 0;
	}

	public bool IsDrifting() {
		bool drifting = false;
		foreach (WheelMark wheel in wheelMarks) {
			if (wheel.currentState == State.Drift) {
				drifting = true;
				break;
			}
		}

		return drifting;
	}

	void Update () {
        if (enableDriftMark) {
            WheelHit hit;

            foreach (WheelMark wheelMark in wheelMarks) {
                switch (wheelMark.currentState) {
                    case State.None:
                        if (wheelMark.wheel.GetGroundHit(out hit) && Mathf.Abs(hit.sidewaysSlip) > driftThreshold) {
                            // The pool may return null. The wheel then stays in None and tries
                            // again on the next slipping frame.
                            wheelMark.lineRenderer = PoolManager.Get<CustomLineRenderer>(driftMarkPrefab, Vector3.zero, Quaternion.identity);
                            if (wheelMark.lineRenderer != null) {
                                wheelMark.lineRenderer.SetVertexCount(15);
                                wheelMark.lineRenderer.SetStartEndWidth(driftMarkThickness, driftMarkThickness);
                                wheelMark.driftTimer = driftDuration;
                                wheelMark.currentState = State.Drift;
                                wheelMark.lineVertexIndex = 0;

                                // Every vertex is first placed at the vehicle root, and later
                                // frames overwrite them one at a time starting at index 0.
                                for (int i = 0; i < wheelMark.lineRenderer.VertexCount; i++) {
                                    wheelMark.lineRenderer.SetPosition(i, transform.position);
                                }

                                driftingWheelCount++;
                            }
                        }
                        break;
                    case State.Drift:
                        if (wheelMark.lineRenderer != null) {
                            wheelMark.driftTimer -= Time.deltaTime;
                            // Clamped to exactly zero so that the equality test in the exit
                            // condition below can fire.
                            wheelMark.driftTimer = wheelMark.driftTimer < 0 ? 0 : wheelMark.driftTimer;

                            // Alpha rises and then falls over the trail. With 15 vertices the
                            // range is 7.5, so index 0 gives 0, index 7.5 gives 1 and index 15
                            // gives 0 again.
                            float range = wheelMark.lineRenderer.VertexCount / 2f;

                            float factor = 0;
                            if (wheelMark.lineVertexIndex <= range) {
                                factor = wheelMark.lineVertexIndex / range;
                            } else {
                                factor = 1 - (wheelMark.lineVertexIndex - range) / range;
                            }
                            int lvi = (int)wheelMark.lineVertexIndex;
                            wheelMark.lineRenderer.SetPosition(lvi, wheelMark.wheel.transform.position);
                            wheelMark.lineRenderer.SetColor(lvi, new Vector4(1, 1, 1, factor));
                            wheelMark.lineRenderer.SetEndIndex(lvi);

                            // The index advances by a fraction per frame. Because of the int cast,
                            // several consecutive frames rewrite the same vertex. With 15 vertices
                            // the trail is used up after about 36 frames.
                            wheelMark.lineVertexIndex += 0.4166667f;

                            if (wheelMark.driftTimer == 0 || !wheelMark.wheel.isGrounded || wheelMark.lineVertexIndex >= wheelMark.lineRenderer.VertexCount) {
                                driftingWheelCount--;
                                wheelMark.currentState = State.None;
                            }
                        }
                        break;
                }
            }
        }
    }

	/// <summary>
	/// Only the state is reset. Trails already drawn are left as they are, and the next slip starts
	/// a fresh one.
	/// </summary>
	public void StopDriftMarks() {
		if (wheelMarks != null) {
			foreach (WheelMark wheelMark in wheelMarks) {
				if (wheelMark.currentState == State.Drift) {
					wheelMark.currentState = State.None;
				}
			}
		}
	}

    /// <summary>
    /// Disabling also clears the counter and ends every active trail. Update then skips all wheels
    /// until the marks are enabled again.
    /// </summary>
    public void EnableDriftMarks(bool _enable) {

        if (_enable) { 
            enableDriftMark = true;
        } else {
            enableDriftMark = false;
            driftingWheelCount = 0;
            StopDriftMarks();
        }
    }

    public void SetDriftThreshold(float _newThreshold) {
        driftThreshold = _newThreshold;
    }

    public void ResetDriftThreshold() {
        driftThreshold = this.originalDriftThreshold;
    }

    public void OnBecameVisible() {
        Debug.Log("?");
    }
}
