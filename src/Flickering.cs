/*
 * Blinks every mesh renderer under an object for a given time, toggling visibility every freq
 * seconds. It then leaves them visible and disables itself.
 */
using UnityEngine;

public class Flickering : MonoBehaviour
{
  private MeshRenderer[] meshRenderers;
  private float time;
  private float freq = 0.5f;

  public void Set(GameObject _go, float _time, float _freq)
  {
    // Shows the previous target's renderers again, so an interrupted blink leaves none of them
    // hidden.
    if (meshRenderers != null)
    {
      foreach (MeshRenderer meshRenderer in meshRenderers)
      {
        meshRenderer.enabled = true;
      }
    }
    meshRenderers = _go.GetComponentsInChildren<MeshRenderer>();
    time = _time;
    freq = _freq;
    enabled = true;
  }

  private void Update()
  {
    time -= Time.deltaTime;
    if (time < 0f)
    {
      time = 0f;
    }
    // With freq 0.5 and time 1.2, (int)2.4 is 2, which is even, so the renderers are shown.
    bool visible = (int)(time / freq) % 2 == 0;
    if (time == 0f)
    {
      visible = true;
      enabled = false;
    }
    foreach (MeshRenderer meshRenderer in meshRenderers)
    {
      meshRenderer.enabled = visible;
    }
  }
}
