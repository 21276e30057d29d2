/*
 * Fills per-player name, score and image slots. Set with an index uses it directly on the array,
 * so it must be in range; Set with a Match only activates the object.
 */
using UnityEngine;

public class RankingsMultiplayer : MonoBehaviour 
{
	[System.Serializable]
	public class Player
	{
		public BravoText name;
		public BravoText score;
		public GameObject image;
	}

	public Player[] players;

	public void Set(int _playerIdx, string _name, int _score, string _imageURL)
	{
		players[_playerIdx].name.SetText (_name);
		players[_playerIdx].score.SetText (_score);

		if(_imageURL != string.Empty)
		{
			// The image coroutine runs on Blackboard.Instance, so its lifetime is tied to that
			// object rather than this one.
			Blackboard.Instance.StartCoroutine (TRN2Utils.LoadImage(_imageURL, players[_playerIdx].image));
		}
	}

	public void Set(Match _match)
	{
		for(int i = 0; i < 2; ++i)
		{

		}

		gameObject.SetActive(true);


	}
}
