/*
 * Shows a boss introduction pop-up and dismisses it through the owning CharacterPopUp when OK is
 * touched. Set must run first: it stores the dismissal callback, builds a localized title and name
 * from tier and category, and spawns a car preview under carPivot. Update then spins the pivot,
 * turning the car with it.
 */
using UnityEngine;

public class CharacterPopUpBossIntro : CharacterPopUpMenu
{
    public BoundingBoxButton okButton;
    OnPopUpDismissed onOkClicked;
    public BravoText characterName;
    public GameObject carPreviewPrefab;
    public Transform carPivot;
    public BravoText title;

    /// <summary>
    /// The OK listener exists only while idle, attached here and removed in OnExitIdleState, so
    /// each enter needs a matching exit to avoid double callbacks.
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

    public void Set(Blackboard.ScenarioType _category, int _tier, OnPopUpDismissed _onPopUpDismissed)
    {
        onOkClicked = _onPopUpDismissed;

        // The tier is zero-based, so _tier 0 displays as "TIER 1 - ".
        string tierText = LocalizationManager.getInstance().GetText("TIER") + " " + (_tier+1) + " - ";
        string[] categoryTitles = new string[]{"F1_BOSS_TITLE","OFFROAD_BOSS_TITLE","BOAT_BOSS_TITLE"};
        // _category, cast to int, must be 0, 1 or 2, because the title table has three entries.
        title.SetText(tierText+LocalizationManager.getInstance().GetText(categoryTitles[(int)_category]));

        // The key embeds the raw zero-based tier, e.g. tier 2, category 1 gives
        // "BOSS_MSG_TIER_2_CATEGORY_1_NAME".
        characterName.SetKey("BOSS_MSG_TIER_"+_tier+"_CATEGORY_"+((int)_category)+"_NAME");
        CarPreview car = ((GameObject)Instantiate(carPreviewPrefab)).GetComponent<CarPreview>();
        car.Set(_category, TRN2Utils.GetBossCar(_tier, _category), true, false);
        // The layer change reaches every child object of the car.
        TRN2Utils.ChangeLayerRecursively( car.gameObject, LayerMask.NameToLayer("LoadingPopUp"));
        car.transform.parent = carPivot.transform;
        car.transform.localPosition = Vector3.zero;
        car.transform.localRotation = Quaternion.identity;
        // WATER cars get half the scale of the others, 135 instead of 270.
        car.transform.localScale = Vector3.one * ( _category == Blackboard.ScenarioType.WATER ? 135.0f : 270.0f );
    }

    void Update()
    {
        // Turns 100 degrees per second about world up, in the negative direction.
        carPivot.Rotate(-Vector3.up*Time.deltaTime*100, Space.World);
    }
}
