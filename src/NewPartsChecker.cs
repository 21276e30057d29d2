/*
 * Each frame, compares the workshop part count with the saved affordable-item count. On any
 * difference it saves the new count, firing newPartsAvailable first only when the count grew.
 */
using UnityEngine;
using System;

public class NewPartsChecker : MonoBehaviour
{
    public WorkshopButton workshopButton;

    public event Action newPartsAvailable;

    void Update()
    {
        // Does nothing until the workshop has a part list.
        if( workshopButton.Parts != null && Blackboard.Instance.saveGame.nAffordableItems != workshopButton.Parts.Count )
        {
            if( Blackboard.Instance.saveGame.nAffordableItems < workshopButton.Parts.Count && newPartsAvailable != null )
            {
                newPartsAvailable();
            }

            // Stored and saved even when the count falls, so a later rise fires again.
            Blackboard.Instance.saveGame.nAffordableItems = workshopButton.Parts.Count;
            Blackboard.Instance.Save();
        }
    }
}
