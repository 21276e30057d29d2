/*
 * A pop-up with a spinning icon and text, closed by code through Dismiss.
 */
using System;

using UnityEngine;

public class LoadingPopUp : TRN2PopUp {

    public Transform loadingIcon;

    public BravoText text;

    void Update() {
        // Spins at 300 degrees per second, whatever the frame rate.
        loadingIcon.Rotate(Vector3.forward, Time.deltaTime * 300.0f);
    }

    public void SetText(String _text) {
        text.SetKey(_text);
    }

    public void Dismiss(OnPopUpDismissed _onPopUpDismissed) {
        onPopUpDismissed = _onPopUpDismissed;
        fsm.ChangeState(stateOut);
    }

}
