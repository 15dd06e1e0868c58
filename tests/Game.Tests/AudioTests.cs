/*
 * Each test loads a scene or starts a level through the shared helpers, moves the frame loop on
 * with Engine.Step or Engine.Run, then reads the outcome from AudioController and from the mixer's
 * exposed parameters through Mixer. GAME_OTHER_MUSIC, which one test sets, is cleared in Dispose
 * before the base teardown, because an environment variable is process-wide and would otherwise
 * carry into later tests.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// Music per scene and state (a level pauses the menu's music), saved volumes on the mixer and
// the categories, pause muting and the other-music check, as the scenes' audio objects and the
// game's code drive the AudioController.
public class AudioTests : GameTest {
	/// <summary>
	/// Reads an exposed parameter of the MainMixer asset from Resources; the bool GetFloat returns
	/// is dropped, so a wrong parameter name raises no error here.
	/// </summary>
	static float Mixer(string parameter) {
		Resources.Load<AudioMixer>("Audio/MainMixer").GetFloat(parameter, out float value);
		return value;
	}

	/// <summary>
	/// Clicks a button by its object name, e.g. Button_Pause, by handing Program.Run a click
	/// command.
	/// </summary>
	static void Click(string name) { Program.Run(new[] { "click", name }); }

	public override void Dispose() {
		Environment.SetEnvironmentVariable("GAME_OTHER_MUSIC", null);
		base.Dispose();
	}

	[Fact]
	public void MenuPlaysItsMusicAtTheSavedVolumesAndMutesItWhileOtherMusicPlays() {
		// Both volumes are stored before Menu_Main loads, so they are in place when the menu's
		// audio starts; mxVol is then expected to carry the stored -6, while sfxVol is expected at
		// -80 rather than the stored -30.
		DataManager.Options.musicVolume = -6f;
		DataManager.Options.soundFXVolume = -30f;
		Engine.LoadScene("Menu_Main");
		Engine.Step();
		Assert.True(AudioController.IsPlaying("Music"));
		Assert.Equal(-6f, Mixer("mxVol"));
		Assert.Equal(-80f, Mixer("sfxVol"));

		// The Music category is first raised to full, so a drop to 0 after GAME_OTHER_MUSIC is set
		// can only come from the other-music check; the test waits 1.1 s before asserting, and the
		// track stays playing, only silenced.
		AudioController.GetCategory("Music").Volume = 1f;
		Environment.SetEnvironmentVariable("GAME_OTHER_MUSIC", "1");
		Engine.Run(1.1f);
		Assert.Equal(0f, AudioController.GetCategory("Music").Volume);
		Assert.True(AudioController.IsPlaying("Music"));
	}

	[Fact]
	public void ALevelPausesTheMenuMusicAndTheMenuResumesIt() {
		Engine.LoadScene("Menu_Main");
		Engine.Step();
		// Starting a level is expected to pause the menu music rather than stop it, so returning
		// to Menu_Main resumes the same track.
		LevelTests.Play("DAY_TIMED");
		Assert.True(AudioController.IsMusicPaused());
		Engine.LoadScene("Menu_Main");
		Engine.Step();
		Assert.False(AudioController.IsMusicPaused());
		Assert.True(AudioController.IsPlaying("Music"));
	}

	[Fact]
	public void LevelMusicLayersFollowTheKillStreakAndPauseHoldsTheGameSounds() {
		// -5 is the level that staticObVol is expected to return to once the pause is over.
		DataManager.Options.soundFXVolume = -5f;
		GameManager game = LevelTests.Play("DAY_TIMED");
		Engine.Run(1.5f);
		// All three layers play together from the start, but only the base layer is audible;
		// Assert.Equal with precision 0 rounds both values to whole numbers, so anything within
		// 0.5 dB of 0 passes.
		Assert.True(AudioController.IsPlaying("Base") && AudioController.IsPlaying("Mid") && AudioController.IsPlaying("Epic"));
		Assert.Equal(0f, Mixer("baseVol"), 0);
		Assert.True(Mixer("midVol") <= -17.9f && Mixer("epicVol") <= -17.9f);

		// Five kills raise the MID layer within 2.6 s; 5 + 2.6 s without kills drops it back to
		// BASE; ten more kills then raise both mid and epic to 0 dB.
		AchievementTests.Kill("Zombie_Generic", 5);
		Engine.Run(2.6f);
		Assert.Equal(MusicController.MusicTypeTest.MID, MusicController.SceneInstance.MusicType);
		Assert.Equal(0f, Mixer("midVol"), 0);
		Assert.True(Mixer("epicVol") <= -17.9f);
		Engine.Run(5f + 2.6f);
		Assert.Equal(MusicController.MusicTypeTest.BASE, MusicController.SceneInstance.MusicType);
		Assert.True(Mixer("midVol") <= -17.9f);
		AchievementTests.Kill("Zombie_Generic", 10);
		Engine.Run(2.6f);
		Assert.Equal(0f, Mixer("midVol"), 0);
		Assert.Equal(0f, Mixer("epicVol"), 0);

		// Pistol is started before the pause and keeps playing while staticObVol sits at -80;
		// after resume that volume is back at -5 and Pistol is expected to have stopped.
		AudioController.Play("Pistol");
		Click("Button_Pause");
		Engine.Run(1f);
		Assert.Equal(-80f, Mixer("staticObVol"));
		Assert.True(AudioController.IsPlaying("Pistol"));
		Click("Button_Resume");
		Engine.Run(1f);
		Assert.Equal(-5f, Mixer("staticObVol"));
		Assert.False(AudioController.IsPlaying("Pistol"));
	}

	[Fact]
	public void DefeatSwapsTheLevelMusicForTheDeathMusic() {
		// Immunity is cleared so the 1000 damage lands at once; Music keeps playing 1.6 s after
		// the hit, and only after Button_SkipRevive does DeathMusic replace it with the base and
		// mid layers down.
		GameManager game = LevelTests.Play();
		game.playerController.SetImmunityTimer(0f);
		game.playerController.DealDamage(1000);
		Engine.Run(1.6f);
		Assert.True(AudioController.IsPlaying("Music"));
		Click("Button_SkipRevive");
		Engine.Run(2.6f);
		Assert.True(AudioController.IsPlaying("DeathMusic"));
		Assert.False(AudioController.IsPlaying("Music"));
		Assert.True(Mixer("baseVol") <= -17.9f && Mixer("midVol") <= -17.9f);
	}

	[Fact]
	public void SoundObjectsFollowTheMusicStateTheSfxVolumeAndTheActors() {
		LevelTests.Play();
		// The object is built inactive and switched on only after every component and field is
		// set, so components that set themselves up on activation see the finished values.
		GameObject scene = new GameObject("Ambience");
		scene.SetActive(false);
		AudioSource source = scene.AddComponent<AudioSource>();
		scene.AddComponent<BackgroundAudioObject>().initialVolume = 0.5f;
		AudioButton button = scene.AddComponent<AudioButton>();
		button.isButton = true;
		button.buttonClip = "Blip";
		UISlider slider = scene.AddComponent<UISlider>();
		OptionsSlider fx = scene.AddComponent<OptionsSlider>();
		fx.slider = slider;
		fx.sliderType = OptionsSlider.SliderType.FX;
		scene.SetActive(true);

		slider.value = 0.8f;
		fx.OnValueChange();
		scene.SendMessage("OnClick");
		Engine.Step();
		// 0.4 matches initialVolume 0.5 times the slider's 0.8, while the FX option stores the raw
		// 0.8 as soundFXVolume, and OnClick has the button play its Blip clip.
		Assert.Equal(0.4f, source.volume, 3);
		Assert.Equal(0.8f, DataManager.Options.soundFXVolume);
		Assert.True(AudioController.IsPlaying("Blip"));

		// The newest spawn is the last entry of ActiveZombies; after 0.6 s it is expected to make
		// movement and one of two voice sounds, and Kill plays its death and blood sounds at once,
		// with no frame step.
		ZombieManager.SceneInstance.SpawnZombieManual("Zombie_Generic", Actor.FacingType.LEFT);
		GameObject[] zombies = ZombieManager.SceneInstance.ActiveZombies;
		Zombie zombie = zombies[zombies.Length - 1].GetComponent<Zombie>();
		Engine.Run(0.6f);
		Assert.True(AudioController.IsPlaying("ZombieMovement"));
		Assert.True(AudioController.IsPlaying("ZombieGrunts") || AudioController.IsPlaying("ZombieGrowls"));
		zombie.Kill();
		Assert.True(AudioController.IsPlaying("ZombieDead") && AudioController.IsPlaying("Blood"));
	}
}
