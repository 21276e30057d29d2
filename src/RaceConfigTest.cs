/*
 * Each frame recomputes a handicap from races, raceIdx and a CPUSettings built from player three
 * times.
 */
using UnityEngine;

public class RaceConfigTest : MonoBehaviour
{
	public Blackboard.RaceConfig.CPUSettings[] races;
	public float player;
	public int raceIdx;

	public Blackboard.RaceConfig.HandicapSettings handicap;
	
	void Update()
	{
		handicap = StateCareer.GetHandicap(races, new Blackboard.RaceConfig.CPUSettings(player, player, player), raceIdx);
	}
}
