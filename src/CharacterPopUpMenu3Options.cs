/*
 * Offers three buttons, each linked to its own dismissal callback. Set fills in the button text
 * keys and the callbacks; while the menu is idle, all three buttons feed one shared handler. That
 * handler finds which button was touched and passes the matching callback to the owning pop-up's
 * Dismiss.
 */
using UnityEngine;

public class CharacterPopUpMenu3Options : CharacterPopUpMenu
{
    public BoundingBoxButton buttonLeft;
    public BoundingBoxButton buttonCenter;
    public BoundingBoxButton buttonRight;
    public BravoText buttonLeftText;
    public BravoText buttonCenterText;
    public BravoText buttonRightText;

    OnPopUpDismissed onButtonLeftClicked;
    OnPopUpDismissed onButtonCenterClicked;
    OnPopUpDismissed onButtonRightClicked;

    /// <summary>
    /// The three strings are localization keys, not display text.
    /// </summary>
    public void Set(string _leftText, string _centerText, string _rightText, OnPopUpDismissed _onLeftButtonClicked, OnPopUpDismissed _onCenterButtonClicked, OnPopUpDismissed _onRightButtonClicked)
    {
        buttonLeftText.SetKey(_leftText);
        buttonCenterText.SetKey(_centerText);
        buttonRightText.SetKey(_rightText);
        onButtonLeftClicked = _onLeftButtonClicked;
        onButtonCenterClicked = _onCenterButtonClicked;
        onButtonRightClicked = _onRightButtonClicked;
    }

    /// <summary>
    /// All three buttons share one handler, and OnExitIdleState removes exactly these three
    /// subscriptions.
    /// </summary>
    public override void OnEnterIdleState()
    {
        buttonLeft.onTouch += OnButtonClicked;
        buttonCenter.onTouch += OnButtonClicked;
        buttonRight.onTouch += OnButtonClicked;
    }

    public override void OnExitIdleState()
    {
        buttonLeft.onTouch -= OnButtonClicked;
        buttonCenter.onTouch -= OnButtonClicked;
        buttonRight.onTouch -= OnButtonClicked;
    }

    /// <summary>
    /// Matches by reference; a button other than the three does nothing.
    /// </summary>
    void OnButtonClicked( BoundingBoxButton _button )
    {
        if( _button == buttonLeft )
        {
            characterPopUp.Dismiss(onButtonLeftClicked);
        }
        else if( _button == buttonCenter )
        {
            characterPopUp.Dismiss(onButtonCenterClicked);
        }
        else if( _button == buttonRight )
        {
            characterPopUp.Dismiss(onButtonRightClicked);
        }
    }
}
