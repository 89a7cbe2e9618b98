// Stand-in for the JSONObject class that the game reads server answers with; hands on to System.Text.Json.
using System.Text.Json;

public class JSONObject
{
	JsonElement element;

	public JSONObject (string text) { element = JsonDocument.Parse (text).RootElement; }
	JSONObject (JsonElement element) { this.element = element; }

	// null when absent
	public JSONObject this [string key] { get { return element.ValueKind == JsonValueKind.Object && element.TryGetProperty (key, out JsonElement value) ? new JSONObject (value) : null; } }
	public JSONObject this [int index] { get { return new JSONObject (element [index]); } }
	public int Count { get { return element.GetArrayLength (); } }
	public string str { get { return element.ValueKind == JsonValueKind.String ? element.GetString () : element.GetRawText (); } }
}
