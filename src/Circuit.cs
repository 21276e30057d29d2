/*
 * Turns a spline or a point list into a closed loop of points. For each point it stores a tangent,
 * a sideways vector, the unit direction and length of the next segment, and the distance along the
 * loop. Every getter wraps its index with the point count, so any Set method must run before the
 * getters are used. SetFromProjection snaps one spline's points onto another, and GetDistance
 * extends distances over any number of laps. SetTransformOnGoalPos uses those negative distances
 * to place grid slots behind point 0.
 */
using UnityEngine;

public class Circuit
{
  public float offset;
  public int divs = 4;
  private Vector3[] points;
  private Vector3[] normals;
  private Vector3[] dirs;
  private Vector3[] cotgs;
  private float[] lengths;
  private float[] distances;

  public Circuit()
  {
  }

  public void Set(UniSplineComponent _uniSplineComponent)
  {
    UniSpline spline = _uniSplineComponent.Spline;
    Vector3[] generateDrawPoints = spline.GenerateDrawPoints(divs);
    // The last generated draw point is left out, so the loop closes from the last kept point back
    // to the first.
    points = new Vector3[generateDrawPoints.Length - 1];
    for (int i = 0; i < generateDrawPoints.Length - 1; i++)
    {
      points[i] = _uniSplineComponent.transform.localToWorldMatrix.MultiplyPoint(generateDrawPoints[i]);
    }
    Set(points);
  }

  public void Set(Vector3[] _points)
  {
    points = _points;
    normals = new Vector3[_points.Length];
    cotgs = new Vector3[_points.Length];
    for (int i = 0; i < _points.Length; i++)
    {
      // The two terms sum to p[i+1]-p[i-1], so this is the tangent through the neighbours; halving
      // it does not change the normalized result.
      normals[i] = ((GetPoint(i + 1) - _points[i] + (_points[i] - GetPoint(i - 1))) / 2f).normalized;
      // Keeps y and swaps x and z with a sign, a quarter-turn about the vertical axis, which gives
      // a vector across the track.
      cotgs[i] = new Vector3(-normals[i].z, normals[i].y, normals[i].x);
    }
    dirs = new Vector3[_points.Length];
    lengths = new float[_points.Length];
    distances = new float[_points.Length];
    for (int j = 0; j < _points.Length; j++)
    {
      dirs[j] = GetPoint(j + 1) - GetPoint(j);
      lengths[j] = dirs[j].magnitude;
      dirs[j].Normalize();
      distances[j] = ((j != 0) ? (distances[j - 1] + lengths[j - 1]) : 0f);
    }
    // Index 0 then holds the full lap length instead of 0. Example: lengths 2, 3, 4 give distances
    // [9, 2, 5].
    distances[0] = distances[_points.Length - 1] + lengths[_points.Length - 1];
  }

  public void SetFromProjection(UniSplineComponent _spline, UniSplineComponent _projection)
  {
    Circuit splineCircuit = new Circuit();
    splineCircuit.Set(_spline);
    Circuit projectionCircuit = new Circuit();
    projectionCircuit.Set(_projection);
    Vector3[] projectedPoints = new Vector3[splineCircuit.GetNPoints()];
    int projectionIdx = 0;
    for (int i = 0; i < splineCircuit.GetNPoints(); i++)
    {
      // Advances while the point lies beyond the next projection point along that point's tangent;
      // projectionIdx never resets, so the spline points must run in the same direction as the
      // projection.
      while (Vector3.Dot(-projectionCircuit.GetNormal(projectionIdx + 1), splineCircuit.GetPoint(i) - projectionCircuit.GetPoint(projectionIdx + 1)) < 0f)
      {
        projectionIdx++;
      }
      // Measures the point's offset along the tangent at the projection point and moves that far
      // along the segment direction.
      projectedPoints[i] = projectionCircuit.GetPoint(projectionIdx) + projectionCircuit.GetDir(projectionIdx) * Vector3.Dot(projectionCircuit.GetNormal(projectionIdx), splineCircuit.GetPoint(i) - projectionCircuit.GetPoint(projectionIdx));
    }
    Set(projectedPoints);
  }

  public int GetNPoints()
  {
    return points.Length;
  }

  public Vector3 GetPoint(int _idx)
  {
    return points[BravoMaths.Mod(_idx, points.Length)];
  }

