/*
 * A fixed four-button coin shop in which each button maps to an index in coins. Start fills each
 * package's texts, and the idle-state overrides add and remove the touch handlers, so touches are
 * handled only while the popup is idle. A successful purchase credits money or money2 and saves.
 * In debug builds developNode is shown and a free button grants the last package.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class CoinsPopUp : TRN2PopUp {

	[System.Serializable]
	public class CoinsPkg {

		public enum CoinType {

			Coins,
			Helmets

		}
		
		public int coins;
		public string id;
		public BravoText coinsTxt;
		public BravoText priceTxt;
		public CoinType type;
	
		/// <summary>
		/// Shows "--" until the store answers, then shows the price, or "?" on error. The null
		/// checks cover a price text that is gone by the time the callback runs.
		/// </summary>
		public void Set() {

			coinsTxt.SetText(string.Empty + coins + " " + LocalizationManager.getInstance().GetText("Coins"));

			priceTxt.SetText("--");

			StoreManager.GetProductInfo(id,
				delegate(string _id, IStore.PublicProductInfo _info) {
					if(priceTxt != null) {
						priceTxt.SetText(_info.price);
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

	}

	public CoinsPkg[] coins;

	public BoundingBoxButton poorButton;
	public BoundingBoxButton lowButton;
	public BoundingBoxButton midButton;
	public BoundingBoxButton bigButton;
	public BoundingBoxButton okButton;

	public GameObject developNode;

	public BoundingBoxButton GetFreeButton;

	private void Start() {

		foreach(CoinsPkg pkg in coins) {
			pkg.Set();
		}

		developNode.SetActive(Debug.isDebugBuild);
	}

	public override void OnEnterIdleState() {
		okButton.onTouch += OnButtonTouch;
		poorButton.onTouch += OnButtonTouch;
		lowButton.onTouch += OnButtonTouch;
		midButton.onTouch += OnButtonTouch;
		bigButton.onTouch += OnButtonTouch;
		if(Debug.isDebugBuild) {
			GetFreeButton.onTouch += OnGetFreeClicked;
		}
	}

	public override void OnExitIdleState() {
		okButton.onTouch -= OnButtonTouch;
		poorButton.onTouch -= OnButtonTouch;
		lowButton.onTouch -= OnButtonTouch;
		midButton.onTouch -= OnButtonTouch;
		bigButton.onTouch -= OnButtonTouch;
		if(Debug.isDebugBuild) {
			GetFreeButton.onTouch -= OnGetFreeClicked;
		}
	}

	public void OnButtonTouch(BoundingBoxButton _button) {

		// -1 means no package was chosen. okButton leaves it at -1, so it only closes the popup,
		// and the four buttons need coins to hold at least four entries.
		int coinsButton = -1;

		if(_button == okButton) {
			fsm.ChangeState(stateOut);
		}
		else if(_button == poorButton) {
			coinsButton = 0;
		}
		else if(_button == lowButton) {
			coinsButton = 1;
		}
		else if(_button == midButton) {
			coinsButton = 2;
		}
		else if(_button == bigButton) {
			coinsButton = 3;
		}


		if(coinsButton != -1) {

			LoadingPopUp loadingPopUp = TRN2Utils.ShowLoadingPopUp("CONNECTING");

			StoreManager.PurchaseProduct(coins[coinsButton].id,
				delegate(string _id) {
					// The callbacks read coinsButton when the purchase finishes, and it is not
					// reassigned after this point.
					if(coins[coinsButton].type == CoinsPkg.CoinType.Coins) {
						Blackboard.Instance.saveGame.money += coins[coinsButton].coins;
					}
					else {
						Blackboard.Instance.saveGame.money2 += coins[coinsButton].coins;				
					}

					Blackboard.Instance.Save();

					loadingPopUp.Dismiss(
						delegate {
						}
					);
				},
		
				delegate(string _msg) {
					loadingPopUp.Dismiss(
						delegate {
							// The store's error message is shown as-is.
							TRN2Utils.ShowInfoPopUp(_msg, delegate { });
						}
					);
					
				}
			);

		}
		
	}

	public void OnGetFreeClicked(BoundingBoxButton _button) {

		// Always grants the last entry of coins, whatever its size.
		CoinsPkg pkg = coins[coins.Length - 1];
	
		if(pkg.type == CoinsPkg.CoinType.Coins) {
			Blackboard.Instance.saveGame.money += pkg.coins;
			Blackboard.Instance.Save();
		}
		else {
			Blackboard.Instance.saveGame.money2 += pkg.coins;
			Blackboard.Instance.Save();
		}

	}

}
