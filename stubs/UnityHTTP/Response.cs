// Stand-in for UnityHTTP (HTTP client plug-in): the answer to a request: status, reason and body.
namespace HTTP
{
	public class Response
	{
		public int status;
		public string message;
		public byte[] bytes;

		public Response(int _status, string _message, byte[] _bytes)
		{
			status = _status;
			message = _message;
			bytes = _bytes;
		}

		public string Text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}
	}
}
