/*
 * Holds three inspector-filled stage lists, one per vehicle category, and picks a stage by
 * category and race number.
 */
using UnityEngine;
using System.Collections.Generic;

public class StagesDef2 : MonoBehaviour 
{
     [System.Serializable]
     public class StageDef
     {
         public enum Scene
         {
            track_F1_01,
            track_F1_02,
            track_F1_03,
            track_dirt_01,
            track_dirt_02,
            track_dirt_03,
            Water_Track_1,
            Water_Track_2,
            Water_Track_3
         }

         public Scene scene;
         public int circuitIndex;
     }  

     public List<StageDef> stagesF1;      
     public List<StageDef> stagesOffroad; 
     public List<StageDef> stagesBoat;  

      public List<StageDef>[] GetStagesList()
      {
         return new List<StageDef>[]
         {
            stagesF1,
            stagesOffroad,
            stagesBoat
         };
      }  

      /// <summary>
      /// The category's enum value indexes the array in the order F1, offroad, boat. A negative
      /// race number is made positive, so -2 picks the same stage as 2.
      /// </summary>
      public StageDef GetStage(Blackboard.ScenarioType _category, int _raceIdx)
      {
         _raceIdx = Mathf.Abs(_raceIdx);
         return GetStagesList()[(int)_category][_raceIdx];
      }
 }
