// Stand-in for the GameAnalytics SDK: each event is written with Debug.Log; nothing is sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Source,
		Sink
	}

	public enum GAErrorSeverity
	{
		Debug,
		Info,
		Warning,
		Error,
		Critical
	}

	public static class GameAnalytics
	{
		public static void NewResourceEvent(GAResourceFlowType _flowType, string _currency, float _amount, string _itemType, string _itemId)
		{
			Record("resource:" + _flowType + ":" + _currency + ":" + _itemType + ":" + _itemId + " " + _amount);
		}

		public static void NewBusinessEvent(string _currency, int _amount, string _itemType, string _itemId, string _cartType)
		{
			Record("business:" + _currency + ":" + _itemType + ":" + _itemId + ":" + _cartType + " " + _amount);
		}

		public static void NewDesignEvent(string _eventName)
		{
			Record("design:" + _eventName);
		}

		public static void NewErrorEvent(GAErrorSeverity _severity, string _message)
		{
			Record("error:" + _severity + " " + _message);
		}

		/// <summary>
		/// Unlike the real SDK, which validates each event and queues it for its servers, this only
		/// writes one console line.
		/// </summary>
		private static void Record(string _event)
		{
			Debug.Log("GameAnalytics " + _event);
		}
	}
}
