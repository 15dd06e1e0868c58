// Stand-in for Google Play Games' PlayGamesPlatform: the engine stand-in's local sign-in platform
// (UnityEngine.SocialPlatforms.Local) under Play Games' name; Activate makes it Social.Active.
// Its native UI calls only log.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : Local {
		static PlayGamesPlatform instance;

		public static PlayGamesPlatform Instance {
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public void ShowLeaderboardUI(string leaderboardId) {
			Debug.Log("PlayGamesPlatform: ShowLeaderboardUI " + leaderboardId);
		}
	}
}
