/*
 * Rubber-bands a racing vehicle against a target vehicle. Each frame it measures the gap along the
 * track, chooses the AI path and rescales top speed, acceleration and handling from baseline
 * values. A private adapter hierarchy hides whether the GameObject carries a SimpleCar or a
 * SimpleBoat. Set with init true must run before the first Update, because it resolves the
 * adapter, the CarIA and the baselines that Update relies on.
 */
using UnityEngine;

/// <summary>
/// Car handicap. Depending on circuit distance adjust car parameters to shorten the gap
/// </summary>
public class CarHandicap : MonoBehaviour {

    private const float SMOOTH = 15f;
    private const float SMOOTH_START = 5f;

    /// <summary>
    /// Common read/write view over the tuned parameters, so Set and Update handle cars and boats
    /// alike.
    /// </summary>
    private abstract class VehicleConfig {
		public abstract float GetSpeed();
        public abstract float GetTopSpeed();
        public abstract float GetAccel();
		public abstract float GetHandling();

		public abstract void SetTopSpeed(float _topSpeed);
        public abstract void SetAccel(float _accel);
		public abstract void SetHandling(float _handling);
    }

	private class CarConfig : VehicleConfig {
		private SimpleCar car;

		public CarConfig(SimpleCar _car) {
			car = _car;
		}

		public override float GetSpeed() {
			return car.currentSpeed;
		}

        public override float GetTopSpeed() {
            return car.topSpeed;
        }

        public override float GetAccel() {
            return car.pushForce;
        }

		/// <summary>
		/// Only the front-left wheel's sideways stiffness is sampled, while SetHandling writes that
		/// one value to both axles.
		/// </summary>
		public override float GetHandling() {
			return car.wheelAxis[(int)SimpleCar.WheelsPosition.Front].colliders[(int)WheelSide.Left].sidewaysFriction.stiffness;
		}

        public override void SetTopSpeed(float _topSpeed) {
            car.topSpeed = _topSpeed;
        }

        public override void SetAccel(float _accel) {
            car.pushForce = _accel;
        }

		public override void SetHandling(float _handling) {
			car.setFrontStiffness(_handling);
			car.setRearStiffness(_handling);
		} 
    }

	/// <summary>
	/// For boats, sideDrag plays the role that wheel stiffness plays for cars.
	/// </summary>
	private class BoatConfig : VehicleConfig {
		private SimpleBoat boat;
		
		public BoatConfig(SimpleBoat _boat) {
			boat = _boat;
		}
		
		public override float GetSpeed() {
			return boat.currentSpeed;
		}
		
        public override float GetTopSpeed() {
            return boat.engineTopSpeed;
        }
		
        public override float GetAccel() {
			return boat.enginePushForce;
        }
		
		public override float GetHandling() {
			return boat.sideDrag;
		}

        public override void SetTopSpeed(float _topSpeed) {
            boat.engineTopSpeed = _topSpeed;
        }

        public override void SetAccel(float _accel) {
			boat.enginePushForce = _accel;
        }
		
		public override void SetHandling(float _handling) {
		   boat.sideDrag = _handling;
		} 
	}

    /// <summary>
    /// Baselines captured once in Set. Update always adds the handicap to these rather than to the
    /// live values, so the adjustments do not compound from frame to frame.
    /// </summary>
    private float cachedTopSpeed;
    private float cachedAccel;
    private float cachedStiffness;
    public float distanceOffset;
	public float hardPathOffset;

	private LapCounter.TargetData data;
	private LapCounter.TargetData targetData;
	private VehicleConfig vehicle;
    private CarIA carIA;

    /// <summary>
    /// Per-scenario multipliers that turn the unitless handicap into an offset for each parameter.
    /// </summary>
    private float speedFactor;
    private float accelFactor;
    private float handlingFactor;

    public float distance;
	public float minHandicap = 0.5f;
	public float maxHandicap = 1f;
	public float handicap;

    /// <summary>
    /// With init false, only the targets and limits are replaced, exactly as Change does, and the
    /// adapter and baselines from an earlier call are kept.
    /// </summary>
    public void Set(Blackboard.ScenarioType _scenario, LapCounter.TargetData _data, LapCounter.TargetData _targetData, float _minHandicap, float _maxHandicap, float _offset, float _hardPathOffset, bool init = true) {
		if (init) {
			this.speedFactor = TRN2Utils.GetFactorSpeed(_scenario);
			this.accelFactor = TRN2Utils.GetFactorAccel(_scenario);
			this.handlingFactor = TRN2Utils.GetFactorHandling(_scenario);

	        carIA = this.GetComponent<CarIA>();
			
			SimpleCar carActor = this.GetComponent<SimpleCar>();
			if (carActor != null) {
				vehicle = new CarConfig(carActor);
		        cachedTopSpeed = vehicle.GetTopSpeed();
		        cachedAccel = vehicle.GetAccel();
		        cachedStiffness = vehicle.GetHandling();
			} else {
				SimpleBoat boatActor = this.GetComponent<SimpleBoat>();
				if (boatActor != null) {
					vehicle = new BoatConfig(boatActor);
			        cachedTopSpeed = vehicle.GetTopSpeed();
			        cachedAccel = vehicle.GetAccel();
			        cachedStiffness = vehicle.GetHandling();
				} else {
					Debug.LogError("Undefined vehicle type for handicap");
				}
			}
		}

        data = _data;
		targetData = _targetData;
		minHandicap = _minHandicap;
		maxHandicap = _maxHandicap;
		distanceOffset = _offset;
		hardPathOffset = _hardPathOffset;		
	}

    public void Change(Blackboard.ScenarioType _scenario, LapCounter.TargetData _data, LapCounter.TargetData _targetData, float _minHandicap, float _maxHandicap, float _offset, float _hardPathOffset) {
        data = _data;
		targetData = _targetData;
		minHandicap = _minHandicap;
		maxHandicap = _maxHandicap;
		distanceOffset = _offset;
		hardPathOffset = _hardPathOffset;
	}

    void Update() {
        // The gap is positive when this vehicle is ahead of the target plus distanceOffset. For
        // example, 120 against 100 with offset 10 gives 10.
        distance = data.GetRealDistance() - (targetData.GetRealDistance() + distanceOffset);  
		// Lagging no further than hardPathOffset behind keeps the AI on the hard path. Being
		// further behind gives it the easy path.
		carIA.path = distance > hardPathOffset ? CarIA.Path.EASY : CarIA.Path.HARD;
		float racePercent = Mathf.Clamp01(RaceState.racePercent);
		if (racePercent < 0.5f) {
			carIA.path = CarIA.Path.HARD; // at the very beginning all are together
		}

		// The handicap grows with race progress. With min 0.5, max 1 and 60% raced, a leading car
		// gets 0.3 and a trailing car gets 0.6.
		if (distance >= 0) {
			handicap = minHandicap * racePercent;
		} else {
			handicap = maxHandicap * racePercent;								
		}

		// Each value is set to its baseline plus handicap times its factor. For example, baseline
		// top speed 40, handicap 0.6 and speed factor 10 give 46.
		vehicle.SetTopSpeed(cachedTopSpeed + handicap * speedFactor);
		vehicle.SetAccel(cachedAccel + handicap * accelFactor);
		vehicle.SetHandling(cachedStiffness + handicap * handlingFactor);
    }
}
