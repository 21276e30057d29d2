/*
 * Holds an asynchronous two-player match: two players with scores, plus a solved race and an
 * ongoing race, each with one ghost URL per player. Decode builds a Match from a Hashtable with
 * keys such as "p0", "scoreP0" and "race0ghostP0". Encode writes back only ids, turn, scores and
 * each race's scenario and circuit, not users or ghosts. RaceState combines the turn,
 * TRN2Utils.GetAssynchPlayerIdx and which ghost URLs are filled to decide the local player's next
 * step.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Match
{
	[System.Serializable]
	public class PlayerData
	{
		public User user;
		public int score;
		
		public PlayerData()
		{
			// A default player gets a user with an empty id and a score of -1.
			user = new User(string.Empty, null);
			score = -1;
		}

		public PlayerData(User _user, int _score)
		{
			user = _user;
			score = _score;
		}
	}

	[System.Serializable]
	public class RaceData
	{
		public string scenario;
		public int circuitIdx;

		public string ghost0URL;
		public string ghost1URL;

		public RaceData(string _scenario, int _circuitIdx, string _ghost0, string _ghost1)
		{
			scenario = _scenario;
			circuitIdx = _circuitIdx;

			ghost0URL = _ghost0;
			ghost1URL = _ghost1;
		}

		/// <summary>
		/// Index 0 selects the first ghost, and any other index, negative ones included, selects
		/// the second; SetGhost follows the same rule.
		/// </summary>
		public string GetGhost(int _idx)
		{
			return _idx == 0 ? ghost0URL : ghost1URL;
		}
		
		public void SetGhost(int _idx, string _URL)
		{
			if(_idx == 0)
				ghost0URL = _URL;
			else
				ghost1URL = _URL;
		}
	}

	public string matchId;
	public string pendingId;
	public PlayerData player0;
	public PlayerData player1;
	public int turn;
	public RaceData solvedRace;
	public RaceData onGoingRace;

	public enum MatchState
	{
		WatchingResults	= 0,
		RaceAgainstOpponent,
		RecordingRaceForOpponent,
		AwaitingTurn,
	}


	/// <summary>
	/// Index 0 gives player0 and any other value gives player1.
	/// </summary>
	public PlayerData GetPlayer(int _idx)
	{
		return _idx == 0 ? player0 : player1;
	}



	/// <summary>
	/// On the local player's turn with both solved ghosts set, the state is WatchingResults if the
	/// ongoing race has at least one ghost, otherwise RecordingRaceForOpponent. With neither solved
	/// ghost it is also RecordingRaceForOpponent, and with exactly one it is RaceAgainstOpponent.
	/// Any other turn gives AwaitingTurn. solvedRace must be non-null.
	/// </summary>
	public MatchState RaceState
	{
		get
		{
			if(turn == TRN2Utils.GetAssynchPlayerIdx(this))
			{
				if(!string.IsNullOrEmpty(solvedRace.ghost0URL) && !string.IsNullOrEmpty(solvedRace.ghost1URL))
				{
					if(onGoingRace != null && (!string.IsNullOrEmpty(onGoingRace.ghost0URL) || !string.IsNullOrEmpty(onGoingRace.ghost1URL)))
					{
		                return MatchState.WatchingResults;
					}
					else
					{
						return MatchState.RecordingRaceForOpponent;
					}
				}
				else if(string.IsNullOrEmpty(solvedRace.ghost0URL) && string.IsNullOrEmpty(solvedRace.ghost1URL))
				{
					return MatchState.RecordingRaceForOpponent;
				}
				else
				{
					return MatchState.RaceAgainstOpponent;
				}
			}
			else
			{
				return MatchState.AwaitingTurn;
			}
		}
	}

	/// <summary>
	/// A missing "objectId" or scenario key yields null and throws on ToString. Missing turn, score
	/// or circuit keys become 0 through Convert.ToInt32. A null or absent ghost entry gives a null
	/// URL; otherwise the nested table's "base64" value is used.
	/// </summary>
	public static Match Decode(Hashtable _table)
	{
		Match m = new Match();
		m.matchId = _table["objectId"].ToString();

		// pendingId is optional and stays null when the key is absent.
		if(_table.Contains("pendingId"))
			m.pendingId = (string)_table["pendingId"];

		m.turn = System.Convert.ToInt32(_table["turn"]);

		m.player0 = new PlayerData( 
		                           User.Decode((Hashtable)_table["p0"]),
		                           System.Convert.ToInt32(_table["scoreP0"])
		                           );
		
		m.player1 = new PlayerData( 
		                           User.Decode((Hashtable)_table["p1"]),
		                           System.Convert.ToInt32(_table["scoreP1"])
		                           );

		m.solvedRace = new RaceData ( 
		                             _table["race0scenario"].ToString(),
		                             System.Convert.ToInt32(_table["race0circuitIdx"]),
		                             _table["race0ghostP0"] == null ? null : ((Hashtable)_table["race0ghostP0"])["base64"].ToString(),
		                             _table["race0ghostP1"] == null ? null : ((Hashtable)_table["race0ghostP1"])["base64"].ToString()
		                             );

		m.onGoingRace = new RaceData (
		                              _table["race1scenario"].ToString(),
		                              System.Convert.ToInt32(_table["race1circuitIdx"]),
		                              _table["race1ghostP0"] == null ? null : ((Hashtable)_table["race1ghostP0"])["base64"].ToString(),
		                              _table["race1ghostP1"] == null ? null : ((Hashtable)_table["race1ghostP1"])["base64"].ToString()
		                              );

		return m;
	}

	/// <summary>
	/// Requires player0, player1 with its user, solvedRace and onGoingRace to be non-null.
	/// pendingId is written even when it is null.
	/// </summary>
	public Hashtable Encode()
	{
		Hashtable table = new Hashtable();
		table["objectId"] = matchId;
		table["pendingId"] = pendingId;
		table["turn"] = turn;
		table["scoreP0"] = player0.score;

		if(!string.IsNullOrEmpty(player1.user.objectId))
		{

		}

		table["scoreP1"] = player1.score;
		table["race0scenario"] = solvedRace.scenario;
		table["race0circuitIdx"] = solvedRace.circuitIdx;
		table["race1scenario"] = onGoingRace.scenario;
		table["race1circuitIdx"] = onGoingRace.circuitIdx;

		return table;
	}
}
