/// <summary>
/// Names the side a wheel is on, with Left as 0 and Right as 1.
/// </summary>
public enum WheelSide
{
	Left = 0,
	Right = 1
}
