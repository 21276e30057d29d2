/*
 * Pop-up loaded from a Resources prefab that shows a message, an optional preview object and
 * either OK or OK/Cancel buttons. The static Show methods create and configure it. Button handlers
 * are attached only while the pop-up is in its idle state. A touch stores the matching callback as
 * onPopUpDismissed, then switches the base class machine to stateOut.
 */
using UnityEngine;

public class GachaPopUp : TRN2PopUp
{
	private const string prefabPath = "PopUps/GachaPopUp";

	public BravoText text;
	public Transform previewPivot;
	public BoundingBoxButton okButton;
	public BoundingBoxButton cancelButton;
	public BravoText okText;
	public BravoText cancelText;

	private OnPopUpDismissed onOkClicked;
	private OnPopUpDismissed onCancelClicked;

	public static GachaPopUp ShowGachaPopUpOK(string _message, Transform _preview, string _okKey, OnPopUpDismissed _onOkClicked)
	{
		GachaPopUp popUp = Create();
		popUp.Set(_message, _preview, _okKey, null, _onOkClicked, null);
		return popUp;
	}

	public static GachaPopUp ShowGachaPopUpOKCancel(string _message, Transform _preview, string _okKey, string _cancelKey, OnPopUpDismissed _onOkClicked, OnPopUpDismissed _onCancelClicked)
	{
		GachaPopUp popUp = Create();
		popUp.Set(_message, _preview, _okKey, _cancelKey, _onOkClicked, _onCancelClicked);
		return popUp;
	}

	private static GachaPopUp Create()
	{
		return ((GameObject)Instantiate(Resources.Load(prefabPath))).GetComponent<GachaPopUp>();
	}

	private void Set(string _message, Transform _preview, string _okKey, string _cancelKey, OnPopUpDismissed _onOkClicked, OnPopUpDismissed _onCancelClicked)
	{
		text.SetText(_message);
		if (_preview != null)
		{
			// Local scale is saved before reparenting and restored afterwards, since assigning
			// parent keeps the world scale. The preview is then centred on previewPivot or on the
			// pop-up root.
			Vector3 scale = _preview.localScale;
			_preview.parent = previewPivot != null ? previewPivot : transform;
			_preview.localPosition = Vector3.zero;
			_preview.localScale = scale;
		}
		if (okText != null)
			okText.SetKey(_okKey);
		// A null cancel key hides the cancel button, which gives the single-button form.
		cancelButton.gameObject.SetActive(_cancelKey != null);
		if (cancelText != null && _cancelKey != null)
			cancelText.SetKey(_cancelKey);
		onOkClicked = _onOkClicked;
		onCancelClicked = _onCancelClicked;
	}

	public override void OnEnterIdleState()
	{
		okButton.onTouch += OnButtonTouch;
		cancelButton.onTouch += OnButtonTouch;
	}

	public override void OnExitIdleState()
	{
		okButton.onTouch -= OnButtonTouch;
		cancelButton.onTouch -= OnButtonTouch;
	}

	private void OnButtonTouch(BoundingBoxButton _button)
	{
		// Any button other than okButton counts as cancel.
		onPopUpDismissed = _button == okButton ? onOkClicked : onCancelClicked;
		fsm.ChangeState(stateOut);
	}
}
