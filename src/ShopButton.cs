using UnityEngine;

/// <summary>
/// Button to access the shop.
/// </summary>
public class ShopButton : MonoBehaviour
{
	public int moneyType;
	
	void Start()
	{
		BoundingBoxButton button = GetComponent<BoundingBoxButton>();
		button.onTouch += delegate(BoundingBoxButton _button)
		{
			TRN2Utils.ShowCoinsPopUp(moneyType);
		};
	}
}
