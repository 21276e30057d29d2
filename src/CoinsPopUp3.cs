/*
 * A shop popup holding a scroll list of CoinButton entries. CoinButton closes it through Dismiss,
 * and okButton closes it while it is idle.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class CoinsPopUp3 : TRN2PopUp {

	public BoundingBoxButton okButton;
	public ScrollList2 scrollList2;

	public void Start() {
		// Runs on the next frame. Fit is done with the list detached and at unit scale, so the
		// parent's scale does not affect the layout; then the parent, local position and scale are
		// restored.
		TRN2Utils.DoOnNextFrame(this,
			delegate {
				
				Transform scrollListParent = scrollList2.transform.parent;
				Vector3 originalScale = scrollList2.transform.localScale;
				Vector3 origialLocalPosition = scrollList2.transform.localPosition;
					
					
				scrollList2.transform.parent = null;
				scrollList2.transform.localScale = Vector3.one;
				scrollList2.Fit();
				scrollList2.transform.parent = scrollListParent;
				scrollList2.transform.localPosition = origialLocalPosition;
				scrollList2.transform.localScale = originalScale;

				// The best-value indexes count positions across the whole list, not within each
				// pack type.
				for (int i = 0; i < scrollList2.buttons.Count; i++) {
					CoinButton coinButton = scrollList2.buttons[i].GetComponent<CoinButton>();
					if(coinButton.type == CoinButton.CoinType.Coins) {
						coinButton.bestValue.SetActive(i == Blackboard.Instance.gameParams.bestCoinsValue);
					}
					else {
						coinButton.bestValue.SetActive(i == Blackboard.Instance.gameParams.bestDiamondsValue);
					}
				}

			}
		);
	}

	public override void OnEnterIdleState() {
		okButton.onTouch += OnOkButtonTouch;
	}

	public override void OnExitIdleState() {
		okButton.onTouch -= OnOkButtonTouch;
	}

	public void OnOkButtonTouch(BoundingBoxButton _button) {
		fsm.ChangeState(stateOut);
	}

	public void Dismiss() {
		fsm.ChangeState(stateOut);
	}

}
