// Stand-in for Unity's audio types (AudioClip, AudioSource): they keep their values; no sound is
// played.
namespace UnityEngine {
	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public float volume = 1f;
	}
}
