/*
 * Single-button menu: Set stores a callback, which is passed to the owning pop-up's Dismiss when
 * OK is touched while idle.
 */
using UnityEngine;

public class CharacterPopUpMenuOK : CharacterPopUpMenu
{
    public BoundingBoxButton okButton;

    OnPopUpDismissed onOkClicked;

    public void Set(OnPopUpDismissed _onOkClicked)
    {
        onOkClicked = _onOkClicked;
    }

    /// <summary>
    /// Subscribed only while idle; OnExitIdleState undoes it.
    /// </summary>
    public override void OnEnterIdleState()
    {
        okButton.onTouch += OnOkClicked;
    }

    public override void OnExitIdleState()
    {
        okButton.onTouch -= OnOkClicked;
    }

    void OnOkClicked( BoundingBoxButton _button )
    {
        characterPopUp.Dismiss(onOkClicked);
    }
}
