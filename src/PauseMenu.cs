/*
 * Runs the pause menu. On Awake it trims the control-type toggle, syncs every toggle and both
 * volume sliders to Blackboard.Instance.saveGame.gameConfig, builds the in and out tween flows and
 * subscribes the handlers. PlayPauseAnimIn activates the object and restarts the in-flow.
 * PlayPauseAnimOut restarts the out-flow, whose completion deactivates the object and raises
 * onPauseAnimFinished. The handlers write choices straight into the shared config, and only the
 * logout handler calls Blackboard.Instance.Save.
 */
using UnityEngine;
using com.torvabex.LocalizationSystem;

#pragma warning disable

public class PauseMenu : MonoBehaviour 
{
	public delegate void OnPauseAnimOutFinished();
	/// <summary>
	/// Raised after the out-animation completes and the menu object has been deactivated.
	/// </summary>
	public event OnPauseAnimOutFinished onPauseAnimFinished;
	public BoundingBoxButton resumeButton;
	public BoundingBoxButton exitButton;
	public BoundingBoxButton retryButton;
	public ToggleBoundingboxButton toggleControlButton;
	public ToggleBoundingboxButton toggleWheelPosition;
	public ToggleBoundingboxButton toggleWheelSize;
	public ToggleBoundingboxButton toggleLanguageButton;
	public BoundingBoxButton facebookLogout;
	public BoundingBoxButton googleSignIn;

	public Slider musicVolumeSlider;
	public BravoText musicVolumeSliderTxt;
	public Slider fxVolumeSlider;
	public BravoText fxVolumeSliderTxt;
	public exSpriteBorder musicFill;
	public exSpriteBorder fxFill;

	private GoTweenFlow animIn;
	private GoTweenFlow animOut;

	public void Awake()
	{
		// Both items are hidden by index before the removal below, because removing an item shifts
		// the indices after it. The KEYBOARD item stays in the list while the AI entry is dropped
		// from it.
		toggleControlButton.items[(int) SaveGame.GameConfig.ControlType.KEYBOARD].SetActive(false);
		toggleControlButton.items[(int) SaveGame.GameConfig.ControlType.AI].SetActive(false);

		toggleControlButton.items.RemoveRange((int) SaveGame.GameConfig.ControlType.AI, 1);

		BravoMaths.SetCameraRenderRecursive(transform, gameObject.GetComponent<Camera>());

		// Maps the saved SystemLanguage to a LangType index; any language other than the four
		// listed falls back to English.
		switch (Blackboard.Instance.saveGame.gameConfig.language) 
		{
			case SystemLanguage.Spanish:
				toggleLanguageButton.Set((int) LangType.SPANISH);
				break;
			case SystemLanguage.French:
				toggleLanguageButton.Set((int) LangType.FRENCH);
				break;
			case SystemLanguage.German:
				toggleLanguageButton.Set((int) LangType.GERMAN);
				break;
			case SystemLanguage.Italian:
				toggleLanguageButton.Set((int) LangType.ITALIAN);
				break;
			case SystemLanguage.English:
			default:
				toggleLanguageButton.Set((int) LangType.ENGLISH);
				break;
		}

		// The enum value is used directly as the toggle index, so the item order must match the
		// enum order.
		toggleControlButton.Set((int) Blackboard.Instance.saveGame.gameConfig.controlType);
		toggleWheelSize.Set((int) Blackboard.Instance.saveGame.gameConfig.wheelSize);
		toggleWheelPosition.Set((int) Blackboard.Instance.saveGame.gameConfig.wheelPosition);

		TRN2Utils.CreateHUDGuideAnims(gameObject.GetComponent<HUDGuide>(), out animIn, out animOut);

		// Updating independently of the time scale lets the menu animate even while the time scale
		// is zero.
		animIn.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
		animOut.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
		// Deactivating before raising the event means listeners see the menu already hidden; the
		// null check covers the case with no subscribers.
		animOut.setOnCompleteHandler( delegate(AbstractGoTween c) { gameObject.SetActive(false); if(onPauseAnimFinished != null) onPauseAnimFinished(); });

		musicVolumeSlider.onSliderMoved += OnMusicSliderMoved;
		fxVolumeSlider.onSliderMoved += OnFxSliderMoved;

		toggleLanguageButton.onTouch += OnLanguageChanged;
		toggleControlButton.onTouch += OnControlTypeChanged;
		toggleWheelSize.onTouch += OnWheelSizeChanged;
		toggleWheelPosition.onTouch += OnWheelPositionChanged;
		facebookLogout.onTouch += OnLogoutClicked;
		googleSignIn.onTouch += OnGoogleSignInClicked;

		musicVolumeSlider.Set(Blackboard.Instance.saveGame.gameConfig.musicVolume);
		// The fill bar stretches from its own origin to the slider handle, so it is sized after
		// Set has placed the handle.
		musicFill.width = musicVolumeSlider.transform.position.x - musicFill.transform.position.x;
		fxVolumeSlider.Set(Blackboard.Instance.saveGame.gameConfig.fxVolume);
		fxFill.width = fxVolumeSlider.transform.position.x - fxFill.transform.position.x;

	}

	public void OnEnable()
	{		
	}
	
