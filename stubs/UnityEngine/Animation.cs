// Stand-in for the Unity engine: Animation, Animator, AnimatorStateInfo, AnimationCurve and Keyframe (states kept as records, curves evaluated).
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		string playing;

		public bool isPlaying
		{
			get { return playing != null; }
		}

		public bool Play()
		{
			playing = playing ?? "";
			return true;
		}

		public bool Play(string _animation)
		{
			playing = _animation;
			return true;
		}

		public void Stop()
		{
			playing = null;
		}

		public void Stop(string _animation)
		{
			if (playing == _animation)
			{
				playing = null;
			}
		}
	}

	public struct AnimatorStateInfo
	{
		public string name;
		public float normalizedTime;
		public float length;
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		string stateName = "";
		float stateStart;

		public void Play(string _stateName, int _layer = -1, float _normalizedTime = float.NegativeInfinity)
		{
			stateName = _stateName;
			stateStart = Time.time - (float.IsNegativeInfinity(_normalizedTime) ? 0f : _normalizedTime / Mathf.Max(speed, 1e-6f));
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int _layerIndex)
		{
			// Length is fixed at 1 here, so normalizedTime is elapsed seconds times speed; Unity
			// divides by the state's clip length.
			return new AnimatorStateInfo { name = stateName, length = 1f, normalizedTime = (Time.time - stateStart) * speed };
		}

		public bool IsInTransition(int _layerIndex)
		{
			// This is always false here, while Unity reports true during a transition on that
			// layer.
			return false;
		}

		public void Rebind()
		{
			stateName = "";
			stateStart = Time.time;
		}
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float _time, float _value)
		{
			time = _time;
			value = _value;
		}
	}

	public class AnimationCurve
	{
		Keyframe[] frames;

		public AnimationCurve(params Keyframe[] _keys)
		{
			keys = _keys;
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])frames.Clone(); }
			set
			{
				frames = (Keyframe[])value.Clone();
				System.Array.Sort(frames, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public float Evaluate(float _time)
		{
			if (frames.Length == 0)
			{
				return 0f;
			}
			if (_time <= frames[0].time)
			{
				return frames[0].value;
			}
			for (int i = 1; i < frames.Length; i++)
			{
				if (_time <= frames[i].time)
				{
					Keyframe a = frames[i - 1];
					Keyframe b = frames[i];
					return b.time > a.time ? Mathf.Lerp(a.value, b.value, (_time - a.time) / (b.time - a.time)) : b.value;
				}
			}
			return frames[frames.Length - 1].value;
		}

		public static AnimationCurve Linear(float _timeStart, float _valueStart, float _timeEnd, float _valueEnd)
		{
			return new AnimationCurve(new Keyframe(_timeStart, _valueStart), new Keyframe(_timeEnd, _valueEnd));
		}
	}
}
