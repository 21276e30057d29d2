// Stand-in for GoKit (tween library): a tween of one target's properties over time.
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
	public object target;

	private List<AbstractTweenProperty> properties;
	private bool isFrom;
	private GoEaseType easeType;
	private bool prepared;

	public GoTween(object _target, float _duration, GoTweenConfig _config)
	{
		target = _target;
		duration = _duration;
		properties = _config.properties;
		isFrom = _config.isFrom;
		easeType = _config.easeType;
		delay = _config.delay;
		iterations = _config.iterations;
		loopType = _config.loopType;
		updateType = _config.updateType;
		onStartHandler = _config.onStartHandler;
		onCompleteHandler = _config.onCompleteHandler;
	}

	private bool TargetGone()
	{
		UnityEngine.Object unityObject = target as UnityEngine.Object;
		return target == null || (unityObject is not null && unityObject == null);
	}

	protected override void OnBegin()
	{
		if (TargetGone())
		{
			destroy();
			return;
		}
		if (!prepared)
		{
			prepared = true;
			foreach (AbstractTweenProperty property in properties)
			{
				property.Prepare(target, isFrom);
			}
		}
	}

	protected override void Apply(float _time)
	{
		if (TargetGone())
		{
			destroy();
			return;
		}
		float t = GoEasing.Evaluate(easeType, duration > 0f ? _time / duration : 1f);
		foreach (AbstractTweenProperty property in properties)
		{
			property.Apply(t);
		}
	}
}
