/*
 * Drives the career screen of the main menu: a tier map, a side panel describing the selected
 * race, and the buttons that launch it. Enter subscribes to map, selector and button events and
 * Exit removes the same handlers, so Enter and Exit must stay paired. A map click stores the race
 * type and category in fields, fills the side panel, writes handicap settings into the shared race
 * config and shows stat warnings. The Go button then reads those fields to configure the race,
 * spend fuel and load the scene, while a debug-only simulate button applies the result without
 * racing.
 */
using UnityEngine;
using System;

[System.Serializable]
public class StateCareer : MainMenuState
{
	public Camera camera;
	public Camera iconsCamera;
	
	/// <summary>
	/// Lap count used for every career race type that OnGoClicked starts.
	/// </summary>
	public int nLapsCarrer = 3;
	/// <summary>
	/// Car count for ladder races only; daily races pass 8 and boss races pass 2.
	/// </summary>
	public int nCarPerCarrer = 6;
	
	public CareerMap 		careerMap;
	public BravoText 		tierText;
	public exSprite[] 		scrollDots;
	public GameObject 		difficultyNode;
	public exSprite[] 		difficultyDots;
	public GameObject 		warningsNode;
	public GameObject 		warningSpeed;
	public GameObject 		warningAcceleration;
	public GameObject 		warningHandling;
	public BravoText 		lockedText;
	public BoundingBoxButton gobutton;
	public exSprite 		stageSpriteBG;
	public exSprite 		stageSprite;
	public GameObject 		bossNode;
	public Transform 		bossPivot;
	public BravoText 		raceTitleTxt;
	public BravoText 		raceDescriptionTxt;
	public BravoText 		rewardTxt;
	public BravoText 		reward2Txt;
	
	public TrackSelector 	trackSelector;
	public BoundingBoxButton simulateButton;
	public GameObject rightBarContent;
	
	public GameObject 		wavesEffect;
	
	//state
	public int 				currentTier;
	/// <summary>
	/// Set by OnItemClicked and read later by OnGoClicked and OnSimulateClicked, so those handlers
	/// act on the last item clicked.
	/// </summary>
	TierNode.ItemType 		currentRaceType;
	/// <summary>
	/// Cast to int to index per-category arrays, so its integer value must match the order of
	/// tierRaces and of the icon and title arrays below.
	/// </summary>
	Blackboard.ScenarioType currentRaceCategory;
	/// <summary>
	/// Index of the selected stage: set by the track selector for ladder races and from save
	/// progression for boss races.
	/// </summary>
	int 					currentTrack;
		
	/// <summary>
	/// Recomputed on each boss Go click from the tutorial state; when true the hard-race popup is
	/// not shown.
	/// </summary>
	public bool skipHardRaceWarning;
	
	public BoundingBoxButton speedButton;
	public BoundingBoxButton accelerationButton;
	public BoundingBoxButton handlingButton;
	
	
	/// <summary>
	/// The CPU settings last passed to SetWarnings; OnSpecClicked compares the player against
	/// these, so SetWarnings must have run first.
	/// </summary>
	Blackboard.RaceConfig.CPUSettings cpuWarningSettings;
	
	
	/// <summary>
	/// Sets up the state once: both cameras sort transparency orthographically, the side panel
	/// starts hidden, and the simulate button is only wired in debug builds and hidden otherwise.
	/// The map opens on the highest tier found in the save.
	/// </summary>
	public override void Init(MenuState2 _owner)
	{
		base.Init(_owner);
		
		camera.transparencySortMode = TransparencySortMode.Orthographic;
		iconsCamera.transparencySortMode = TransparencySortMode.Orthographic;
		
		ShowContent(false);
		
		if (Debug.isDebugBuild)
		{
			simulateButton.onTouch += OnSimulateClicked;
		}
		else
		{
			simulateButton.gameObject.SetActive(false);
		}
		
		currentTier = Blackboard.Instance.saveGame.careerProgression.GetHighestTier();
	}
	
	/// <summary>
	/// Every subscription here has a matching unsubscription in Exit; subscribing twice without
	/// Exit would run each handler twice per event.
	/// </summary>
	public override void Enter ()
	{
		base.Enter ();
		
		owner.bottomBar.gameObject.SetActive(false);

		owner.cameraManager.MoveToTarget(camera, 1);
		
		// The icons camera is attached to the camera manager so it follows the menu camera move;
		// Exit reattaches it to this state's camera.
		iconsCamera.transform.parent = owner.cameraManager.transform;
		iconsCamera.transform.localPosition = Vector3.zero;
		iconsCamera.transform.localRotation = Quaternion.identity;
		
		careerMap.onTierChanged += OnTierChanged;
		careerMap.onItemClicked += OnItemClicked;
		
		speedButton.onTouch += OnSpecClicked;
		accelerationButton.onTouch += OnSpecClicked;
		handlingButton.onTouch += OnSpecClicked;
		
		trackSelector.onSelectionChanged += OnStageSelectionChanged;
		
		gobutton.onTouch += OnGoClicked;
		
		careerMap.SetTier(currentTier, false);
		
		owner.barBottom.Hide();
	}
	
	public override void OnOptionClicked (int _idx, Transform _option)
	{
	}
	
