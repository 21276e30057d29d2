/*
 * Shows a modal pop-up with a character portrait, a text line and one of several button layouts,
 * and offers static factories for each kind. Each factory instantiates the shared pop-up prefab,
 * then calls Set, which picks the menu node matching the MenuType and parents a freshly loaded
 * character sprite under the pivot. It then casts currentMenu to that node's concrete menu class
 * to pass in button texts and callbacks. The base pop-up's state machine drives the rest: entering
 * idle plays the portrait's sound and starts the menu, exiting idle slides the portrait away, and
 * Dismiss stores the callback before switching to the out state.
 */
using UnityEngine;
using System;

public class CharacterPopUp : TRN2PopUp
{
    /// <summary>
    /// Each value indexes characterPaths, so the order here and the order of that array must stay
    /// the same; NumCharacters counts the 13 entries before it.
    /// </summary>
    public enum Character
    {
        Mechanic = 0,
        BoosTier0F1,
        BoosTier0Offroad,
        BoosTier0Boat,
        BoosTier1F1,
        BoosTier1Offroad,
        BoosTier1Boat,
        BoosTier2F1,
        BoosTier2Offroad,
        BoosTier2Boat,
        BoosTier3F1,
        BoosTier3Offroad,
        BoosTier3Boat,

        NumCharacters
    }

    /// <summary>
    /// Each value indexes the nodes array in Set, so the prefab's nodes must list the nine menus in
    /// this order.
    /// </summary>
    public enum MenuType
    {
        Ok,
        OkCancel,
        ThreeButtons,
        Tutorial,
        Fuel,
        BossIntro,
        PartArrived,
        ControlsChoose,
        Spec
    }

    /// <summary>
    /// Resource paths indexed by Character. For example, BoosTier1Offroad has value 5 and loads
    /// "characters/boss4".
    /// </summary>
    static string[] characterPaths = new string[]
    {
        @"characters/mechanic",

        @"characters/boss0",
        @"characters/boss1",
        @"characters/boss2",
        @"characters/boss3",
        @"characters/boss4",
        @"characters/boss5",
        @"characters/boss6",
        @"characters/boss7",
        @"characters/boss8",
        @"characters/boss9",
        @"characters/boss10",
        @"characters/boss11"
    };

    /// <summary>
    /// Boss lookup indexed as [tier][category]. Tiers run 0 to 3, and the category's integer value
    /// must be 0, 1 or 2. For example, tier 2 with category value 2 gives BoosTier2Boat (value 9),
    /// which loads "characters/boss8".
    /// </summary>
    static Character[][] bosses = new Character[][]
    {
        new Character[]
        {
            Character.BoosTier0F1,
            Character.BoosTier0Offroad,
            Character.BoosTier0Boat,
        },
        new Character[]
        {
            Character.BoosTier1F1,
            Character.BoosTier1Offroad,
            Character.BoosTier1Boat,
        },
        new Character[]
        {
            Character.BoosTier2F1,
            Character.BoosTier2Offroad,
            Character.BoosTier2Boat,
        },
        new Character[]
        {
            Character.BoosTier3F1,
            Character.BoosTier3Offroad,
            Character.BoosTier3Boat,
        }
    };

    public static exSprite GetBossSprite(Blackboard.ScenarioType _category, int _tier)
    {
        return GetSprite(bosses[_tier][(int)_category]);
    }

    /// <summary>
    /// Each call instantiates a new copy of the prefab at the character's resource path, so the
    /// caller owns the returned sprite's GameObject.
    /// </summary>
    public static exSprite GetSprite(Character _character)
    {
        return ((GameObject)GameObject.Instantiate(Resources.Load(characterPaths[(int)_character]))).GetComponent<exSprite>();
    }

    public BravoText text;
    public Transform characterPivot;
    public CharacterPopUpMenu[] nodes;
    public CharacterPopUpMenu currentMenu;

    bool makeSound = true;

    /// <summary>
    /// Because of setIsFrom, the portrait slides in over 0.25 s from 1000 units to the left and
    /// ends at its placed position.
    /// </summary>
    public virtual void Start()
    {
        Go.to( characterPivot,
               0.25f,
               new GoTweenConfig()
                    .position( characterPivot.position + Vector3.left * 1000, false )
                    .setIsFrom()
                    .setEaseType(GoEaseType.QuintOut));
    }

    public override void OnEnterIdleState()
    {
        // makeSound is set by Set; the tutorial and controls-choose factories turn it off.
        if( makeSound )
        {
            AudioSource audioSource = characterPivot.gameObject.GetComponentInChildren<AudioSource>();
            if( audioSource != null )
            {
                audioSource.Play();
            }
        }

        currentMenu._OnEnterIdleState(this);
    }

    /// <summary>
    /// Slides the portrait 1000 units to the left over 0.8 s and lets the active menu release its
    /// input handlers.
    /// </summary>
    public override void OnExitIdleState()
    {
        Go.to( characterPivot, 0.8f, new GoTweenConfig().position( characterPivot.position + Vector3.left * 1000, false ).setEaseType(GoEaseType.QuintOut));
        currentMenu.OnExitIdleState();
    }

