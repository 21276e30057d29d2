/*
 * Instantiates a boat for WATER or a car otherwise and seats it at this object's origin with no
 * rotation and unit scale. The neon shadow and skid marks are then set up from the part map.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarPreview : MonoBehaviour
{
	public Renderer neonShadow;
	public Renderer skidMarks;

	public void Set(Blackboard.ScenarioType _category, Dictionary<string, int> _parts, bool _showNeon, bool _showSkid)
	{
		Transform _vehicle = _category == Blackboard.ScenarioType.WATER ? BoatParts.CreateBoat(_parts).transform : CarParts.CreateCar(_category, _parts).transform;

		_vehicle.parent = transform;
		_vehicle.localPosition = Vector3.zero;
		_vehicle.localRotation = Quaternion.identity;
		_vehicle.localScale = Vector3.one;

		neonShadow.gameObject.SetActive(_showNeon);
		if(_showNeon)
			neonShadow.material.SetColor("_TintColor", TRN2Utils.neonColorsArray[_parts["neon"]]);

		// Boats never show skid marks.
		skidMarks.gameObject.SetActive(_showSkid && _category != Blackboard.ScenarioType.WATER);
		if(_showSkid)
			skidMarks.material.SetColor("_Color", TRN2Utils.colorsArray[_parts["skid"]]);
	}
}
