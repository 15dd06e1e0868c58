/*
 * Sends touch and shake commands through Program.Run and checks what the player, the weapons, the
 * kill streak and the zombies do in each control scheme. Scheme A is the default; scheme B is
 * chosen in DataManager.Options before the level starts. The last test replaces the scene loader
 * so that only an InputManager on the menu scheme exists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The touch schemes and the device shake, as the player's fingers reach them through
// FingerGestures, on to InputManager and the player. Screen points are pixels of the 1280x720
// screen, y up.
public class ControlTests : GameTest {
	/// <summary>
	/// Passes a command line to Program.Run, such as "down finger x y", "up finger x y", "swipe x1
	/// y1 x2 y2", "tap …" or "shake …".
	/// </summary>
	static void Run(params string[] words) { Program.Run(words); }

	static void Hold(float x, float y, float seconds) {
		Run("down", "0", x.ToString(), y.ToString());
		Engine.Run(seconds);
		Run("up", "0", x.ToString(), y.ToString());
	}

	static bool Attacking(PlayerController player) { return player.asm.IsActive(ASM.ASM_ActionStateType.ATTACK); }

	[Fact]
	public void SchemeAWalksOnTheEdgesAttacksInTheMiddleAndLootsOnASwipeDown() {
		// The scene is loaded directly. The first 0.5 s hold leaves x at 0; after another second,
		// the same hold walks the player right by more than 80 px.
		Engine.LoadScene("Level_Farm");
		Engine.Step();
		PlayerController player = GameManager.SceneInstance.playerController;
		Hold(1250, 360, 0.5f);
		Assert.Equal(0f, player.transform.position.x);

		Engine.Run(1f);
		Hold(1250, 360, 1f);
		Assert.Equal(Actor.FacingType.RIGHT, player.Facing);
		float x = player.transform.localPosition.x;
		Assert.True(x > 80f);
		// A hold at the left edge (x 30) turns the player left and walks back more than 40 px.
		Hold(30, 360, 0.5f);
		Assert.Equal(Actor.FacingType.LEFT, player.Facing);
		Assert.True(player.transform.localPosition.x < x - 40f);

		// A sideways swipe in the middle attacks, and so does a tap at the left edge; a tap in the
		// middle (x 600) does not.
		Run("swipe", "500", "360", "700", "360");
		Assert.True(Attacking(player));
		Engine.Run(1f);
		Run("tap", "30", "360", "2");
		Assert.True(Attacking(player));
		Engine.Run(1f);
		Run("tap", "600", "360", "2");
		Assert.False(Attacking(player));

		LootManager.SceneInstance.DropCustomLoot("BonusCoinCrate");
		// A downward swipe (y 500 to 300, with y up) loots the dropped crate into SessionItems.
		Run("swipe", "600", "500", "600", "300");
		Assert.Contains("BonusCoinCrate", GameManager.SceneInstance.SessionItems);
	}

	[Fact]
	public void SchemeBSwapsWeaponsAndSpendsTheKillStreakBySwipes() {
		DataManager.Options.activeControlScheme = "TypeB";
		GameManager game = LevelTests.Play();
		PlayerController player = game.playerController;
		Assert.Equal("TypeB", InputManager.SceneInstance.activeControlScheme.name);

		// In scheme B, an upper-screen swipe right gives the Pistol and a swipe left gives back
		// the Machete.
		Run("swipe", "900", "500", "1100", "500");
		Assert.Equal("Pistol", player.activeWeapon.name);
		Run("swipe", "900", "500", "700", "500");
		Assert.Equal("Machete", player.activeWeapon.name);

		// A hold in the upper left attacks; a hold in the lower right turns the player right.
		Hold(300, 500, 0.2f);
		Assert.True(Attacking(player));
		Hold(1000, 100, 0.5f);
		Assert.Equal(Actor.FacingType.RIGHT, player.Facing);

		// A streak of 50 makes MissileStrike ready. An upward swipe spends it, clearing both the
		// combo and the streak.
		game.killStreakCount = 50;
		Assert.Equal("MissileStrike", player.ActiveCombo.Name);
		Run("swipe", "600", "300", "600", "600");
		Assert.Null(player.ActiveCombo);
		Assert.Equal(0, game.killStreakCount);
	}

	[Fact]
	public void ShakingStunsTheZombiesNearTheFirstTwoTimesWithACooldown() {
		GameManager game = LevelTests.Play();
		Zombie[] near = null;
		LevelTests.RunUntil(() => (near = Near(game)).Length > 0, 10f);
		Assert.NotEmpty(near);
		Run("shake", "0.5");
		// Every zombie within shakeStunRange gets its first shake stun, and zombies more than 1.5
		// units away keep a count of 0.
		Assert.All(near, z => Assert.Equal(1, z.numShakeStun));
		Assert.All(near, z => Assert.True(z.asm.IsActive(ASM.ASM_OverrideStateType.STUN)));
		Assert.All(ZombieManager.SceneInstance.ActiveZombies.Where(z => Mathf.Abs(z.transform.position.x - game.playerController.transform.position.x) > 1.5f),
			z => Assert.Equal(0, z.GetComponent<Zombie>().numShakeStun));

		// A second shake straight away changes no count; after 9 s, zombies still near take a
		// second stun.
		Run("shake", "0.5");
		Assert.All(near, z => Assert.Equal(1, z.numShakeStun));
		Engine.Run(9f);
		Zombie[] again = near.Intersect(Near(game)).ToArray();
		Assert.NotEmpty(again);
		Run("shake", "0.5");
		Assert.All(again, z => Assert.Equal(2, z.numShakeStun));
	}

	static Zombie[] Near(GameManager game) {
		float x = game.playerController.transform.position.x;
		// Picks the zombies whose x lies within shakeStunRange of the player's x, edges included.
		return ZombieManager.SceneInstance.ActiveZombies.Where(z => Mathf.Abs(z.transform.position.x - x) <= game.shakeStunRange.Value)
			.Select(z => z.GetComponent<Zombie>()).ToArray();
	}

	[Fact]
	public void MenuSchemePassesSwipesOnToTheMenu() {
		// Loading any scene now builds only an InputManager tagged as such and fixed to the "Menu"
		// scheme, so a swipe from 900 to 400 reaches the scheme's onSwipe handler as Left.
		Engine.SceneLoader = name => {
			GameObject input = new GameObject("InputManager");
			input.tag = "InputManager";
			input.AddComponent<InputManager>().specificScheme = "Menu";
		};
		Engine.LoadScene("Menu_Main");
		Engine.Step();
		SwipeGesture swiped = null;
		InputManager.SceneInstance.activeControlScheme.onSwipe += g => swiped = g;
		Run("swipe", "900", "300", "400", "300");
		Assert.Equal(FingerGestures.SwipeDirection.Left, swiped.Direction);
		Assert.True(InputManager.SceneInstance.IsEnabled);
	}
}
