// Stand-in for the game's tuning server (the <Table>Get.php pages DatabaseAccess reads under
// tuning-server.example/Tuning/): answers the rows of that table in tuning.json (shipped in this
// program) as "Key:value:Key:value:...:next", one "next" after each row. WeaponGet.php reads its form:
// WeaponName (not empty = that weapon only) and Rank (the lowest rank sent). Stores nothing.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Servers {
	static class TuningServer {
		static Dictionary<string, List<List<KeyValuePair<string, string>>>> tables;

		public static string Answer(string page, Dictionary<string, string> f) {
			if (!page.EndsWith("Get.php")) return null;
			List<List<KeyValuePair<string, string>>> rows;
			if (!Tables().TryGetValue(page.Substring(0, page.Length - "Get.php".Length), out rows)) return null;
			var tokens = new List<string>();
			foreach (List<KeyValuePair<string, string>> row in rows.Where(r => Matches(r, f))) {
				foreach (KeyValuePair<string, string> cell in row) {
					tokens.Add(cell.Key);
					tokens.Add(cell.Value);
				}
				tokens.Add("next");
			}
			return string.Join(":", tokens);
		}

		static bool Matches(List<KeyValuePair<string, string>> row, Dictionary<string, string> f) {
			string weapon = LocalServers.Field(f, "WeaponName");
			int rank, rowRank;
			if (weapon != "" && Cell(row, "WeaponName") != weapon) return false;
			return !int.TryParse(LocalServers.Field(f, "Rank"), out rank) || !int.TryParse(Cell(row, "Rank"), out rowRank) || rowRank >= rank;
		}

		static string Cell(List<KeyValuePair<string, string>> row, string key) {
			return row.FirstOrDefault(c => c.Key == key).Value ?? "";
		}

		static Dictionary<string, List<List<KeyValuePair<string, string>>>> Tables() {
			if (tables != null) return tables;
			var read = new Dictionary<string, List<List<KeyValuePair<string, string>>>>();
			using (Stream stream = typeof(TuningServer).Assembly.GetManifestResourceStream("tuning.json"))
			using (JsonDocument document = JsonDocument.Parse(stream)) {
				foreach (JsonProperty table in document.RootElement.EnumerateObject()) {
					read[table.Name] = table.Value.EnumerateArray().Select(row => row.EnumerateObject()
						.Select(cell => new KeyValuePair<string, string>(cell.Name, cell.Value.ValueKind == JsonValueKind.String ? cell.Value.GetString() : cell.Value.GetRawText())).ToList()).ToList();
				}
			}
			return tables = read;
		}
	}
}
