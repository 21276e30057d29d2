/*
 * Reports the saved balance of one currency and, when a BoundingBoxButton is present, opens the
 * coins pop-up for that currency on touch.
 */
using UnityEngine;

public class MoneyButton : ValueUpdater
{
    public int moneyType;

    // Use this for initialization
    void Start()
    {
        BoundingBoxButton button = GetComponent<BoundingBoxButton>();
        if( button != null )
        {
            button.onTouch += delegate( BoundingBoxButton _button ) {
                TRN2Utils.ShowCoinsPopUp(moneyType);
            };
        }
    }

    public override float GetValue()
    {
        // moneyType 0 reads money; any other value reads money2.
        if( moneyType == 0 )
        {
            return Blackboard.Instance.saveGame.money;
        }

        return Blackboard.Instance.saveGame.money2;
    }
}
