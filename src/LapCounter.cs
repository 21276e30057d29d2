/*
 * Tracks each registered target's progress around a looping circuit. Project advances a per-target
 * point index past the planes of successive points and derives a distance along the track, and
 * floor division of that index by the point count gives completed laps. Update raises lap,
 * wrong-way and position events, then re-sorts targets by distance every frame so that list order
 * equals race position.
 */
using UnityEngine;
using System.Collections.Generic;

public class LapCounter : MonoBehaviour
{
	public class TargetData
	{
		public Transform target;
		public int position;
		public int currentIdx;
		public float percent;
		public int laps;
		public bool wrongWay;

		public float distance;
		public float backwardsTime;
		public int notifiedPosition = -1;

		public int GetPosition()
		{
			return position;
		}

		public float GetRealDistance()
		{
			return distance;
		}
	}

	public delegate void OnPositionChanged(TargetData _data, int _newPos);
	public event OnPositionChanged onPositionChanged;
	public delegate void OnWrongWayChanged(TargetData _data, bool _value);
	public event OnWrongWayChanged onWrongWayChanged;
	public delegate void OnLapCompleted(TargetData _data, int _nLaps);
	public event OnLapCompleted onLapCompleted;

	public CircuitConf circuitConf;
	public float wrongWayTime = 1.5f;

	[HideInInspector]
	public List<TargetData> data = new List<TargetData>();

	public Circuit circuit;

	void Awake()
	{
		if(circuitConf == null) circuitConf = FindObjectOfType<CircuitConf>();
		circuit = new Circuit();
		circuit.Set(circuitConf.circuit);
	}

	public TargetData AddTarget(Transform _target)
	{
		TargetData td = new TargetData();
		td.target = _target;
		// Until the first Update sorts the list, the initial position is the registration order.
		td.position = data.Count;
		td.currentIdx = FindNearestIdx(_target.position);
		Project(td);
		// Starting on a negative index, just behind the line, counts as lap 0 rather than -1.
		td.laps = Mathf.Max(0, FloorDiv(td.currentIdx, circuit.GetNPoints()));
		data.Add(td);
		return td;
	}

	public TargetData GetTargetData(Transform _target)
	{
		if(_target == null) return null;
		foreach(TargetData td in data)
		{
			if(td.target == _target) return td;
		}
		return null;
	}

	public TargetData GetTargetData(int _position)
	{
		if(_position < 0 || _position >= data.Count) return null;
		return data[_position];
	}

	public float GetLapLength()
	{
		return circuit.GetDistance(circuit.GetNPoints());
	}

	void Update()
	{
		foreach(TargetData td in data)
		{
			if(td.target == null) continue;

			float lastDistance = td.distance;
			Project(td);

			int laps = FloorDiv(td.currentIdx, circuit.GetNPoints());
			// Only an increase raises the event; dropping back below a lap boundary does not lower
			// td.laps.
			if(laps > td.laps)
			{
				td.laps = laps;
				if(onLapCompleted != null) onLapCompleted(td, laps);
			}

			// Backward time grows only while distance shrinks; standing still neither adds to it
			// nor resets it.
			if(td.distance < lastDistance) td.backwardsTime += Time.deltaTime;
			else if(td.distance > lastDistance) td.backwardsTime = 0;

			// With wrongWayTime 1.5, the flag turns on after more than 1.5 seconds of continuous
			// backward motion and turns off on the first forward frame.
			bool wrongWay = td.backwardsTime > wrongWayTime;
			if(wrongWay != td.wrongWay)
			{
				td.wrongWay = wrongWay;
				if(onWrongWayChanged != null) onWrongWayChanged(td, wrongWay);
			}
		}

		// Insertion sort, descending by distance. It is stable, so ties keep their previous order.
		for(int i = 1; i < data.Count; i++)
		{
			TargetData td = data[i];
			int j = i - 1;
			while(j >= 0 && data[j].distance < td.distance)
			{
				data[j + 1] = data[j];
				j--;
			}
			data[j + 1] = td;
		}

		for(int i = 0; i < data.Count; i++)
		{
			data[i].position = i;
		}

		foreach(TargetData td in data)
		{
			if(td.notifiedPosition != td.position)
			{
				td.notifiedPosition = td.position;
				if(onPositionChanged != null) onPositionChanged(td, td.position);
			}
		}
	}

	private void Project(TargetData _td)
	{
		Vector3 p = _td.target.position;
		int n = circuit.GetNPoints();
		int idx = _td.currentIdx;
		int steps = 0;
		// Steps forward while the target is on or past the next point's plane, limited to one
		// lap's worth of steps per call.
		while(steps < n && Vector3.Dot(p - circuit.GetPoint(idx + 1), circuit.GetNormal(idx + 1)) >= 0)
		{
			idx++;
			steps++;
		}
		// Steps back only if no forward step was taken, until the target is in front of the
		// current point's plane.
		if(steps == 0)
		{
			while(steps < n && Vector3.Dot(p - circuit.GetPoint(idx), circuit.GetNormal(idx)) < 0)
			{
				idx--;
				steps++;
			}
		}
		_td.currentIdx = idx;
		float length = circuit.GetLength(idx);
		// Fraction along the current segment, clamped to 0 to 1; a zero-length segment gives 0.
		_td.percent = length > 0 ? Mathf.Clamp01(Vector3.Dot(p - circuit.GetPoint(idx), circuit.GetDir(idx)) / length) : 0;
		_td.distance = circuit.GetDistance(idx) + length * _td.percent;
	}

	private int FindNearestIdx(Vector3 _p)
	{
		int n = circuit.GetNPoints();
		int best = 0;
		float bestDist = float.MaxValue;
		for(int i = 0; i < n; i++)
		{
			Vector3 a = circuit.GetPoint(i);
			float t = Mathf.Clamp(Vector3.Dot(_p - a, circuit.GetDir(i)), 0, circuit.GetLength(i));
			float d = (a + circuit.GetDir(i) * t - _p).sqrMagnitude;
			if(d < bestDist)
			{
				bestDist = d;
				best = i;
			}
		}
		// A nearest point more than half a lap along is shifted one lap back, giving a target just
		// behind the start a negative index.
		if(circuit.GetDistance(best) > GetLapLength() * 0.5f) best -= n;
		return best;
	}

	private static int FloorDiv(int _a, int _n)
	{
		// Rounds toward negative infinity: FloorDiv(-1, 20) is -1, whereas -1 / 20 is 0.
		return _a >= 0 ? _a / _n : -((-_a - 1) / _n) - 1;
	}
}