	public override void OnBackClicked(BoundingBoxButton _button)
	{
		ChangeState(owner.stateMainMenu);
	}
	
	/// <summary>
	/// Updates the tier header, which shows the tier one-based (index 2 reads as tier 3),
	/// highlights the matching scroll dot and shows the locked message for locked tiers. The side
	/// panel is hidden so details from the previous tier's selection are not left showing.
	/// </summary>
	public void OnTierChanged(int _tier)
	{
		SoundManager.Instance.Play2DSound(owner.changeTierSound);
		
		currentTier = _tier;
		
		tierText.SetText(LocalizationManager.getInstance().GetText("TIER") + " " + (_tier + 1));
		
		// Only the dot whose index equals the tier gets the selected sprite; every other dot is
		// reset to unselected.
		for(int j = 0; j < scrollDots.Length; j++)
			scrollDots[j].SetSprite(scrollDots[j].atlas, scrollDots[j].atlas.GetIndexByName(_tier == j ? "tier_selected" : "tier_unselected"), false);
		
		
		bool _locked = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(_tier).locked;
		
		lockedText.gameObject.SetActive(_locked);
		if(_locked)
		{
			string _s = LocalizationManager.getInstance().GetText("TIER_LOCKED_TEXT");
			lockedText.SetText(_s.Replace("%", string.Empty + _tier));
		}
		
		ShowContent(false);
	}	
	
	/// <summary>
	/// Runs when the stage selector changes and also directly from SetStageInfo. Uses currentTier
	/// and currentRaceCategory, so it assumes a ladder race of that category is selected, then
	/// updates rewards, the shared handicap settings and the stat warnings for the stage at _idx.
	/// </summary>
	public void OnStageSelectionChanged(int _idx)
	{
		
		CareerDef.LadderRace.RaceSet[] _races = Blackboard.Instance.careerDef.tier[currentTier].tierRaces[(int)currentRaceCategory].ladderRaces.races;
		Blackboard.RaceConfig.CPUSettings _playerSettings = TRN2Utils.GetCarSpecs(currentRaceCategory);
		
		currentTrack = _idx;
		
		rewardTxt.gameObject.SetActive(_races[currentTrack].reward != 0);
		rewardTxt.SetText("" + _races[currentTrack].reward);
		
		reward2Txt.gameObject.SetActive(_races[currentTrack].reward2 != 0);
		reward2Txt.SetText("" + _races[currentTrack].reward2);
		
		// The handicap needs every stage's CPU settings in order, not just the selected one, so
		// they are copied into a flat array.
		Blackboard.RaceConfig.CPUSettings[] _racesCPU = new Blackboard.RaceConfig.CPUSettings[_races.Length];
		
		for(int i = 0; i < _racesCPU.Length; i++)
		{
			_racesCPU[i] = _races[i].cpuSettings;
		}
		
		//check handicap
		{
			// Written into the shared race config, so selecting a stage changes the handicap for
			// the next race even before Go is pressed.
			Blackboard.Instance.raceConfig.handicapSettings = GetHandicap(_racesCPU, _playerSettings, _idx);
		}
		
		SetWarnings(_playerSettings, _racesCPU[_idx]);
	}
	
	/// <summary>
	/// Opens the mechanic popup for one stat, comparing the player's car with the CPU settings
	/// stored by SetWarnings. Choosing the first option sends the player to the shop with the best
	/// next part for the current category.
	/// </summary>
	public void OnSpecClicked(BoundingBoxButton _button){
		CharacterPopUpSpec.Spec _improvementType = CharacterPopUpSpec.Spec.Speed;
		
		if(_button == speedButton){
			_improvementType = CharacterPopUpSpec.Spec.Speed;
		}else if(_button == accelerationButton){
			_improvementType = CharacterPopUpSpec.Spec.Acceleration;
		}else if(_button == handlingButton){
			_improvementType = CharacterPopUpSpec.Spec.Handling;
		}
		
		Blackboard.RaceConfig.CPUSettings _playerSettings = TRN2Utils.GetCarSpecs(currentRaceCategory);
		// Stiffness is quartered the same way SetWarnings does, so the popup and the warning icons
		// compare on one scale.
		float _stiffness = cpuWarningSettings.stiffness / 4f;
		Blackboard.RaceConfig.CPUSettings _rivalSettings = new Blackboard.RaceConfig.CPUSettings(cpuWarningSettings.speed, cpuWarningSettings.accel, _stiffness);

		CharacterPopUp.ShowCharacterSpecPopUp(CharacterPopUp.Character.Mechanic, "", _improvementType, _playerSettings, _rivalSettings,
			delegate {
				
				string _piece;
				int _partIdx;
				
				TRN2Utils.GetBestNextPiece(currentRaceCategory, out _piece, out _partIdx);
								
				owner.GoToShop(currentRaceCategory, _piece, _partIdx);
				
			}, 
			delegate {
				
			},
			0
		);
	}
	
