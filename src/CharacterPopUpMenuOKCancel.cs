/*
 * A two-button menu for the character pop-up that stores the ok and cancel callbacks and dismisses
 * the pop-up with whichever matches the touched button. Handlers are attached only while the
 * pop-up is idle.
 */
using UnityEngine;

public class CharacterPopUpMenuOKCancel : CharacterPopUpMenu
{
    public BoundingBoxButton okButton;
    public BoundingBoxButton cancelButton;
    public BravoText okText;
    public BravoText cancelText;

    OnPopUpDismissed onOkClicked;
    OnPopUpDismissed onCancelClicked;

    /// <summary>
    /// Sets the button labels by key and keeps the callbacks until a button is touched.
    /// </summary>
    public void Set(string _okText, string _cancelText, OnPopUpDismissed _onOkClicked, OnPopUpDismissed _onCancelClicked )
    {
        okText.SetKey(_okText);
        cancelText.SetKey(_cancelText);

        onOkClicked = _onOkClicked;
        onCancelClicked = _onCancelClicked;
    }

    public override void OnEnterIdleState()
    {
        // These are attached on idle entry and removed on idle exit, so taps during the in and out
        // transitions are ignored and repeated idle entries don't stack handlers.
        okButton.onTouch += OnButtonClicked;
        cancelButton.onTouch += OnButtonClicked;
    }

    public override void OnExitIdleState()
    {
        okButton.onTouch -= OnButtonClicked;
        cancelButton.onTouch -= OnButtonClicked;
    }

    /// <summary>
    /// A touch from any button other than these two does nothing.
    /// </summary>
    void OnButtonClicked( BoundingBoxButton _button )
    {
        if( _button == okButton )
        {
            characterPopUp.Dismiss(onOkClicked);
        }
        else if( _button == cancelButton )
        {
            characterPopUp.Dismiss(onCancelClicked);
        }
    }
}
