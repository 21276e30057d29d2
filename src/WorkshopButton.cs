/*
 * Keeps the list of parts the player can upgrade right now for the current build's category. The
 * list is rebuilt when the button is enabled and whenever the CheckPartAvariable message arrives
 * while it is enabled. A part counts if its data exists, it is not being delivered, it has a level
 * left, that level's tier is unlocked, and a currency with a nonzero price covers the cost.
 * Contains and GetNParts query the last list built, and both give false or 0 before the first
 * Refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorkshopButton : MonoBehaviour
{
	public BoundingBoxButton button;

	private List<StateWorkshopParts.Item> parts;

	public List<StateWorkshopParts.Item> Parts
	{
		get { return parts; }
	}

	void OnEnable()
	{
		Messenger.AddEvent("CheckPartAvariable", Refresh);
		Refresh();
	}

	void OnDisable()
	{
		// Unsubscribing here keeps the message from refreshing a disabled button.
		Messenger.RemoveCalls("CheckPartAvariable", Refresh);
	}

	public void Refresh()
	{
		SaveGame _save = Blackboard.Instance.saveGame;
		Blackboard.ScenarioType _category = (Blackboard.ScenarioType)BuildManager.Instance.GetIntBuild();
		int _highestTier = _save.careerProgression.GetHighestTier();

		List<StateWorkshopParts.Item> _parts = new List<StateWorkshopParts.Item>();

		foreach(string _partName in VehicleSpecs.GetAttributes(_category, false))
		{
			int _size = Blackboard.Instance.vehicleSpecs.GetSize(_category, _partName);

			for(int i = 0; i < _size; i++)
			{
				SaveGame.VehiclePartsStatus.Status _status = _save.vehiclePartsStatus.Get(_category, _partName, i);
				VehicleSpecs.PartSpec _spec = Blackboard.Instance.vehicleSpecs.GetPartSpec(_category, _partName, i);

				// A status level at or past the level count means the part is fully upgraded.
				if(_spec == null || _status.IsBeingDelivered() || _status.GetLevel() >= _spec.levels.Count)
					continue;

				// The status level counts levels owned, and GetLevel is 1-based; so with 3 levels,
				// status 2 reads levels[2], and status 3 was skipped above.
				VehicleSpecs.PartSpec.Level _next = _spec.GetLevel(_status.GetLevel() + 1);

				if(_next.tier > _highestTier)
					continue;

				// A price of 0 means that currency is not offered, so a level priced only in
				// prize2 needs money2.
				if((_next.cost.prize1 > 0 && _save.money >= _next.cost.prize1) || (_next.cost.prize2 > 0 && _save.money2 >= _next.cost.prize2))
					_parts.Add(new StateWorkshopParts.Item(_category, _partName, i));
			}
		}

		// The list is swapped in whole, so callers never see a half-built list.
		parts = _parts;
	}

	public bool Contains(Blackboard.ScenarioType _category, string _partName, int _partIdx)
	{
		return parts != null && parts.Exists(_item => _item.category == _category && _item.partName == _partName && _item.partIdx == _partIdx);
	}

	public int GetNParts(Blackboard.ScenarioType _category, string _partName)
	{
		return parts == null ? 0 : parts.FindAll(_item => _item.category == _category && _item.partName == _partName).Count;
	}
}