	/// <summary>
	/// Levels 0 and 1 both use marker 1. Each dot whose index is at most the level gets the level's
	/// marker and the rest get marker 0; for level 2 with four dots, dots 0 to 2 show marker 2 and
	/// dot 3 shows marker 0.
	/// </summary>
	public void SetDifficulty(int _level)
	{
		
		string _sprite = "";
		
		switch(_level)
		{
		case 0:
		case 1:
			_sprite = "difficulty_marker_1";
			break;
		case 2:
			_sprite = "difficulty_marker_2";
			break;
		case 3:
			_sprite = "difficulty_marker_3";
			break;
		}

		for(int i = 0; i < difficultyDots.Length; i++)
		{
			difficultyDots[i].SetSprite(difficultyDots[i].atlas, difficultyDots[i].atlas.GetIndexByName(i <= _level ?  _sprite : "difficulty_marker_0"), false);
		}
	}
	
	/// <summary>
	/// Stores the CPU settings for OnSpecClicked and shows each warning only when the player's stat
	/// is strictly lower. Mathf.Approximately stops a warning for values that are equal apart from
	/// float rounding. CPU stiffness is divided by four before comparing, so a CPU stiffness of 2.0
	/// warns only when the player's stiffness is below 0.5.
	/// </summary>
	public void SetWarnings(Blackboard.RaceConfig.CPUSettings _player, Blackboard.RaceConfig.CPUSettings _cpu)
	{
		cpuWarningSettings = _cpu;
		float _stiffness = cpuWarningSettings.stiffness / 4f;
		warningSpeed.SetActive(_player.speed < cpuWarningSettings.speed && !Mathf.Approximately(_player.speed, cpuWarningSettings.speed));
		warningAcceleration.SetActive(_player.accel < cpuWarningSettings.accel && !Mathf.Approximately(_player.accel, cpuWarningSettings.accel));
		warningHandling.SetActive(_player.stiffness < _stiffness && !Mathf.Approximately(_player.stiffness, _stiffness));
	}
	
	/// <summary>
	/// Type and category are stored first because SetStageInfo, SetStageBossInfo and
	/// OnStageSelectionChanged read them from the fields. Multiplayer and daily race take their
	/// reward from the highest unlocked tier rather than the viewed tier, and pass difficulty -1
	/// and zero stages so the warnings and stage selector are hidden.
	/// </summary>
	public void OnItemClicked(int _tier, Blackboard.ScenarioType _category, TierNode.ItemType _item, Transform _transform)
	{
		currentRaceType = _item;
		currentRaceCategory = _category;
		LocalizationManager loc = LocalizationManager.getInstance();
		
		ShowContent(true);
		
		wavesEffect.transform.position = _transform.transform.position;
		// Offsets the waves effect a little from the clicked node's position in the X/Z plane.
		wavesEffect.transform.position += new Vector3(-0.05f, 0f, 0.05f);
		
		switch (_item)
		{
		case TierNode.ItemType.Multiplayer:
		{
			SetStageInfo("carrer_circle_icon_blue", "multiplayer_race_icon", loc.GetText("MULTIPLAYER_TITLE"), loc.GetText("MULTIPLAYER_INFO"), Blackboard.Instance.careerDef.tier[Blackboard.Instance.saveGame.careerProgression.GetHighestTier()].multiplayerReward, 0, -1, 0, 0);
		}
			break;
		case TierNode.ItemType.DailyRace:
		{
			SetStageInfo("carrer_circle_icon_blue", "daily_race_icon",  loc.GetText("DAILY_RACES_TITLE"), loc.GetText("DAILY_RACES_INFO"), Blackboard.Instance.careerDef.tier[Blackboard.Instance.saveGame.careerProgression.GetHighestTier()].dailyRacesReward, 0, -1, 0, 0);
		}
			break;
		case TierNode.ItemType.Race:
		{
			CareerDef.LadderRace.RaceSet[] _races = Blackboard.Instance.careerDef.tier[currentTier].tierRaces[(int)currentRaceCategory].ladderRaces.races;
			Blackboard.RaceConfig.CPUSettings _playerSettings = TRN2Utils.GetCarSpecs(currentRaceCategory);

			int _lastRaceIdx = 0;
			while(_lastRaceIdx+1 < _races.Length) _lastRaceIdx++;
			
			// Clamping to the last index keeps a fully completed series (stage equal to Length)
			// from selecting past the end of the array; with 5 races and stage 5 the selector
			// opens on index 4.
			int _raceStage = Mathf.Min(_lastRaceIdx, Blackboard.Instance.saveGame.careerProgression.GetTierProgression(currentTier).Get(currentRaceCategory).raceSeriesStage);
			
			string[] _raceIcons = {"f1_race_icon", "offroad_race_icon", "boat_race_icon"};
			string[] _ladderTitles = {"F1_LADDER_TITLE", "OFFROAD_LADDER_TITLE", "BOAT_LADDER_TITLE"};
			
			// Difficulty 3 is only compared with -1 in SetStageInfo, so it just turns the warnings
			// on; the number of races sets how many stages the selector shows.
			SetStageInfo("carrer_circle_icon_orange", _raceIcons[(int)currentRaceCategory], loc.GetText(_ladderTitles[(int)currentRaceCategory]), loc.GetText("F1_LADDER_INFO"), 0, 0, 3, _races.Length, _raceStage);
		}
            break;
		case TierNode.ItemType.Boss:
		{
			SetStageBossInfo();
		}
			break;
		default:
			// Item types not handled above get no side panel.
			ShowContent(false);
			break;
		}
	}
	
