/*
 * A pop-up showing a localised message that closes when its OK button is touched.
 */
using UnityEngine;

public class InfoPopUp : TRN2PopUp {

    public BoundingBoxButton okButton;

    public BravoText text;

    public override void OnEnterIdleState() {
        // The button is only listened to while idle.
        okButton.onTouch += OnButtonTouch;
    }

    public override void OnExitIdleState() {
        okButton.onTouch -= OnButtonTouch;
    }

    public void OnButtonTouch(BoundingBoxButton _button) {
        if (_button == okButton) {
            fsm.ChangeState(stateOut);
        }
    }

    public void Set(string _text, OnPopUpDismissed _onPopUpDismissed) {
        text.SetKey(_text);

        onPopUpDismissed = _onPopUpDismissed;
    }

}
