// Stand-in for the JSONObject helper, over System.Text.Json: a parsed JSON value with the members the scripts read.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
	/// <summary>An array's elements, or an object's field values in order; null for any other value.</summary>
	public List<JSONObject> list;
	/// <summary>A string's value; null for any other value.</summary>
	public string str;
	/// <summary>A number's value; 0 for any other value.</summary>
	public float n;
	readonly List<string> fieldNames;

	/// <summary>Parses the text; text that is not JSON gives a null value.</summary>
	public JSONObject(string text) : this(Parse(text)) { }

	JSONObject(JsonNode node)
	{
		switch (node)
		{
			case JsonArray array:
				list = new List<JSONObject>();
				foreach (var item in array) list.Add(new JSONObject(item));
				break;
			case JsonObject obj:
				list = new List<JSONObject>();
				fieldNames = new List<string>();
				foreach (var field in obj)
				{
					fieldNames.Add(field.Key);
					list.Add(new JSONObject(field.Value));
				}
				break;
			case JsonValue value:
				if (value.GetValueKind() == JsonValueKind.String) str = value.GetValue<string>();
				else if (value.GetValueKind() == JsonValueKind.Number) n = (float)value.GetValue<double>();
				break;
		}
	}

	static JsonNode Parse(string text)
	{
		if (string.IsNullOrWhiteSpace(text)) return null;
		try { return JsonNode.Parse(text); }
		catch (JsonException) { return null; }
	}

	/// <summary>Elements of an array or fields of an object; 0 for other values.</summary>
	public int Count => list == null ? 0 : list.Count;

	public JSONObject this[int index] => list?[index];

	public JSONObject this[string name] => GetField(name);

	/// <summary>An object's field by name, or null.</summary>
	public JSONObject GetField(string name)
	{
		int i = fieldNames == null ? -1 : fieldNames.IndexOf(name);
		return i < 0 ? null : list[i];
	}
}