	/// <summary>
	/// Plays or stops the waves particle system together with its child systems and toggles the
	/// right bar, keeping both in step.
	/// </summary>
	public void ShowContent(bool _enable)
	{
		
		if(_enable)
		{
			wavesEffect.GetComponent<ParticleSystem>().Play(true);
		}
		else
		{
			wavesEffect.GetComponent<ParticleSystem>().Stop(true);
		}
		
		rightBarContent.SetActive(_enable);
	}
	
	/// <summary>
	/// Compares the summed stats of the player and the CPU and maps the gap onto 0 to 3. With CPU
	/// sum 1.5 and player sum 1.4: (0.1 + 0.2) / 0.1 - 0.1 = 2.9, which floors to 2; equal sums
	/// give 1.9, which floors to 1.
	/// </summary>
	private int GetDifficulty(Blackboard.ScenarioType _category, Blackboard.RaceConfig.CPUSettings _cpu)
	{
		Blackboard.RaceConfig.CPUSettings _mysettings = TRN2Utils.GetCarSpecs(_category);
		
		float _myspeed = (_mysettings.speed + _mysettings.accel + _mysettings.stiffness);
		float _cpuSpeed = (_cpu.speed + _cpu.accel + _cpu.stiffness);
		
		float t = 0.1f;
		float _handicapDifficulty = (_cpuSpeed - _myspeed + t * 2) / t - 0.1f;
		_handicapDifficulty = Mathf.Clamp(_handicapDifficulty, 0, 3);
		
		int _difficulty =  Mathf.FloorToInt(_handicapDifficulty);

		return _difficulty;
	}
	
	/// <summary>
	/// Fills the side panel for the boss of the current category. The track is the saved boss
	/// stage, so boss races cannot be picked with the selector, which is hidden at the end. Any
	/// boss head left under the pivot from an earlier click is destroyed before a new one is
	/// placed.
	/// </summary>
	private void SetStageBossInfo()
	{
		currentTrack = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(currentTier).Get(currentRaceCategory).bossStage;
		CareerDef.BossRace.Race[] _races = Blackboard.Instance.careerDef.tier[currentTier].tierRaces[(int)currentRaceCategory].bossRaces.races;
		Blackboard.RaceConfig.CPUSettings _playerSettings = TRN2Utils.GetCarSpecs(currentRaceCategory);
		//check handicap
		{
			// Boss races use their own handicap formula with a wider clamp than ladder races.
			Blackboard.Instance.raceConfig.handicapSettings = GetBossHandicap(_races[currentTrack].cpuSettings, _playerSettings);					
		}

		bossNode.SetActive(true);
		stageSprite.gameObject.SetActive(false);
		
		stageSpriteBG.SetSprite(stageSpriteBG.atlas, stageSpriteBG.atlas.GetIndexByName("carrer_circle_icon_red"), false);
		
		foreach(Transform _child in bossPivot.transform)
		{
			Destroy(_child.gameObject);
		}
		
		exSprite _bossHeadSprite = CharacterPopUp.GetBossSprite(currentRaceCategory, currentTier);
		_bossHeadSprite.transform.parent = bossPivot;
		_bossHeadSprite.transform.localPosition = Vector3.zero;
		_bossHeadSprite.transform.localScale = Vector3.one;

		// The boss head is moved to the HUD layer so the HUD camera draws it.
		TRN2Utils.ChangeLayerRecursively(_bossHeadSprite.gameObject, LayerMask.NameToLayer("HUD"));
		
		string[] _bossTitles = {"F1_BOSS_TITLE", "OFFROAD_BOSS_TITLE", "BOAT_BOSS_TITLE"};
		// The title adds the one-based boss number over the boss count, such as 2/3 for stage
		// index 1 of three bosses.
		raceTitleTxt.SetText(LocalizationManager.getInstance().GetText(_bossTitles[(int)currentRaceCategory]) + " " +  (currentTrack + 1) + "/" + _races.Length);
		string[] _bossInfos = {"F1_BOSS_INFO", "F1_BOSS_INFO", "F1_BOSS_INFO"};
		raceDescriptionTxt.SetKey(_bossInfos[(int)currentRaceCategory]);
		
		rewardTxt.gameObject.SetActive(_races[currentTrack].reward != 0);
		rewardTxt.SetText("" + _races[currentTrack].reward);
		
		reward2Txt.gameObject.SetActive(_races[currentTrack].reward2 != 0);
		reward2Txt.SetText("" + _races[currentTrack].reward2);
		
		warningsNode.SetActive(true);
		SetWarnings(_playerSettings, _races[currentTrack].cpuSettings);
		
		trackSelector.gameObject.SetActive(false);		
	}
	
