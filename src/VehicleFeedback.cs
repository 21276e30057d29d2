/*
 * Turns a vehicle's race events into coin rewards and event notifications. Set binds the component
 * to a LapCounter entry, and Update then watches that entry's position for gained places. Turbo
 * nitro pickups and DriftMarks2 finished marks are subscribed in OnEnable and released in
 * OnDisable. Each award reads its amount from Blackboard's in-game reward parameters.
 */
using UnityEngine;

public class VehicleFeedback : MonoBehaviour 
{
	public delegate void OnNitroTaken(Turbo _turbo, TurboTrigger _trigger, int _chain, int coins);
	public event OnNitroTaken onNitroTaken;
	public delegate void OnOvertakenDone(int _oldPos, int _newPos, Transform _overtakenTarget, int coins);
	public event OnOvertakenDone onOvertakenDone;
	public delegate void OnDriftDone(float _length, int coins);
	public event OnDriftDone onDriftDone;

	private LapCounter lapCounter;
	private LapCounter.TargetData lapCounterTargetData;

	private int positionRef;

	public int nitroCoins = 0;
	public int overtakeCoins = 0;
	public int driftCoins = 0;

	public void Set(LapCounter _lapCounter)
	{
		lapCounter = _lapCounter;
		lapCounterTargetData = _lapCounter.GetTargetData(transform);
		// -1 means no reference yet; Update adopts the first position it sees without paying
		// anything.
		positionRef = -1;
	}

	void OnEnable()
	{
		Turbo turbo = GetComponent<Turbo>();
		if (turbo == null)
		{
			// A disabled Turbo is added so the nitro handler always has a component to subscribe
			// to.
			turbo = gameObject.AddComponent<Turbo>();
			turbo.enabled = false;
		}
		turbo.onNitroTaken += TurboOnNitroTaken;

		DriftMarks2 skidMarks = GetComponent<DriftMarks2>();
		if (skidMarks != null)
		{
			skidMarks.onWheelMarkFinished += OnWheelMarkFinished;
		}
	}

	void OnDisable()
	{
		Turbo turbo = GetComponent<Turbo>();
		if (turbo != null)
		{
			turbo.onNitroTaken -= TurboOnNitroTaken;
		}

		DriftMarks2 skidMarks = GetComponent<DriftMarks2>();
		if (skidMarks != null)
		{
			skidMarks.onWheelMarkFinished -= OnWheelMarkFinished;
		}
	}

	void Update()
	{
		if (lapCounterTargetData != null && lapCounterTargetData.position != positionRef)
		{
			// A smaller position number means the vehicle moved up. The gain is paid only once it
			// leads the car now one place behind by more than 0.1; until then, positionRef stays
			// and the check repeats.
			if (lapCounterTargetData.position < positionRef)
			{
				LapCounter.TargetData overtakenTarget = lapCounter.GetTargetData(lapCounterTargetData.position + 1);
				if (lapCounterTargetData.GetRealDistance() - overtakenTarget.GetRealDistance() > 0.1f)
				{
					overtakeCoins += (int)Blackboard.Instance.gameParams.inGameRewards.overtake;
					if (onOvertakenDone != null)
					{
						onOvertakenDone(positionRef, lapCounterTargetData.position, overtakenTarget.target, (int)Blackboard.Instance.gameParams.inGameRewards.overtake);
					}
					positionRef = overtakenTarget.position - 1;
				}
			}
			else if (lapCounterTargetData.position > positionRef)
			{
				if(positionRef < 0)
				{
					positionRef = lapCounterTargetData.position;
				}
				else
				{
					LapCounter.TargetData overtakenTarget = lapCounter.GetTargetData(positionRef);
					// A drop is accepted only after the car holding the old place leads by more
					// than 2, so briefly losing and regaining a place pays no second overtake.
					if (overtakenTarget.GetRealDistance() - lapCounterTargetData.GetRealDistance() > 2)
					{
						positionRef = overtakenTarget.position + 1;
					}
				}
			}
		}
	}

	void TurboOnNitroTaken(Turbo _turbo, TurboTrigger _trigger, int _chain)
	{
		int coinsRegistered = 0;
		if (_chain == 1)
		{
			coinsRegistered = (int)Blackboard.Instance.gameParams.inGameRewards.nitro;
		}
		else
		{
			// Chains above one scale the base reward, truncated to int: nitro 10, chain 3,
			// multiplier 0.5 gives 15.
			coinsRegistered = (int)(Blackboard.Instance.gameParams.inGameRewards.nitro * _chain * Blackboard.Instance.gameParams.inGameRewards.nitroChainMult);
		}
		nitroCoins += coinsRegistered;
		if (onNitroTaken != null)
		{
			onNitroTaken(_turbo, _trigger, _chain, coinsRegistered);
		}
	}

	void OnWheelMarkFinished(float _length)
	{
		// Marks of length 4 or less earn nothing. Longer marks pay per whole unit: length 6.7 with
		// drift 2 gives 12.
		if (_length > 4)
		{
			driftCoins += (int)(Blackboard.Instance.gameParams.inGameRewards.drift * Mathf.Floor(_length));
			if (onDriftDone != null)
			{
				onDriftDone(_length, (int)(Blackboard.Instance.gameParams.inGameRewards.drift * Mathf.Floor(_length)));
			}
		}
	}
}
