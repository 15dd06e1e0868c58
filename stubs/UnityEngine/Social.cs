// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local sign-in. Social.Active
// (settable: Google Play Games' stand-in puts its platform there) starts as Local, whose user
// signs in at once (with the setting GAME_SIGNIN=declined it declines, as a player may);
// achievement progress and scores reported through it are kept in memory and read back by its
// load calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	/// <summary>
	/// Unity's IUserProfile also declares isFriend, state and image; this stub keeps only the name
	/// and id.
	/// </summary>
	public interface IUserProfile {
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile {
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		bool underage { get; }
	}

	public interface IAchievement {
		string id { get; }
		double percentCompleted { get; }
	}

	/// <summary>
	/// Unity's IScore also has value, leaderboardID and rank; this stub leaves them out, so only
	/// Local's own Score class holds the value and board.
	/// </summary>
	public interface IScore {
		string userID { get; }
		DateTime date { get; }
		string formattedValue { get; }
	}

	/// <summary>
	/// Unity's ISocialPlatform also has ShowAchievementsUI, ShowLeaderboardUI and further calls;
	/// this stub offers only sign-in, reporting and loading.
	/// </summary>
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
	}

	/// The platform used when no other is active: one local user, records kept in memory.
	public class Local : ISocialPlatform {
		class User : ILocalUser {
			public string userName { get { return "LocalPlayer"; } }
			public string id { get { return "local-0"; } }
			public bool authenticated { get; set; }
			public bool underage { get { return false; } }

			public void Authenticate(Action<bool> callback) {
				authenticated = Environment.GetEnvironmentVariable("GAME_SIGNIN") != "declined";
				callback?.Invoke(authenticated);
			}
		}

		class Achievement : IAchievement {
			public string id { get; set; }
			public double percentCompleted { get; set; }
		}

		class Score : IScore {
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public string userID { get; set; }
			public DateTime date { get; set; }
			public string formattedValue { get { return value.ToString(CultureInfo.InvariantCulture); } }
		}

		readonly User user = new User();
		readonly List<Achievement> achievements = new List<Achievement>();
		readonly List<Score> scores = new List<Score>();

		public ILocalUser localUser { get { return user; } }

		internal void SignOutUser() { user.authenticated = false; }

		bool SignedIn(Action<bool> callback) {
			if (user.authenticated) return true;
			Debug.LogWarning("Social: the local user is not authenticated");
			callback?.Invoke(false);
			return false;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			if (!SignedIn(callback)) return;
			Achievement a = achievements.Find(x => x.id == achievementID);
			if (a == null) achievements.Add(a = new Achievement { id = achievementID });
			a.percentCompleted = progress;
			callback?.Invoke(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback) {
			callback?.Invoke(achievements.ToArray<IAchievement>());
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			if (!SignedIn(callback)) return;
			scores.Add(new Score { leaderboardID = board, value = score, userID = user.id, date = DateTime.Now });
			callback?.Invoke(true);
		}

		/// The board's scores, best first.
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) {
			callback?.Invoke(scores.Where(s => s.leaderboardID == leaderboardID).OrderByDescending(s => s.value).ToArray<IScore>());
		}
	}
}

namespace UnityEngine {
	public static class Social {
		static ISocialPlatform active;

		public static ISocialPlatform Active {
			get { return active ?? (active = new Local()); }
			set { active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		/// Signs the user out and forgets the active platform (Engine.Reset).
		internal static void Reset() {
			(active as Local)?.SignOutUser();
			active = null;
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
	}
}
