/*
 * Places a finger sprite on the 2D UI at the circuit point camDisp ahead of the FingerFollow
 * object and swings it from side to side. Start gathers that object's lap data, the camera
 * distance and both cameras. Update projects the point through the 3D camera, clamps it to the
 * middle 80% of the viewport, and maps it through the 2D camera. When paused, the particles are
 * advanced by hand.
 */
using UnityEngine;

public class TutorialFingerGuide : UIControl
{
    public enum Direction
    {
        Left = -1,
        Right = 1
    }

    private LapCounter lapCounter;
    private LapCounter.TargetData targetData;

    private float camDisp;
    private Transform target;
    private Vector3 collPoint;
    public Transform finger;

    private Camera camera3D;
    private Camera camera2D;

    private Direction direction = Direction.Right;
    private float top;

    public event System.Action onFingerTouched;
    public event System.Action<Direction> onFingerChanged;

    public ParticleSystem particles;

    private float particleTime;

    private void Start()
    {
        target = FindObjectOfType<FingerFollow>().transform;

        lapCounter = FindObjectOfType<LapCounter>();
        targetData = lapCounter.GetTargetData(target);
        camDisp = FindObjectOfType<RaceCamera>().camDisp;

        Display display = FindObjectOfType<Display>();
        camera3D = display.raceCamera.GetComponent<Camera>();
        camera2D = display.camera2D;
    }

    private void Update()
    {
        collPoint = TutorialControls.SuggestedFingerPos(targetData, camDisp, lapCounter.circuit);
        if (finger != null)
        {
            Vector3 vp = camera3D.WorldToViewportPoint(collPoint);
            vp = new Vector3(
                Mathf.Clamp(vp.x, 0.1f, 0.9f),
                Mathf.Clamp(vp.y, 0.1f, 0.9f),
                vp.z);
            vp.z = 0.55f * 1000; // Something magic
            finger.transform.position = camera2D.ViewportToWorldPoint(vp);

            // top holds the farthest x reached in the current direction.
            if (direction == Direction.Left)
                top = Mathf.Min(finger.transform.position.x, top);
            else
                top = Mathf.Max(finger.transform.position.x, top);

            // Example: direction Right with top 1200 and finger x 790 gives 410 > 400, so the
            // direction flips to Left, top becomes 790, the sprite is mirrored and onFingerChanged
            // is raised.
            if (Mathf.Abs(top - finger.transform.position.x) > 0.4f * 1000) // Something magic
            {
                top = finger.transform.position.x;
                direction = (direction == Direction.Left ? Direction.Right : Direction.Left);
                finger.localScale = new Vector3((direction == Direction.Left ? -1 : 1), 1, 1);
                if (onFingerChanged != null)
                    onFingerChanged(direction);
            }
        }
        // While timeScale is 0, the particles are simulated with unscaled time and loop back once
        // startLifetime is passed.
        if (Time.timeScale == 0.0f)
        {
            particleTime += Time.unscaledDeltaTime;

            if (particleTime > particles.startLifetime)
                particleTime = 0;

            particles.Simulate(particleTime, withChildren: true);
            particles.Play();
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(collPoint, 0.5f);
    }

    public override void OnTouchDown(InputManager.TouchCollision _collisionInfo)
    {
        if (onFingerTouched != null)
            onFingerTouched.Invoke();
    }
}
