/*
 * A shop entry that grants a pack of coins or diamonds, with the amount read from game params by
 * id in Awake. Start fills the title, amount and price texts and hooks the touch handlers. Diamond
 * packs are store products: the price arrives asynchronously, and a purchase goes through
 * StoreManager, then credits the pack and closes the parent CoinsPopUp3. Coin packs are paid for
 * with diamonds from money2. In debug builds a free button credits the pack without paying.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class CoinButton : MonoBehaviour {

	public enum CoinType {

		Coins,
		Diamonds,

	}

	public string id;
	protected int coins;
	public string key;
	public BravoText titleTxt;
	public BravoText coinsTxt;
	public BravoText priceTxt;

	public GameObject bestValue;

	public int diamondCost;
	private BoundingBoxButton button;
	private float micras;

	public CoinType type;
	public BoundingBoxButton freeButton;

	private void Awake() {
		coins = Blackboard.Instance.gameParams.getPackQuantity(id);
	}

	/// <summary>
	/// Builds the string from the right in groups of three, e.g. 1234567 gives ",567", then ",234",
	/// then "1", so "1,234,567"; a value of three digits or fewer skips the first loop.
	/// </summary>
	private string FormatWithCommas(int _coins) {

		string str = string.Empty + _coins;

		string result = string.Empty;
		int i;
		for (i = str.Length - 1; i > 2; i -= 3) {
			result = "," + str[i-2] + str[i-1] + str[i] + result;
		}	
		for (; i >= 0; i--) {
			result = str[i] + result;
		}
		return result;
		
	}

	private void Start() {

		priceTxt.SetText("--");

		if(type == CoinType.Diamonds) {

		StoreManager.GetProductInfo(id,
			delegate(string _id, IStore.PublicProductInfo _info) {
				if(priceTxt != null) {
					priceTxt.SetText(_info.price);
					// If the price text does not parse, micras is left at 0, which is then what
					// GetCoins reports.
					float.TryParse(_info.price, out micras);
				}
			},
			delegate(string _id, string _error) {
				Debug.LogError(_error);
				if(priceTxt != null) {
					priceTxt.SetText("?");
				}
			}
		);

		}
		else {
			priceTxt.SetText(diamondCost.ToString());
		}

		titleTxt.SetKey(key);
		coinsTxt.SetText(FormatWithCommas(coins));

		button = GetComponent<BoundingBoxButton>();
		button.onTouch += OnButtonTouch;

		// Outside debug builds the free button is hidden, not just left unhooked.
		if(freeButton != null) {
			if(Debug.isDebugBuild) {
				freeButton.onTouch += OnGetFreeClicked;
			}
			else {
				freeButton.gameObject.SetActive(false);
			}
		}

	}

	private void OnDestroy() {
		button.onTouch -= OnButtonTouch;
		// Matches the debug-only subscription made in Start.
		if(freeButton != null && Debug.isDebugBuild) {
			freeButton.onTouch -= OnGetFreeClicked;
		}
	}

	private void GetCoins() {


		// Coin packs log both the coins gained and the diamonds spent on them.
		if(type == CoinType.Coins) {
			Blackboard.Instance.saveGame.money += coins;
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coin", coins, "Refine", id);
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Diamond", diamondCost, "Refine", id);
		}
		else {
			Blackboard.Instance.saveGame.money2 += coins;
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Diamond", coins, "IAP", id);
			// The reported amount is micras scaled by 10000 and truncated, e.g. 1.99 gives 19900.
			GameAnalytics.NewBusinessEvent("Diamond", (int)(micras * 10000), "IAP", id, "Shop");
		}
		Blackboard.Instance.Save();
	}

	private void PurchaseSoftCoins(int _diamondQuantity) {
		Blackboard.Instance.saveGame.money2 -= _diamondQuantity;
	}

	private void OnButtonTouch(BoundingBoxButton _button) {

		if(type == CoinType.Diamonds) {

			LoadingPopUp loadingPopUp = TRN2Utils.ShowLoadingPopUp("CONNECTING");

			StoreManager.PurchaseProduct(id,
				delegate(string _id) {
					GetCoins();
					GameAnalytics.NewDesignEvent("IAP:Diamond:"+id+":ok");

					// A real-money purchase also turns on IapDisabledAds, and saves again only
					// when that flag changes.
					if(!Blackboard.Instance.saveGame.IapDisabledAds) {
						Blackboard.Instance.saveGame.IapDisabledAds = true;
						Blackboard.Instance.Save();
					}

					loadingPopUp.Dismiss(
						delegate {
							GetComponentInParent<CoinsPopUp3>().Dismiss();
						}
					);
				},
		
				delegate(string _error) {
					GameAnalytics.NewDesignEvent("IAP:Diamond:"+id+":error");
					loadingPopUp.Dismiss(
						delegate {
							TRN2Utils.ShowInfoPopUp(Debug.isDebugBuild ? _error : LocalizationManager.getInstance().GetText("CONNECTION_ERROR"), delegate { });
						}
					);
					
				}
			);

		}
		else {
			// Diamonds are deducted before the pack is credited, and GetCoins saves both changes
			// together.
			if(Blackboard.Instance.saveGame.money2 >= diamondCost) {
				PurchaseSoftCoins(diamondCost);
				GetCoins();
			}
			else {
				// Accepting closes this shop and opens the coins popup with argument 1.
				TRN2Utils.ShowOkCancelPopUp(LocalizationManager.getInstance().GetText("DIAMONDS_LACK"),
					delegate {
						GetComponentInParent<CoinsPopUp3>().Dismiss();
						TRN2Utils.ShowCoinsPopUp(1);
					},
					delegate {

					}
				);
			}
		}

	}

	private void OnGetFreeClicked(BoundingBoxButton _button) {

		GetCoins();
		GetComponentInParent<CoinsPopUp3>().Dismiss();

	}

}
