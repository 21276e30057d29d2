// Stand-in for the Unity engine: coroutines and what they can wait for (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float _seconds)
		{
			seconds = _seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase
		{
			Frame,
			EndOfFrame,
			FixedUpdate
		}

		enum Wait
		{
			Frame,
			Seconds,
			EndOfFrame,
			FixedUpdate,
			Routine
		}

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		Wait wait;
		float until;
		int frame;
		Coroutine waitingFor;
		internal bool done;

		internal Coroutine(MonoBehaviour _owner, IEnumerator _routine)
		{
			owner = _owner;
			routine = _routine;
			stack.Push(_routine);
		}

		internal void Stop()
		{
			done = true;
			Engine.coroutines.Remove(this);
		}

		internal bool Ready(Phase _phase)
		{
			switch (wait)
			{
				case Wait.EndOfFrame:
					return _phase == Phase.EndOfFrame;
				case Wait.FixedUpdate:
					return _phase == Phase.FixedUpdate;
				case Wait.Seconds:
					return _phase == Phase.Frame && Time.frameCount > frame && Time.time >= until;
				case Wait.Routine:
					return _phase == Phase.Frame && Time.frameCount > frame && (waitingFor is null || waitingFor.done);
				default:
					return _phase == Phase.Frame && Time.frameCount > frame;
			}
		}

		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done)
				{
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Stop();
						return;
					}
					continue;
				}
				frame = Time.frameCount;
				switch (top.Current)
				{
					case IEnumerator nested:
						stack.Push(nested);
						continue;
					case WaitForSeconds seconds:
						wait = Wait.Seconds;
						until = Time.time + seconds.seconds;
						return;
					case WaitForEndOfFrame:
						wait = Wait.EndOfFrame;
						return;
					case WaitForFixedUpdate:
						wait = Wait.FixedUpdate;
						return;
					case Coroutine other:
						wait = Wait.Routine;
						waitingFor = other;
						return;
					default:
						wait = Wait.Frame;
						return;
				}
			}
		}
	}
}
