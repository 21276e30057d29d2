/*
 * Samples the target's position and Euler rotation into GhostData every (frameSkip + 1) physics
 * steps until maxKeys keys exist, then raises onGhostRecordFull and disables itself. SetFrameSkip
 * and SetTarget must run before recording, because FixedUpdate reads both.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostRecorder:MonoBehaviour {

	public delegate void OnGhostRecordFull();
	public event OnGhostRecordFull onGhostRecordFull;

	private Transform target;
	private int frameSkip;
	public bool paused = false;
	private int frameIdx;

	public int maxKeys = 0;
	
	public GhostData data = new GhostData();

	public void SetFrameSkip(int _frameSkip, int _maxKeys) {
		frameSkip = _frameSkip;
		maxKeys = _maxKeys;
		// Makes keyDuration match the sampling spacing so playback timing matches. Example:
		// fixedDeltaTime 0.02 and frameSkip 2 give a key every 3 steps, with keyDuration 0.06.
		data.keyDuration = Time.fixedDeltaTime * (frameSkip + 1);
	}

	public void SetTarget(Transform _target, Blackboard.RaceConfig.CPUSettings _carSettings, Dictionary<string, int> _data) {
		target = _target;

		data.carSettings = _carSettings;
		data.carData = _data;
	}
	
	void FixedUpdate() {
		if(!paused) {
			// maxKeys starts at 0, so nothing is recorded until SetFrameSkip sets it. Paused steps
			// do not advance frameIdx, so the spacing counts only unpaused steps.
			if(frameIdx % (frameSkip + 1) == 0 && data.keys.Count < maxKeys) {
				data.keys.Add(new GhostData.Key(target.position, target.rotation.eulerAngles));

				if(data.keys.Count == maxKeys) {
					if(onGhostRecordFull != null) onGhostRecordFull();
					enabled = false;
				}
			}

			frameIdx++;
		}
	}
	
	//Saves a ghost into a file in _path
	public void Save(string _path, float _endTime) {
		data.Save(_path, _endTime);
	}

	public byte[] Save(float _endTime) {
		return data.Save(_endTime);
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.blue;
		foreach(GhostData.Key key in data.keys) {
			Gizmos.DrawWireSphere( key.position, 0.1f );
		}
	}
}
