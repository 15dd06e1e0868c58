// Stand-in for UnityEngine.ParticleSystem: keeps its settings, whether it plays and how many
// particles were emitted; nothing is simulated or drawn.
namespace UnityEngine {
	public class ParticleSystem : Component {
		public float startSpeed = 5f;
		public float startRotation;
		public bool enableEmission = true;
		bool playing;

		public bool isPlaying { get { return playing; } }
		/// How many particles Emit was asked for (not a Unity member: what a test can look at).
		public int emittedCount { get; private set; }

		public void Play() { playing = true; }
		public void Emit(int count) { emittedCount += count; }
	}
}
