using System;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// J29: music per scene and state, saved volumes on the mixer and the categories, pause muting and
// the other-music check, as the scenes' audio objects and the game's code drive the AudioController.
public class AudioTests : GameTest {
	static AudioMixer Mixer { get { return Resources.Load<AudioMixer>("Audio/MainMixer"); } }

	static float Level(string parameter) {
		Mixer.GetFloat(parameter, out float value);
		return value;
	}

	public override void Dispose() {
		Environment.SetEnvironmentVariable("GAME_OTHER_MUSIC", null);
		base.Dispose();
	}

	[Fact]
	public void MenuPlaysItsMusicAtTheSavedVolumesAndMutesItForOtherMusic() {
		DataManager.Options.musicVolume = -6f;
		DataManager.Options.soundFXVolume = -30f;
		Engine.LoadScene("Menu_Main");
		Engine.Step();
		Assert.True(AudioController.IsPlaying("MenuMusic"));
		Assert.Equal(-6f, Level("mxVol"));
		Assert.Equal(-80f, Level("sfxVol"));

		AudioController.GetCategory("Music").Volume = 1f;
		Environment.SetEnvironmentVariable("GAME_OTHER_MUSIC", "1");
		Engine.Run(1.1f);
		Assert.Equal(0f, AudioController.GetCategory("Music").Volume);
		Assert.True(AudioController.IsPlaying("MenuMusic"));
	}
}
