// Stand-in for the game's score server (the *.php pages ScoreFramework posts its forms to under
// rootURL): keeps score tables (one per level), registered names and chases in memory and answers in
// the plain text the framework parses. A score record is
// "name:score:character:level:perk:weapon1:weapon2:weapon3:combo1:combo2:combo3:consumable1:
// consumable2:consumable3:uber:date:rank" (date yyyy/MM/dd), records joined by '@'; ranks count from
// 1 by score, highest first (earlier first on a tie). The hash field is not checked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Servers {
	static class ScoreServer {
		class Entry {
			public string table;
			public string name;
			public int score;
			public string[] details;
			public DateTime date;
		}

		// The form fields of a record after name and score, in record order.
		static readonly string[] DetailFields = { "characterName", "characterLevel", "perk", "weapon1", "weapon2", "weapon3", "combo1", "combo2", "combo3", "consumable1", "consumable2", "consumable3", "uber" };

		static HashSet<string> tables;
		static HashSet<string> users;
		static List<Entry> entries;
		static List<KeyValuePair<string, string>> chases;
		static Random random;

		public static void Reset() {
			tables = new HashSet<string>();
			users = new HashSet<string>();
			entries = new List<Entry>();
			chases = new List<KeyValuePair<string, string>>();
			random = new Random();
		}

		public static string Answer(string page, Dictionary<string, string> f) {
			switch (page) {
			case "SendHighScores.php": return Send(f);
			case "GetHighScores2.php": return GetHighScores(f);
			case "GetLevelHighScore.php": return GetLevelHighScore(f);
			case "GetUserScore.php": return UserScore(Get(f, "name"), Get(f, "table"), "");
			case "GetChaseScore.php": return GetChaseScore(f);
			case "RegisterUser.php": return Register(f);
			case "CreateUser.php": return Get(f, "name") != "" && users.Add(Get(f, "name")) ? "true" : "false";
			case "SetUserChase.php": return SetChase(Get(f, "chaser"), Get(f, "chasing"));
			case "RemoveUserChase.php": return chases.Remove(new KeyValuePair<string, string>(Get(f, "chaser"), Get(f, "chasing"))) ? "true" : "false";
			case "GetWhoAmIChasing.php": return Names(Get(f, "name"), chases.Where(c => c.Key == Get(f, "name")).Select(c => c.Value));
			case "GetWhosChasingMe.php": return Names(Get(f, "name"), chases.Where(c => c.Value == Get(f, "name")).Select(c => c.Key));
			case "ResetHighScores.php": return ResetTable(f);
			case "DatabaseTools.php": return DatabaseTools(f);
			default: return null;
			}
		}

		static string Get(Dictionary<string, string> f, string name) {
			return LocalServers.Field(f, name);
		}

		static Entry NewEntry(string table, string name, int score, string[] details) {
			return new Entry { table = table, name = name, score = score, details = details, date = DateTime.Now };
		}

		static string[] BlankDetails() {
			string[] details = new string[DetailFields.Length];
			for (int i = 0; i < details.Length; i++) details[i] = "";
			details[1] = "0";
			return details;
		}

		static string Record(Entry e, int rank) {
			return e.name + ":" + e.score + ":" + string.Join(":", e.details) + ":" + e.date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + ":" + rank;
		}

		// The entries of a table ("" = all tables), a character ("" = all) and a scope, best first.
		static List<Entry> Ranked(string table, string character, DateTime since) {
			return entries.Where(e => (table == "" || e.table == table) && (character == "" || e.details[0] == character) && e.date >= since)
				.OrderByDescending(e => e.score).ThenBy(e => e.date).ToList();
		}

		// AllTime, Weekly (the last 7 days) or Daily (the last day); false for any other scope.
		static bool Since(string scope, out DateTime since) {
			since = DateTime.MinValue;
			if (scope == "Weekly") since = DateTime.Now.AddDays(-7);
			else if (scope == "Daily") since = DateTime.Now.AddDays(-1);
			return scope == "AllTime" || scope == "Weekly" || scope == "Daily";
		}

		// Fields: table, name, score, the detail fields, updating (1 = replace the name's entry in the
		// table if the new score is higher; 0 = add an entry).
		static string Send(Dictionary<string, string> f) {
			string table = Get(f, "table"), name = Get(f, "name");
			int score, level;
			if (table == "" || name == "") return "Query failed: no table or name";
			if (!int.TryParse(Get(f, "score"), out score) || !int.TryParse(Get(f, "characterLevel"), out level)) return "Query failed: score and characterLevel must be whole numbers";
			string[] details = DetailFields.Select(k => Get(f, k)).ToArray();
			details[1] = level.ToString();
			tables.Add(table);
			Entry old = Get(f, "updating") == "1" ? entries.Find(e => e.table == table && e.name == name) : null;
			if (old == null) {
				entries.Add(NewEntry(table, name, score, details));
			} else if (score > old.score) {
				old.score = score;
				old.details = details;
				old.date = DateTime.Now;
			}
			return "Accepted";
		}

		// Fields: levelName ("" = all tables), scope, limit (0 = no limit), character ("" = all); mode
		// (0 level, 2 all levels, 3 level and character) follows from those.
		static string GetHighScores(Dictionary<string, string> f) {
			DateTime since;
			int limit;
			if (!Since(Get(f, "scope"), out since)) return "Query failed: unknown scope " + Get(f, "scope");
			List<Entry> ranked = Ranked(Get(f, "levelName"), Get(f, "character"), since);
			if (!int.TryParse(Get(f, "limit"), out limit) || limit <= 0) limit = ranked.Count;
			return string.Join("@", ranked.Take(limit).Select((e, i) => Record(e, i + 1)));
		}

		// The best record of a level (and character) in a scope, or nothing.
		static string GetLevelHighScore(Dictionary<string, string> f) {
			DateTime since;
			if (!Since(Get(f, "scope"), out since)) return "Query failed: unknown scope " + Get(f, "scope");
			List<Entry> ranked = Ranked(Get(f, "levelName"), Get(f, "character"), since);
			return ranked.Count == 0 ? "" : Record(ranked[0], 1);
		}

		// "User Found:rank:" + the record without its name, or "Not Found"; table "" = all tables.
		static string UserScore(string name, string table, string character) {
			List<Entry> ranked = Ranked(table, character, DateTime.MinValue);
			int index = ranked.FindIndex(e => e.name == name);
			if (index < 0) return "Not Found";
			return "User Found:" + (index + 1) + Record(ranked[index], index + 1).Substring(name.Length);
		}

		// mode 1: the plain record of name in level, scope and character, or nothing; mode 0: as
		// GetUserScore for the level.
		static string GetChaseScore(Dictionary<string, string> f) {
			string name = Get(f, "name"), level = Get(f, "level"), character = Get(f, "character");
			if (Get(f, "mode") != "1") return UserScore(name, level, character);
			DateTime since;
			if (!Since(Get(f, "scope"), out since)) return "Query failed: unknown scope " + Get(f, "scope");
			List<Entry> ranked = Ranked(level, character, since);
			int index = ranked.FindIndex(e => e.name == name);
			return index < 0 ? "" : Record(ranked[index], index + 1);
		}

		// Fields: name, tables (space-separated); a new name gets a zero entry in each table.
		static string Register(Dictionary<string, string> f) {
			string name = Get(f, "name");
			if (name == "") return "Query failed: no name";
			if (!users.Add(name)) return "Already Used";
			foreach (string table in Get(f, "tables").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
				tables.Add(table);
				entries.Add(NewEntry(table, name, 0, BlankDetails()));
			}
			return "Registration Complete";
		}

		static string SetChase(string chaser, string chasing) {
			var chase = new KeyValuePair<string, string>(chaser, chasing);
			if (chaser == "" || chasing == "" || chaser == chasing || chases.Contains(chase)) return "false";
			chases.Add(chase);
			return "true";
		}

		// "true" followed by ":name" for each name, or "false" without a name.
		static string Names(string name, IEnumerable<string> names) {
			return name == "" ? "false" : "true" + string.Concat(names.Select(n => ":" + n));
		}

		// Fields: table, mode (Delete = remove its entries; Reset = replace them with count entries
		// "Player1".. scored from min to max at random).
		static string ResetTable(Dictionary<string, string> f) {
			string table = Get(f, "table"), mode = Get(f, "mode");
			int count, min, max;
			if (table == "") return "Query failed: no table";
			if (mode == "Delete") return "Deleted " + entries.RemoveAll(e => e.table == table) + " " + table + " Scores";
			if (mode != "Reset") return "Query failed: unknown mode " + mode;
			if (!int.TryParse(Get(f, "count"), out count) || !int.TryParse(Get(f, "min"), out min) || !int.TryParse(Get(f, "max"), out max) || min > max) return "Query failed: count, min and max must be whole numbers, min <= max";
			entries.RemoveAll(e => e.table == table);
			tables.Add(table);
			for (int i = 1; i <= count; i++) entries.Add(NewEntry(table, "Player" + i, random.Next(min, max + 1), BlankDetails()));
			return "Reset " + table + " With " + count + " Scores";
		}

		// mode 0: create table -> "Created"; 1: delete its entries below score, 2: below date (y/m/d) -> "Deleted".
		static string DatabaseTools(Dictionary<string, string> f) {
			string table = Get(f, "table"), mode = Get(f, "mode");
			if (table == "") return "Query failed: no table";
			if (mode == "0") {
				tables.Add(table);
				return "Created";
			}
			if (!tables.Contains(table)) return "Query failed: no table " + table;
			int score;
			DateTime date;
			if (mode == "1" && int.TryParse(Get(f, "score"), out score)) {
				entries.RemoveAll(e => e.table == table && e.score < score);
				return "Deleted";
			}
			if (mode == "2" && DateTime.TryParseExact(Get(f, "date"), "yyyy/M/d", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
				entries.RemoveAll(e => e.table == table && e.date < date);
				return "Deleted";
			}
			return "Query failed: bad mode, score or date";
		}
	}
}
