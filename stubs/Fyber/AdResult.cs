// Stand-in for the Fyber ads SDK: the formats, statuses and results of ads, and the error answers.
namespace FyberPlugin
{
	public enum AdFormat
	{
		REWARDED_VIDEO
	}

	public enum AdStatus
	{
		OK,
		Error
	}

	public class AdResult
	{
		public AdFormat AdFormat;
		public AdStatus Status;
		public string Message;

		public AdResult(AdFormat _adFormat, AdStatus _status, string _message)
		{
			AdFormat = _adFormat;
			Status = _status;
			Message = _message;
		}
	}

	public class RequestError
	{
	}

	public class VirtualCurrencyErrorResponse
	{
		public string Error;
	}
}
