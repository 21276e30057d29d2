// Stand-in for GoKit (tween library): the base of tweens and tween collections, with delay, iterations, loop kind, handlers and play state.
using System;

public abstract class AbstractGoTween
{
	public float duration;
	public float delay;
	public int iterations = 1;
	public GoLoopType loopType;
	public GoUpdateType updateType;
	public float elapsed;
	public bool isPlaying;
	public bool isComplete;
	public bool isDestroyed;

	protected Action<AbstractGoTween> onStartHandler;
	protected Action<AbstractGoTween> onCompleteHandler;
	private bool started;

	public float totalDuration
	{
		get { return iterations < 0 ? float.PositiveInfinity : delay + duration * iterations; }
	}

	public void play()
	{
		if (isDestroyed || isComplete)
		{
			return;
		}
		isPlaying = true;
		Go.AddTween(this);
	}

	public void pause()
	{
		isPlaying = false;
	}

	public void restart(bool _skipDelay = true)
	{
		Reset();
		GoTo(_skipDelay ? delay : 0f);
		play();
	}

	public void destroy()
	{
		isPlaying = false;
		isDestroyed = true;
		Go.RemoveTween(this);
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> _onComplete)
	{
		onCompleteHandler = _onComplete;
	}

	public void setUpdateType(GoUpdateType _updateType)
	{
		updateType = _updateType;
	}

	public virtual void Reset()
	{
		elapsed = 0f;
		started = false;
		isComplete = false;
	}

	public void Advance(float _deltaTime)
	{
		GoTo(elapsed + _deltaTime);
	}

	public void GoTo(float _time)
	{
		if (isComplete || isDestroyed)
		{
			return;
		}
		elapsed = _time;
		if (elapsed < delay)
		{
			return;
		}
		if (!started)
		{
			started = true;
			OnBegin();
			if (onStartHandler != null)
			{
				onStartHandler(this);
			}
			if (isDestroyed)
			{
				return;
			}
		}
		float time = elapsed - delay;
		if (iterations >= 0 && time >= duration * iterations)
		{
			Apply(IterationTime(duration * iterations, iterations - 1));
			isComplete = true;
			isPlaying = false;
			if (onCompleteHandler != null)
			{
				onCompleteHandler(this);
			}
			return;
		}
		int iteration = duration > 0f ? (int)(time / duration) : 0;
		Apply(IterationTime(time, iteration));
	}

	private float IterationTime(float _time, int _iteration)
	{
		float local = Math.Min(_time - _iteration * duration, duration);
		if (loopType == GoLoopType.PingPong && _iteration % 2 == 1)
		{
			local = duration - local;
		}
		return local;
	}

	protected abstract void OnBegin();

	protected abstract void Apply(float _time);
}
