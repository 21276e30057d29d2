/*
 * Builds and animates the race score lines. SetRaceScores clones the hidden prefab for each
 * ScoreLineInfo and sums their values, and it must run before StartScoresAnimation. The animation
 * chains, for each line, a slide into the prefab's column and a count-up from 0. When the chain
 * ends it counts the total up, pulses the secondary total, then calls the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scores : MonoBehaviour 
{
	private List<GameObject> scoresGameObjects = new List<GameObject>();

	public BravoText totalText;
	public BravoText total2Text;
	public GameObject scorePrefab;
	public AudioClip clipScore;

	private int totalScore = 0;

	public float TotalScore
	{
		// The getter parses the displayed text, so that text has to stay numeric. The "TotalScore"
		// float tween reads and writes through this property, and the setter truncates to int.
		get { return float.Parse(totalText.GetText());}
		set
		{
			totalText.SetText((int)value);
		}
	} 

	public void Start()
	{
		scorePrefab.gameObject.SetActive(false);
	}

	public class ScoreLineInfo
	{
		public string title;
		public int data;

		public ScoreLineInfo(string _title, int _data)
		{
			title = _title;
			data = _data;
		}
	}
	
	public void SetRaceScores(List<ScoreLineInfo> _scores, int _score2)
	{
		float yOffset = 0;
		totalScore = 0;
		foreach(ScoreLineInfo sli in _scores)
		{
			GameObject o = GameObject.Instantiate(scorePrefab, scorePrefab.transform.position, Quaternion.identity);
			o.transform.parent = scorePrefab.transform.parent;
			// Each clone starts 1000 units left of the prefab and 50 units lower than the one
			// before; the third line, at yOffset 100, sits at prefab y minus 100.
			o.transform.localPosition = new Vector3(scorePrefab.transform.localPosition.x - 1000, scorePrefab.transform.localPosition.y - yOffset, scorePrefab.transform.localPosition.z);
			o.SetActive(false);
			scoresGameObjects.Add(o);
			ScoreLine sl = o.GetComponent<ScoreLine>();
			sl.Config(sli.title, sli.data);
			yOffset += 50;
			totalScore += sli.data;
		}

		totalText.SetText(0);
		total2Text.SetText(_score2);

		// A zero secondary reward hides its text.
		if(_score2 == 0)
			total2Text.gameObject.SetActive(false);
	}

	public void StartScoresAnimation(System.Action _onAnimEnd)
	{
		GoTweenChain endAnim = new GoTweenChain();

		foreach (GameObject score in scoresGameObjects) 
		{
			ScoreLine scoreLine = score.GetComponent<ScoreLine>();
			// The target value is saved and the line set to 0, so the count-up tween runs from 0
			// back to the saved value.
			float scoreLineScore = scoreLine.Score;
			scoreLine.Score = 0.0f;
			score.SetActive(true);
			AudioSource coinsSound = score.GetComponent<AudioSource>();

			// Only x and z move to the prefab's world position, so each line keeps its own
			// vertical slot.
			endAnim.append(Go.to(score.transform, 0.25f, new GoTweenConfig().position(new Vector3(scorePrefab.transform.position.x, score.transform.position.y, scorePrefab.transform.position.z), false).setEaseType(GoEaseType.ExpoIn).onComplete(
				delegate(AbstractGoTween t) 
				{
					SoundManager.Instance.Play2DSound(clipScore);
					if(coinsSound != null)
						coinsSound.Play();
					scoreLine.particles.Play();
					scoreLine.particles2.Play();
				})));
			endAnim.append(Go.to(scoreLine, 0.25f, new GoTweenConfig().floatProp("Score", scoreLineScore, false).onComplete(
				delegate(AbstractGoTween t) 
				{
					if(coinsSound != null)
						coinsSound.Stop();
				})));
		}

		endAnim.setOnCompleteHandler(delegate(AbstractGoTween tween) 
		{
			Go.to(this, 1, new GoTweenConfig().floatProp("TotalScore", totalScore, false).onStart(delegate(AbstractGoTween t) 
			{
				AudioSource coinsSound = GetComponent<AudioSource>();
				if(coinsSound != null)
					coinsSound.Play();

				Go.to(total2Text.transform, 0.25f, new GoTweenConfig().scale(2).setIterations(2, GoLoopType.PingPong).setEaseType(GoEaseType.BounceInOut).onComplete(
					delegate(AbstractGoTween t2) 
					{
						if(coinsSound != null)
							coinsSound.Stop();
						_onAnimEnd();
					}));
			}));
		});


		endAnim.play();
	}
}
