// Stand-in for ClockStone's Audio Toolkit (AudioController, AudioCategory, AudioItem, AudioObject,
// SingletonMonoBehaviour): plays no sound; it keeps what is playing by audio id, the music channel
// and its playlist, category volumes and pauses. An id listed in a category's AudioItems belongs to
// that category and stops after the item's Length in seconds (real time); an item of Length 0
// (music, loops) or an id not listed plays until stopped. The stand-in for hearing the music: a
// line on standard output each time music starts, stops, pauses or resumes.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every static call goes through Instance, so with no AudioController in the scene each call
/// returns null or false or does nothing. Update counts lengths down on unscaled time, and when the
/// music ends during a playlist it starts the next track, wrapping to the first only when
/// loopPlaylist is set.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T> {
	static T instance;

	public static T Instance {
		get {
			if (instance == null) instance = (T)FindObjectOfType(typeof(T));
			return instance;
		}
	}

	protected virtual void Awake() {
		if (instance == null) instance = (T)this;
	}

	protected virtual void OnDestroy() {
		if (instance == this) instance = null;
	}
}

[Serializable]
public class AudioItem {
	public string Name;
	public float Length;
}

[Serializable]
public class AudioCategory {
	public string Name;
	public float Volume = 1f;
	public AudioItem[] AudioItems = new AudioItem[0];
	[NonSerialized] internal bool paused;
}

public class AudioObject {
	public string audioID;
	public AudioCategory category;
	public float volume = 1f;
	internal bool paused;
	internal float remaining = float.PositiveInfinity;
}

public class AudioController : SingletonMonoBehaviour<AudioController> {
	public AudioCategory[] AudioCategories = new AudioCategory[0];
	public string[] musicPlaylist = new string[0];
	public bool loopPlaylist;

	readonly List<AudioObject> playing = new List<AudioObject>();
	AudioObject music;
	int playlistIndex = -1;
	float lastRealtime;

	protected override void Awake() {
		base.Awake();
		lastRealtime = Time.realtimeSinceStartup;
	}

	public static AudioObject Play(string audioID) { return Play(audioID, 1f); }

	/// <summary>
	/// The world position is ignored in this stub, unlike Audio Toolkit, which plays the sound at
	/// that position.
	/// </summary>
	public static AudioObject Play(string audioID, Vector3 worldPosition) { return Play(audioID, 1f); }

	public static AudioObject Play(string audioID, float volume) {
		return Instance == null ? null : Instance.Begin(audioID, volume);
	}

	public static bool IsPlaying(string audioID) {
		return Instance != null && Instance.playing.Exists(o => o.audioID == audioID);
	}

	public static bool Stop(string audioID) { return Stop(audioID, 0f); }

	/// <summary>
	/// fadeOut is ignored and the sound stops at once in this stub, unlike Audio Toolkit, which
	/// fades it out over that time.
	/// </summary>
	public static bool Stop(string audioID, float fadeOut) {
		if (Instance == null || Instance.playing.RemoveAll(o => o.audioID == audioID) == 0) return false;
		if (Instance.music != null && Instance.music.audioID == audioID) Instance.Hear("stopped", null);
		return true;
	}

	public static AudioObject PlayMusic(string audioID) {
		if (Instance == null) return null;
		StopMusic(0f);
		Instance.playlistIndex = -1;
		Instance.Hear("playing", Instance.Begin(audioID, 1f));
		return Instance.music;
	}

	public static AudioObject PlayMusicPlaylist() {
		if (Instance == null) return null;
		if (Instance.musicPlaylist.Length == 0) {
			Debug.LogWarning("AudioController: the music playlist is empty");
			return null;
		}
		AudioObject track = PlayMusic(Instance.musicPlaylist[0]);
		Instance.playlistIndex = 0;
		return track;
	}

	public static bool StopMusic(float fadeOut) {
		if (Instance == null || Instance.music == null) return false;
		Instance.playing.Remove(Instance.music);
		Instance.Hear("stopped", null);
		return true;
	}

	public static bool PauseMusic(float fadeOut) {
		if (Instance == null || Instance.music == null) return false;
		Instance.music.paused = true;
		Instance.Hear("paused", Instance.music);
		return true;
	}

	public static bool UnpauseMusic(float fadeIn) {
		if (Instance == null || Instance.music == null) return false;
		Instance.music.paused = false;
		Instance.Hear("resumed", Instance.music);
		return true;
	}

	public static bool IsMusicPaused() {
		return Instance != null && Instance.music != null && Instance.music.paused;
	}

	public static void PauseCategory(string categoryName, float fadeOut) {
		AudioCategory category = GetCategory(categoryName);
		if (category != null) category.paused = true;
	}

	public static void UnpauseCategory(string categoryName, float fadeIn) {
		AudioCategory category = GetCategory(categoryName);
		if (category != null) category.paused = false;
	}

	public static AudioCategory GetCategory(string name) {
		return Instance == null ? null : Instance._GetCategory(name);
	}

	public AudioCategory _GetCategory(string name) {
		return Array.Find(AudioCategories, c => c.Name == name);
	}

	/// Prints the music's change and makes `track` the music (null: none).
	void Hear(string change, AudioObject track) {
		Console.WriteLine("Music " + change + ": " + (track ?? music).audioID);
		music = track;
	}

	protected override void OnDestroy() {
		if (music != null) Hear("stopped", null);
		base.OnDestroy();
	}

	AudioObject Begin(string audioID, float volume) {
		var sound = new AudioObject { audioID = audioID, volume = volume };
		foreach (AudioCategory category in AudioCategories) {
			AudioItem item = Array.Find(category.AudioItems, i => i.Name == audioID);
			if (item == null) continue;
			sound.category = category;
			if (item.Length > 0f) sound.remaining = item.Length;
			break;
		}
		playing.Add(sound);
		return sound;
	}

	void Update() {
		float now = Time.realtimeSinceStartup;
		float dt = now - lastRealtime;
		lastRealtime = now;
		foreach (AudioObject sound in playing.ToArray()) {
			if (sound.paused || (sound.category != null && sound.category.paused)) continue;
			sound.remaining -= dt;
			if (sound.remaining > 0f) continue;
			playing.Remove(sound);
			if (sound != music) continue;
			Hear("stopped", null);
			if (playlistIndex < 0) continue;
			int next = playlistIndex + 1;
			if (next >= musicPlaylist.Length) {
				if (!loopPlaylist) continue;
				next = 0;
			}
			PlayMusic(musicPlaylist[next]);
			playlistIndex = next;
		}
	}
}
