/*
 * Replays recorded keyframes onto the target transform. Set (or Load, which reads the data first)
 * places the target on the first key, and FixedUpdate advances a timer that picks the current pair
 * of keys and interpolates position and rotation between them. Playback ends once Update sees the
 * timer pass raceTime, or once the keys run out when raceTime is infinite. Either way
 * onGhostPlayDone fires and the component disables itself, so it fires once per enable.
 */
using UnityEngine;
using System.IO;

public class GhostPlayer:MonoBehaviour {

	public delegate void GhostPlayDone();
	public event GhostPlayDone onGhostPlayDone;

	public Transform target;
	public bool paused = false;

	private float time;

	public GhostData info;

	public void Load(string _path) {
		Set(GhostData.Load(_path));
	}

	public void Set(GhostData _info) {
		info = _info;
		if(info != null && target != null) {
			// Requires at least one key; the target starts exactly on the first recorded pose.
			target.position = info.keys[0].position;
			target.rotation = Quaternion.Euler(info.keys[0].rotation);
		}
	}
	
	public static bool Exists(string _path) {
		FileInfo file = new FileInfo(DataStore.persistentDataPath + "/" + _path);
		return file.Exists;
	}

	void FixedUpdate() {
		if(info != null && !paused) {
			time += Time.deltaTime;
			// The segment index comes from elapsed time. With keyDuration 0.1 and time 0.25, frame
			// is 2 and interpVal is 0.05 / 0.1 = 0.5.
			int frame = Mathf.FloorToInt(time / info.keyDuration);
			
			if(frame < info.keys.Count - 1) {
				float interpVal = Mathf.Clamp01(Mathf.Repeat(time, info.keyDuration) / info.keyDuration);
				
				target.position = TRN2Utils.Lerp(info.keys[frame].position, info.keys[frame + 1].position, interpVal);

				if(frame != 0) { // En el primer frame, no hay calculo de curva porque no podemos
					// Evaluates the previous segment at parameter interpVal + 1 and blends it with
					// the current point, weighted by interpVal. Only x and z take the blend, so
					// height stays on the straight segment.
					Vector3 lastKeyPosition = TRN2Utils.Lerp(info.keys[frame - 1].position, info.keys[frame].position, interpVal + 1);
					Vector3 posAux = target.position * interpVal + lastKeyPosition * (1 - interpVal);
					target.position = new Vector3(posAux.x, target.position.y, posAux.z);
				}

				target.rotation = Quaternion.Lerp(Quaternion.Euler(info.keys[frame].rotation), Quaternion.Euler(info.keys[frame + 1].rotation), interpVal);
			}
			else if(info.raceTime == Mathf.Infinity) {
				if(onGhostPlayDone != null) onGhostPlayDone();
				enabled = false;
			}
		}
	}

	void Update() {
		if(info != null && time > info.raceTime) {
			if(onGhostPlayDone != null) onGhostPlayDone();
			enabled = false;
		}
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.blue;
		if(info == null) return;
		foreach(GhostData.Key key in info.keys) {
			Gizmos.DrawWireSphere( key.position, 0.1f );
		}
	}

	public Vector3 GetFinalSpeed() {

		// Needs at least two keys. It is the velocity over the last segment: displacement divided
		// by keyDuration.
		return (info.keys[info.keys.Count-1].position-info.keys[info.keys.Count-2].position)/info.keyDuration;

	}
}
