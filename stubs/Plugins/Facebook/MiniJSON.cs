// Stand-in for the Facebook SDK's MiniJSON (Facebook.MiniJSON.Json), handing on to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, integers as long,
		/// other numbers as double, strings, bools and null; null where the text is no JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
				{
					return FromToken(JToken.Load(reader));
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			return ToToken(obj).ToString(Formatting.None);
		}

		private static object FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties())
					{
						dict[property.Name] = FromToken(property.Value);
					}
					return dict;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token)
					{
						list.Add(FromToken(item));
					}
					return list;
				case JTokenType.Integer:
					object value = ((JValue)token).Value;
					return value is long ? value : (double)token;
				case JTokenType.Float:
					return (double)token;
				case JTokenType.String:
				case JTokenType.Boolean:
					return ((JValue)token).Value;
				default:
					return null;
			}
		}

		private static JToken ToToken(object value)
		{
			if (value == null)
			{
				return JValue.CreateNull();
			}
			if (value is IDictionary dict)
			{
				JObject obj = new JObject();
				foreach (DictionaryEntry entry in dict)
				{
					obj[entry.Key.ToString()] = ToToken(entry.Value);
				}
				return obj;
			}
			if (value is IList list)
			{
				JArray array = new JArray();
				foreach (object item in list)
				{
					array.Add(ToToken(item));
				}
				return array;
			}
			// A decimal is not a primitive type, so this stub writes it as a string through its
			// ToString form, while MiniJSON writes a decimal as a number.
			if (value is string || value.GetType().IsPrimitive)
			{
				return new JValue(value);
			}
			return new JValue(value.ToString());
		}
	}
}
