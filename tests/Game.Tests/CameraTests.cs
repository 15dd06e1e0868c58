/*
 * Plays a level through the test engine and checks the camera as the player and the game move it.
 * It checks where the camera and the background sit during a walk, which of the two cameras
 * renders during a hit, and what a kill focus does to time scale, camera size and position. Each
 * test starts its own level with LevelTests.Play and advances simulated time with Engine.Run.
 */
using UnityEngine;
using Xunit;

// The level camera: it follows the player with a look-ahead inside the level's edges, drags
// the parallax layer, shakes on a hit and focuses in slow motion on a kill.
public class CameraTests : GameTest {
	/// <summary>
	/// Presses finger 0 at screen point (x, 360), the vertical middle of the 720-pixel screen, for
	/// the given seconds and then lifts it; an x of 1250, near the right edge, walks the player
	/// right.
	/// </summary>
	static void Hold(float x, float seconds) {
		Program.Run(new[] { "down", "0", x.ToString(), "360" });
		Engine.Run(seconds);
		Program.Run(new[] { "up", "0", x.ToString(), "360" });
	}

	[Fact]
	public void CameraLooksAheadOfThePlayerAndStopsAtTheLevelEdge() {
		GameManager game = LevelTests.Play();
		// No zombies in the way: they would stop the walk.
		ZombieManager.SceneInstance.DisableSpawning();
		ZombieManager.SceneInstance.DestroyAllZombies();
		Transform camera = CameraManager.SceneInstance.transform;
		Transform background = GameObject.Find("Background").transform;
		// Before any input the camera is only checked against an 11-pixel band, -251 to -240.
		Assert.InRange(camera.localPosition.x, -251f, -240f);

		Hold(1250, 1f);
		// The extra second after release lets the camera settle, so the check at 0 decimal places
		// holds: facing right, camera x is player x plus 250.
		Engine.Run(1f);
		Assert.Equal(game.playerController.transform.localPosition.x + 250f, camera.localPosition.x, 0);
		// The background moves the other way at half the camera's pace: a camera at 400 puts the
		// background at -200.
		Assert.Equal(-camera.localPosition.x / 2f, background.localPosition.x, 0);

		// Twelve seconds of walking takes the player to the level's end at 1150. The camera stops
		// at 774, not 1150 + 250 = 1400, because it is held inside the level's edges.
		Hold(1250, 12f);
		Engine.Run(1f);
		Assert.Equal(1150f, game.playerController.transform.localPosition.x, 0);
		Assert.Equal(774f, camera.localPosition.x, 0);
	}

	[Fact]
	public void AHitShakesTheAlternateCameraAndThenHandsBack() {
		GameManager game = LevelTests.Play();
		CameraManager cameras = CameraManager.SceneInstance;
		// Within 0.1 s of a 10-point hit, the main camera is off and the alternate one renders
		// with a non-zero offset. By 0.4 s the main camera is back.
		game.playerController.DealDamage(10);
		Engine.Run(0.1f);
		Assert.False(cameras.mainCamera.enabled);
		Assert.True(cameras.mainCameraAlt.enabled);
		Assert.NotEqual(Vector3.zero, cameras.mainCameraAlt.transform.localPosition);
		Engine.Run(0.3f);
		Assert.True(cameras.mainCamera.enabled);
		Assert.False(cameras.mainCameraAlt.enabled);
	}

	[Fact]
	public void KillCamZoomsOnItsTargetInSlowMotionForAWhile() {
		GameManager game = LevelTests.Play();
		LevelTests.RunUntil(() => ZombieManager.SceneInstance.ActiveZombies.Length > 0, 5f);
		Zombie zombie = ZombieManager.SceneInstance.ActiveZombies[0].GetComponent<Zombie>();
		Camera main = CameraManager.SceneInstance.mainCamera;
		CameraFocus focus = CameraFocus.SceneInstance;
		// The focus is limited to the main camera, and a step lets that take effect before the
		// target is set.
		focus.affectedCameras = new[] { main };
		Engine.Step();
		focus.focusObject = zombie;
		Engine.Run(1f);
		// While focused, time runs at focusSpeed and the size is focusSize. The camera lies within
		// 20 px of the zombie's x plus 250 in the direction the zombie faces.
		Assert.Equal(focus.focusSpeed, Time.timeScale);
		Assert.Equal(focus.focusSize, main.orthographicSize);
		Assert.InRange(CameraManager.SceneInstance.transform.localPosition.x - zombie.transform.localPosition.x - 250f * zombie.FacingDirection.x, -20f, 20f);

		// At 2.5 s the focus drops its target and time returns to 1, but the size needs another
		// second to ease back to 1.
		Engine.Run(1.5f);
		Assert.Null(focus.focusObject);
		Assert.Equal(1f, Time.timeScale);
		Engine.Run(1f);
		Assert.Equal(1f, main.orthographicSize);
	}

	[Fact]
	public void ASecondKillCamTargetKeepsItsFullTimeAfterTheFirst() {
		LevelTests.Play();
		LevelTests.RunUntil(() => ZombieManager.SceneInstance.ActiveZombies.Length > 1, 5f);
		GameObject[] zombies = ZombieManager.SceneInstance.ActiveZombies;
		CameraFocus focus = CameraFocus.SceneInstance;
		// The second target arrives 1 s into the first. It is still held 1.5 s later and gone 1 s
		// after that, so its time counts from its own start.
		focus.focusObject = zombies[0].GetComponent<Zombie>();
		Engine.Run(1f);
		Zombie second = zombies[1].GetComponent<Zombie>();
		focus.focusObject = second;
		Engine.Run(1.5f);
		Assert.Same(second, focus.focusObject);
		Engine.Run(1f);
		Assert.Null(focus.focusObject);
	}
}
