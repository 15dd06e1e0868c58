// Stand-in for UnityEngine.Application, Screen, SystemInfo and Handheld on a plain machine.
// Settings: GAME_DATA_DIR is persistentDataPath (default: GameData beside the binaries).
using System;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform { LinuxPlayer = 13, Android = 11, IPhonePlayer = 8 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public delegate void LogCallback(string condition, string stackTrace, LogType type);

	public static class Application {
		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stackTrace, LogType type) {
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Always LinuxPlayer in this stub, while Unity returns the platform the game actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// Fixed to a local network here, unlike Unity, which reports the device's current
		/// connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static string loadedLevelName { get; internal set; } = "";

		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "GameData");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// The load takes place at the end of the frame, as in Unity.
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }

		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.Scenes[index]); }

		public static void Quit() { Engine.Quit(); }
	}

	public struct Resolution {
		public int width;
		public int height;
	}

	public static class Screen {
		/// <summary>
		/// A fixed 1280x720 screen, while Unity gives the real window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public static class SystemInfo {
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public static class Handheld {
		public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
	}
}
