/*
 * Keeps a HUD marker over a target seen by a 3D camera. Each LateUpdate takes the target, raised
 * by offset along the 3D camera's up axis, to a screen pixel, and casts a ray through the HUD
 * camera at that pixel. The marker is placed where the ray meets a plane facing that camera.
 */
using UnityEngine;

public class CarMarker : MonoBehaviour
{
  public Camera camHUD;
  public Camera cam3d;
  public Transform target;
  public float offset;
  public BravoText text;

  private void Start()
  {
  }

  private void LateUpdate()
  {
    if (target == null || cam3d == null || camHUD == null)
    {
      return;
    }
    Ray ray = camHUD.ScreenPointToRay(cam3d.WorldToScreenPoint(target.position + cam3d.transform.up * offset));
    Plane plane = new Plane(-camHUD.transform.forward, camHUD.transform.forward * 250f);
    // If the ray misses the plane, the marker stays where it was last placed.
    if (plane.Raycast(ray, out var enter))
    {
      transform.position = ray.GetPoint(enter);
    }
  }

  public void Set(Camera _camHUD, Camera _cam3d, Transform _target, float _offset)
  {
    camHUD = _camHUD;
    cam3d = _cam3d;
    target = _target;
    offset = _offset;
  }

  public void SetText(string _txt)
  {
    text.SetText(_txt);
  }

  public void SetColor(Color _topColor, Color _bottomColor)
  {
    EasyFontTextMesh textMesh = text.GetComponent<EasyFontTextMesh>();
    textMesh.FontColorTop = _topColor;
    textMesh.FontColorBottom = _bottomColor;
  }
}
