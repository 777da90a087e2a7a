// Stand-in for JSONObject (the JSON reader of the Unity asset store): hands on to System.Text.Json.
using System.Text.Json;

public class JSONObject
{
	readonly JsonElement _element;

	public JSONObject(string json) : this(JsonDocument.Parse(json).RootElement)
	{
	}

	JSONObject(JsonElement element)
	{
		_element = element;
	}

	public JSONObject this[string key] =>
		_element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(key, out var value) ? new JSONObject(value) : null;

	public string str => _element.ValueKind == JsonValueKind.String ? _element.GetString() : null;
}
