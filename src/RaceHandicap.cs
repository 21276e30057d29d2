/*
 * Scales the top speed of registered cars from the gap between lapCounter.data[0] and the user's
 * target; call Add and Set before Update.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable

[System.Serializable]
public class RaceHandicap
{
	private class CarData
	{
		public SimpleCar car;
		public float maxSpeed;
	}

	private List<CarData> cars;
	private LapCounter.TargetData userData;
	private LapCounter lapCounter;
	private float currentHandicap;
	public float maxDistance = 20f;
	public float percentToStopTakingNitros = 0.5f;
	public float distanceOffset = -10f;
	public float minReduction = 0.75f; 

	public RaceHandicap()
	{
		currentHandicap = 0;
		cars = new List<CarData>();
	}

	public void Add(SimpleCar _car)
	{
		CarData data = new CarData();
		data.car = _car;
		// The starting topSpeed is kept as the base, because Update overwrites topSpeed.
		data.maxSpeed = _car.topSpeed;
		cars.Add(data);
	}

	public void Set(LapCounter _lapCounter, LapCounter.TargetData _userData)
	{
		lapCounter = _lapCounter;
		userData = _userData;
	}

	public void Update()
	{

		// Example: lead 25, user 20 and offset -10 give diff 15 and handicap 0.25, so the speed
		// factor is 0.75 + 0.25×0.25 = 0.8125, and since 0.25 < 0.5 the car takes the EASY path.
		float diff = Mathf.Clamp(lapCounter.data[0].GetRealDistance() - (userData.GetRealDistance() + distanceOffset) , 0, maxDistance);
		float newHandicap = 1 - (diff/maxDistance);

		if(newHandicap != currentHandicap)
		{
			currentHandicap = newHandicap;
			foreach(CarData cd in cars)
			{
				cd.car.topSpeed = cd.maxSpeed * (minReduction + (1f-minReduction) *currentHandicap);
				cd.car.GetComponent<CarIA>().path = (currentHandicap < percentToStopTakingNitros)? CarIA.Path.EASY : CarIA.Path.HARD;
			}
		}
	}
}