  public Vector3 GetPoint(int _idx, float offset)
  {
    Vector3 point = points[BravoMaths.Mod(_idx, points.Length)];
    Vector3 side = points[BravoMaths.Mod(_idx + 1, points.Length)] - point;
    // Rotates the segment a quarter-turn about the vertical the other way from cotgs.
    side = new Vector3(side.z, side.y, -side.x).normalized;
    return point + side * offset;
  }

  public Vector3 GetNormal(int _idx)
  {
    return normals[BravoMaths.Mod(_idx, points.Length)];
  }

  public Vector3 GetDir(int _idx)
  {
    return dirs[BravoMaths.Mod(_idx, points.Length)];
  }

  public Vector3 GetCotg(int _idx)
  {
    return cotgs[BravoMaths.Mod(_idx, points.Length)];
  }

  public float GetLength(int _idx)
  {
    return lengths[BravoMaths.Mod(_idx, points.Length)];
  }

  public float GetDistance(int _idx)
  {
    if (_idx >= 0)
    {
      // Adds whole laps plus the in-lap distance. With lap 9 and distances [9,2,5], index 4 gives
      // 9+2=11, and index 3 gives 9+0=9.
      return distances[0] * (_idx / distances.Length) + ((BravoMaths.Mod(_idx, points.Length) == 0) ? 0f : distances[BravoMaths.Mod(_idx, points.Length)]);
    }
    float distance = distances[0] * ((-_idx - 1) / points.Length) + GetDistance(BravoMaths.Mod(_idx, points.Length));
    // Mirrors the point back by whole laps. With lap 9, index -1 maps to point 2 at 5 and returns
    // -4, index -3 returns -9, and index -4 returns -13.
    return -(distances[0] * Mathf.FloorToInt(distance / distances[0]) + (distances[0] - Mathf.Repeat(distance, distances[0])));
  }

  public void SetTransformOnGoalPos(Transform _t, int _idx)
  {
    // Slots are 1.5 units apart. The search stops at the first index whose distance is at or below
    // the target, and then interpolates toward index+1.
    float gridDistance = -1.5f * _idx;
    int pointIdx = -1;
    while (GetDistance(pointIdx) > gridDistance)
    {
      pointIdx--;
    }
    float segmentFraction = (gridDistance - GetDistance(pointIdx + 1)) / (GetDistance(pointIdx) - GetDistance(pointIdx + 1));
    _t.position = GetPoint(pointIdx + 1) + (GetPoint(pointIdx) - GetPoint(pointIdx + 1)) * segmentFraction;
    _t.rotation = Quaternion.LookRotation(GetPoint(pointIdx + 1) - GetPoint(pointIdx));
    // Even slots shift 0.75 right, odd slots shift left.
    _t.Translate(Vector3.right * 0.75f * ((_idx % 2 == 0) ? 1f : -1f), Space.Self);
    Ray ray = new Ray(_t.position, -Vector3.up);
    // Snaps to water surfaces or to 0.1 above ground; with no hit, the position stays as computed.
    if (Physics.Raycast(ray, out var hitInfo, float.PositiveInfinity, (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Water"))))
    {
      if (hitInfo.transform.gameObject.layer == LayerMask.NameToLayer("Water"))
      {
        _t.position = hitInfo.point;
      }
      else
      {
        _t.position = hitInfo.point + Vector3.up * 0.1f;
      }
    }
  }

  public void OnDrawGizmos()
  {
    OnDrawGizmos(0, points.Length);
  }

  public void OnDrawGizmos(int _start, int _end)
  {
    Gizmos.color = Color.red;
    for (int i = _start; i < _end; i++)
    {
      Gizmos.DrawLine(GetPoint(i, offset), GetPoint(i + 1, offset));
    }
    for (int j = _start; j < _end; j++)
    {
      Gizmos.color = Color.blue;
      // normals is indexed without wrapping, so _end must not exceed the point count.
      Gizmos.DrawLine(GetPoint(j, offset), GetPoint(j, offset) + normals[j]);
      Gizmos.color = Color.yellow;
      Gizmos.DrawLine(GetPoint(j, 0f) - GetCotg(j) * 3f, GetPoint(j, 0f) + GetCotg(j) * 3f);
    }
  }
}
