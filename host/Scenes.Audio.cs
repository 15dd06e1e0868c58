// The audio objects the scenes hold: the Audio Toolkit's AudioController, whose categories list the
// audio ids the code plays (music and loops play until stopped, the rest for their length), switched
// on by its AudioSingleton, with the AudioVolume that applies the saved volumes to the mixer and
// starts the playlist's music. The first scene builds it (the boot scene in the game) and it lives
// for the whole session, so the music carries on from scene to scene: the menu's BackgroundAudio
// starts or resumes it, a game level's pauses it (Scenes.Effects.cs). In the menu and the levels the
// MusicManager checks for other music playing; in the boss scene it also swaps the music for the
// boss's. In the levels the MusicController layers the level music by kill streak. They share the
// mixer asset Audio/MainMixer.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public static partial class Scenes {
	static partial void AddSceneAudio(string sceneName) {
		bool boss = sceneName == "TropicoBoss", level = boss || sceneName.StartsWith("Level_"), menu = sceneName == "Menu_Main";
		AudioMixer mixer = Resources.Load<AudioMixer>("Audio/MainMixer");

		if (GameObject.FindGameObjectsWithTag("AudioController").Length == 0) {
			GameObject audio = new GameObject("AudioController");
			audio.tag = "AudioController";
			Object.DontDestroyOnLoad(audio);
			AudioController controller = audio.AddComponent<AudioController>();
			controller.enabled = false;
			controller.AudioCategories = AudioIds.Categories();
			controller.musicPlaylist = new[] { "Music" };
			controller.loopPlaylist = true;
			audio.AddComponent<AudioSingleton>();
			audio.AddComponent<AudioVolume>().mainMixer = mixer;
		}
		if (!level && !menu) return;

		new GameObject("Music").AddComponent<MusicManager>().Boss_Music = boss;
		if (!level) return;

		GameObject layers = new GameObject("MusicController");
		layers.tag = "MusicController";
		layers.AddComponent<MusicController>().mainMixer = mixer;
	}

	static class AudioIds {
		static readonly string[] music = { "MenuMusic", "Music", "Boss", "Base", "Mid", "Epic", "DeathMusic" };
		static readonly string[] loops = { "GunTurretFire", "MinigunBelt", "ElectricField" };
		static readonly string[] sfx = {
			"Machete", "Katana", "Baton", "Spear", "Pistol", "DualPistol", "SMG", "DualSMG", "AssaultRifle", "Shotgun", "ShotgunPumping",
			"Minigun", "MinigunSpoolUp", "MinigunSpoolDown", "SniperRifle", "Bow", "Glaive", "Shuriken", "NinjaStar", "BlowTorch",
			"FireworkLauncher", "PlasmaRifle", "PlasmaCannon", "PoisonDart", "WeedKiller", "WeedKillerSplat", "CrossbowBolt",
			"TurnNBurn", "Zap", "Whoosh", "Explosion", "NapalmImpact", "AirStrike", "CrateBombTick", "MeatDecoy", "Barricade",
			"BarricadeDestroy", "MetalStructureDamage", "Decoy", "AncientDemon", "AncientSentry", "DeathTouch", "BeamIn", "BeamOut",
			"FatBotAttack", "StingerBotAttack", "ZombiePistol", "ZombieDamage", "ZombieDead", "Blood",
			"TalvebexMovement", "RaeMovement", "LaDiablaMovement", "SlashMovement", "ZombieMovement",
		};
		static readonly string[] dx = {
			"TalvebexDamage", "TalvebexDead", "TalvebexDeath", "RaeDamage", "RaeDead", "LaDiablaDamage", "LaDiablaDead",
			"SlashDamage", "SlashDead", "ZombieGrunts", "ZombieGrowls", "NapalmDialogue", "AirstrikeDialogue", "BoHiya",
		};
		static readonly string[] events = {
			"Blip", "Gold", "XpEnd", "SHOWPANEL", "HIDEPANEL", "KillComboReady_T1", "KillComboReady_T2", "KillComboReady_T3",
			"WeaponCrates", "Heartbeat", "EarRinging", "LIGHTNING",
		};

		public static AudioCategory[] Categories() {
			return new[] {
				Category("Music", Items(0f, music)),
				Category("SFX", Items(0f, loops), Items(0.5f, sfx)),
				Category("DX", Items(1.5f, dx)),
				Category("Events", Items(1f, events)),
			};
		}

		static AudioCategory Category(string name, params AudioItem[][] items) {
			var all = new List<AudioItem>();
			foreach (AudioItem[] part in items) all.AddRange(part);
			return new AudioCategory { Name = name, AudioItems = all.ToArray() };
		}

		static AudioItem[] Items(float length, string[] names) {
			return System.Array.ConvertAll(names, n => new AudioItem { Name = n, Length = length });
		}
	}
}
