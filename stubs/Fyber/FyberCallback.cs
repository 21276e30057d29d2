// Stand-in for the Fyber ads SDK: the static events an ad request answers through.
namespace FyberPlugin
{
	public static class FyberCallback
	{
		public delegate void AdFinishedHandler(AdResult _result);
		public delegate void AdNotAvailableHandler(AdFormat _adFormat);
		public delegate void NativeErrorHandler(string _message);
		public delegate void RequestFailHandler(RequestError _error);
		public delegate void VirtualCurrencyErrorHandler(VirtualCurrencyErrorResponse _response);

		public static event AdFinishedHandler AdFinished;
		public static event AdNotAvailableHandler AdNotAvailable;
		public static event NativeErrorHandler NativeError;
		public static event RequestFailHandler RequestFail;
		public static event VirtualCurrencyErrorHandler VirtualCurrencyError;

		public static void RaiseAdFinished(AdResult _result)
		{
			if (AdFinished != null)
			{
				AdFinished(_result);
			}
		}

		public static void RaiseAdNotAvailable(AdFormat _adFormat)
		{
			if (AdNotAvailable != null)
			{
				AdNotAvailable(_adFormat);
			}
		}
	}
}
