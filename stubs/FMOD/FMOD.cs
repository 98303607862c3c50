// Stand-in for the FMOD Studio API (FMOD, FMOD.Studio) and its Unity integration (FMODUnity) (plain C#,
// no audio): buses, event instances and emitters keep the state set on them and play nothing.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD {
	public enum RESULT { OK, ERR_INVALID_HANDLE, ERR_INVALID_PARAM }
}

namespace FMOD.Studio {
	public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

	public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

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
		internal readonly string path;
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
		bool released;

		internal EventInstance(string path) => this.path = path;

		public RESULT start() => Set(PLAYBACK_STATE.PLAYING);
		public RESULT stop(STOP_MODE mode) => Set(PLAYBACK_STATE.STOPPED);

		public RESULT release() {
			released = true;
			return RESULT.OK;
		}

		public bool isValid() => !released;

		public RESULT getPlaybackState(out PLAYBACK_STATE state) {
			state = this.state;
			return released ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
		}

		/// <summary>True while started and not stopped.</summary>
		public bool IsPlaying() => !released && state == PLAYBACK_STATE.PLAYING;

		public RESULT setParameterByName(string name, float value) {
			parameters[name] = value;
			return RESULT.OK;
		}

		public RESULT getParameterByName(string name, out float value) =>
			parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_INVALID_PARAM;

		RESULT Set(PLAYBACK_STATE s) {
			if (released) return RESULT.ERR_INVALID_HANDLE;
			state = s;
			return RESULT.OK;
		}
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

		public static EventInstance CreateInstance(string path) => new EventInstance(path);

		public static void PlayOneShot(string path, Vector3 position = default) { }
	}

	/// <summary>Plays the event at path Event: here it only keeps its playing state and parameters.</summary>
	public class StudioEventEmitter : MonoBehaviour {
		public string Event = "";
		[System.NonSerialized] EventInstance instance;

		public void Play() {
			if (string.IsNullOrEmpty(Event)) return;
			instance ??= RuntimeManager.CreateInstance(Event);
			instance.start();
		}

		public void Stop() => instance?.stop(STOP_MODE.ALLOWFADEOUT);

		public bool IsPlaying() => instance != null && instance.IsPlaying();

		public void SetParameter(string name, float value) {
			instance ??= RuntimeManager.CreateInstance(Event);
			instance.setParameterByName(name, value);
		}
	}
}