	public void PlayPauseAnimIn()
	{
		// Activating first matters: on the first activation Awake runs here and creates animIn
		// before restart is called.
		gameObject.SetActive(true);
		animIn.restart();
	}
	
	public void PlayPauseAnimOut()
	{
		animOut.restart();
	}

	private void OnMusicSliderMoved(float _x, float _y)
	{
		// _x is read as a 0 to 1 fraction and truncated, so 0.456 becomes (int)45.6 = 45 and shows
		// "45%"; _y is ignored.
		musicVolumeSliderTxt.SetText(""+(int)(_x*100)+"%");
		musicFill.width = musicVolumeSlider.transform.position.x - musicFill.transform.position.x;
		// The volume takes effect at once and is stored in the config, but Save is not called
		// here.
		MusicManager.Instance.SetVolume(_x);	
		Blackboard.Instance.saveGame.gameConfig.musicVolume = _x;
	}

	private void OnFxSliderMoved(float _x, float _y)
	{
		fxVolumeSliderTxt.SetText(""+(int)(_x*100)+"%");
		fxFill.width = fxVolumeSlider.transform.position.x - fxFill.transform.position.x;
		SoundManager.Instance.setVolume(_x);
		Blackboard.Instance.saveGame.gameConfig.fxVolume = _x;
	}

	private  void OnControlTypeChanged(ToggleBoundingboxButton _button, int _idx,  GameObject _sprite)
	{
		// The choice is recognised by the item's GameObject name, not by _idx; a name that matches
		// none of the branches leaves controlType unchanged.
		if(_sprite.name == "touch")
		{
			Blackboard.Instance.saveGame.gameConfig.controlType = SaveGame.GameConfig.ControlType.TOUCH;
		}
		else if(_sprite.name == "wheel")
		{
			Blackboard.Instance.saveGame.gameConfig.controlType = SaveGame.GameConfig.ControlType.VIRTUAL_WHELL;
		}
		else if(_sprite.name == "gamepad")
		{
			Blackboard.Instance.saveGame.gameConfig.controlType = SaveGame.GameConfig.ControlType.KEYBOARD;
		}
		else if(_sprite.name == "ai")
		{
			Blackboard.Instance.saveGame.gameConfig.controlType = SaveGame.GameConfig.ControlType.AI;
		}
	}

	private  void OnWheelPositionChanged(ToggleBoundingboxButton _button, int _idx,  GameObject _sprite)
	{
		// As in the control handler, only the names "left" and "right" change the setting.
		if(_sprite.name == "left")
		{
			Blackboard.Instance.saveGame.gameConfig.wheelPosition = SaveGame.GameConfig.WheelPosition.Left;
		}
		else if(_sprite.name == "right")
		{
			Blackboard.Instance.saveGame.gameConfig.wheelPosition = SaveGame.GameConfig.WheelPosition.Right;
		}
	}

	private  void OnWheelSizeChanged(ToggleBoundingboxButton _button, int _idx,  GameObject _sprite)
	{
		if(_sprite.name == "big")
		{
			Blackboard.Instance.saveGame.gameConfig.wheelSize = SaveGame.GameConfig.WheelSize.Big;
		}
		else if(_sprite.name == "small")
		{
			Blackboard.Instance.saveGame.gameConfig.wheelSize = SaveGame.GameConfig.WheelSize.Small;
		}
	}

	private void OnLanguageChanged(ToggleBoundingboxButton _button, int _idx,  GameObject _sprite)
	{
		// Each branch loads the chosen language into LocalizationManager and then stores it in the
		// config, which Awake reads to set the toggle the next time.
		if(_sprite.name == "english")
		{
			LocalizationManager.getInstance().LoadLanguage(SystemLanguage.English);
			Blackboard.Instance.saveGame.gameConfig.language = SystemLanguage.English;
		}
		else if(_sprite.name == "spanish")
		{
			LocalizationManager.getInstance().LoadLanguage(SystemLanguage.Spanish);
			Blackboard.Instance.saveGame.gameConfig.language = SystemLanguage.Spanish;
		}
		else if(_sprite.name == "french")
		{
			LocalizationManager.getInstance().LoadLanguage(SystemLanguage.French);
			Blackboard.Instance.saveGame.gameConfig.language = SystemLanguage.French;
		}
		else if(_sprite.name == "german")
		{
			LocalizationManager.getInstance().LoadLanguage(SystemLanguage.German);
			Blackboard.Instance.saveGame.gameConfig.language = SystemLanguage.German;
		}
		else if(_sprite.name == "italian")
		{
			LocalizationManager.getInstance().LoadLanguage(SystemLanguage.Italian);
			Blackboard.Instance.saveGame.gameConfig.language = SystemLanguage.Italian;
		}
	}

	private void OnLogoutClicked(BoundingBoxButton _button)
	{
		// Hides the logout button, clears the user held in both
		// Blackboard.Instance.assynchMatchInfo and the save game, and persists the save straight
		// away.
		facebookLogout.gameObject.SetActive( false );

		Blackboard.Instance.assynchMatchInfo.user = null;
		Blackboard.Instance.saveGame.parseUser   = null;
		Blackboard.Instance.Save();

		LoadingPopUp popUp = TRN2Utils.ShowLoadingPopUp( "" );
	}

	private void OnGoogleSignInClicked(BoundingBoxButton _button)
	{

	}

}
