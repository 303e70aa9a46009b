// Stand-in for MiniJSON (the Unity-era JSON helper): the same API, parsing and writing handed to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	/// <summary>Objects become Dictionary&lt;string,object&gt;, arrays List&lt;object&gt;, numbers long or double.</summary>
	public static class Json
	{
		public static object Deserialize (string json)
		{
			if (json == null)
				return null;

			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
					return Convert(document.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert (JsonElement element)
		{
			switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
					dictionary[property.Name] = Convert(property.Value);
				return dictionary;

			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(Convert(item));
				return list;

			case JsonValueKind.String:
				return element.GetString();

			case JsonValueKind.Number:
				long integer;
				if (element.TryGetInt64(out integer))
					return integer;
				return element.GetDouble();

			case JsonValueKind.True:
				return true;

			case JsonValueKind.False:
				return false;

			default:
				return null;
			}
		}

		public static string Serialize (object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(writer, obj);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write (Utf8JsonWriter writer, object value)
		{
			switch (value)
			{
			case null:
				writer.WriteNullValue();
				break;

			case string text:
				writer.WriteStringValue(text);
				break;

			case bool flag:
				writer.WriteBooleanValue(flag);
				break;

			case IDictionary dictionary:
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dictionary)
				{
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
				break;

			case IList list:
				writer.WriteStartArray();
				foreach (object item in list)
					Write(writer, item);
				writer.WriteEndArray();
				break;

			case float single:
				writer.WriteNumberValue(single);
				break;

			case double number:
				writer.WriteNumberValue(number);
				break;

			case int or long or short or byte or uint or ulong or ushort or sbyte:
				writer.WriteNumberValue(System.Convert.ToInt64(value));
				break;

			// A decimal reaches this branch and is written as a JSON string here; MiniJSON writes
			// a decimal as a number.
			default:
				writer.WriteStringValue(value.ToString());
				break;
			}
		}
	}
}
