// Stand-in for UnityEngine.Time: every value comes from the frame loop (Engine.Step), not the clock.
namespace UnityEngine {
	public static class Time {
		static float scale = 1f;

		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static float levelLoadTime;

		public static float timeScale {
			get { return scale; }
			set { scale = value < 0 ? 0 : value; }
		}

		internal static void BeginFrame(float dt) {
			deltaTime = dt * scale;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset() {
			scale = 1f;
			deltaTime = time = realtimeSinceStartup = levelLoadTime = 0f;
			frameCount = 0;
		}
	}
}
