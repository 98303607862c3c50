using UnityEngine;
namespace SolriVia {
/// <summary>
/// Measures frames per second: the running average of every frame since it started and the
/// lowest single frame.
/// </summary>
public class FPS : MonoBehaviour {
	internal static float runningAvg;
	internal static float lowest;
	private static int frames;
	private void Update() {
		float dt = Time.unscaledDeltaTime;
		if (dt <= 0)
			return;
		float fps = 1f / dt;
		frames++;
		runningAvg += (fps - runningAvg) / frames;
		if (frames == 1 || fps < lowest)
			lowest = fps;
	}
}
}
