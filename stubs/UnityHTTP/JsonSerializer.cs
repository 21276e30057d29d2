// Stand-in for UnityHTTP (HTTP client plug-in): JSON to and from Hashtable/ArrayList/string/bool/null, whole numbers as int.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HTTP
{
	public static class JsonSerializer
	{
		public static object Decode(string _json)
		{
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(_json)) { DateParseHandling = DateParseHandling.None })
				{
					return ToObject(JToken.ReadFrom(reader));
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Encode(object _value)
		{
			return JsonConvert.SerializeObject(_value);
		}

		private static object ToObject(JToken _token)
		{
			switch (_token.Type)
			{
				case JTokenType.Object:
					Hashtable table = new Hashtable();
					foreach (JProperty property in ((JObject)_token).Properties())
					{
						table[property.Name] = ToObject(property.Value);
					}
					return table;
				case JTokenType.Array:
					ArrayList list = new ArrayList();
					foreach (JToken item in (JArray)_token)
					{
						list.Add(ToObject(item));
					}
					return list;
				case JTokenType.Integer:
					long whole = _token.Value<long>();
					return whole >= int.MinValue && whole <= int.MaxValue ? (object)(int)whole : (double)whole;
				case JTokenType.Float:
					return _token.Value<double>();
				case JTokenType.String:
					return (string)_token;
				case JTokenType.Boolean:
					return _token.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return _token.ToString();
			}
		}
	}
}
