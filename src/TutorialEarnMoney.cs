/*
 * Never plays, since ShouldPlay returns false; Begin would wait one frame, then a career click,
 * then any race click.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialEarnMoney : TutorialBosses2
{
    protected override bool ShouldPlay()
    {
        return false;
    }

    protected override void Begin()
    {
        TRN2Utils.DoOnNextFrame(this, delegate
        {
            WaitCareerClick(delegate (int idx, Transform t)
            {
                WaitAnyRaceClick();
            });
        });
    }
}