	/// <summary>
	/// Fills the panel for non-boss items. A difficulty of -1 hides the warnings node; any other
	/// value shows warnings for the ladder stage at _selectedStage. A positive stage count shows
	/// the selector, which also receives the saved stage to mark progress, and then
	/// OnStageSelectionChanged sets rewards, handicap and warnings for the selected stage.
	/// </summary>
	private void SetStageInfo(string _stageSpriteColor, string _stageSprite, string _raceTitle, string _raceDescription, int _reward, int _reward2, int _difficulty, int _numStages, int _selectedStage)
	{
		bossNode.SetActive(false);
		stageSprite.gameObject.SetActive(true);
		
		stageSpriteBG.SetSprite(stageSpriteBG.atlas, stageSpriteBG.atlas.GetIndexByName(_stageSpriteColor), false);
		stageSprite.SetSprite(stageSprite.atlas, stageSprite.atlas.GetIndexByName(_stageSprite), false);
		
		raceTitleTxt.SetText(_raceTitle);
		raceDescriptionTxt.SetText(_raceDescription);
		
		rewardTxt.gameObject.SetActive(_reward != 0);
		// The reward label is hidden when the value is 0 but its text is still set, which
		// OnSimulateClicked later parses.
		rewardTxt.SetText("" + _reward);
		
		reward2Txt.gameObject.SetActive(_reward2 != 0);
		reward2Txt.SetText("" + _reward2);
		
		warningsNode.SetActive(_difficulty != -1);
		if(_difficulty != -1)
		{
			Blackboard.RaceConfig.CPUSettings _playerSettings = TRN2Utils.GetCarSpecs(currentRaceCategory);
			// Reads ladder races even for item types that pass a non -1 difficulty, so only ladder
			// races should pass one.
			Blackboard.RaceConfig.CPUSettings _cpuSettings = Blackboard.Instance.careerDef.tier[currentTier].tierRaces[(int)currentRaceCategory].ladderRaces.races[_selectedStage].cpuSettings;
			SetWarnings(_playerSettings, _cpuSettings);
		}
		
		trackSelector.gameObject.SetActive(_numStages > 0);
		if(_numStages > 0)
		{
			trackSelector.SetNumStages(_numStages, _selectedStage, Blackboard.Instance.saveGame.careerProgression.GetTierProgression(currentTier).Get(currentRaceCategory).raceSeriesStage);
			OnStageSelectionChanged(_selectedStage);
		}
	}
	
	/// <summary>
	/// Average of the three stats; settings of speed 0.6, accel 0.3 and stiffness 0.3 give 0.4.
	/// </summary>
	public static float HandicapToFloat(Blackboard.RaceConfig.CPUSettings _settings) {
		return (_settings.speed + _settings.accel + _settings.stiffness) / 3;
	}
	
	/// <summary>
	/// Finds where the player's average falls along the ladder's CPU averages and turns the gap to
	/// the selected stage into a target CPU offset and a penalty. If the player is below the first
	/// stage the result is fixed at offset 8 and penalty 10. Both offset fields receive the same
	/// penalty and the handicap is clamped to ±0.3.
	/// </summary>
	public static Blackboard.RaceConfig.HandicapSettings GetHandicap(Blackboard.RaceConfig.CPUSettings[] _racesCPU, Blackboard.RaceConfig.CPUSettings _playerSettings, int _selectedIdx) {

		int offset;
		float penalty;

        float logarithmicTarget;
		if (HandicapToFloat(_playerSettings) < HandicapToFloat(_racesCPU[0]) && !Mathf.Approximately(HandicapToFloat(_playerSettings), HandicapToFloat(_racesCPU[0])))	{
			Debug.Log("Unable to calculate handicap");
			offset = 8;
			penalty = 10;
		} else {
			// Starts at the ladder length, which stays the position when every stage's settings
			// are LessEqual the player.
			float _diffGrid = _racesCPU.Length;
			for(int i=1; i< _racesCPU.Length; i++){
				if(!_racesCPU[i].LessEqual(_playerSettings)) {
					// Interpolates between the last stage the player meets and the first one it
					// does not. With a player average of 0.55, stage 1 at 0.5 and stage 2 at 0.6,
					// the loop stops at i = 2 and the position is 1 + 0.05 / 0.1 = 1.5.
					_diffGrid = (i-1) + (HandicapToFloat(_playerSettings)-HandicapToFloat(_racesCPU[i-1]))/(HandicapToFloat(_racesCPU[i]) - HandicapToFloat(_racesCPU[i-1]));					
					break;
				}
			}
			
			// At or past the selected stage the target CPU offset is 0 and the penalty falls as
			// the player's lead grows: position 1.5 with stage 1 selected and averages 0.55 and
			// 0.5 gives -5 - 0.05 / 0.008 = -11.25.
			if(_diffGrid > _selectedIdx || Mathf.Approximately(_diffGrid, _selectedIdx)) {
				offset= 0;
				logarithmicTarget = -5 - (HandicapToFloat(_playerSettings)-HandicapToFloat(_racesCPU[_selectedIdx]))/0.008f;
            } else {
                int stepsPerTier = 4;
				// Below the selected stage the gap is counted in quarter stages: position 1.5 with
				// stage 3 selected gives 6 steps, so offset 6 and penalty 0 * 6 - 3 = -3; a
				// 6.5-step gap would give offset 6 and penalty 0.
				float _tiersDiff = (_selectedIdx-_diffGrid)/(1f/stepsPerTier);
				offset = Mathf.FloorToInt(_tiersDiff);
                logarithmicTarget = (_tiersDiff - offset) * 6 - 3;
            }
			
			penalty = logarithmicTarget;
		}
		
		Blackboard.RaceConfig.HandicapSettings _hs = new Blackboard.RaceConfig.HandicapSettings();
		_hs.targetCPU = offset;
		_hs.handicapOffset = penalty;
		_hs.hardPathOffset = penalty;
		_hs.minHandicap = -0.3f;
		_hs.maxHandicap = 0.3f;

		return _hs;
	}

