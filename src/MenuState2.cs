/*
 * Runs the menu scene. Start loads the save data, builds the three vehicles under their pivots,
 * wires the bar buttons and the part-availability message, adds an FSM component, hands this
 * object to every menu state through Init, and then picks the first state. The states call back
 * through the public fields and methods here, sharing fsm, carParts and selectedCar. These are
 * created in Start, so the states cannot use them before it runs. Product deliveries and new-part
 * checks open mechanic popups that can move the FSM to the workshop screens.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MenuState2 : MonoBehaviour
{
	public delegate void OnMatchesRefreshed();
	public event OnMatchesRefreshed onMatchesRefreshed = null;
	
	/// <summary>
	/// Handlers receive the message text from a failed match refresh request.
	/// </summary>
	public delegate void OnMatchesRefreshedFailed(string _error);
	public event OnMatchesRefreshedFailed onMatchesRefreshFailed = null;

	public BottomBar barBottom = null;
	public TopBar barTop = null;
	public Transform centerPivot = null;
	/// <summary>
	/// Indexed in step with carParts and with stateWorkshopParts.shadows, so it needs at least
	/// three entries.
	/// </summary>
	public Transform[] carPivots = null;
	public CameraManager cameraManager = null;
	public MenuCamera menuCamera = null;
	public MenuBottomBar bottomBar = null;
	public BoundingBoxButton backButton = null;
	public AudioClip music = null;
	public AudioClip changeTierSound;
	public WorkshopButton workshopButton = null;
	[HideInInspector]
	public VehicleParts[] carParts = null;
	[HideInInspector]
	public VehicleParts selectedCar = null;
	public FSM fsm = null;
	public StateMainMenu stateMainMenu = null;
	public StateWorkshopCarSelect stateWorkshopCarSelect = null;
	public StateWorkshop stateWorkshop = null;
	public StateWorkshopCustomizeCar stateWorkshopCustomizeCar = null;
	public StateWorkshopParts stateWorkshopParts = null;
	public StateOptions stateOptions = null;
	public StateAssynchMultiplayer stateAssynchMultiplayer = null;
	public StateFacebookMultiplayer stateFacebookMultiplayer = null;
	public StateCareer stateCareer = null;
	public StateGacha stateGacha = null;
	public StateShareScreenshot stateShareScreenshot = null;
	/// <summary>
	/// Both jump flags are read once in Start, which clears them after the requested state has been
	/// entered.
	/// </summary>
	public static bool jumpToMultiplayer = false;
	public static bool jumpToMap = false;	
	private static bool firstTime = true;
	private List<Match> matches;
	[HideInInspector]
	public DeliveryManager deliveryManager;
	private bool refreshingMatches;
	
	public List<Match> Matches{ get{return matches;} set{matches = value;} }
	
	private void Start()
	{
		Blackboard.Instance.AskForIntersital ();
		BravoMaths.SetCameraRenderRecursive(transform, cameraManager.GetComponent<Camera>());
		Blackboard.Instance.Load();
		
		MusicManager.Instance.Play(music);
		
		// GoToShop and OnSpannerClicked index this array with (int)ScenarioType or the build
		// number, so this creation order must match those values.
		carParts = new VehicleParts[3];
		carParts[0] = CarParts.CreateCar(Blackboard.ScenarioType.F1, Blackboard.Instance.saveGame.selectedPart.GetParts(Blackboard.ScenarioType.F1)).GetComponent<VehicleParts>();
		carParts[1] = CarParts.CreateCar(Blackboard.ScenarioType.DIRT, Blackboard.Instance.saveGame.selectedPart.GetParts(Blackboard.ScenarioType.DIRT)).GetComponent<VehicleParts>();
		carParts[2] = BoatParts.CreateBoat(Blackboard.Instance.saveGame.selectedPart.GetParts(Blackboard.ScenarioType.WATER)).GetComponent<VehicleParts>();
		
		for(int i = 0;i < carParts.Length;i++)
		{
			carParts[i].transform.parent = carPivots[i].transform;
			carParts[i].transform.localPosition = Vector3.zero;
			carParts[i].transform.localRotation = Quaternion.identity;
			carParts[i].transform.localScale = Vector3.one;
			
			if(carParts[i].category != Blackboard.ScenarioType.WATER)
			{
				Bounds bounds = TRN2Utils.GetBounds(carParts[i].gameObject);
				// Lowers the car so the bottom of its bounds sits at the pivot height. For
				// example, a bounds center y of 1.2, a size y of 1.0 and a pivot y of 0.5 put the
				// bottom at 0.7, so the car moves down by 0.2.
				carParts[i].transform.Translate(-Vector3.up * (bounds.center.y - bounds.size.y/2 - carPivots[i].transform.position.y));
				carParts[i].gameObject.AddComponent<CarJack>();
			}
			
			// The shadow under each vehicle flashes in that vehicle's neon color, kept in the
			// narrow 0.2 to 0.25 range.
			FlashColorEffect fce = stateWorkshopParts.shadows[i].gameObject.AddComponent<FlashColorEffect>();
			fce.Set(TRN2Utils.neonColorsArray[carParts[i].neon]);
			fce.minValue = 0.2f;
			fce.maxValue = 0.25f;
			
			if(i == 2)
			{
				fce = stateWorkshopParts.boatSupportShadow.gameObject.AddComponent<FlashColorEffect>();
				fce.Set(TRN2Utils.neonColorsArray[carParts[i].neon]);
				fce.minValue = 0.2f;
				fce.maxValue = 0.25f;
			}
			
			// Only the pivot matching the current build's vehicle stays visible; the other two are
			// hidden.
			if(i != BuildManager.Instance.GetIntBuild())
				carPivots[i].gameObject.SetActive(false);
		}
		
		bottomBar.onMenuResized += OnMenuResized;
		barTop.workshopButton.button.onTouch += new BoundingBoxButton.TouchHandler(OnSpannerClicked);
		barTop.gasButton.onTouch += new BoundingBoxButton.TouchHandler(OnFuelClicked);
		barTop.multiplayerGasButton.onTouch += new BoundingBoxButton.TouchHandler(OnFuelClicked);
		
		// Registered before the CheckPartAvariable call below, so that call reaches
		// NewPartsAvailable.
		Messenger.AddEvent("CheckPartAvariable", NewPartsAvailable);

		fsm = gameObject.AddComponent<FSM>();

		// The part check is skipped while free gacha rounds remain, because the gacha state is
		// shown first in that case.
		if(Blackboard.Instance.saveGame.gachaFreeRounds <= 0)
			Messenger.CallEvent("CheckPartAvariable");
		
		stateMainMenu.Init(this);
		stateWorkshopCarSelect.Init(this);
		stateWorkshop.Init(this);
		stateWorkshopParts.Init(this);
		stateWorkshopCustomizeCar.Init(this);
		stateOptions.Init(this);
		stateAssynchMultiplayer.Init(this);
		stateFacebookMultiplayer.Init(this);
		stateCareer.Init(this);
		stateGacha.Init(this);
		stateShareScreenshot.Init(this);
		
		if(firstTime)
		{
			firstTime = false;
		}
		
		// Priority of the starting state is a multiplayer jump, then pending free gacha rounds,
		// then a map jump, and otherwise the main menu.
		if(jumpToMultiplayer)
		{
			fsm.ChangeState(stateAssynchMultiplayer);
			jumpToMultiplayer = false;
		}
		else if(Blackboard.Instance.saveGame.gachaFreeRounds > 0)
		{
			fsm.ChangeState(stateGacha);
		}
		else if(jumpToMap)
		{
			fsm.ChangeState(stateMainMenu);
			
			// The main menu is entered first, and the career state replaces it on the following
			// frame.
			TRN2Utils.DoOnNextFrame(this, delegate() 
			{
				fsm.ChangeState(stateCareer);
				jumpToMap = false;
			});
		}
		else
		{
			fsm.ChangeState(stateMainMenu);
		}
	
		// A DeliveryManager must be on this same GameObject, or subscribing here fails with a null
		// reference.
		deliveryManager = GetComponent<DeliveryManager>();
		deliveryManager.onProductDelivered += OnProductDelivered;
	}
	
	public void CheckTier()
	{
		// Completion is judged on the highest tier, by comparing the current build's boss stage
		// with the boss race count in the first schedule entry. For example, a boss stage of 3
		// against 3 races counts as done, and if that tier is not the last one and the next tier
		// is still locked, the intro for the next tier plays.
		int tier = Blackboard.Instance.saveGame.careerProgression.GetHighestTier();
		CareerDef.Tier.TierRaces[] raceSchedule = Blackboard.Instance.careerDef.tier[tier].tierRaces;
		
		SaveGame.CareerProgression.TierProgression progression = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(tier);
		bool allCompleted = true;
		for (int i = 0; i < 1; ++i)
		{
			if (progression.Get((Blackboard.ScenarioType)BuildManager.Instance.GetIntBuild()).bossStage < raceSchedule[i].bossRaces.races.Length)
			{
				allCompleted = false;
				break;
			}
		}
		
		bool last = tier == Blackboard.Instance.careerDef.tier.Length - 1;
		
		if (allCompleted && !last && Blackboard.Instance.saveGame.careerProgression.GetTierProgression(tier+1).locked)
		{
			// Raises the popup minimum priority during the intro and resets it to 0 when the
			// intro's callback runs.
			TRN2PopUpManager.Instance.SetMinPriority(10);
			TierIntro tierIntro = (new GameObject("TierIntro")).AddComponent<TierIntro>();	
			tierIntro.Begin(this, tier+1, false, delegate() { TRN2PopUpManager.Instance.SetMinPriority(0); });
		}
	}
	
	private void OnDestroy()
	{
		Messenger.RemoveCalls("CheckPartAvariable", NewPartsAvailable);
	}
	
	public void RefreshMatches()
	{
		// The flag blocks overlapping refreshes. The failure callback dismisses the loading popup,
		// then reports the message and clears the flag.
		if(!refreshingMatches)
		{
			refreshingMatches = true;
		
			LoadingPopUp pop = TRN2Utils.ShowLoadingPopUp("REFRESHING_MATCHES");
			
			HTTPRequest.OnRequestFailed onRequestFailed = delegate(int _status, int _code, string _msg)
			{
				pop.Dismiss
				(
					delegate()
					{
						if (onMatchesRefreshFailed != null)
						{
							onMatchesRefreshFailed(_msg);
						}

						refreshingMatches = false;
					}	
				);
			};
	
		}
	}
	
	public void DeleteMatch(Match _match)
	{
		// Asks for confirmation through a mechanic popup with OK and Cancel buttons.
		CharacterPopUp.ShowCharacterPopUpOKCancel
		(
				CharacterPopUp.Character.Mechanic,
				"SURE_TO_DELETE_MATCH",
				"MNU_BTN_OK",
				"OPTION_CANCEL",
				delegate()
				{
				},
				delegate()
				{
					
				},
				0
		);
	}
	
	public void GoToShop(Blackboard.ScenarioType _category, string _selectedPart, int _partIdx)
	{
		selectedCar = carParts[(int)_category];
		// The parts state is configured before it is entered, and the item is selected only after
		// the state change.
		stateWorkshopParts.Set(_category, _selectedPart);
		fsm.ChangeState(stateWorkshopParts);
		stateWorkshopParts.SelectItem(_category, _selectedPart, _partIdx);
	}
	
	/// <summary>
	/// Opens the parts screen for a category without preselecting a part.
	/// </summary>
	public void GoToShop(Blackboard.ScenarioType _category)
	{
		selectedCar = carParts[(int)_category];
		fsm.ChangeState(stateWorkshopParts);
	}
	
	private void OnProductDelivered(SaveGame.VehiclePartsStatus.DeliveryInfo _product)
	{
		CharacterPopUp.ShowPartArrivedPopUp
		(
			VehicleSpecs.StrToCategory(_product.category),
			_product.carPart,
			int.Parse(_product.carPartIdx),
			delegate()
			{
				// The delivery stores category and index as strings, so they are converted here.
				// int.Parse throws if the index text is not an integer.
				Blackboard.Instance.saveGame.selectedPart.Set(VehicleSpecs.StrToCategory(_product.category), _product.carPart, int.Parse(_product.carPartIdx));
				GoToShop(VehicleSpecs.StrToCategory(_product.category), _product.carPart, int.Parse(_product.carPartIdx));
			},
			0
		);
	}
	
	private void OnMenuResized(List<Transform> _separators, Transform[] _items)
	{
		for(int i = 0;i < _items.Length;i++)
		{
			exSpriteBorder border = _items[i].GetComponentInChildren<exSpriteBorder>();
			
			if(border != null)
				border.width = _separators[i + 1].position.x - _separators[i].position.x - 10;
		}
	}
	
	public void OnSpannerClicked(BoundingBoxButton _button)
	{
		selectedCar = carParts[BuildManager.Instance.GetIntBuild()];
		fsm.ChangeState(stateWorkshop);
	}
	
	private void NewPartsAvailable()
	{
		// Compares the saved affordable-item count with the workshop button's current parts list.
		// The popup appears only when the count has grown and the player is on the career, main
		// menu or gacha screen. Any change, including a drop, is saved. For example, a saved 2
		// with 4 now shows the popup and stores 4, while a saved 5 with 3 now stores 3 silently.
		if(workshopButton.Parts != null && Blackboard.Instance.saveGame.nAffordableItems != workshopButton.Parts.Count)
		{
			if(Blackboard.Instance.saveGame.nAffordableItems< workshopButton.Parts.Count)
			{
				if(fsm.GetCurrentState() == stateCareer || fsm.GetCurrentState() == stateMainMenu || fsm.GetCurrentState() == stateGacha)
					OnNewPartsAvailable();
			}
			
			Blackboard.Instance.saveGame.nAffordableItems = workshopButton.Parts.Count;
			Blackboard.Instance.Save();
		}
	}

	public void OnNewPartsAvailable()
	{
		CharacterPopUp.ShowCharacterPopUpOKCancel
		(
				CharacterPopUp.Character.Mechanic,
				"MESSAGE_PIECE_SUGGESTION",
				"MNU_BTN_WORKSHOP",
				"GACHA_SEE_LATER",
				delegate()
				{
					// The workshop button selects the vehicle for the current build before the
					// workshop state is entered.
					Blackboard.ScenarioType scenario = (Blackboard.ScenarioType)BuildManager.Instance.GetIntBuild();
					selectedCar = carParts[(int)scenario];
					fsm.ChangeState(stateWorkshop);
				},
				delegate()
				{
					
				},
				0
		);
		
	}
	
	public void OnFuelClicked(BoundingBoxButton _button)
	{
		// One handler serves both gas buttons and tells them apart by reference. The fuel popup
		// opens only when the matching meter has no units left.
		if(_button == barTop.gasButton)
		{
			if(Blackboard.Instance.gasMeter.GetNumUnits() == 0)
				CharacterPopUp.ShowFuelPopUp(Blackboard.Instance.gasMeter, delegate() {}, 0);
		}
		else if(_button == barTop.multiplayerGasButton)
		{
			if(Blackboard.Instance.multiplayerGasMeter.GetNumUnits() == 0)
				CharacterPopUp.ShowFuelPopUp(Blackboard.Instance.multiplayerGasMeter, delegate() {}, 0);
		}
	}
}
