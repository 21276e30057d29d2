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
            base.WaitCareerClick(delegate (int idx, Transform t)
            {
                base.WaitAnyRaceClick();
            });
        });
    }
}
