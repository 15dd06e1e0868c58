// Stand-in for the device plug-in AudioDetector: whether another app plays music. The device's
// answer comes from the setting GAME_OTHER_MUSIC (1 = yes); the default is no.
using System;

public static class AudioDetector {
	public static bool IsMusicPlaying() {
		return Environment.GetEnvironmentVariable("GAME_OTHER_MUSIC") == "1";
	}
}
