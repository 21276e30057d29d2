/*
 * Career data deserialized from the career JSON resource. Each tier holds multiplayer and daily
 * rewards and a set of race groups. Each group has ladder race sets played over several circuits,
 * single-circuit boss races, and the boss car's part map, and every race carries two rewards and
 * its opponents' CPU settings.
 */
using System.Collections.Generic;

public class CareerDef
{
	public class Circuit
	{
		/// <summary>
		/// Stage index, and whether the circuit runs mirrored.
		/// </summary>
		public int stage;
		public bool mirrored;
	}

	public class LadderRace
	{
		public class RaceSet
		{
			public int reward;
			public int reward2;
			public Blackboard.RaceConfig.CPUSettings cpuSettings;
			public Circuit[] circuits;
		}

		public RaceSet[] races;
	}

	public class BossRace
	{
		public class Race
		{
			public int reward;
			public int reward2;
			public Blackboard.RaceConfig.CPUSettings cpuSettings;
			public Circuit circuit;
		}

		public Race[] races;
	}

	public class Tier
	{
		public class TierRaces
		{
			public LadderRace ladderRaces;
			public BossRace bossRaces;
			public Dictionary<string, int> bossCar = new Dictionary<string, int>();
		}

		public TierRaces[] tierRaces;
		public int multiplayerReward;
		public int dailyRacesReward;
	}

	public Tier[] tier;
}
