/// <summary>
/// Lists the three kinds of build: speed car, dirt and boat.
/// </summary>
public enum TypeBuild
{
	SpeedCar,
	Dirt,
	Boat,
}
