// Stand-in for GoKit (tween library): the ease, loop and update kinds callers name.
public enum GoEaseType
{
	Linear,
	QuadIn,
	QuadOut,
	CubicOut,
	QuintOut,
	QuintInOut,
	SineOut,
	ExpoIn,
	ExpoOut,
	BounceOut,
	BounceInOut
}

public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}

public enum GoUpdateType
{
	Update,
	TimeScaleIndependentUpdate
}
