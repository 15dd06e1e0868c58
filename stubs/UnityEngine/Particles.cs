// Stand-in for UnityEngine.ParticleSystem: keeps its settings and whether it plays; nothing is
// emitted, simulated or drawn.
namespace UnityEngine {
	public class ParticleSystem : Component {
		public float startSpeed = 5f;
		public float startRotation;
		public bool enableEmission = true;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Emit(int count) { }
	}
}
