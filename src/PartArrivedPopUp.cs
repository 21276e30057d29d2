/*
 * Shows a spinning thumbnail of a newly arrived car part with an equip button. Set builds the
 * thumbnail under partNode and stores the dismiss callback, and Update needs the piece that Set
 * creates. Entering the idle state plays the clip and hooks the button; a touch hides the
 * particles and dismisses the pop up.
 */
using UnityEngine;

/// <summary>
/// Pop up showing the new part that arrived.
/// </summary>
public class PartArrivedPopUp : CharacterPopUpMenu
{
	public BoundingBoxButton equipButton;
	private TRN2PopUp.OnPopUpDismissed onEquipClicked;
	public Transform partNode;
	public GameObject particles;
	public AudioClip clip;
	private Transform piece;

	/// <summary>
	/// Passes parameters from the old pop ups.
	/// </summary>
	public void Set(Blackboard.ScenarioType _category, string _carPart, int _idx, TRN2PopUp.OnPopUpDismissed _onPopUpDismissed)
	{
		onEquipClicked = _onPopUpDismissed;

		piece = TRN2Utils.GetThumbnail(_category, _carPart, _idx, 200f);
		// Reparenting through Transform.parent keeps the world transform and changes localScale,
		// so the scale is saved here and restored after moving the piece under partNode.
		Vector3 oldScale = piece.localScale;
		TRN2Utils.ChangeLayerRecursively(piece.gameObject, LayerMask.NameToLayer("LoadingPopUp"));
		piece.parent = partNode;
		piece.localPosition = Vector3.zero;
		piece.localScale = oldScale;
	}
	
	public override void OnEnterIdleState()
	{
		equipButton.onTouch += OnButtonTouch;
		SoundManager.Instance.Play2DSound(clip);
		
	}

	
	public override void OnExitIdleState()
	{
		equipButton.onTouch -= OnButtonTouch;
	}

	public void OnButtonTouch(BoundingBoxButton _button)
	{
		particles.SetActive(false);
		characterPopUp.Dismiss(onEquipClicked);
	}
	
	void Update()
	{
		// Rotates 100 degrees per second about the negative Y axis, independent of frame rate.
		piece.Rotate((-Vector3.up) * Time.deltaTime * 100);
	}
}
