/*
 * Drives the race HUD by writing position with its ordinal suffix, lap counts and formatted time
 * into text fields. Show and Hide replay tweens that Start builds, so they need Start to have run
 * first.
 */
using UnityEngine;

public class HUDRace : MonoBehaviour {
	public Countdown countdown;

	public BoundingBoxButton pauseButton;
	public BoundingBoxButton resetButton;
	public BoundingBoxButton cameraButton;

	public HUDWheel wheel;
	public Transform wheelPivotLeft;
	public Transform wheelPivotRight; 

	public BravoText position;
	public BravoText positionSuffix;
	public BravoText laps;
	public BravoText totalLaps;
	public BravoText time;

	private GoTweenFlow animIn;
	private GoTweenFlow animOut;

	public void Start() {
		// Gives every child transform the render camera from the HUDGuide's fovFixer, before the
		// show and hide tweens are created.
		BravoMaths.SetCameraRenderRecursive(transform, GetComponent<HUDGuide>().fovFixer.cam);
		TRN2Utils.CreateHUDGuideAnims(gameObject.GetComponent<HUDGuide>(), out animIn, out animOut);
		cameraButton.gameObject.SetActive(false);
	}
	
	public void SetPosition(int _position) {
		// Prepending the empty string turns the integer into its decimal text.
		position.SetText(string.Empty + _position);
		
		positionSuffix.SetText(TRN2Utils.GetOrdinalSufix(_position));
	}

	public void SetLaps(int _laps) {
		laps.SetText(string.Empty + _laps);
	}

	public void SetTotalLaps(int _totalLaps) {
		totalLaps.SetText(string.Empty + _totalLaps);
	}

	public void SetTime(float _time) {
		time.SetText(TRN2Utils.TimeToString(_time));
	}

	public void Show() {
		animIn.restart(true);
	}
	
	public void Hide() {
		animOut.restart(true);
	}
}
