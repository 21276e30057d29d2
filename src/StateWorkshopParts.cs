/*
 * A main-menu state that lists vehicle parts in the bottom bar, previews the chosen part on the
 * menu car, and lets the player buy, upgrade, equip or rush delivery of it. One Set overload fills
 * the item list first; Enter then builds one thumbnail per item, and RefreshButtons lays pooled
 * markers (purchasable, border, equipped, lock) over the bar. SelectItem is the hub: it puts the
 * equipped mesh back on the previous item, swaps in the new part, recomputes stat bars and action
 * buttons, and moves the menu camera. Purchases and skips change the shared save game, refresh the
 * bar and save; Exit restores the equipped mesh and returns every pooled marker.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameAnalyticsSDK;

[System.Serializable]
public class StateWorkshopParts : MainMenuState{
	public CarSpecsBar2 speedBar;
	public CarSpecsBar2 accelBar;
	public CarSpecsBar2 handlingBar;
	public Transform buttonsNode;
	public BuyButton buyButton;
	public BuyButton upgradeButton;
	public BoundingBoxButton equipButton;
	public ButtonSkipUpgrade skipUpgradeButton;
	public BravoText warningTier;
	public Transform[] shadows;
	public Transform boatSupportShadow;
	public GameObject[] skidMarks;
	public GameObject stats;
	public ScrollList2 decalColorsScrollList;
	public GameObject decalColorButtonPrefab;
	public GameObject defaultBorder;
	public GameObject lockPrefab;
	public GameObject equippedIconPrefab;
	public GameObject purchasablePrefab;

	public AudioClip itemBoughtFx;
	public GameObject boughtParticles;

	public AudioClip itemEquippedFx;
	public GameObject sparkParticles;

	public BravoText partName;

	/// <summary>
	/// Index into items of the previewed entry; -1 means nothing is selected yet, which RestoreMesh
	/// and SelectItem check so they skip restoring the mesh and resetting the old border.
	/// </summary>
	private int selectedIdx = -1;
	private CarParts carWithSkinDisplaced = null;

	/// <summary>
	/// One entry in the list, identified by vehicle category, part name and index into that part's
	/// spec list; the same triple keys the save data and the spec lookups.
	/// </summary>
	public class Item{
		public Blackboard.ScenarioType category;
		public string partName;
		public int partIdx;

		public Item(Blackboard.ScenarioType _category, string _partName, int _partIdx){
			category = _category;
			partName = _partName;
			partIdx = _partIdx;
		}

		/// <summary>
		/// Decides where the back button goes: these names return to the customize-car state, every
		/// other name returns to the workshop.
		/// </summary>
		public bool IsCustomization(){
			if(partName == "decal" || partName == "spoilerColor" || partName == "skinColor" || partName == "skid" || partName == "neon")
				return true;
			else
				return false;
		}
	}

	private List<Item> items = new List<Item>();

	/// <summary>
	/// Buy and upgrade share OnBuyClicked, which tells them apart by the part's level. One color
	/// button is added per TRN2Utils.colorsArray entry in order, so a button's scroll-list index
	/// equals its color index, which OnDecalColorClicked relies on.
	/// </summary>
	public override void Init(MenuState2 _owner){
		base.Init(_owner);
		buyButton.onButtonClicked += OnBuyClicked;
		upgradeButton.onButtonClicked += OnBuyClicked;
		equipButton.onTouch += OnEquipClicked;
		skipUpgradeButton.onTimeFinished += OnDeliverDateReached;
		skipUpgradeButton.onSkipClicked += OnSkipClicked;
		for(int i=0; i<TRN2Utils.colorsArray.Length; i++){
			GameObject btn = Instantiate(decalColorButtonPrefab) as GameObject;
			btn.GetComponent<exSprite>().color = TRN2Utils.colorsArray[i];
			BoundingBoxButton bbBtn = btn.GetComponent<BoundingBoxButton>(); 
			bbBtn.onTouch += OnDecalColorClicked;
			decalColorsScrollList.AddItem(bbBtn);
		}
	}

	/// <summary>
	/// Each pass first returns every pooled instance of its prefab and then places fresh ones, so
	/// this can be called after any purchase or equip without stacking duplicate markers.
	/// </summary>
	void RefreshButtons(){
		TRN2Utils.ReturnAllPoolObjects(purchasablePrefab);
		for(int i=0; i<items.Count; i++){
			if(owner.barTop.workshopButton.Contains(items[i].category, items[i].partName, items[i].partIdx)){
				Transform obj = PoolManager.Get(purchasablePrefab, Vector3.zero, Quaternion.identity).transform;
				obj.gameObject.SetActive(true);
				obj.parent = owner.bottomBar.GetSeparatorAtPos(i+1);
				obj.localPosition = new Vector3(-13f, 168.87f, 0);
				obj.FindChild("Text").GetComponent<BravoText>().SetText("!");
			}
		}
		
		// Borders are parented under options[i], so the options array built in Enter must exist
		// before this runs; the selected item gets the blue highlight and the rest are reset to
		// white.
		TRN2Utils.ReturnAllPoolObjects(defaultBorder);
		for(int i=0; i<items.Count; i++){
			exSpriteBorder e = PoolManager.Get(defaultBorder, Vector3.zero, Quaternion.identity).GetComponent<exSpriteBorder>();
			e.gameObject.SetActive(true);
			e.transform.parent = options[i];
			e.transform.localPosition = -Vector3.back * 100f;
			e.width = owner.bottomBar.GetItemW(); 
			if(i == selectedIdx)
				e.color = TRN2Utils.Color256(3, 120, 174);
			else
				SetBorderColor(i);
		}
		
		TRN2Utils.ReturnAllPoolObjects(equippedIconPrefab);
		for(int i=0; i<items.Count; i++){
			// The equipped icon goes on the item whose index matches the part saved as selected
			// for its category and part name.
			if(Blackboard.Instance.saveGame.selectedPart.Get(items[i].category, items[i].partName) == items[i].partIdx){
				Transform obj = owner.bottomBar.GetSeparatorAtPos(i);
				GameObject icon = PoolManager.Get(equippedIconPrefab, obj.position - Vector3.forward * 40f, Quaternion.identity);
				icon.SetActive(true);
				icon.transform.parent = obj;	
			}
		}

		TRN2Utils.ReturnAllPoolObjects(lockPrefab);
		for(int i=0; i<items.Count; i++){
			SaveGame.VehiclePartsStatus.Status st = Blackboard.Instance.saveGame.vehiclePartsStatus.Get(items[i].category, items[i].partName, items[i].partIdx);
			// Level 0 means the part is not owned yet, so it gets a lock icon.
			if(st.level == 0){
				Transform obj = owner.bottomBar.GetSeparatorAtPos(i);
				GameObject icon = PoolManager.Get(lockPrefab, obj.position - Vector3.forward * 40f, Quaternion.identity);
				icon.SetActive(true);
				icon.transform.parent = obj;
			}
		}
	}

	/// <summary>
	/// Keeps the caller's list itself rather than a copy, so the Clear in the other overloads
	/// empties the caller's list too.
	/// </summary>
	public void Set(List<Item> _items){
		items = _items;
	}

	public void Set(Blackboard.ScenarioType _category, string _partName){
		items.Clear();
		int size = Blackboard.Instance.vehicleSpecs.GetSize(VehicleSpecs.CategoryToStr( _category), _partName);
		string[] commonAttributes = VehicleSpecs.GetCommonAttributes();
		// Parts outside the common attributes are listed in index order; common ones list owned
		// parts (level not 0) first, then unowned, each group in index order. Example: levels
		// 0,2,0,1 for indices 0 to 3 give the order 1, 3, 0, 2.
		if(Array.IndexOf(commonAttributes, _partName) == -1){
			for(int i=0; i<size; i++)
				items.Add(new Item(_category, _partName, i));
		}
		else{
			for(int i=0; i<size; i++){	
				SaveGame.VehiclePartsStatus.Status st = Blackboard.Instance.saveGame.vehiclePartsStatus.Get(_category, _partName, i);
				if(st.GetLevel() != 0)
					items.Add(new Item(_category, _partName, i));
			}
			for(int i=0; i<size; i++){
				SaveGame.VehiclePartsStatus.Status st = Blackboard.Instance.saveGame.vehiclePartsStatus.Get(_category, _partName, i);
				if(st.GetLevel() == 0)
					items.Add(new Item(_category, _partName, i));
			}
		}
	}

	/// <summary>
	/// Collects every part of the category whose first level belongs to the given tier, across all
	/// attributes.
	/// </summary>
	public void Set(Blackboard.ScenarioType _category, int _tier){
		items.Clear();
		List<string> categoryArray = VehicleSpecs.GetAttributes(_category, false);
		// decalColor is left out, so it never becomes an item here.
		categoryArray.Remove("decalColor");

		foreach(string attribute in categoryArray){
			int partSize = Blackboard.Instance.vehicleSpecs.GetSize(_category, attribute);
			for(int idx=0; idx<partSize; idx++){
				VehicleSpecs.PartSpec spec = Blackboard.Instance.vehicleSpecs.GetPartSpec(_category, attribute, idx);
				// Only the tier of the first level is compared, so a part whose later levels are
				// in higher tiers is still listed under its starting tier.
				if(spec.levels[0].tier == _tier)
					items.Add(new Item(_category, attribute, idx));
			}
		}
	}

	public override void Enter(){
		selectedIdx = -1;
		// Thumbnails are rebuilt on every entry from the current items, with a size taken from the
		// bottom bar's height minus 50.
		options = new Transform[items.Count];
		for(int i=0; i<options.Length; i++){
			options[i] = TRN2Utils.GetThumbnail(items[i].category, items[i].partName, items[i].partIdx, owner.bottomBar.transform.position.y - owner.bottomBar.bottomRight.transform.position.y - 50);
			TRN2Utils.ChangeLayerRecursively(options[i].gameObject, LayerMask.NameToLayer("HUD"));
			VehicleSpecs.PartSpec spec = Blackboard.Instance.vehicleSpecs.GetPartSpec(items[i].category, items[i].partName, items[i].partIdx);
			int highestTier = Blackboard.Instance.saveGame.careerProgression.GetHighestTier();
			// Parts whose starting tier is above the highest tier reached have their first child
			// moved 300 units along world +Z.
			if(spec.levels[0].tier > highestTier)
				options[i].GetChild(0).transform.Translate(-Vector3.back * 300, Space.World);
		}

		base.Enter();
		RefreshButtons();
		// Selecting index 0 and then reading items[selectedIdx] requires at least one item; an
		// empty list throws here.
		SelectItem(0);

		// A decal list raises every button under buttonsNode by 80; Exit moves them back down by
		// 80 when the selected item is a decal.
		if(items[selectedIdx].partName == "decal"){
			foreach(Transform t in buttonsNode){
				t.transform.Translate(0, 80f, 0);
			}
		}
	}

	/// <summary>
	/// Reapplies the equipped index for the selected item's part, so a previewed but unequipped
	/// part leaves the car; it must run before selectedIdx changes, because it reads the old item.
	/// </summary>
	private void RestoreMesh(){
		if(selectedIdx != -1){
			// RESTORE THE ORIGINAL MESH
			int partId = Blackboard.Instance.saveGame.selectedPart.Get(items[selectedIdx].category, items[selectedIdx].partName);
			UpdatePart(owner.carParts[(int)items[selectedIdx].category], items[selectedIdx].partName, partId);
			
			// LOWER THE CAR IF IT HAS A JACK
			CarJack jack = owner.carParts[(int)items[selectedIdx].category].GetComponent<CarJack>();
			if(jack != null)
				jack.direction = CarJack.Direction.Down;

			// HIDE THE SKID MARKS
			if(items[selectedIdx].category != Blackboard.ScenarioType.WATER){
				skidMarks[(int)items[selectedIdx].category].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Resets one bar item's border to plain white.
	/// </summary>
	private void SetBorderColor(int _idx){
		exSpriteBorder sb = owner.bottomBar.GetItem(_idx).GetComponentInChildren<exSpriteBorder>();
		sb.color = TRN2Utils.Color256(255, 255, 255);
	}

	/// <summary>
	/// Finds the item by its category, part name and index and selects it; if none matches, nothing
	/// changes.
	/// </summary>
	public void SelectItem(Blackboard.ScenarioType _category, string _partName, int _idx){
		for(int i=0; i<items.Count; i++){
			Item item = items[i];
			if(item.category == _category && item.partName == _partName && item.partIdx == _idx){
				SelectItem(i);
				return;
			}
		}
	}

	/// <summary>
	/// Order matters: the old item's mesh is restored before selectedIdx moves, then the new part
	/// is shown and the buttons are rebuilt against it.
	/// </summary>
	private void SelectItem(int _idx){
		RestoreMesh();
		int previousIdx = selectedIdx;
		selectedIdx = _idx;
		UpdatePart(owner.carParts[(int)items[selectedIdx].category], items[selectedIdx].partName, items[selectedIdx].partIdx);
		UpdateButtonsAndStats();
		
		if(previousIdx != -1){
			SetBorderColor(previousIdx);
		}
		exSpriteBorder sb = owner.bottomBar.GetItem(_idx).GetComponentInChildren<exSpriteBorder>();
		sb.color = TRN2Utils.Color256(3, 120, 174);

		Blackboard.ScenarioType category =  items[selectedIdx].category; 
		string partName = items[selectedIdx].partName;
		VehicleParts part = owner.carParts[(int)category];
		// The current orbit angle is saved because menuCamera.Set changes it; it is put back below
		// when the new item has the same category and part name, so browsing within one part type
		// keeps the view.
		Vector2 previousAngle = owner.menuCamera.Angle;
		// Each case aims the menu camera at the part's transform with its own framing values; part
		// names without a case leave the camera as it was.
		switch(part.category){
		case Blackboard.ScenarioType.F1:
		case Blackboard.ScenarioType.DIRT:
			CarParts carPart = ((CarParts)part);
			switch(partName){
			case "skin":	owner.menuCamera.Set(carPart.chassis.transform, 1.35f, new Vector2(90f, 0f), new Vector2(0.72f, 0.45f)); break;
			case "chassis": owner.menuCamera.Set(carPart.chassis.transform, 1.3f, new Vector2(123f, 48f), new Vector2(0.68f, 0.5f)); break;
			case "engine": 	owner.menuCamera.Set(carPart.engine.transform, 0.65f, Vector2.zero, new Vector2(0.7f, 0.47f)); break;
			case "wheel": 	owner.menuCamera.Set(carPart.wheels[0].transform, 0.5f, new Vector2(45f, 0f), new Vector2(0.74f, 0.55f)); break;
			case "spoiler": owner.menuCamera.Set(carPart.spoiler.transform, 0.75f, new Vector2(180, -30), new Vector2(0.69f, 0.4f)); break;
			// A decal whose "decals/decal_N" resource does not load uses a slightly different last
			// value; this is the same test that shows the decal color bar in
			// UpdateButtonsAndStats.
			case "decal": 	if(items[selectedIdx].partIdx != 0 && Resources.Load("decals/decal_" + items[selectedIdx].partIdx) == null)
				owner.menuCamera.Set(part.transform, 1.35f, new Vector2(130f, 0f), new Vector2(0.68f, 0.57f)); 
			else
				owner.menuCamera.Set(part.transform, 1.35f, new Vector2(130f, 0f), new Vector2(0.68f, 0.54f)); break;
			case "spoilerColor": 
			case "skinColor":
			case "neon": 	owner.menuCamera.Set(part.transform, 1.35f, new Vector2(130f, 0f), new Vector2(0.5f, 0.54f)); break;
			case "skid": 	owner.menuCamera.Set(carPart.wheels[2].transform, 1.35f, new Vector2(134, 56f), new Vector2(0.35f, 0.45f)); break;
			}
			break;
			
		case Blackboard.ScenarioType.WATER:
			BoatParts boatPart = ((BoatParts)part);
			switch(partName){
			case "chassis": owner.menuCamera.Set(boatPart.chassis.transform, 1.25f, new Vector2(100f, -60f), new Vector2(0.75f, 0.5f)); break;
			case "engine": 	owner.menuCamera.Set(boatPart.engine.transform, 0.36f, Vector2.zero, new Vector2(0.72f, 0.45f)); break;
			case "blade": 	owner.menuCamera.Set(boatPart.blade.transform, 0.5f, new Vector2(45f, 0f), new Vector2(0.75f, 0.75f)); break;
			case "spoiler": owner.menuCamera.Set(boatPart.spoiler.transform, 0.95f, new Vector2(180, -30), new Vector2(0.73f, 0.4f)); break;
			case "decal": 	if(items[selectedIdx].partIdx != 0 && Resources.Load("decals/decal_" + items[selectedIdx].partIdx) == null)
				owner.menuCamera.Set(part.transform, 1.35f, new Vector2(130, 0), new Vector2(0.75f, 0.69f));
			else
				owner.menuCamera.Set(part.transform, 1.35f, new Vector2(130, 0), new Vector2(0.75f, 0.6f));  break;
			case "skinColor": 
			case "spoilerColor": 
			case "skid": 
			case "neon": owner.menuCamera.Set(part.transform, 1.35f, new Vector2(130, 0), new Vector2(0.5f, 0.6f)); break;
			}
			break;
		}

		if(previousIdx != -1){
			if((items[previousIdx].category == items[selectedIdx].category) && 
			   (items[previousIdx].partName == items[selectedIdx].partName))
				owner.menuCamera.Angle = previousAngle;
		}

		// On cars the jack is raised for chassis and engine, and RestoreMesh lowers it again on
		// the next change.
		if(category != Blackboard.ScenarioType.WATER){
			if(partName == "chassis" || partName == "engine")
				part.GetComponent<CarJack>().direction = CarJack.Direction.Up;

		}

		// Skid marks are visible only while the skid part is selected.
		if(items[selectedIdx].category != Blackboard.ScenarioType.WATER)
			skidMarks[(int)part.category].SetActive(partName == "skid");
	}

	/// <summary>
	/// Hides every action widget, then turns on at most one: equip, skip delivery, tier warning,
	/// buy or upgrade.
	/// </summary>
	private void UpdateButtonsAndStats(){
		VehicleParts car = owner.carParts[(int)items[selectedIdx].category];
		string partName = items[selectedIdx].partName;
		int idx = items[selectedIdx].partIdx;

		// set mark as viewed
		owner.bottomBar.MarkItem(selectedIdx);
		
		// Update the stats and action buttons
		buyButton.gameObject.SetActive(false);
		upgradeButton.gameObject.SetActive(false);
		equipButton.gameObject.SetActive(false);
		skipUpgradeButton.gameObject.SetActive(false);
		warningTier.gameObject.SetActive(false);

		// The stat bars appear only for non-common attributes; the decal color bar appears only
		// for a decal with index not 0 whose decal resource does not load.
		stats.SetActive(Array.IndexOf(VehicleSpecs.GetCommonAttributes(), partName) == -1);

		// enable decal color bar
		decalColorsScrollList.gameObject.SetActive(partName == "decal" && idx != 0 && Resources.Load("decals/decal_" + idx) == null);

		// compute new performance
		Blackboard.RaceConfig.CPUSettings previousSettings, newSettings;
		// The preview stats come from a copy of the equipped parts with this part swapped in, so
		// the saved selection is not touched.
		Dictionary<string, int> parts = Blackboard.Instance.saveGame.selectedPart.GetParts(car.category);
		previousSettings = TRN2Utils.GetCarSpecs(car.category, parts);
		Dictionary<string, int> newParts = new Dictionary<string, int>(parts);
		newParts[partName] = idx;
		newSettings = TRN2Utils.GetCarSpecs(car.category, newParts);

		SaveGame.VehiclePartsStatus.Status st = Blackboard.Instance.saveGame.vehiclePartsStatus.Get(car.category, partName, idx);
		VehicleSpecs.PartSpec spec = Blackboard.Instance.vehicleSpecs.GetPartSpec(car.category, partName, idx);
		

		// An owned part that is not equipped offers Equip. Otherwise, below the last level, the
		// part either shows its delivery countdown or offers its next level. An owned, equipped,
		// fully upgraded part shows no action.
		if((st.GetLevel() > 0) && (idx != parts[partName])){
			equipButton.gameObject.SetActive(true);
		}
		else if(st.GetLevel() != spec.levels.Count){
			if(st.IsBeingDelivered()){
				skipUpgradeButton.Set(st.deliveryDate, spec.GetLevel(st.GetLevel() + 1).cost.skip);
			}
			else{
				VehicleSpecs.PartSpec.Level lvl = spec.GetLevel(st.GetLevel() + 1);
				// The next level is gated by career tier; "%" in the message becomes tier + 1, so
				// tier 2 is shown as 3.
				if(lvl.tier > Blackboard.Instance.saveGame.careerProgression.GetHighestTier()){
					string str = LocalizationManager.getInstance().GetText("CAR_LOCKED_BY_TIER");
					str = str.Replace("%", "" + (lvl.tier + 1));
					warningTier.SetText(str);
					warningTier.gameObject.SetActive(true);
				}
				else if(st.GetLevel() == 0){
					buyButton.Set(lvl.cost.prize1, lvl.cost.prize2);
				}
				else{
					upgradeButton.Set(lvl.cost.prize1, lvl.cost.prize2);

					// For an upgrade, the preview adds the gap between the next and current level.
					// Example: speed 10 at level 1 and 14 at level 2 adds 4 to the new speed.
					newSettings.speed += spec.GetLevel(st.GetLevel() + 1).speed - spec.GetLevel(st.GetLevel()).speed;
					newSettings.accel += spec.GetLevel(st.GetLevel() + 1).acceleration - spec.GetLevel(st.GetLevel()).acceleration;
					newSettings.stiffness += spec.GetLevel(st.GetLevel() + 1).handling - spec.GetLevel(st.GetLevel()).handling;
				}
			}
		}

		speedBar.Set(previousSettings.speed, newSettings.speed);
		accelBar.Set(previousSettings.accel, newSettings.accel);
		handlingBar.Set(previousSettings.stiffness, newSettings.stiffness);
		this.partName.SetText(spec.name);
	}

	/// <summary>
	/// Maps the part name to the setter on CarParts or BoatParts; "skin" and "wheel" exist only for
	/// cars and "blade" only for boats, and an unmatched name changes nothing.
	/// </summary>
	private void UpdatePart(VehicleParts _selectedCar, string _partName, int _idx){
		Action<int> functionPart = null;
		if(_selectedCar.GetComponent<CarParts>()){
			CarParts carParts = (CarParts)_selectedCar;
			switch(_partName){
			case "chassis": 	functionPart = carParts.SetChassis; break;
			case "engine": 		functionPart = carParts.SetEngine; break;
			case "skin": 		functionPart = carParts.SetSkin; break;
			case "wheel":		functionPart = carParts.SetWheels; break;
			case "spoiler":  	functionPart = carParts.SetSpoiler; break;
			case "decal":		functionPart = carParts.SetDecal; break;
			case "skinColor": 	functionPart = carParts.SetSkinColor; break;
			case "spoilerColor":functionPart = carParts.SetSpoilerColor; break;
			case "skid":		functionPart = carParts.SetSkidColor; break;
			case "neon":		functionPart = carParts.SetNeonColor; break;
			}
		}
		else if(_selectedCar.GetComponent<BoatParts>()){
			BoatParts boatParts = (BoatParts)_selectedCar;

			switch(_partName){
			case "chassis": 	functionPart = boatParts.SetChassis; break;
			case "engine": 		functionPart = boatParts.SetEngine; break;
			case "blade":		functionPart = boatParts.SetBlade; break;
			case "spoiler":  	functionPart = boatParts.SetSpoiler; break;
			case "decal":		functionPart = boatParts.SetDecal; break;
			case "skinColor": 	functionPart = boatParts.SetSkinColor; break;
			case "spoilerColor":functionPart = boatParts.SetSpoilerColor; break;
			case "skid":		functionPart = boatParts.SetSkidColor; break;
			case "neon":		functionPart = boatParts.SetNeonColor; break;
			}
		}

		if(functionPart != null){
			functionPart(_idx);
			// After the swap, a car is moved along its own down axis by the gap between its
			// bounds' bottom (center.y minus half of size.y) and its pivot's y. Example: bottom at
			// 0.3 with pivot at 0 moves it 0.3 down.
			if(_selectedCar.category != Blackboard.ScenarioType.WATER){
				Bounds b = TRN2Utils.GetBounds(_selectedCar.gameObject);
				_selectedCar.transform.Translate(-Vector3.up * (b.center.y - b.size.y/2f - owner.carPivots[(int)_selectedCar.category].transform.position.y));
			}

			// Neon tints the vehicle's shadow flash with the neon color; a boat also tints its
			// support shadow.
			if(_partName == "neon"){
				int idx = (int)_selectedCar.category;
				shadows[idx].GetComponent<FlashColorEffect>().Set(TRN2Utils.neonColorsArray[_selectedCar.neon]);
				if(idx == (int)Blackboard.ScenarioType.WATER)
					boatSupportShadow.GetComponent<FlashColorEffect>().Set(TRN2Utils.neonColorsArray[_selectedCar.neon]);
			}

			// The skid color is applied to the skid-mark material of that vehicle category.
			if(_partName == "skid" && _selectedCar.category != Blackboard.ScenarioType.WATER){
				int idx = (int)_selectedCar.category;
				skidMarks[idx].GetComponent<Renderer>().material.SetColor("_Color", TRN2Utils.colorsArray[_selectedCar.skid]);
			}
		}
	}

	public override void OnOptionClicked(int _idx, Transform _option){
		SelectItem(_idx);
	}
	
	/// <summary>
	/// Equips the selected part, saves, plays sparks at the camera target, then rebuilds the
	/// buttons and markers so the equip button hides and the equipped icon moves.
	/// </summary>
	public void OnEquipClicked(BoundingBoxButton _button){
		Blackboard.Instance.saveGame.selectedPart.Set(items[selectedIdx].category, items[selectedIdx].partName, items[selectedIdx].partIdx);
		Blackboard.Instance.Save();
		SoundManager.Instance.Play2DSound(itemEquippedFx);
		GameObject obj = PoolManager.Get(sparkParticles, owner.menuCamera.target.position, Quaternion.Euler(0,0,0));
		ParticleSystem part = obj.GetComponent<ParticleSystem>();
		part.gameObject.SetActive(true);
		UpdateButtonsAndStats();
		RefreshButtons();
	}
	
	/// <summary>
	/// Currency type 0 pays prize1 from money, any other value pays prize2 from money2; without
	/// enough funds the coin popup for that currency opens and nothing else changes.
	/// </summary>
	public void OnBuyClicked(int _currencyType){
		SaveGame.VehiclePartsStatus.Status st = Blackboard.Instance.saveGame.vehiclePartsStatus.Get(items[selectedIdx].category, items[selectedIdx].partName, items[selectedIdx].partIdx);
		VehicleSpecs.PartSpec spec = Blackboard.Instance.vehicleSpecs.GetPartSpec(items[selectedIdx].category, items[selectedIdx].partName, items[selectedIdx].partIdx);
		VehicleSpecs.Cost cost = spec.GetLevel(st.GetLevel() + 1).cost;
		bool paid = false;
		if(_currencyType == 0){
			if(Blackboard.Instance.saveGame.money >= cost.prize1){
				Blackboard.Instance.saveGame.money -= cost.prize1;
				paid = true;
			}
			
			else{
				TRN2Utils.ShowCoinsPopUp(0);	
			}
		}
		else{
			if(Blackboard.Instance.saveGame.money2 >= cost.prize2){
				Blackboard.Instance.saveGame.money2 -= cost.prize2;
				paid = true;
			}
			
			else{
				TRN2Utils.ShowCoinsPopUp(1);
			}
		}
		
		if(paid){

			Blackboard.Instance.saveGame.upgragesCount++;

			if(_currencyType == 0)
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coin", cost.prize1, "buyPiece", items[selectedIdx].partName);
			else
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Diamond", cost.prize2, "buyPiece", items[selectedIdx].partName);
			
			// The level is raised first, so the delay below is read from the level just bought.
			st.level++;
			owner.barTop.workshopButton.Refresh();

			if(_currencyType == 0){
				int delay = spec.GetLevel(st.GetLevel()).cost.delay;
				if(delay != 0){
					// Only coin purchases with a non-zero delay get a delivery date, stored as
					// ticks of now plus delay seconds; diamond purchases never set one here.
					st.deliveryDate = DateTime.Now.Add(new TimeSpan(0, 0, delay)).Ticks;
					owner.deliveryManager.Refresh();
				}	
			}
			// The part is equipped at once only when no delivery date is pending.
			if(st.deliveryDate == 0)
				Blackboard.Instance.saveGame.selectedPart.Set(items[selectedIdx].category, items[selectedIdx].partName, items[selectedIdx].partIdx);
			
			SoundManager.Instance.Play2DSound(itemBoughtFx);
			GameObject obj = PoolManager.Get(boughtParticles, owner.menuCamera.target.position - Vector3.up * 0.25f, Quaternion.Euler(90,0,0));
			ParticleSystem part =  obj.GetComponent<ParticleSystem>();
			part.gameObject.SetActive(true);
			UpdateButtonsAndStats();
			RefreshButtons();
			
			Blackboard.Instance.Save();
		}
	}

	/// <summary>
	/// Rushing a delivery costs the skip price in money2, clears the delivery date, equips the part
	/// and saves; without enough money2 the popup opens instead.
	/// </summary>
	public void OnSkipClicked(){
		SaveGame.VehiclePartsStatus.Status st = Blackboard.Instance.saveGame.vehiclePartsStatus.Get(items[selectedIdx].category, items[selectedIdx].partName, items[selectedIdx].partIdx);
		VehicleSpecs.PartSpec spec = Blackboard.Instance.vehicleSpecs.GetPartSpec(items[selectedIdx].category, items[selectedIdx].partName, items[selectedIdx].partIdx);
		int skipValue = spec.GetLevel(st.GetLevel() + 1).cost.skip;
		if(Blackboard.Instance.saveGame.money2 >= skipValue){
			Blackboard.Instance.saveGame.instantDeliveryUsed++;
			Blackboard.Instance.saveGame.money2 -= skipValue;
			st.deliveryDate = 0;
			owner.deliveryManager.Refresh();
			SoundManager.Instance.Play2DSound(itemBoughtFx);
			
			Blackboard.Instance.saveGame.selectedPart.Set(items[selectedIdx].category, items[selectedIdx].partName, items[selectedIdx].partIdx);
			UpdateButtonsAndStats();
			RefreshButtons();
			Blackboard.Instance.Save();
		}
		else
			TRN2Utils.ShowCoinsPopUp(1);
	}

	/// <summary>
	/// The scroll-list index doubles as the color index, applied to owner.selectedCar and stored
	/// under "decalColor".
	/// </summary>
	public void OnDecalColorClicked(UIControl _button){
		int idx = decalColorsScrollList.GetIndex(_button);
		owner.selectedCar.SetDecalColor(idx);

		Blackboard.Instance.saveGame.selectedPart.Set(owner.selectedCar.category, "decalColor", idx);
	}
	
	/// <summary>
	/// When the delivery countdown ends, the buttons are rebuilt so the pending part offers its
	/// next action.
	/// </summary>
	public void OnDeliverDateReached(){
		UpdateButtonsAndStats();
	}

	/// <summary>
	/// Customization items return to the customize-car state; other parts set the selected car to
	/// the item's vehicle first and return to the workshop.
	/// </summary>
	public override void OnBackClicked(BoundingBoxButton _button){
		if(items[selectedIdx].IsCustomization()){
			owner.fsm.ChangeState(owner.stateWorkshopCustomizeCar);
		}
		else{
			owner.selectedCar = owner.carParts[(int)items[selectedIdx].category];
			owner.fsm.ChangeState(owner.stateWorkshop);
		}
	}

	/// <summary>
	/// The button shift is undone before anything else. RestoreMesh runs after base.Exit and still
	/// reads selectedIdx, so it must not be reset before this point.
	/// </summary>
	public override void Exit(){
		if(items[selectedIdx].partName == "decal"){
			foreach(Transform t in buttonsNode){
				t.transform.Translate(0, -80, 0);
			}
		}
		options = null;
		base.Exit();
		RestoreMesh();

		TRN2Utils.ReturnAllPoolObjects(lockPrefab);
		TRN2Utils.ReturnAllPoolObjects(equippedIconPrefab);
		TRN2Utils.ReturnAllPoolObjects(purchasablePrefab);
		TRN2Utils.ReturnAllPoolObjects(defaultBorder);
		// Runs after every pooled marker has been returned, so assets that are no longer
		// referenced can be unloaded.
		Resources.UnloadUnusedAssets();
		options = null;
	}
}
