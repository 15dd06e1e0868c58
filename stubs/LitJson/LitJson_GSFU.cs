// Stand-in for the LitJson copy bundled with the spreadsheet plug-in (namespace LitJson_GSFU): a
// thin mapping of the names the code uses onto the LitJson package.
using System.Collections.Generic;
using System.Linq;

namespace LitJson_GSFU {
	public class JsonData {
		readonly LitJson.JsonData data;

		JsonData(LitJson.JsonData data) { this.data = data; }

		internal static JsonData Wrap(LitJson.JsonData data) { return data == null ? null : new JsonData(data); }

		public ICollection<string> Keys { get { return data.Keys; } }

		public JsonData this[string key] { get { return Wrap(data[key]); } }

		public override string ToString() { return data.ToString(); }
	}

	public static class JsonMapper {
		public static T ToObject<T>(string json) {
			if (typeof(T) != typeof(JsonData[])) return LitJson.JsonMapper.ToObject<T>(json);
			LitJson.JsonData rows = LitJson.JsonMapper.ToObject(json);
			if (!rows.IsArray) throw new LitJson.JsonException("Expected a JSON array");
			return (T)(object)Enumerable.Range(0, rows.Count).Select(i => JsonData.Wrap(rows[i])).ToArray();
		}
	}
}
