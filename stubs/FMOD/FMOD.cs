// Stand-in for the FMOD Studio API (FMOD, FMOD.Studio) and its Unity integration (FMODUnity) (plain C#,
// no audio): buses keep their volume, event instances and emitters whether they are playing; nothing is played.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD {
	public enum RESULT { OK }
}

namespace FMOD.Studio {
	public enum STOP_MODE { ALLOWFADEOUT }

	public class Bus {
		float volume = 1;

		public RESULT setVolume(float volume) {
			this.volume = volume;
			return RESULT.OK;
		}

		public RESULT getVolume(out float volume) {
			volume = this.volume;
			return RESULT.OK;
		}
	}

	public class EventInstance {
		bool playing;

		public RESULT start() { playing = true; return RESULT.OK; }
		public RESULT stop(STOP_MODE mode) { playing = false; return RESULT.OK; }

		/// <summary>True while started and not stopped.</summary>
		public bool IsPlaying() => playing;
	}
}

namespace FMODUnity {
	using FMOD.Studio;

	public static class RuntimeManager {
		static readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();

		/// <summary>The bus at that path ("bus:/Master/Music"); the same bus each time, so its volume lasts.</summary>
		public static Bus GetBus(string path) {
			if (!buses.TryGetValue(path, out Bus b)) buses[path] = b = new Bus();
			return b;
		}

		public static EventInstance CreateInstance(string path) => new EventInstance();

		public static void PlayOneShot(string path, Vector3 position = default) { }
	}

	/// <summary>The emitter of the event at path Event: it keeps its parameters and whether it plays; nothing is heard.</summary>
	public class StudioEventEmitter : MonoBehaviour {
		public string Event = "";
		[System.NonSerialized] readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		[System.NonSerialized] bool playing;

		public void Play() => playing = true;
		public void SetParameter(string name, float value) => parameters[name] = value;
	}
}
