// Stand-in for GoKit (tween library): tweens run one after another.
public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain append(AbstractGoTween _tween)
	{
		Add(duration, _tween);
		return this;
	}
}
