/*
 * Plays the career-map introduction for one tier. Begin disables every InputManager under the
 * menu; tier 0 then goes straight to the new tier. For any other tier, a mechanic popup first
 * unlocks the tier in the save and shows the previous tier for one second. Nodes are scaled to
 * zero and popped back one at a time with a bounce tween and a sound, each step starting from the
 * previous step's completion callback. The boss for the current build comes first, then the race,
 * multiplayer and daily nodes unless only bosses are wanted. Finish restores input, runs the
 * optional callback and destroys the object, so Begin must run first.
 */
using UnityEngine;

public class TierIntro : MonoBehaviour
{
    private MenuState2 menuState;
    private int tier;
    private TierNode tierNode;
    private InputManager[] inputManagers;
    private bool showOnlyBosses;
    private System.Action onAnimCompleted;
    public void Begin(MenuState2 _menu, int _tier, bool _showOnlyBosses = false, System.Action _onAnimCompleted = null)
    {
        menuState = _menu;
        tier = _tier;
        showOnlyBosses = _showOnlyBosses;
        onAnimCompleted = _onAnimCompleted;
        // Cached so Finish can re-enable exactly these managers; while disabled, taps cannot
        // interrupt the animation chain.
        inputManagers = menuState.transform.GetComponentsInChildren<InputManager>();
        foreach (var manager in inputManagers)
            manager.enabled = false;

        if (_tier == 0)
            ShowNextTier();
        else
        {
            // Every % in the localized text becomes tier + 1, so tier index 2 is shown to the
            // player as 3.
            CharacterPopUp.ShowCharacterPopUp(
                CharacterPopUp.Character.Mechanic,
                LocalizationManager.getInstance().GetText("MESSAGE_TIER_UNLOCKED").Replace("%", "" + (tier + 1)),
                delegate
                {
                    // The unlock flag is set when the popup is dismissed, before the map is shown.
                    Blackboard.Instance.saveGame.careerProgression.GetTierProgression(tier).locked = false;
                    ShowCurrentTier();
                }, 10);
        }
    }

    public void ShowCurrentTier()
    {
        // The map opens on the previous tier; one second later ShowNextTier switches it to the new
        // one.
        menuState.stateCareer.currentTier = tier - 1;
        menuState.fsm.ChangeState(menuState.stateCareer);
        TRN2Utils.DoAfterSeconds(this, 1f, ShowNextTier);
    }

    public void ShowNextTier()
    {
        menuState.stateCareer.currentTier = tier;
        menuState.fsm.ChangeState(menuState.stateCareer);

        // The node lookup and hiding are deferred one frame after the state change.
        TRN2Utils.DoOnNextFrame(this, delegate()
        {
            tierNode = menuState.stateCareer.careerMap.tierNodes[tier];
            foreach (Transform t in tierNode.transform)
            {
                // With showOnlyBosses false every child of the tier node is hidden; with it true
                // only the three boss transforms are, so the other nodes stay visible.
                if (!showOnlyBosses ||
                    t == tierNode.F1Boss.transform ||
                    t == tierNode.OffroadBoss.transform ||
                    t == tierNode.BoatBoss.transform)
                {
                    // Zero scale hides the node until ShowNode tweens it back to Vector3.one.
                    t.localScale = Vector3.zero;
                }
            }
            
            ShowBuildBoss();
        });
    }

    private void ShowNode(Transform _node, System.Action _onComplete)
    {
        // An inactive node gets no tween or sound and calls _onComplete at once, so the chain
        // still reaches its end.
        if (_node.gameObject.activeInHierarchy)
        {
            SoundManager.Instance.Play2DSound(menuState.stateCareer.careerMap.unlockedCharacter);

            Go.to(_node, 0.5f,
            new GoTweenConfig().
                scale(Vector3.one).
                setEaseType(GoEaseType.BounceOut).onComplete(delegate(AbstractGoTween _t)
                {
                    _onComplete();
                }));
        }
        else
            _onComplete();
    }

    private void ShowBoss(Blackboard.ScenarioType _category, System.Action _onComplete)
    {
        Transform bossTransform = null;
        switch (_category)
        {
            case Blackboard.ScenarioType.F1:
                bossTransform = tierNode.F1Boss.transform;
                break;
            case Blackboard.ScenarioType.DIRT:
                bossTransform = tierNode.OffroadBoss.transform;
                break;
            case Blackboard.ScenarioType.WATER:
                bossTransform = tierNode.BoatBoss.transform;
                break;
        }
        ShowNode(
            bossTransform,
            delegate()
            {
                // Once the boss has popped in, its intro popup for this category and tier is
                // shown, and the chain continues only when it is dismissed.
                CharacterPopUp.ShowCharacterPopUpBossIntro(
                    _category,
                    tier,
                    delegate
                    {
                        _onComplete();
                    }, 10);
            }
        );
    }

    /// <summary>
    /// Only one boss is shown, picked from the build: Dirt gives DIRT, Boat gives WATER, anything
    /// else gives F1.
    /// </summary>
    public void ShowBuildBoss()
    {
        Blackboard.ScenarioType bossType;
        switch(BuildManager.Instance.GetTypeBuild())
        {
            case TypeBuild.Dirt:
                bossType = Blackboard.ScenarioType.DIRT;
                break;
            case TypeBuild.Boat:
                bossType = Blackboard.ScenarioType.WATER;
                break;
            default:
                bossType = Blackboard.ScenarioType.F1;
                break;
        }
        ShowBoss(
            bossType,
            delegate()
            {
                if (showOnlyBosses)
                    Finish();
                else
                    ShowTierNodes();
            });
    }
    /// <summary>
    /// Shows the offroad boss, then the water boss through ShowWaterBoss, which ends the same way
    /// as ShowBuildBoss.
    /// </summary>
    public void ShowOffroadBoss()
    {
        ShowBoss(
            Blackboard.ScenarioType.DIRT,
            ShowWaterBoss);
    }
    public void ShowWaterBoss()
    {
        ShowBoss(
            Blackboard.ScenarioType.WATER,
            delegate()
            {
                if (showOnlyBosses)
                    Finish();
                else
                    ShowTierNodes();
            }
        );
    }

    /// <summary>
    /// The five nodes appear strictly one after another, each tween starting only when the previous
    /// one finishes; the save is written after the closing popup is dismissed.
    /// </summary>
    public void ShowTierNodes()
    {
        ShowNode(tierNode.F1Race.transform, delegate() {
            ShowNode(tierNode.OffroadRace.transform, delegate() {
                ShowNode(tierNode.BoatRace.transform, delegate() {
                    ShowNode(tierNode.Multiplayer.transform, delegate() {
                        ShowNode(tierNode.DailyRace.transform, delegate() {
                            CharacterPopUp.ShowCharacterPopUp(
                                CharacterPopUp.Character.Mechanic,
                                "MESSAGE_TIER_UNLOCKED_NEW_PARTS",
                                delegate
                                {
                                    Blackboard.Instance.Save();
                                    Finish();
                                }, 10);
                        });
                    });
                });
            });
        } );
    }

    /// <summary>
    /// Depends on inputManagers having been filled by Begin; destroying the object ends the intro
    /// for good.
    /// </summary>
    public void Finish()
    {
        foreach (var manager in inputManagers)
            manager.enabled = true;
        if (onAnimCompleted != null)
            onAnimCompleted();
        Destroy(gameObject);
    }
}
