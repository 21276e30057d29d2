/*
 * Watches the current save game for vehicle-part deliveries whose date has passed. Each frame it
 * clears those parts' delivery dates in the save, saves once, then raises onProductDelivered for
 * each arrived item. The pending list is cached by Refresh and reloaded whenever the blackboard
 * holds a different save game object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DeliveryManager : MonoBehaviour {
	public delegate void OnProductDelivered(SaveGame.VehiclePartsStatus.DeliveryInfo _product);
	public event OnProductDelivered onProductDelivered = null;

	private SaveGame saveGame;
	private List<SaveGame.VehiclePartsStatus.DeliveryInfo> deliveries = new List<SaveGame.VehiclePartsStatus.DeliveryInfo>();

	void Start() {
		Refresh();
	}

	public void Refresh() {
		saveGame = Blackboard.Instance.saveGame;
		deliveries = saveGame.vehiclePartsStatus.GetPartsNotifications();
	}

	void Update() {
		// This is a reference comparison, so swapping in another save game object forces the
		// pending list to be reloaded.
		if(saveGame != Blackboard.Instance.saveGame)
			Refresh();

		DateTime now = DateTime.Now;
		List<SaveGame.VehiclePartsStatus.DeliveryInfo> arrived = deliveries.FindAll(d => d.deliveryDate <= now);
		if(arrived.Count == 0)
			return;

		foreach(SaveGame.VehiclePartsStatus.DeliveryInfo product in arrived) {
			deliveries.Remove(product);
			saveGame.vehiclePartsStatus.data[product.category][product.carPart][product.carPartIdx].deliveryDate = 0;
		}
		// Listeners are notified only after Save has run, once per arrived item.
		Blackboard.Instance.Save();

		foreach(SaveGame.VehiclePartsStatus.DeliveryInfo product in arrived) {
			if(onProductDelivered != null)
				onProductDelivered(product);
		}
	}
}
