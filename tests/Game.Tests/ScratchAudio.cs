using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using Xunit;
using Xunit.Abstractions;
public class ScratchAudio : GameTest {
	readonly ITestOutputHelper o;
	public ScratchAudio(ITestOutputHelper o) { this.o = o; }
	static float Lv(string p) { Resources.Load<AudioMixer>("Audio/MainMixer").GetFloat(p, out float v); return v; }
	void P(string s) { o.WriteLine(s + " base " + Lv("baseVol") + " mid " + Lv("midVol") + " epic " + Lv("epicVol") + " static " + Lv("staticObVol") + " music " + AudioController.IsPlaying("Music") + " paused " + AudioController.IsMusicPaused() + " death " + AudioController.IsPlaying("DeathMusic")); }
	[Fact]
	public void Try() {
		Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception) o.WriteLine(m + "\n" + st); };
		DataManager.Options.soundFXVolume = -5f;
		GameManager gm = LevelTests.Play("DAY_TIMED");
		Engine.Run(1.5f);
		P("start");
		for (int i = 0; i < 5; i++) {
			ZombieManager.SceneInstance.SpawnZombieManual("Zombie_Generic", Actor.FacingType.LEFT);
			Engine.Step();
			foreach (GameObject z in ZombieManager.SceneInstance.ActiveZombies) z.GetComponent<Zombie>().Kill();
			Engine.Step();
		}
		o.WriteLine("streak " + gm.killStreakCount);
		Engine.Run(2.6f);
		P("streak " + gm.killStreakCount);
		AudioController.Play("Pistol");
		Program.Run(new[] { "click", "Button_Pause" });
		Engine.Run(1f);
		P("paused pistol " + AudioController.IsPlaying("Pistol"));
		Program.Run(new[] { "click", "Button_Resume" });
		Engine.Run(1f);
		P("resumed pistol " + AudioController.IsPlaying("Pistol"));
		ZombieManager.SceneInstance.SpawnZombieManual("Zombie_Generic", Actor.FacingType.LEFT);
		Engine.Step();
		GameObject zz = ZombieManager.SceneInstance.ActiveZombies[0];
		var aa = zz.AddComponent<AudioActor>(); aa.actor = AudioActor.GameActor.Zombie; aa.isZombie = true; aa.walkingStepsPerSecond = 2;
		var pa = gm.playerController.gameObject.AddComponent<AudioActor>(); pa.actor = AudioActor.GameActor.Talvebex; pa.isPlayer = true; pa.walkingStepsPerSecond = 2;
		Engine.Run(0.6f);
		o.WriteLine("zmove " + AudioController.IsPlaying("ZombieMovement") + " grunt " + (AudioController.IsPlaying("ZombieGrunts")||AudioController.IsPlaying("ZombieGrowls")));
		zz.GetComponent<Zombie>().Kill();
		Engine.Step();
		o.WriteLine("zdead " + AudioController.IsPlaying("ZombieDead") + " blood " + AudioController.IsPlaying("Blood"));
		gm.playerController.SetImmunityTimer(0f);
		gm.playerController.DealDamage(10);
		Engine.Step();
		o.WriteLine("pdmg " + AudioController.IsPlaying("TalvebexDamage"));
		gm.playerController.SetImmunityTimer(0f);
		gm.playerController.DealDamage(1000);
		Engine.Run(1.6f);
		o.WriteLine("pdead " + AudioController.IsPlaying("TalvebexDead") + " death " + AudioController.IsPlaying("TalvebexDeath"));
		Program.Run(new[] { "click", "Button_SkipRevive" });
		Engine.Step();
		P("defeat");
		Engine.Run(2.6f);
		P("defeat2");
	}
}
