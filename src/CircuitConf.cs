/*
 * Unity component holding one circuit spline plus an array of further splines, as public fields
 * the Inspector serializes and can set.
 */
using UnityEngine;

public class CircuitConf : MonoBehaviour
{
  public UniSplineComponent circuit;
  public UniSplineComponent[] iaPaths;
}