    /// <summary>
    /// Like GetHandicap but for one boss: the base penalty is -3 when the boss settings are
    /// LessEqual the player's and +3 otherwise, minus the average gap over 0.008. A player average
    /// of 0.6 against 0.5 gives -3 - 12.5 = -15.5; 0.5 against 0.6 gives 3 + 12.5 = 15.5. The clamp
    /// is ±0.4.
    /// </summary>
    public static Blackboard.RaceConfig.HandicapSettings GetBossHandicap(Blackboard.RaceConfig.CPUSettings _CPUsettings, Blackboard.RaceConfig.CPUSettings _playerSettings)
    {
		float _penalty = 10;
        if (_CPUsettings.LessEqual(_playerSettings))
        {
			_penalty = -3 - (HandicapToFloat(_playerSettings) - HandicapToFloat(_CPUsettings)) / 0.008f;
        }
        else
        {
			_penalty = 3 - (HandicapToFloat(_playerSettings) - HandicapToFloat(_CPUsettings)) / 0.008f;
        }

        Blackboard.RaceConfig.HandicapSettings _hs = new Blackboard.RaceConfig.HandicapSettings();
        _hs.targetCPU = 0;
		_hs.handicapOffset = _penalty;
		_hs.hardPathOffset = _penalty;
        _hs.minHandicap = -0.4f;
        _hs.maxHandicap = 0.4f;

        return _hs;
    }
	
	/// <summary>
	/// Reverses Enter: restores the bottom bar, moves back to the menu camera, reattaches the icons
	/// camera and removes every handler Enter added.
	/// </summary>
	public override void Exit ()
	{
		base.Exit ();

		owner.bottomBar.gameObject.SetActive(true);
		
		owner.cameraManager.MoveToTarget(owner.menuCamera.GetComponent<Camera>(), 1);
		
		iconsCamera.transform.parent = camera.transform;
		
		careerMap.onTierChanged -= OnTierChanged;
		careerMap.onItemClicked -= OnItemClicked;
		
		speedButton.onTouch -= OnSpecClicked;
		accelerationButton.onTouch -= OnSpecClicked;
		handlingButton.onTouch -= OnSpecClicked;
		
		trackSelector.onSelectionChanged -= OnStageSelectionChanged;
		
		gobutton.onTouch -= OnGoClicked;
		
		owner.barBottom.Show();
	}
	
