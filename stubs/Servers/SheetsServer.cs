// Stand-in for the spreadsheet web service UnityDataConnector calls
// (webServiceUrl?ssid=&sheet=&pass=&action=...): each spreadsheet id holds named sheets, each a
// header of column names and rows of text cells (a blank cell is left out of its row).
// GetData answers the sheet's rows as a JSON array of objects (column name -> text). A Set*Data
// action writes one row from the request's fields, named as that action names them (numbered
// fields such as rnk0, gldcst0, ... make one cell of ';'-separated groups); a row whose first
// cell matches an existing row's replaces it. SortSheet sorts the rows by the sortcollumn-th
// column (numbers by value, blanks last), ClearSheet removes the rows. A new spreadsheet has a
// Versions sheet with one row of version numbers, one per sheet the sync knows, all 0; every
// change to one of those sheets adds 1 to its number there. A pass other than
// LocalServers.SheetsPassword (when that is set) answers "Incorrect Password.".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Servers {
	static class SheetsServer {
		class Sheet {
			public List<string> columns = new List<string>();
			public List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		}

		// A column and the request fields it is made of: one field, or numbered fields
		// (keys[0]+"0", keys[1]+"0", ...) whose values are joined by inner, the groups by outer.
		class Column {
			public string name;
			public string[] keys;
			public string inner;
			public string outer;
		}

		static Column C(string name, string key) {
			return new Column { name = name, keys = new[] { key } };
		}

		static Column N(string name, string keys, string inner = "-", string outer = ";") {
			return new Column { name = name, keys = keys.Split(' '), inner = inner, outer = outer };
		}

		static readonly string[] VersionedSheets = { "Skills", "Items", "Tips", "Characters", "KillCombos", "Loot", "Weapons", "Zombies", "Levels" };

		static readonly Dictionary<string, Column[]> SetActions = new Dictionary<string, Column[]> {
			["SetSkillData"] = new[] { C("ID", "id"), C("Name", "name"), C("Purchasable", "purchasable"), C("Description", "description"), C("Kills Needed", "killsrequired"), N("AllRanks", "rnk gldcst mod") },
			["SetItemData"] = new[] { C("ID", "id"), C("Item Type", "itemtype"), C("Name", "name"), C("Unique", "unique"), C("Purchasable", "purchasable"), C("Price", "price"), C("Description", "description"), C("Kills Needed", "killsrequired") },
			["SetTipData"] = new[] { C("Name", "tipname"), C("Tip Content", "tipcontent") },
			["SetCharacterData"] = new[] { C("Name", "name"), C("Walk Speed", "walkspeed"), C("Run Speed", "runspeed"), C("Purchasable", "purchasable"), C("Description", "description"),
				N("Weapons", "wpn"), N("Level 1 Combos", "lvl1cmb"), N("Level 2 Combos", "lvl2cmb"), N("Level 3 Combos", "lvl3cmb"), N("Perks", "perk"),
				N("Ranks", "rnk gldcst maxhp weightcap"), N("Player Progression", "playerprog", "-", "-") },
			["SetKillComboData"] = new[] { C("ID", "id"), C("Name", "name"), C("Combo Level", "combolevel"), C("Gold Cost", "goldcost"), C("Purchasable", "purchasable"), C("Description", "description"), C("Kills Needed", "killsneeded") },
			["SetLevelData"] = new[] { C("ID", "id"), C("Name", "name"), C("Level Index", "lvlindex"), C("Unlock Kill Count", "unlckillcnt") },
			["SetLootData"] = new[] { C("Loot Name", "name"), C("Loot Type", "type"), C("Loot Size", "size"), C("Kills Needed", "killsneeded") },
			["SetWeaponData"] = new[] { C("ID", "id"), C("Name", "name"), C("Default", "isdefault"), C("Special", "special"), C("Player", "player"), C("Melee", "melee"), C("Heavy", "heavy"), C("Uber", "uber"),
				C("Purchasable", "purchasable"), C("Minimum Targets", "mintargets"), C("Maximum Targets", "maxtargets"), C("Weight", "weight"), C("Description", "description"),
				C("Hidden Description", "hiddendescription"), C("Kills Needed", "killsneeded"), N("All Ranks", "rnk gldcst mindmg maxdmg critrate mincritdmg maxcritdmg rng spd ammo kb acc", "_") },
			["SetZombieData"] = new[] { C("ID", "id"), C("Name", "name"), C("Callout Spawn", "calloutspawn"), C("Size", "size"), C("Depth Priority", "depthpriority"), C("Max HP", "maxhp"),
				C("Max Shield", "maxshield"), C("Min Walk Speed", "minwalkspeed"), C("Max Walk Speed", "maxwalkspeed"), C("Min Run Speed", "minrunspeed"), C("Max Run Speed", "maxrunspeed"),
				C("Gold Drop Chance", "golddropchance"), C("Minimum Gold", "mingold"), C("Maximum Gold", "maxgold"), C("Head Accuracy Multiplier", "headaccmult"),
				C("Legs Accuracy Multiplier", "legsaccmult"), C("Torso Accuracy Multiplier", "torsoaccmult"), C("Weapon: Use Target Attribute", "wusetargetattrib"),
				C("Weapon: Min Targets", "wmintargets"), C("Weapon: Max Targets", "wmaxtargets"), C("Weapon: Use Damage Attribute", "wusedmgattrib"), C("Weapon: Min Damage", "wmindmg"),
				C("Weapon: Max Damage", "wmaxdmg"), C("Weapon: Use Range Attribute", "wuserangeattrib"), C("Weapon: Range", "wrange"), C("Weapon: Use Speed Attribute", "wusespeedattrib"),
				C("Weapon: Speed", "wspeed"), C("Weapon: Use Knockback Attribute", "wusekbattrib"), C("Weapon: Knockback", "wkb") },
		};

		static Dictionary<string, Dictionary<string, Sheet>> books;

		public static void Reset() {
			books = new Dictionary<string, Dictionary<string, Sheet>>();
		}

		public static string Answer(Dictionary<string, string> f) {
			if (LocalServers.SheetsPassword != "" && Get(f, "pass") != LocalServers.SheetsPassword) return Message("Incorrect Password.");
			string action = Get(f, "action"), name = Get(f, "sheet");
			Sheet sheet = SheetOf(Get(f, "ssid"), name);
			if (action == "GetData") return Rows(sheet);
			if (action == "ClearSheet") {
				sheet.rows.Clear();
				Changed(f, name);
				return Message("Data cleared successfully.");
			}
			if (action == "SortSheet") {
				int column;
				if (!int.TryParse(Get(f, "sortcollumn"), out column) || column < 1) return Message("Bad sort column.");
				string key = column <= sheet.columns.Count ? sheet.columns[column - 1] : "";
				sheet.rows = sheet.rows.OrderBy(r => Get(r, key), Comparer<string>.Create(CompareCells)).ToList();
				Changed(f, name);
				return Message("Data sorted successfully.");
			}
			Column[] columns;
			if (!SetActions.TryGetValue(action, out columns)) return Message("Unknown action " + action + ".");
			SetRow(sheet, columns, f);
			Changed(f, name);
			return Message("Data set successfully.");
		}

		static string Get(Dictionary<string, string> f, string name) {
			return LocalServers.Field(f, name);
		}

		static string Message(string text) {
			return JsonSerializer.Serialize(text);
		}

		static Sheet SheetOf(string ssid, string name) {
			Dictionary<string, Sheet> book;
			if (!books.TryGetValue(ssid, out book)) {
				books[ssid] = book = new Dictionary<string, Sheet>();
				var versions = new Sheet();
				var row = new Dictionary<string, string>();
				foreach (string versioned in VersionedSheets) {
					versions.columns.Add(versioned);
					row[versioned] = "0";
				}
				versions.rows.Add(row);
				book["Versions"] = versions;
			}
			Sheet sheet;
			if (!book.TryGetValue(name, out sheet)) book[name] = sheet = new Sheet();
			return sheet;
		}

		static void Changed(Dictionary<string, string> f, string name) {
			if (!VersionedSheets.Contains(name)) return;
			Dictionary<string, string> versions = SheetOf(Get(f, "ssid"), "Versions").rows[0];
			int version;
			int.TryParse(Get(versions, name), out version);
			versions[name] = (version + 1).ToString();
		}

		static void SetRow(Sheet sheet, Column[] columns, Dictionary<string, string> f) {
			var row = new Dictionary<string, string>();
			foreach (Column column in columns) {
				if (!sheet.columns.Contains(column.name)) sheet.columns.Add(column.name);
				string value = column.inner == null ? Get(f, column.keys[0]) : Numbered(column, f);
				if (value != "") row[column.name] = value;
			}
			string key = Get(row, sheet.columns[0]);
			int index = key == "" ? -1 : sheet.rows.FindIndex(r => Get(r, sheet.columns[0]) == key);
			if (index < 0) sheet.rows.Add(row);
			else sheet.rows[index] = row;
		}

		static string Numbered(Column column, Dictionary<string, string> f) {
			var groups = new List<string>();
			for (int i = 0; column.keys.Any(k => f.ContainsKey(k + i)); i++) {
				string[] values = column.keys.Select(k => Get(f, k + i)).ToArray();
				if (values.Any(v => v != "")) groups.Add(string.Join(column.inner, values));
			}
			return string.Join(column.outer, groups);
		}

		static int CompareCells(string a, string b) {
			double x, y;
			if (a == "" || b == "") return (a == "" ? 1 : 0) - (b == "" ? 1 : 0);
			bool xNumber = double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out x);
			bool yNumber = double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out y);
			if (xNumber && yNumber) return x.CompareTo(y);
			if (xNumber != yNumber) return xNumber ? -1 : 1;
			return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
		}

		static string Rows(Sheet sheet) {
			var text = new MemoryStream();
			using (var json = new Utf8JsonWriter(text)) {
				json.WriteStartArray();
				foreach (Dictionary<string, string> row in sheet.rows) {
					json.WriteStartObject();
					foreach (string column in sheet.columns) {
						if (row.ContainsKey(column)) json.WriteString(column, row[column]);
					}
					json.WriteEndObject();
				}
				json.WriteEndArray();
			}
			return Encoding.UTF8.GetString(text.ToArray());
		}
	}
}
