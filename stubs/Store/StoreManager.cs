// Stand-in for the in-app purchase plug-in: product information from a small product list; a purchase is refused (nothing paid) unless a test has set the next one to succeed. Answers come on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class StoreManager
{
	public delegate void OnInitialized();
	public delegate void OnInitializeFailed(string _error);
	public delegate void OnProductInfo(string _id, IStore.PublicProductInfo _info);
	public delegate void OnProductInfoFailed(string _id, string _error);
	public delegate void OnPurchased(string _id);
	public delegate void OnPurchaseFailed(string _error);

	public static bool nextPurchaseSucceeds;

	private static Dictionary<string, IStore.PublicProductInfo> products = new Dictionary<string, IStore.PublicProductInfo>
	{
		{ "refill", new IStore.PublicProductInfo("refill", "Fuel refill", "0.99") },
		{ "diamonds_1", new IStore.PublicProductInfo("diamonds_1", "Handful of diamonds", "1.99") },
		{ "diamonds_2", new IStore.PublicProductInfo("diamonds_2", "Bag of diamonds", "4.99") },
		{ "diamonds_3", new IStore.PublicProductInfo("diamonds_3", "Chest of diamonds", "9.99") },
	};

	private class Answers : MonoBehaviour
	{
		public List<Action> pending = new List<Action>();

		private void Update()
		{
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action answer in now)
			{
				answer();
			}
		}
	}

	private static Answers answers;

	private static void Answer(Action _answer)
	{
		if (answers == null)
		{
			GameObject go = new GameObject("StoreManager");
			UnityEngine.Object.DontDestroyOnLoad(go);
			answers = go.AddComponent<Answers>();
		}
		answers.pending.Add(_answer);
	}

	public static void Initialize(OnInitialized _onInitialized, OnInitializeFailed _onFailed)
	{
		Answer(() => _onInitialized());
	}

	public static void GetProductInfo(string _id, OnProductInfo _onInfo, OnProductInfoFailed _onFailed)
	{
		IStore.PublicProductInfo info;
		if (_id != null && products.TryGetValue(_id, out info))
		{
			Answer(() => _onInfo(_id, info));
		}
		else
		{
			Answer(() => _onFailed(_id, "Unknown product " + _id));
		}
	}

	public static void PurchaseProduct(string _id, OnPurchased _onPurchased, OnPurchaseFailed _onFailed)
	{
		bool succeeds = nextPurchaseSucceeds && _id != null && products.ContainsKey(_id);
		nextPurchaseSucceeds = false;
		if (succeeds)
		{
			Answer(() => _onPurchased(_id));
		}
		else
		{
			Answer(() => _onFailed("Purchase of " + _id + " not completed: nothing was paid"));
		}
	}
}
