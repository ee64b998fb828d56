// Stand-in for Facebook.MiniJSON, the JSON reader shipped with the Facebook SDK: Deserialize parses
// for real (through System.Text.Json) into Dictionary<string, object> for an object,
// List<object> for an array, string, long or double, bool, or null.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return From(doc.RootElement);
			}
		}

		private static object From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> obj = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj[p.Name] = From(p.Value);
					}
					return obj;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(From(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