    public void Dismiss( OnPopUpDismissed _onPopUpDismissed )
    {
        onPopUpDismissed = _onPopUpDismissed;
        fsm.ChangeState(stateOut);
    }

    public void SetBoss( Blackboard.ScenarioType _category, int tier, string _text, MenuType _menu, int _priority )
    {
        Set(bosses[tier][(int)_category], _text, _menu, _priority);
    }

    /// <summary>
    /// Priority is stored and reported to the pop-up manager before the menu is switched.
    /// </summary>
    public void Set( Character _character, string _text, MenuType _menu, int _priority, bool _makeSound = true )
    {
        priority = _priority;
        TRN2PopUpManager.Instance.PriorityUpdated(this);

        // All nodes are hidden first, so only the selected menu stays active even if Set is called
        // again on the same pop-up.
        foreach( CharacterPopUpMenu node in nodes )
        {
            node.gameObject.SetActive(false);
        }

        currentMenu = nodes[(int)_menu];
        // Pressing back on this pop-up uses the chosen menu's own back control.
        GetComponent<InputManager>().backUIControl = currentMenu.backUIControl;
        currentMenu.gameObject.SetActive(true);

        // The sprite is placed at the pivot's origin at unit scale, so its on-screen position
        // comes from characterPivot and the pivot's tweens carry it.
        exSprite characterSprite = GetSprite(_character);
        characterSprite.transform.parent = characterPivot;
        characterSprite.transform.localPosition = Vector3.zero;
        characterSprite.transform.localScale = Vector3.one;

        makeSound = _makeSound;
        text.SetKey(_text);
    }

    /// <summary>
    /// Every factory below relies on the node at the chosen MenuType index being of the class it
    /// casts to; a mismatch throws InvalidCastException at the cast.
    /// </summary>
    public static CharacterPopUp ShowCharacterPopUp( Character _character, string _text, OnPopUpDismissed _onPopUpDismissed, int _priority = 0 )
    {
        CharacterPopUp pu = ((GameObject)GameObject.Instantiate( Blackboard.Instance.characterInfoPopUpPrefab )).GetComponent<CharacterPopUp>();
        pu.Set(_character, _text, MenuType.Ok, _priority);
        ((CharacterPopUpMenuOK)pu.currentMenu).Set(_onPopUpDismissed);

        return pu;
    }

    public static CharacterPopUp ShowCharacterTutorialPopUp( Character _character, string _text, OnPopUpDismissed _onPopUpDismissed, int _priority = 0 )
    {
        CharacterPopUp pu = ((GameObject)GameObject.Instantiate( Blackboard.Instance.characterInfoPopUpPrefab )).GetComponent<CharacterPopUp>();
        pu.Set(_character, _text, MenuType.Tutorial, _priority, false);
        ((CharacterPopUpMenuOK)pu.currentMenu).Set(_onPopUpDismissed);

        return pu;
    }

    public static CharacterPopUp ShowBossPopUp( Blackboard.ScenarioType _category, int _tier, string _text, OnPopUpDismissed _onPopUpDismissed, int _priority = 0 )
    {
        CharacterPopUp pu = ((GameObject)GameObject.Instantiate( Blackboard.Instance.characterInfoPopUpPrefab )).GetComponent<CharacterPopUp>();
        pu.SetBoss(_category, _tier, _text, MenuType.Ok, _priority);
        ((CharacterPopUpMenuOK)pu.currentMenu).Set(_onPopUpDismissed);

        return pu;
    }

    public static CharacterPopUp ShowCharacterPopUpOKCancel( Character _character, string _text, string _okText, string _cancelText, OnPopUpDismissed _onOkClicked, OnPopUpDismissed _onCancelClicked, int _priority = 0 )
    {
        CharacterPopUp pu = ((GameObject)GameObject.Instantiate( Blackboard.Instance.characterInfoPopUpPrefab )).GetComponent<CharacterPopUp>();
        pu.Set(_character, _text, MenuType.OkCancel, _priority);
        ((CharacterPopUpMenuOKCancel)pu.currentMenu).Set(_okText, _cancelText, _onOkClicked, _onCancelClicked);

        return pu;
    }

    public static CharacterPopUp ShowCharacterPopUpControlsChoose( Character _character, string _text, string _okText, string _cancelText, OnPopUpDismissed _onOkClicked, OnPopUpDismissed _onCancelClicked, int _priority = 0 )
    {
        CharacterPopUp pu = ((GameObject)GameObject.Instantiate( Blackboard.Instance.characterInfoPopUpPrefab )).GetComponent<CharacterPopUp>();
        pu.Set(_character, _text, MenuType.ControlsChoose, _priority, false);
        ((CharacterPopUpMenuOKCancel)pu.currentMenu).Set(_okText, _cancelText, _onOkClicked, _onCancelClicked);

        return pu;
    }

