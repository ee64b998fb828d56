// Stand-in for the SimpleJSON library: a small JSON tree written from the game's calls. Parsing
// hands on to System.Text.Json. A key or index that is not there reads as an empty value (Value "",
// AsInt 0, AsBool false, AsArray empty, Count 0) and never throws; a JSON null reads as the text
// "null". Numbers keep their text, so AsInt reads a number sent as a number or as a string.
// ToString() prints JSON: strings quoted, numbers, true, false and null as they came.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		private readonly string mText;
		private readonly bool mQuoted;

		internal JSONNode() : this("", true)
		{
		}

		private JSONNode(string text, bool quoted)
		{
			mText = text;
			mQuoted = quoted;
		}

		/// <summary>Only an object has keys: elsewhere a key reads as an empty value and a set is lost.</summary>
		public virtual JSONNode this[string key]
		{
			get { return new JSONNode(); }
			set { }
		}

		public virtual JSONNode this[int index]
		{
			get { return new JSONNode(); }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual string Value
		{
			get { return mText; }
		}

		public int AsInt
		{
			get
			{
				int i;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
				{
					return i;
				}
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
		}

		/// <summary>true, or a number other than 0.</summary>
		public bool AsBool
		{
			get
			{
				bool b;
				if (bool.TryParse(Value, out b))
				{
					return b;
				}
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
			}
		}

		public virtual JSONArray AsArray
		{
			get { return new JSONArray(); }
		}

		public override string ToString()
		{
			return mQuoted ? Quote(mText) : mText;
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONNode(s ?? "", true);
		}

		public static implicit operator string(JSONNode node)
		{
			return ReferenceEquals(node, null) ? null : node.Value;
		}

		/// <summary>Malformed JSON throws, as System.Text.Json does.</summary>
		public static JSONNode Parse(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return From(doc.RootElement);
			}
		}

		private static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj[p.Name] = From(p.Value);
					}
					return obj;
				case JsonValueKind.Array:
					JSONArray arr = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
					{
						arr.items.Add(From(item));
					}
					return arr;
				case JsonValueKind.String:
					return new JSONNode(e.GetString(), true);
				default:
					// number, true, false, null: their JSON text
					return new JSONNode(e.GetRawText(), false);
			}
		}

		internal static string Quote(string s)
		{
			return "\"" + JsonEncodedText.Encode(s, JavaScriptEncoder.UnsafeRelaxedJsonEscaping) + "\"";
		}
	}

	public class JSONClass : JSONNode
	{
		private readonly OrderedDictionary<string, JSONNode> members = new OrderedDictionary<string, JSONNode>();

		public JSONClass()
		{
		}

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				return members.TryGetValue(key, out node) ? node : new JSONNode();
			}
			set { members[key] = value; }
		}

		public override int Count
		{
			get { return members.Count; }
		}

		public override string Value
		{
			get { return ""; }
		}

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, JSONNode> m in members)
			{
				parts.Add(Quote(m.Key) + ":" + m.Value.ToString());
			}
			return "{" + string.Join(",", parts) + "}";
		}
	}

	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : new JSONNode(); }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override string Value
		{
			get { return ""; }
		}

		public override JSONArray AsArray
		{
			get { return this; }
		}

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (JSONNode item in items)
			{
				parts.Add(item.ToString());
			}
			return "[" + string.Join(",", parts) + "]";
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string json)
		{
			return JSONNode.Parse(json);
		}
	}
}
