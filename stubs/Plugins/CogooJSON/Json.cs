// Stand-in for the CogooJSON plug-in (CogooJSON.Json), handing on to Newtonsoft.Json's defaults (public fields and properties).
using Newtonsoft.Json;

namespace CogooJSON
{
	public static class Json
	{
		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public static T Deserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
