// Stand-in for UnityHTTP's HTTP.JsonSerializer: decodes with System.Text.Json into Hashtable (objects), ArrayList (arrays), long (integers), double (other numbers), string, bool and null.
using System.Collections;
using System.Text.Json;

namespace HTTP
{
	public class JsonSerializer
	{
		public static T Decode<T>(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return (T)ToObject(doc.RootElement);
			}
		}

		static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty property in element.EnumerateObject()) table[property.Name] = ToObject(property.Value);
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in element.EnumerateArray()) list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long l;
					if (element.TryGetInt64(out l)) return l;
					return element.GetDouble();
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
