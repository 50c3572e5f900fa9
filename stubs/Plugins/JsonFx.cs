// Stand-in for the JsonFx.Json library: hands the work on to Newtonsoft.Json (public fields by their own names).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public class JsonReader
	{
		// Objects become Dictionary<string, object>, arrays object[], numbers int/long/double.
		public static object Deserialize(string value)
		{
			if (string.IsNullOrEmpty(value)) return null;
			Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StringReader(value));
			reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
			return Plain(JToken.ReadFrom(reader));
		}

		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrEmpty(value)) return default(T);
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value);
		}

		static object Plain(JToken token)
		{
			if (token is JObject)
				return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
			if (token is JArray)
				return token.Select(Plain).ToArray();
			object v = ((JValue)token).Value;
			if (v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue) return (int)(long)v;
			return v;
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(value);
		}
	}
}
