/*
 * A two-button menu that shows one car spec as a pair of bars, one for the player's CPU settings
 * and one for the desired settings. Set chooses the label key and icon by the Spec value, and it
 * fills the bars on the next frame. The button handling matches the ok/cancel menu: touch handlers
 * are attached only while idle, and each button dismisses the pop-up with its own stored callback.
 */
using UnityEngine;

public class CharacterPopUpSpec : CharacterPopUpMenu
{
    public BoundingBoxButton okButton;
    public BoundingBoxButton cancelButton;
    public BravoText okText;
    public BravoText cancelText;

    public CarSpecsBar2 yourSpec;
    public CarSpecsBar2 desiredSpec;

    OnPopUpDismissed onOkClicked;
    OnPopUpDismissed onCancelClicked;

    /// <summary>
    /// Each value indexes the label-key and icon-name arrays in Set, so the order here must match
    /// them.
    /// </summary>
    public enum Spec
    {
        Speed,
        Acceleration,
        Handling,
    }

    /// <summary>
    /// Handling is read from the settings' stiffness. Any value outside the three cases returns 0.
    /// </summary>
    float GetSpec( Spec _spec, Blackboard.RaceConfig.CPUSettings _settings )
    {
        switch( _spec )
        {
            case Spec.Speed:
                return _settings.speed;
            case Spec.Acceleration:
                return _settings.accel;
            case Spec.Handling:
                return _settings.stiffness;
            default:
                return 0.0f;
        }
    }

    /// <summary>
    /// The label and icons are set at once, but the bar values are applied in a delegate run on the
    /// next frame. The delegate captures both settings objects, so they are read when it runs, not
    /// when Set is called.
    /// </summary>
    public void Set(Spec specToShow, Blackboard.RaceConfig.CPUSettings _yourSettings, Blackboard.RaceConfig.CPUSettings _desiredSettings, OnPopUpDismissed _onOkClicked, OnPopUpDismissed _onCancelClicked )
    {
        string[] specTexts = new string[] { "CAR_SPEED", "CAR_ACCELERATION", "CAR_HANDLING" };
        yourSpec.specName.SetKey(specTexts[(int)specToShow]);

        string[] icons = new string[]{"icon_speed","speed_wheel_icon","wheel_icon 1"};
        yourSpec.icon.SetSprite( yourSpec.icon.atlas, yourSpec.icon.atlas.GetIndexByName(icons[(int)specToShow]), false );
        desiredSpec.icon.SetSprite( yourSpec.icon.atlas, yourSpec.icon.atlas.GetIndexByName(icons[(int)specToShow]), false );

        TRN2Utils.DoOnNextFrame( this, delegate() {
            yourSpec.Set(GetSpec(specToShow, _yourSettings));
            // The desired bar gets both the player's value and the desired value, and its
            // difference text is then hidden.
            desiredSpec.Set(GetSpec(specToShow, _yourSettings), GetSpec(specToShow, _desiredSettings));
            desiredSpec.textValueDif.gameObject.SetActive(false);
        });

        onOkClicked = _onOkClicked;
        onCancelClicked = _onCancelClicked;
    }

    public override void OnEnterIdleState()
    {
        okButton.onTouch += OnButtonClicked;
        cancelButton.onTouch += OnButtonClicked;
    }

    public override void OnExitIdleState()
    {
        okButton.onTouch -= OnButtonClicked;
        cancelButton.onTouch -= OnButtonClicked;
    }

    /// <summary>
    /// Mirrors the ok/cancel menu: only the two known buttons dismiss, each with its own callback.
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
