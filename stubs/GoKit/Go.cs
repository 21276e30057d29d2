// Stand-in for GoKit (tween library): Go.to and the hidden "GoKit" object whose Update advances every live tween.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	private static Go instance;
	private static List<AbstractGoTween> tweens = new List<AbstractGoTween>();

	public static GoTween to(object _target, float _duration, GoTweenConfig _config)
	{
		GoTween tween = new GoTween(_target, _duration, _config);
		tween.play();
		return tween;
	}

	public static void AddTween(AbstractGoTween _tween)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("GoKit");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<Go>();
			tweens.Clear();
		}
		if (!tweens.Contains(_tween))
		{
			tweens.Add(_tween);
		}
	}

	public static void RemoveTween(AbstractGoTween _tween)
	{
		tweens.Remove(_tween);
	}

	private void Update()
	{
		foreach (AbstractGoTween tween in tweens.ToArray())
		{
			if (!tween.isPlaying || tween.isDestroyed)
			{
				continue;
			}
			tween.Advance(tween.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
			if (tween.isComplete)
			{
				tweens.Remove(tween);
			}
		}
	}
}
