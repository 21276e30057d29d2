/*
 * Plain container for tuning values: in-race rewards, refill costs, gas capacity and regeneration,
 * daily race start time, gacha tables, pack sizes and per-entry handicap factors. Only
 * getPackQuantity contains logic; all other members are filled in by outside code.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameParams
{
	public class InGameRewards
	{
		public float overtake;
		public float nitro;
		public float nitroChainMult;
		public float drift;
	}

	public class HandicapFactors
	{
		public float speed;
		public float accel;
		public float handling;
	}

	public InGameRewards inGameRewards = new InGameRewards();
	public int refillCostInDiamonds;
	public bool refillCostByIAP;
	public int dailyRacesStartTimeHour;
	public int dailyRacesStartTimeMinutes;
	public Dictionary<string, int> packQuantities = new Dictionary<string, int>();
	public int bestCoinsValue;
	public int bestDiamondsValue;
	public int[] gachaRewardSequence;
	public float[] gachaDefaultChances;
	public int gasMaxUnits;
	public int gasSecondsPerUnit;
	public int multiplayerGasMaxUnits;
	public int multiplayerGasSecondsPerUnit;
	public int coinsPerDiamond;
	public HandicapFactors[] handicapFactors;

	public int getPackQuantity(string _id)
	{
		int quantity;
		// An unknown pack id logs an error and returns 0 instead of throwing, so callers get an
		// empty pack.
		if (packQuantities.TryGetValue(_id, out quantity))
		{
			return quantity;
		}
		Debug.LogError("Unknown pack: " + _id);
		return 0;
	}
}