	/// <summary>
	/// Starts the selected item's race using the type, category and track stored by earlier clicks.
	/// Fuel is checked for daily, ladder and boss races; daily races spend it at once, while ladder
	/// and boss races spend it only when the scene actually loads, so cancelling the hard-race
	/// popup costs nothing.
	/// </summary>
	public void OnGoClicked(BoundingBoxButton _goButton)
	{
		CareerDef.Tier _tier = Blackboard.Instance.careerDef.tier[currentTier];
		
		Blackboard.RaceConfig.CPUSettings _playerSettings = TRN2Utils.GetCarSpecs(currentRaceCategory);
		
		switch(currentRaceType)
		{
		case TierNode.ItemType.Multiplayer:
			// Multiplayer only records the career settings and hands over to the asynchronous
			// multiplayer state, without checking fuel here.
			Blackboard.Instance.raceConfig.careerSettings.Set(currentTier, currentRaceType, currentTrack);
			
			ChangeState(owner.stateAssynchMultiplayer);
			
			break;
		case TierNode.ItemType.DailyRace:
		{
			if(Blackboard.Instance.gasMeter.GetNumUnits() > 0)
			{
				Blackboard.Instance.gasMeter.Consume();
				// The daily race count is increased and the game saved before the circuit loads,
				// so leaving mid-race still counts the attempt.
				Blackboard.Instance.saveGame.careerProgression.dailyRacesInfo.Increase();
				Blackboard.Instance.Save();
				
				Blackboard.Instance.raceConfig.careerSettings.Set(currentTier, currentRaceType, currentTrack);
				
				Blackboard.Instance.raceConfig.Set(0, false, nLapsCarrer, 8, Blackboard.GameMode.Championship);
				
				TRN2Utils.LoadRandomCircuit();
				
				MenuState2.jumpToMap = true;
			}
			else
			{
				CharacterPopUp.ShowFuelPopUp(Blackboard.Instance.gasMeter, delegate {}, 0);
			}
		}
			break;
		case TierNode.ItemType.Race:
		{
			if(Blackboard.Instance.gasMeter.GetNumUnits() > 0)
			{
				CareerDef.LadderRace.RaceSet _raceInfo = _tier.tierRaces[(int)currentRaceCategory].ladderRaces.races[currentTrack];
				
				// The CPU settings come from the selected stage before any replay randomization
				// below, which only swaps the circuit source.
				Blackboard.Instance.raceConfig.cpuSettings = _raceInfo.cpuSettings;
				
				Blackboard.Instance.raceConfig.careerSettings.Set(currentTier, currentRaceType, currentTrack);
				
				// Replaying a stage other than the current frontier picks a random earlier tier
				// and a random stage below that tier's saved progress, giving replays varied
				// opponents and circuits. The int Random.Range excludes its upper bound, so tier
				// goes from 0 to currentTier and stage from 0 to progress - 1.
				if(currentTrack != Blackboard.Instance.saveGame.careerProgression.GetTierProgression(currentTier).Get(currentRaceCategory).raceSeriesStage )
				{
					
					int _newTier = UnityEngine.Random.Range(0, currentTier + 1);
					
					int _maxTrackForTier = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(_newTier).Get(currentRaceCategory).raceSeriesStage;
					int _newIdxForTier = UnityEngine.Random.Range(0, _maxTrackForTier);
					
					//randomize opponent/circuit
					_raceInfo = Blackboard.Instance.careerDef.tier[_newTier].tierRaces[(int)currentRaceCategory].ladderRaces.races[_newIdxForTier];
				}

				// A circuit is chosen at random from the race set, with its mirrored flag kept.
				CareerDef.Circuit _circuit = _raceInfo.circuits[UnityEngine.Random.Range(0, _raceInfo.circuits.Length)];
				
				var myDefinition = Blackboard.Instance.stagesDef2.GetStage(currentRaceCategory, _circuit.stage);
		
				Blackboard.Instance.raceConfig.Set(myDefinition.circuitIndex, _circuit.mirrored, nLapsCarrer, nCarPerCarrer, Blackboard.GameMode.Championship);
				
				// The CPU side adds accel, speed and a quarter of stiffness and is compared with
				// the player's full sum; when the player is not stronger a popup offers improve,
				// race or cancel.
				bool _playerStronger = _raceInfo.cpuSettings.accel + _raceInfo.cpuSettings.speed + _raceInfo.cpuSettings.stiffness / 4f < _playerSettings.accel + _playerSettings.speed + _playerSettings.stiffness;

				if(!_playerStronger){
					
					CharacterPopUp.ShowCharacterPopUp3Buttons(CharacterPopUp.Character.Mechanic, "MESSAGE_HARD_RACE_LADDER", "OPTION_IMPROVE", "OPTION_RACE", "OPTION_CANCEL", delegate {
						
						string _piece;
						int _partIdx;
						
						TRN2Utils.GetBestNextPiece(currentRaceCategory, out _piece, out _partIdx);
						
						owner.GoToShop(currentRaceCategory, _piece, _partIdx);
					}, 
					delegate {
						//go to race
						
						Blackboard.Instance.gasMeter.Consume();
						SceneLoader.LoadScene("" + myDefinition.scene, false, null);
						MenuState2.jumpToMap = true;
						
						
					}, 
					delegate {
						//nothing	
					},
					0
					);
					
				}else{
					
					Blackboard.Instance.gasMeter.Consume();
					SceneLoader.LoadScene("" + myDefinition.scene, false, null);
					MenuState2.jumpToMap = true;
					
				}
				
			}else{
				CharacterPopUp.ShowFuelPopUp(Blackboard.Instance.gasMeter, delegate {}, 0);
			}
		}
			break;
		case TierNode.ItemType.Boss:
		{
			if(Blackboard.Instance.gasMeter.GetNumUnits() > 0)
			{
				CareerDef.BossRace.Race _raceInfo = _tier.tierRaces[(int)currentRaceCategory].bossRaces.races[Blackboard.Instance.saveGame.careerProgression.GetTierProgression(currentTier).Get(currentRaceCategory).bossStage];

				Blackboard.Instance.raceConfig.cpuSettings = _raceInfo.cpuSettings;
				Blackboard.Instance.raceConfig.careerSettings.Set(currentTier, currentRaceType, Blackboard.Instance.saveGame.careerProgression.GetTierProgression(currentTier).Get(currentRaceCategory).bossStage);

                var myDefinition = Blackboard.Instance.stagesDef2.GetStage(currentRaceCategory, _raceInfo.circuit.stage);
		
				Blackboard.Instance.raceConfig.Set(myDefinition.circuitIndex, _raceInfo.circuit.mirrored, nLapsCarrer, 2, Blackboard.GameMode.Championship);
				
				// The first CPU car is renamed and given the boss car for this tier and category;
				// the localization key is built from the tier and category numbers.
				Blackboard.Instance.raceConfig.CPUCars[0].name = LocalizationManager.getInstance().GetText("BOSS_MSG_TIER_" + currentTier + "_CATEGORY_" + (int)currentRaceCategory + "_NAME");
				Blackboard.Instance.raceConfig.CPUCars[0].carConfig = TRN2Utils.GetBossCar(currentTier, currentRaceCategory);
				
				// During the shop and bosses tutorial stages the hard-race popup is skipped so the
				// tutorial flow is not interrupted.
				if(Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Shop || Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Bosses){
					skipHardRaceWarning = true;
				}else{
					skipHardRaceWarning = false;
				}
				
				bool _playerStronger = _raceInfo.cpuSettings.accel + _raceInfo.cpuSettings.speed + _raceInfo.cpuSettings.stiffness / 4f < _playerSettings.accel + _playerSettings.speed + _playerSettings.stiffness;

				
				if(!_playerStronger && !skipHardRaceWarning){
					
					CharacterPopUp.ShowCharacterPopUp3Buttons(CharacterPopUp.Character.Mechanic, "MESSAGE_HARD_RACE", "OPTION_IMPROVE", "OPTION_RACE", "OPTION_CANCEL", delegate {
						
						string _piece;
						int _partIdx;
						
						TRN2Utils.GetBestNextPiece(currentRaceCategory, out _piece, out _partIdx);
						
						owner.GoToShop(currentRaceCategory, _piece, _partIdx);
					}, 
					delegate {
						//go to race
						
						Blackboard.Instance.gasMeter.Consume();
						SceneLoader.LoadScene("" + myDefinition.scene, false, null);
						MenuState2.jumpToMap = true;
						
						
					}, 
					delegate {
						//nothing	
					},
					0
					);
					
				}else{
					
					Blackboard.Instance.gasMeter.Consume();
					SceneLoader.LoadScene("" + myDefinition.scene, false, null);
					MenuState2.jumpToMap = true;
					
				}
				
			}else{
				CharacterPopUp.ShowFuelPopUp(Blackboard.Instance.gasMeter, delegate {}, 0);
			}
		}
			break;
		default:
			CharacterPopUp.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "We are still working on this feature, sorry about that. Stay tunned for next builds!", delegate {}, 0);
			break;
		}
		
	}
	
	/// <summary>
	/// Debug shortcut that resolves the selected race without loading a scene. Multiplayer spends
	/// the multiplayer fuel meter and others the normal one. The race counts as won when the
	/// stage's CPU settings are LessEqual the player's; a win advances progression, a loss zeroes
	/// the rewards, and the rewards are read back from the panel's labels.
	/// </summary>
	public void OnSimulateClicked(BoundingBoxButton _button)
	{
		CareerDef.Tier _tier = Blackboard.Instance.careerDef.tier[currentTier];
		
		Blackboard.RaceConfig.CPUSettings _playerSettings = TRN2Utils.GetCarSpecs(currentRaceCategory);
		
		GasMeter _selectedGasMeter = currentRaceType == TierNode.ItemType.Multiplayer ? Blackboard.Instance.multiplayerGasMeter : Blackboard.Instance.gasMeter;
		
		if(_selectedGasMeter.GetNumUnits() > 0)
		{
			_selectedGasMeter.Consume();
			
			// The labels are always filled from integers in this class, even when hidden, so
			// parsing them gives the shown reward.
			int creditReward = int.Parse(rewardTxt.GetText());
			int goldReward = int.Parse(reward2Txt.GetText());

			switch(currentRaceType)
			{
			case TierNode.ItemType.Multiplayer:
				break;
			case TierNode.ItemType.DailyRace:
				Blackboard.Instance.saveGame.careerProgression.dailyRacesInfo.Increase();
				break;
			case TierNode.ItemType.Race:
				
				if(_tier.tierRaces[(int)currentRaceCategory].ladderRaces.races[currentTrack].cpuSettings.LessEqual(_playerSettings))
				{
					SaveGame.CareerProgression.TierProgression.CategoryProgression _prog = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(currentTier).Get(currentRaceCategory);
					// Max keeps progression from moving backwards when an earlier stage is
					// replayed: winning stage 1 with progress 4 leaves 4.
					_prog.raceSeriesStage = Mathf.Max(_prog.raceSeriesStage, currentTrack+1);
				}
				else
				{
					creditReward = 0;
					goldReward = 0;
				}
				
				break;
			case TierNode.ItemType.Boss:
				if(_tier.tierRaces[(int)currentRaceCategory].bossRaces.races[currentTrack].cpuSettings.LessEqual(_playerSettings))
				{
					// Boss progress just increments, as the panel always shows the saved boss
					// stage.
					Blackboard.Instance.saveGame.careerProgression.GetTierProgression(currentTier).Get(currentRaceCategory).bossStage++;
				}
				else
				{
					creditReward = 0;
					goldReward = 0;
				}
				
				break;
			}
			
			Blackboard.Instance.saveGame.money += creditReward;
			Blackboard.Instance.saveGame.money2 += goldReward;
			
			//update the tierNode
			careerMap.tierNodes[currentTier].Refresh();
			
			// The panel is hidden after the last boss or after the daily race index passes 2;
			// otherwise OnItemClicked rebuilds it with the new progression.
			if((currentRaceType == TierNode.ItemType.Boss && Blackboard.Instance.saveGame.careerProgression.GetTierProgression(currentTier).Get(currentRaceCategory).bossStage >= Blackboard.Instance.careerDef.tier[currentTier].tierRaces[(int)currentRaceCategory].bossRaces.races.Length) ||
			   (currentRaceType == TierNode.ItemType.DailyRace && Blackboard.Instance.saveGame.careerProgression.dailyRacesInfo.GetRaceIndex() > 2))
			{
				ShowContent(false);
			}
			else
			{
				//refresh
				OnItemClicked(currentTier, currentRaceCategory, currentRaceType, _button.transform);
			}
			
			
			// Saved last so progression and both money totals are written together.
			Blackboard.Instance.Save();
		}
		else
		{
			CharacterPopUp.ShowFuelPopUp(_selectedGasMeter, delegate {}, 0);
		}
		
	}
}
