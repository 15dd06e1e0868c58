// The audio objects the scenes hold (the boot scene has none): the Audio Toolkit's AudioController,
// whose categories list the audio ids the code plays (music and loops play until stopped, the rest
// for their length), switched on by its AudioSingleton; in the menu and the levels the MusicManager
// that picks the scene's music and the AudioVolume that applies the saved volumes to the mixer; and
// in the levels the MusicController that layers the level music by kill streak. They share the
// mixer asset Audio/MainMixer.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public static partial class Scenes {
	public const string BossLevel = "TropicoBoss";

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

	static bool IsLevel(string sceneName) { return sceneName.StartsWith("Level_") || sceneName == BossLevel; }

	static partial void AddSceneAudio(string sceneName) {
		if (sceneName == Boot) return;
		bool level = IsLevel(sceneName), menu = sceneName == "Menu_Main";
		string track = !level ? "MenuMusic" : sceneName == BossLevel ? "Boss" : "Music";

		GameObject audio = new GameObject("AudioController");
		audio.tag = "AudioController";
		AudioController controller = audio.AddComponent<AudioController>();
		controller.enabled = false;
		controller.AudioCategories = new[] {
			Category("Music", Items(0f, music)),
			Category("SFX", Items(0f, loops), Items(0.5f, sfx)),
			Category("DX", Items(1.5f, dx)),
			Category("Events", Items(1f, events)),
		};
		controller.musicPlaylist = new[] { track };
		controller.loopPlaylist = true;
		audio.AddComponent<AudioSingleton>();
		if (!level && !menu) return;

		AudioMixer mixer = Resources.Load<AudioMixer>("Audio/MainMixer");
		GameObject scene = new GameObject("Music");
		scene.AddComponent<AudioVolume>().mainMixer = mixer;
		MusicManager manager = scene.AddComponent<MusicManager>();
		manager.Menu_Music = menu;
		manager.Level_Music = level && sceneName != BossLevel;
		manager.Boss_Music = sceneName == BossLevel;
		if (!level) return;

		GameObject layers = new GameObject("MusicController");
		layers.tag = "MusicController";
		layers.AddComponent<MusicController>().mainMixer = mixer;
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
