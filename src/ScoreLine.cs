/*
 * One name-and-score row; setting Score rewrites the points text with the value truncated to an
 * integer.
 */
using UnityEngine;

public class ScoreLine : MonoBehaviour 
{
	public BravoText nameTxt;
	public BravoText pointsTxt;
	public ParticleSystem particles;
	public ParticleSystem particles2;
	private float score;
	public float Score
	{
		get { return score;}
		set
		{ score = value;
			pointsTxt.SetText(""+(int)score);
		}
	}

	public void Config(string key, int score)
	{
		nameTxt.SetKey (key);
		Score = score;
	}
}
