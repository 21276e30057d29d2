// Stand-in for GoKit (tween library): tweens run side by side, each from its own start time.
public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow insert(float _startTime, AbstractGoTween _tween)
	{
		Add(_startTime, _tween);
		return this;
	}
}
