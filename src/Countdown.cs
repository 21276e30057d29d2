/*
 * Plays a countdown as a chain of one-second bounce-in scale tweens, one for each Count. Each
 * tween sets its sprite and plays its sound as it starts. When the chain ends, Done returns true
 * and the object is hidden.
 */
using UnityEngine;

public class Countdown : MonoBehaviour
{
  [System.Serializable]
  public class Count
  {
    public string sprite;
    public AudioClip sound;
  }

  private exSprite sprite;
  public Count[] sprites;
  private int countIdx;
  private bool finished;

  private void Start()
  {
    countIdx = 0;
    finished = false;
    sprite = GetComponent<exSprite>();
    GoTweenChain goTweenChain = new GoTweenChain();
    for (int i = 0; i < sprites.Length; i++)
    {
      goTweenChain.append(new GoTween(transform, 1f, new GoTweenConfig().setIsFrom().scale(0f, useLocalProperty: false).setEaseType(GoEaseType.BounceOut).onStart(delegate (AbstractGoTween _t)
      {
        if (sprite.atlas != null)
        {
          sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(sprites[countIdx].sprite), adaptSize: false);
        }
        SoundManager.Instance.Play2DSound(sprites[countIdx].sound);
        // The start callbacks share one counter, and each call takes the next entry.
        countIdx++;
      })));
    }
    goTweenChain.setOnCompleteHandler(delegate
    {
      finished = true;
      // Unity's null check is false after the component is destroyed, so the object is deactivated
      // only while it still exists.
      if (null != this)
      {
        gameObject.SetActive(false);
      }
    });
    goTweenChain.play();
  }

  public bool Done()
  {
    return finished;
  }
}
