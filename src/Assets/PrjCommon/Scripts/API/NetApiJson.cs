using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

/// <summary>
/// JSON of the game's wire: decodes into Hashtable / ArrayList / long / double / string / bool / null
/// (what WebModelBase.LoadData and the models' casts expect) and encodes such values back.
/// </summary>
public static class NetApiJson
{
    /// <summary> The value of a JSON text, or null when the text is not JSON. </summary>
    public static object Decode(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        try
        {
            return HTTP.JsonSerializer.Decode<object>(json);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary> JSON text of a value made of dictionaries, lists, numbers, strings, bools and nulls (anything else as its string). </summary>
    public static string Encode(object value)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                Write(writer, value);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private static void Write(Utf8JsonWriter writer, object value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
        }
        else if (value is string)
        {
            writer.WriteStringValue((string)value);
        }
        else if (value is bool)
        {
            writer.WriteBooleanValue((bool)value);
        }
        else if (value is Enum)
        {
            writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }
        else if (value is float || value is double || value is decimal)
        {
            writer.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }
        else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
        {
            writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }
        else if (value is ulong)
        {
            writer.WriteNumberValue((ulong)value);
        }
        else if (value is DateTime)
        {
            writer.WriteStringValue(((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }
        else if (value is IDictionary)
        {
            writer.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                Write(writer, entry.Value);
            }
            writer.WriteEndObject();
        }
        else if (value is IEnumerable)
        {
            writer.WriteStartArray();
            foreach (object item in (IEnumerable)value)
            {
                Write(writer, item);
            }
            writer.WriteEndArray();
        }
        else
        {
            writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
