using FMOD.Studio;
using FMODUnity;
using UnityEngine;
namespace SolriVia {
/// <summary>
/// Starts the scene's music event; the same event carries on across scenes that ask for it, and a
/// different one replaces it.
/// </summary>
public class SetMusicMix : MonoBehaviour {
	[SerializeField] private string musicEvent = string.Empty;
	private static EventInstance music;
	private static string playing;
	private void Start() {
		if (musicEvent == playing)
			return;
		StopMusic();
		if (string.IsNullOrEmpty(musicEvent))
			return;
		music = RuntimeManager.CreateInstance(musicEvent);
		music.start();
		playing = musicEvent;
	}
	/// <summary>
	/// Stops the playing music event, letting it fade out.
	/// </summary>
	internal static void StopMusic() {
		if (playing == null)
			return;
		music.stop(STOP_MODE.ALLOWFADEOUT);
		playing = null;
	}
}
}
