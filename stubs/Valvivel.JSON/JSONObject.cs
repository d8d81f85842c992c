// Stand-in for the Valvivel.JSON library's JSONObject: a small JSON parser and writer with the members the game calls.
using System;
using System.Collections.Generic;
using System.Text;

namespace Valvivel.JSON
{
	public class JSONObject
	{
		public const int MAX_DEPTH = 100;

		// Text of a string value as written, without its quotes (escapes such as \uXXXX are kept).
		public string str;
		// Values of an array or object.
		public List<JSONObject> list;
		// Member names of an object, in the order of list.
		List<string> keys;
		// A number, true, false or null as written.
		string raw;

		public JSONObject()
		{
		}

		public JSONObject(string json) : this(json, MAX_DEPTH, false, false)
		{
		}

		// Depth and strictness are not limited; text that does not parse gives a null value with no fields.
		public JSONObject(string json, int maxDepth, bool storeExcessLevels, bool strict)
		{
			try
			{
				Parse(json, Skip(json, 0));
			}
			catch (Exception)
			{
				str = null;
				list = null;
				keys = null;
				raw = null;
			}
		}

		public JSONObject(Dictionary<string, string> dic)
		{
			keys = new List<string>(dic.Keys);
			list = new List<JSONObject>();
			foreach (string value in dic.Values)
				list.Add(new JSONObject { str = value });
		}

		public int Count { get { return list.Count; } }

		public JSONObject this[int index] { get { return list[index]; } }

		public JSONObject this[string name] { get { return GetField(name); } }

		public static implicit operator bool(JSONObject o)
		{
			return (object)o != null;
		}

		public void Add(string value)
		{
			if (list == null)
				list = new List<JSONObject>();
			list.Add(new JSONObject { str = value });
		}

		public JSONObject GetField(string name)
		{
			int i = keys == null ? -1 : keys.IndexOf(name);
			return i < 0 ? null : list[i];
		}

		public bool HasField(string name)
		{
			return GetField(name) != null;
		}

		// String, number and bool members as strings; nested objects, arrays and nulls are left out.
		public Dictionary<string, string> ToDictionary()
		{
			if (keys == null)
				return null;
			Dictionary<string, string> result = new Dictionary<string, string>();
			for (int i = 0; i < keys.Count; i++)
			{
				JSONObject value = list[i];
				if (value.str != null)
					result[keys[i]] = value.str;
				else if (value.raw == "true" || value.raw == "false")
					result[keys[i]] = (value.raw == "true").ToString();
				else if (value.raw != null && value.raw != "null")
					result[keys[i]] = value.raw;
			}
			return result;
		}

		public override string ToString()
		{
			if (str != null)
				return "\"" + str + "\"";
			if (list == null)
				return raw ?? "null";
			StringBuilder sb = new StringBuilder(keys == null ? "[" : "{");
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				if (keys != null)
					sb.Append('"').Append(keys[i]).Append("\":");
				sb.Append(list[i].ToString());
			}
			return sb.Append(keys == null ? ']' : '}').ToString();
		}

		// Reads the value starting at s[i] into this object and returns the index after it.
		int Parse(string s, int i)
		{
			char c = s[i];
			if (c == '{' || c == '[')
			{
				list = new List<JSONObject>();
				if (c == '{')
					keys = new List<string>();
				i = Skip(s, i + 1);
				while (s[i] != '}' && s[i] != ']')
				{
					if (keys != null)
					{
						int end = StringEnd(s, i);
						keys.Add(s.Substring(i + 1, end - i - 1));
						i = Skip(s, Skip(s, end + 1) + 1);
					}
					JSONObject value = new JSONObject();
					i = Skip(s, value.Parse(s, i));
					list.Add(value);
					if (s[i] == ',')
						i = Skip(s, i + 1);
				}
				return i + 1;
			}
			if (c == '"')
			{
				int end = StringEnd(s, i);
				str = s.Substring(i + 1, end - i - 1);
				return end + 1;
			}
			int j = i;
			while (j < s.Length && ",}] \t\r\n".IndexOf(s[j]) < 0)
				j++;
			raw = s.Substring(i, j - i);
			return j;
		}

		// Index of the quote closing the string that opens at s[i].
		static int StringEnd(string s, int i)
		{
			int j = i + 1;
			while (s[j] != '"')
				j += s[j] == '\\' ? 2 : 1;
			return j;
		}

		static int Skip(string s, int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
			return i;
		}
	}
}
