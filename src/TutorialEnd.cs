using GameAnalyticsSDK;
using System;
using UnityEngine;

public class TutorialEnd : MonoBehaviour
{
    private void Start()
    {
        if (Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState != SaveGame.TutorialInfo.MaintutorialState.End)
        {
            UnityEngine.Object.Destroy(base.gameObject);
            return;
        }
        CharacterPopUp.ShowCharacterTutorialPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_END_0", delegate ()
        {
            GameAnalytics.NewDesignEvent("Tutorial:30:PopUpFinishSecondBoss");
            CharacterPopUp.ShowCharacterTutorialPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TUTORIAL_END_1", delegate ()
            {
                GameAnalytics.NewDesignEvent("Tutorial:31:EndTutorial");
                int num = (int)Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState;
                Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState = (SaveGame.TutorialInfo.MaintutorialState)(num + 1);
                Blackboard.Instance.Save();
                UnityEngine.Object.Destroy(base.gameObject);
            }, 10);
        }, 10);
    }
}
