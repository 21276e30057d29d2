/*
 * Base for pop-up menu panels: _OnEnterIdleState records the owning CharacterPopUp, then calls the
 * subclass hook, so handlers can dismiss it.
 */
using UnityEngine;

public abstract class CharacterPopUpMenu : MonoBehaviour
{
    public UIControl backUIControl;
    protected CharacterPopUp characterPopUp;

    public void _OnEnterIdleState( CharacterPopUp _characterPopUp )
    {
        characterPopUp = _characterPopUp;
        OnEnterIdleState();
    }

    public abstract void OnEnterIdleState();
    public abstract void OnExitIdleState();
}
