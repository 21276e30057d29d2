/*
 * Runs the end-of-race screen. One overload shows the finishing position with its ordinal suffix,
 * the other a localized win/lose key, and both continue in PlayMessageEndAnimation. That method
 * swaps the music and fills Scores with a position line, plus nitro, drift and overtake lines when
 * the target has a VehicleFeedback. It then hides markers and buttons and plays a tween flow. If
 * showRankings is set, the message sliding out starts the results slide-in, and the buttons and
 * money buttons come back only when Scores finishes its animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rankings : MonoBehaviour 
{
	public delegate void OnAnimationEnd();

	public BravoText endPosition;
	public BravoText winLoseMessage;
	public RaceResults raceResults;
	public BoundingBoxButton buttonMainMenu;
	public BoundingBoxButton buttonRetry;
	public BoundingBoxButton buttonNext;
	public RankingsMultiplayer rankingsMultiplayer;
	public Scores scores;
	public AudioClip music;
	public GameObject markers;
	public Transform buttons;

	[HideInInspector]
	public MoneyButton moneyButton;
	[HideInInspector]
	public MoneyButton money2Button;

	public void StartMessageEndAnimation(int _endPosition, Transform _target, int _posReward, int _coins2Reward, bool showRankings)
	{
		endPosition.SetText(""+_endPosition);
		endPosition.SetText(""+_endPosition);
		string suffix = TRN2Utils.GetOrdinalSufix(_endPosition);
		// The suffix is written to the BravoText on the first child of the position text.
		endPosition.transform.GetChild(0).GetComponent<BravoText>().SetText(suffix);
		PlayMessageEndAnimation(endPosition.transform, _target, _posReward, _coins2Reward, showRankings);
	}

	public void StartMessageEndAnimation(string _key, Transform _target, int _posReward, int _coins2Reward, bool showRankings)
	{
		winLoseMessage.SetKey(_key);
		PlayMessageEndAnimation(winLoseMessage.transform, _target, _posReward, _coins2Reward, showRankings);
	}

	private void PlayMessageEndAnimation(Transform _node, Transform _target, int _posReward, int _coins2Reward, bool showRankings)
	{
		MusicManager.Instance.Stop ();
		MusicManager.Instance.Play (music);

		AudioListener listener = Object.FindObjectOfType (typeof(AudioListener)) as AudioListener;
		if(listener != null)
		{
			listener.transform.position = new Vector3(1000, 1000, 1000);
		}

		VehicleFeedback vf = null;
		if(_target != null)
			vf = _target.GetComponent<VehicleFeedback>();

		List<Scores.ScoreLineInfo> list = new List<Scores.ScoreLineInfo>();
		list.Add (new Scores.ScoreLineInfo("SCORES_POSITION", _posReward));
		if(vf != null)
		{
			list.Add (new Scores.ScoreLineInfo("SCORES_NITRO", vf.nitroCoins));
			list.Add (new Scores.ScoreLineInfo("SCORES_DRIFT", vf.driftCoins));
			list.Add (new Scores.ScoreLineInfo("SCORES_OVERTAKE", vf.overtakeCoins));
		}

		scores.SetRaceScores(list, _coins2Reward);

		markers.gameObject.SetActive(false);
		buttons.gameObject.SetActive (false);
		// The money buttons are hidden from the inspector, so both must be assigned before this
		// runs. They stay frozen until the callback in StartRankingsAnimation turns them back on.
		moneyButton.update = false;
		money2Button.update = false;
		_node.gameObject.SetActive(true);
		GoTweenFlow flow = new GoTweenFlow();
		// At 0s the node grows from scale 0 to its current scale over 1s with a bounce. At 3s it
		// slides for 1.5s to 1300 units left of endPosition's local position, even when the node
		// is the win/lose message.
		flow.insert(0f, new GoTween(_node, 1f, new GoTweenConfig().setIsFrom().scale(0f, false).setEaseType(GoEaseType.BounceOut)));
		flow.insert(3f, new GoTween(_node, 1.5f, new GoTweenConfig().localPosition(endPosition.transform.localPosition + Vector3.left*1300f, false).setEaseType(GoEaseType.ExpoOut).onStart(
		                                                                                                                          delegate (AbstractGoTween t)
		{
			if(showRankings)
			{
				StartRankingsAnimation(_target, _posReward);
			}
		})));
		flow.play();
	}

	private void StartRankingsAnimation(Transform _target, int _posReward)
	{
		Transform rr = raceResults.transform;

		// The panel starts at local x 4000 and slides to x 150, keeping its y and z.
		rr.localPosition = new Vector3(4000, rr.localPosition.y, rr.localPosition.z);
		rr.gameObject.SetActive(true);
		Go.to (rr, 1.5f, new GoTweenConfig().localPosition(new Vector3(150, rr.localPosition.y, rr.localPosition.z), false).setEaseType(GoEaseType.ExpoOut).onComplete(
			delegate (AbstractGoTween t)
			{
				scores.StartScoresAnimation( delegate()
				{
					buttons.gameObject.SetActive (true);
					moneyButton.update = true;
					money2Button.update = true;
				}
				);
			}));
	}

	public void SetButtons(bool _menu, bool _retry, bool _next)
	{
		buttonMainMenu.gameObject.SetActive(_menu);
		buttonRetry.gameObject.SetActive(_retry);
		buttonNext.gameObject.SetActive(_next);
	}
}
