// Stand-in for GoKit (tween library): the chained settings of a tween: properties, ease, delay, iterations, direction, handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	public List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	public bool isFrom;
	public GoEaseType easeType = GoEaseType.Linear;
	public float delay;
	public int iterations = 1;
	public GoLoopType loopType;
	public GoUpdateType updateType;
	public Action<AbstractGoTween> onStartHandler;
	public Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig position(Vector3 _endValue, bool _isRelative = false)
	{
		properties.Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.Position, _endValue, _isRelative));
		return this;
	}

	public GoTweenConfig localPosition(Vector3 _endValue, bool _isRelative = false)
	{
		properties.Add(new Vector3TweenProperty(Vector3TweenProperty.Kind.LocalPosition, _endValue, _isRelative));
		return this;
	}

	public GoTweenConfig scale(Vector3 _endValue, bool useLocalProperty = false)
	{
		properties.Add(new Vector3TweenProperty(useLocalProperty ? Vector3TweenProperty.Kind.LocalScale : Vector3TweenProperty.Kind.WorldScale, _endValue, false));
		return this;
	}

	public GoTweenConfig scale(float _endValue, bool useLocalProperty = false)
	{
		return scale(new Vector3(_endValue, _endValue, _endValue), useLocalProperty);
	}

	public GoTweenConfig floatProp(string _propertyName, float _endValue, bool _isRelative = false)
	{
		properties.Add(new FloatTweenProperty(_propertyName, _endValue, _isRelative));
		return this;
	}

	public GoTweenConfig setIsFrom()
	{
		isFrom = true;
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType _easeType)
	{
		easeType = _easeType;
		return this;
	}

	public GoTweenConfig setIterations(int _iterations, GoLoopType _loopType)
	{
		iterations = _iterations;
		loopType = _loopType;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType _updateType)
	{
		updateType = _updateType;
		return this;
	}

	public GoTweenConfig onStart(Action<AbstractGoTween> _onStart)
	{
		onStartHandler = _onStart;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> _onComplete)
	{
		onCompleteHandler = _onComplete;
		return this;
	}
}
