// Stand-in for GoKit (tween library): the base of chains and flows: tweens run from their own start times within the collection.
using System.Collections.Generic;

public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	private class Item
	{
		public float startTime;
		public AbstractGoTween tween;
	}

	private List<Item> items = new List<Item>();

	protected void Add(float _startTime, AbstractGoTween _tween)
	{
		Go.RemoveTween(_tween);
		_tween.isPlaying = false;
		items.Add(new Item { startTime = _startTime, tween = _tween });
		if (_startTime + _tween.totalDuration > duration)
		{
			duration = _startTime + _tween.totalDuration;
		}
	}

	public override void Reset()
	{
		base.Reset();
		foreach (Item item in items)
		{
			item.tween.Reset();
		}
	}

	protected override void OnBegin()
	{
	}

	protected override void Apply(float _time)
	{
		foreach (Item item in items)
		{
			if (_time >= item.startTime)
			{
				item.tween.GoTo(_time - item.startTime);
			}
		}
	}
}
