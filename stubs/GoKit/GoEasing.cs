// Stand-in for GoKit (tween library): the ease curves, mapping a fraction of a tween's time to a fraction of its change.
using UnityEngine;

public static class GoEasing
{
	public static float Evaluate(GoEaseType _ease, float _t)
	{
		switch (_ease)
		{
			case GoEaseType.QuadIn:
				return _t * _t;
			case GoEaseType.QuadOut:
				return _t * (2f - _t);
			case GoEaseType.CubicOut:
				return Pow(_t - 1f, 3) + 1f;
			case GoEaseType.QuintOut:
				return Pow(_t - 1f, 5) + 1f;
			case GoEaseType.QuintInOut:
				return _t < 0.5f ? 16f * Pow(_t, 5) : 1f + 16f * Pow(_t - 1f, 5);
			case GoEaseType.SineOut:
				return Mathf.Sin(_t * Mathf.PI * 0.5f);
			case GoEaseType.ExpoIn:
				return _t <= 0f ? 0f : (float)System.Math.Pow(2.0, 10.0 * (_t - 1f));
			case GoEaseType.ExpoOut:
				return _t >= 1f ? 1f : 1f - (float)System.Math.Pow(2.0, -10.0 * _t);
			case GoEaseType.BounceOut:
				return BounceOut(_t);
			case GoEaseType.BounceInOut:
				return _t < 0.5f ? (1f - BounceOut(1f - 2f * _t)) * 0.5f : BounceOut(2f * _t - 1f) * 0.5f + 0.5f;
			default:
				return _t;
		}
	}

	private static float Pow(float _x, int _n)
	{
		float result = 1f;
		for (int i = 0; i < _n; i++)
		{
			result *= _x;
		}
		return result;
	}

	private static float BounceOut(float _t)
	{
		if (_t < 1f / 2.75f)
		{
			return 7.5625f * _t * _t;
		}
		if (_t < 2f / 2.75f)
		{
			_t -= 1.5f / 2.75f;
			return 7.5625f * _t * _t + 0.75f;
		}
		if (_t < 2.5f / 2.75f)
		{
			_t -= 2.25f / 2.75f;
			return 7.5625f * _t * _t + 0.9375f;
		}
		_t -= 2.625f / 2.75f;
		return 7.5625f * _t * _t + 0.984375f;
	}
}
