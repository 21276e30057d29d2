/*
 * Creates the second gacha pop-up prefab from Blackboard and returns its GachaPopUp component.
 */
using UnityEngine;

public class Gacha2PopUp : TRN2PopUp
{
  public static GachaPopUp ShowGacha2PopUp()
  {
    GameObject gameObject = (GameObject)Object.Instantiate(Blackboard.Instance.gachaPopUp2);
    return gameObject.GetComponent<GachaPopUp>();
  }
}
