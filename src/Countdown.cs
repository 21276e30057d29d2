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
  private int n;
  private bool finished;

  private void Start()
  {
    n = 0;
    finished = false;
    sprite = GetComponent<exSprite>();
    GoTweenChain goTweenChain = new GoTweenChain();
    for (int i = 0; i < sprites.Length; i++)
    {
      goTweenChain.append(new GoTween(base.transform, 1f, new GoTweenConfig().setIsFrom().scale(0f, useLocalProperty: false).setEaseType(GoEaseType.BounceOut).onStart(delegate (AbstractGoTween _t)
      {
        if (sprite.atlas != null)
        {
          sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(sprites[n].sprite), adaptSize: false);
        }
        SoundManager.Instance.Play2DSound(sprites[n].sound);
        n++;
      })));
    }
    goTweenChain.setOnCompleteHandler(delegate
    {
      finished = true;
      if (null != this)
      {
        base.gameObject.SetActive(value: false);
      }
    });
    goTweenChain.play();
  }

  public bool Done()
  {
    return finished;
  }
}