    public static CharacterPopUp ShowCharacterPopUp3Buttons(Character _character, string _text, string _leftText, string _centerText, string _rightText, OnPopUpDismissed _onLeftClicked, OnPopUpDismissed _onCenterClicked, OnPopUpDismissed _onRightClicked, int _priority = 0 )
    {
        CharacterPopUp pu = ((GameObject)GameObject.Instantiate( Blackboard.Instance.characterInfoPopUpPrefab )).GetComponent<CharacterPopUp>();
        pu.Set(_character, _text, MenuType.ThreeButtons, _priority);
        ((CharacterPopUpMenu3Options)pu.currentMenu).Set(_leftText, _centerText, _rightText, _onLeftClicked, _onCenterClicked, _onRightClicked);

        return pu;
    }

    /// <summary>
    /// The first time, an Ok pop-up is shown instead of the Fuel menu. Its dismiss callback fills
    /// the gas meter, increments the shown counter, saves, and only then calls the caller's
    /// callback, so every later call takes the Fuel path.
    /// </summary>
    public static CharacterPopUp ShowFuelPopUp(GasMeter _gasMeter, OnPopUpDismissed _onPopUpDismissed, int _priority = 0 )
    {
        if( Blackboard.Instance.saveGame.nTimesFuelPopUpShown == 0 )
        {
            return ShowCharacterPopUp( Character.Mechanic,  "MESSAGE_NO_FUEL_FIRST_TIME", delegate() {
                        _gasMeter.Fill();

                        ++Blackboard.Instance.saveGame.nTimesFuelPopUpShown;
                        Blackboard.Instance.Save();
                        _onPopUpDismissed();
                    },
                    _priority);
        }

        CharacterPopUp pu = ((GameObject)GameObject.Instantiate( Blackboard.Instance.characterInfoPopUpPrefab )).GetComponent<CharacterPopUp>();

        string noFuelText = LocalizationManager.getInstance().GetText("MESSAGE_NO_FUEL");
        int secondsForFirstDelivery = _gasMeter.SecondsForFirstDelivery();
        // Integer division rounds down and then adds one, so the minute count is never zero. For
        // example, 125 s becomes 2 + 1 = 3, and 0 s becomes 1. Every "%" in the text is replaced.
        noFuelText = noFuelText.Replace("%", (secondsForFirstDelivery/60+1).ToString());
        pu.Set( Character.Mechanic, noFuelText, MenuType.Fuel, _priority );
        ((FuelPopUp)pu.currentMenu).Set(_gasMeter, _onPopUpDismissed);

        return pu;
    }

    public static CharacterPopUp ShowCharacterPopUpBossIntro( Blackboard.ScenarioType _category, int _tier, OnPopUpDismissed _onPopUpDismissed, int _priority = 0 )
    {
        CharacterPopUp pu = ((GameObject)GameObject.Instantiate( Blackboard.Instance.characterInfoPopUpPrefab )).GetComponent<CharacterPopUp>();
        // The boss for the tier and category supplies the portrait, and the BossIntro menu
        // receives the same category and tier.
        pu.Set(bosses[_tier][(int)_category], "", MenuType.BossIntro, _priority);
        ((CharacterPopUpBossIntro)pu.currentMenu).Set(_category, _tier, _onPopUpDismissed);

        return pu;
    }

    public static CharacterPopUp ShowPartArrivedPopUp( Blackboard.ScenarioType _category, string _carPart, int _idx, OnPopUpDismissed _onPopUpDismissed, int _priority = 0)
    {
        CharacterPopUp pu = ((GameObject)GameObject.Instantiate( Blackboard.Instance.characterInfoPopUpPrefab )).GetComponent<CharacterPopUp>();

        string keyToWrite;
        VehicleSpecs.PartSpec partSpec = Blackboard.Instance.vehicleSpecs.GetPartSpec(_category, _carPart, _idx);
        // When the part spec has no name, a generic key is passed. Otherwise the localized
        // template gets the part's name in place of "%", and that resolved string goes to Set.
        if( partSpec.name == "" )
        {
            keyToWrite = "MESSAGE_NEW_PIECE";
        }
        else
        {
            keyToWrite = LocalizationManager.getInstance().GetText("MESSAGE_NEW_PIECE_SPECIFIC").Replace("%", partSpec.name);
        }

        pu.Set(Character.Mechanic, keyToWrite, MenuType.PartArrived, _priority);
        ((PartArrivedPopUp)pu.currentMenu).Set(_category, _carPart, _idx, _onPopUpDismissed);

        return pu;
    }

    public static CharacterPopUp ShowCharacterSpecPopUp( Character _character, string _text, CharacterPopUpSpec.Spec specToShow, Blackboard.RaceConfig.CPUSettings _yourSettings, Blackboard.RaceConfig.CPUSettings _desiredSettings, OnPopUpDismissed _onOkClicked, OnPopUpDismissed _onCancelClicked, int _priority = 0 )
    {
        CharacterPopUp pu = ((GameObject)GameObject.Instantiate( Blackboard.Instance.characterInfoPopUpPrefab )).GetComponent<CharacterPopUp>();
        pu.Set(_character, _text, MenuType.Spec, _priority);
        ((CharacterPopUpSpec)pu.currentMenu).Set(specToShow, _yourSettings, _desiredSettings, _onOkClicked, _onCancelClicked);

        return pu;
    }
}
