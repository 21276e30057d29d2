// Stand-in for the Unity engine: MonoBehaviour, the base of game scripts (messages are called by Engine, coroutines).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator _routine)
		{
			return Engine.StartCoroutine(this, _routine);
		}

		public void StopCoroutine(IEnumerator _routine)
		{
			foreach (Coroutine coroutine in Engine.coroutines.ToArray())
			{
				if (ReferenceEquals(coroutine.owner, this) && ReferenceEquals(coroutine.routine, _routine))
				{
					coroutine.Stop();
				}
			}
		}

		public void StopCoroutine(Coroutine _coroutine)
		{
			if (_coroutine is not null && ReferenceEquals(_coroutine.owner, this))
			{
				_coroutine.Stop();
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in Engine.coroutines.ToArray())
			{
				if (ReferenceEquals(coroutine.owner, this))
				{
					coroutine.Stop();
				}
			}
		}
	}
}
