/*
 * Shows a coins price and a diamonds price on two buttons and reports which one was touched, 0 for
 * coins and 1 for diamonds.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour
{
	public delegate void BuyHandler(int _currencyType);
	public event BuyHandler onButtonClicked;

	public BoundingBoxButton coinsButton;
	public BoundingBoxButton diamondsButton;
	public BravoText coinsText;
	public BravoText diamondsText;

	private bool subscribed;

	void Awake()
	{
		Subscribe();
	}

	public void Set(int _prize1, int _prize2)
	{
		// Subscribing here as well as in Awake covers Set running before Awake; the flag keeps it
		// to one subscription.
		Subscribe();
		gameObject.SetActive(true);
		// A price of 0 or less hides that currency's button.
		coinsButton.gameObject.SetActive(_prize1 > 0);
		diamondsButton.gameObject.SetActive(_prize2 > 0);
		if (coinsText != null)
			coinsText.SetText(_prize1);
		if (diamondsText != null)
			diamondsText.SetText(_prize2);
	}

	private void Subscribe()
	{
		if (subscribed)
			return;
		subscribed = true;
		coinsButton.onTouch += OnCoinsClicked;
		diamondsButton.onTouch += OnDiamondsClicked;
	}

	private void OnCoinsClicked(BoundingBoxButton _button)
	{
		if (onButtonClicked != null)
			onButtonClicked(0);
	}

	private void OnDiamondsClicked(BoundingBoxButton _button)
	{
		if (onButtonClicked != null)
			onButtonClicked(1);
	}
}
