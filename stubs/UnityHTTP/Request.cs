// Stand-in for UnityHTTP (HTTP client plug-in): a request sent on a background task with System.Net.Http, polled through isDone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace HTTP
{
	public class Request
	{
		private static readonly HttpClient client = new HttpClient();

		public string method;
		public Uri uri;
		public byte[] bytes;
		public Dictionary<string, string> headers = new Dictionary<string, string>();
		public Response response;
		public Exception exception;

		private volatile bool done;

		public bool isDone
		{
			get { return done; }
		}

		public Request(string _method, string _uri)
		{
			method = _method;
			uri = new Uri(_uri);
		}

		public Request(string _method, string _uri, byte[] _bytes) : this(_method, _uri)
		{
			bytes = _bytes;
		}

		public Request(string _method, string _uri, Hashtable _data) : this(_method, _uri, System.Text.Encoding.UTF8.GetBytes(JsonSerializer.Encode(_data)))
		{
			headers["Content-Type"] = "application/json";
		}

		public void Send()
		{
			done = false;
			response = null;
			exception = null;
			Task.Run(async () =>
			{
				try
				{
					HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri);
					if (bytes != null)
					{
						message.Content = new ByteArrayContent(bytes);
					}
					foreach (KeyValuePair<string, string> header in headers)
					{
						if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
						{
							message.Content.Headers.Remove(header.Key);
							message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
					using (HttpResponseMessage answer = await client.SendAsync(message))
					{
						response = new Response((int)answer.StatusCode, answer.ReasonPhrase, await answer.Content.ReadAsByteArrayAsync());
					}
				}
				catch (Exception e)
				{
					exception = e;
				}
				done = true;
			});
		}
	}
}
