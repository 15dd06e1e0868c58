using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J30: the effects a level scene holds: weather, lightning, background fly-bys and the level-effect
// event that come up with the level, the fade areas and kill boxes the player walks into, and the
// small helpers that fade sprites and hold transforms in place. Positions are the game's pixels
// under the level's root (ground line y -120).
public class SceneEffectTests : GameTest {
	/// Level_Farm as the host builds it, with the effects added to its root before the scene wakes.
	static GameManager PlayWithEffects(System.Action<Transform> addEffects) {
		Engine.SceneLoader = name => {
			Scenes.Build(name);
			addEffects(GameObject.FindGameObjectWithTag("UIRootMain").transform);
		};
		GameManager game = LevelTests.Play();
		BotTests.NoZombies();
		return game;
	}

	static GameObject Child(Transform parent, string name, float x = 0f, float y = 0f) {
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static UISprite Sprite(Transform parent, string name, float alpha) {
		UISprite sprite = Child(parent, name).AddComponent<UISprite>();
		sprite.alpha = alpha;
		return sprite;
	}

	/// A trigger box over the ground, deep enough for every lane.
	static GameObject Area(Transform root, string name, float x, float width) {
		GameObject area = Child(root, name, x, -70f);
		BoxCollider box = area.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(width, 200f, 5000f);
		return area;
	}

	static float PlayerX() { return GameManager.SceneInstance.playerController.transform.localPosition.x; }

	static void WalkRightUntil(System.Func<bool> done) {
		Program.Run(new[] { "down", "0", "1250", "360" });
		LevelTests.RunUntil(done, 10f);
		Program.Run(new[] { "up", "0", "1250", "360" });
	}

	[Fact]
	public void WeatherLightningAndFlyBysComeUpWithTheLevel() {
		int levelEffects = 0;
		AudioEvents.LevelEffect count = () => levelEffects++;
		AudioEvents.onlevelEffectAwake += count;
		GameObject rain = null, dust = null, crows = null;
		GameObject[] winds = null;
		UISprite flash = null;
		PlayWithEffects(root => {
			rain = Child(root, "Rain");
			dust = Child(root, "Dust");
			Child(root, "Weather").AddComponent<Weather>().possibleEffects = new[] {
				new WeatherData { enableObjects = rain, chance = 0f }, new WeatherData { enableObjects = dust, chance = 2f } };
			winds = new[] { Child(root, "Fog"), Child(root, "Snow"), Child(root, "Wind") };
			Child(root, "WeatherFX").AddComponent<EnableDisableWeather>().weatherFX = winds;
			flash = Sprite(root, "Flash", 0f);
			Lightning lightning = Child(root, "Lightning").AddComponent<Lightning>();
			lightning.lightningSets = new[] { new LightningSpriteSet { lightningSprites = new[] { flash } } };
			lightning.maxLengthBetweenCalls = 2f;
			crows = Child(root, "Crows", 0f, 200f);
			crows.AddComponent<RandomBackgroundEffect>().prefab = (GameObject)Resources.Load("Prefabs/Effects/CrowFlyBy");
			Child(root, "BGEffects").AddComponent<BGEffectSubscription>().backGroundEffects = new List<GameObject> { crows };
		});
		AudioEvents.onlevelEffectAwake -= count;
		Assert.Equal(1, levelEffects);
		Assert.True(rain.activeSelf);
		Assert.False(dust.activeSelf);
		Assert.True(winds.Count(w => w.activeSelf) <= 1);

		for (int i = 0; i < 2; i++) {
			LevelTests.RunUntil(() => flash.alpha > 0.5f, 2.5f);
			Assert.True(flash.alpha > 0.5f);
			Engine.Run(0.3f);
			Assert.Equal(0f, flash.alpha);
		}

		Engine.Run(14f);
		Assert.True(crows.transform.childCount >= 1);
		Engine.Run(15f);
		Assert.True(crows.transform.childCount >= 2);
		Assert.Equal("CrowFlyBy(Clone)", crows.transform.GetChild(0).name);
	}

	[Fact]
	public void AFadeAreaShowsItsSpritesWhileThePlayerIsInsideAndAKillBoxKillsHim() {
		UISprite roof = null;
		GameManager game = PlayWithEffects(root => {
			GameObject barn = Area(root, "Barn", 250f, 100f);
			roof = Sprite(barn.transform, "Roof", 0f);
			barn.AddComponent<FadeArea>().sprites = new[] { roof.gameObject };
			Area(root, "Pit", 500f, 60f).AddComponent<KillBox>();
		});
		WalkRightUntil(() => PlayerX() > 220f);
		Engine.Run(0.6f);
		Assert.Equal(1f, roof.alpha);
		WalkRightUntil(() => PlayerX() > 360f);
		Engine.Run(0.6f);
		Assert.Equal(0f, roof.alpha);

		ZombieManager.SceneInstance.SpawnZombieManual("Zombie_Generic", Actor.FacingType.LEFT);
		Zombie walker = ZombieManager.SceneInstance.ActiveZombies.Last().GetComponent<Zombie>();
		walker.pauseAI = true;
		walker.transform.localPosition = new Vector3(250f, 0f, walker.transform.localPosition.z);
		Engine.Run(0.6f);
		Assert.Equal(0f, roof.alpha);
		walker.transform.localPosition = new Vector3(500f, 0f, walker.transform.localPosition.z);
		Engine.Step();
		Assert.False(walker.IsDead);

		WalkRightUntil(() => game.playerController.IsDead);
		Assert.True(game.playerController.IsDead);
		Assert.InRange(PlayerX(), 440f, 540f);
	}

	[Fact]
	public void FadingSpritesAndTheTransformHelpersKeepToTheirRules() {
		LevelTests.Play();
		BotTests.NoZombies();
		Transform root = GameObject.FindGameObjectWithTag("UIRootMain").transform;

		GameObject sign = Child(root, "Sign");
		Collider signBox = sign.AddComponent<BoxCollider>();
		UISprite signSprite = sign.AddComponent<UISprite>();
		FadeSpriteControl fade = sign.AddComponent<FadeSpriteControl>();
		fade.FadeOut(0.5f);
		Assert.False(signBox.enabled);
		fade.FadeIn(0.5f);
		Assert.True(signBox.enabled);
		Engine.Run(0.6f);
		Assert.Equal(1f, signSprite.alpha);
		fade.FadeOut(0.5f, true);
		Engine.Run(0.3f);
		Assert.True(signBox.enabled);
		Engine.Run(0.3f);
		Assert.False(signBox.enabled);
		Assert.Equal(0f, signSprite.alpha);

		SpawnPoint spawn = ZombieManager.SceneInstance.spawnPoints[0];
		spawn.transform.localPosition += new Vector3(0f, 50f, 0f);
		GameObject bird = Child(root, "Bird");
		LimitTransform limit = bird.AddComponent<LimitTransform>();
		limit.limitsToUse = new Vector3(1f, 0f, 0f);
		limit.minLimits = new Vector3(-1f, 0f, 0f);
		limit.maxLimits = new Vector3(1f, 0f, 0f);
		bird.transform.position = new Vector3(3f, 2f, 0f);
		GameObject target = Child(root, "Target");
		target.transform.position = new Vector3(5f, 5f, 5f);
		FaceObject face = Child(root, "Scarecrow").AddComponent<FaceObject>();
		face.target = target;
		face.lockRotationX = true;
		UISlider xp = new GameObject("XP").AddComponent<UISlider>();
		xp.value = 0.5f;
		UIWidget bar = xp.gameObject.AddComponent<UIWidget>();
		bar.width = 300;
		ParticleFollow sparkle = Child(xp.transform, "Sparkle").AddComponent<ParticleFollow>();
		sparkle.slidingXP = xp;
		sparkle.sliderWidget = bar;
		GameObject crate = Child(root, "Crate", 40f);
		crate.AddComponent<InstantiateOnDeath>().prefab = (GameObject)Resources.Load("Prefabs/Effects/CrowFlyBy");
		GameObject banner = Child(root, "Banner");
		banner.AddComponent<StartAnimationOnStart>().delay = 1f;
		Engine.Step();

		Assert.Equal(0f, spawn.transform.localPosition.y);
		Assert.Equal(new Vector3(1f, 2f, 0f), bird.transform.position);
		Assert.Equal(0f, face.transform.eulerAngles.x, 3);
		Assert.Equal(45f, face.transform.eulerAngles.y, 3);
		Assert.Equal(150f, sparkle.transform.localPosition.x);
		Assert.False(banner.activeSelf);
		Object.Destroy(crate);
		Engine.Run(1.1f);
		Assert.True(banner.activeSelf);
		Transform crows = root.Find("CrowFlyBy(Clone)");
		Assert.Equal(40f, crows.localPosition.x, 3);
	}
}
