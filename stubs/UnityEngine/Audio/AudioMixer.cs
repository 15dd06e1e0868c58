// Stand-in for UnityEngine.Audio.AudioMixer: keeps the values of its exposed parameters; mixes
// nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) {
			values[name] = value;
			return true;
		}

		/// A parameter never set reads as 0 (0 dB, a mixer's usual start).
		public bool GetFloat(string name, out float value) {
			values.TryGetValue(name, out value);
			return true;
		}
	}
}
