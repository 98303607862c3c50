// Helper shared by the SDK stand-ins in this assembly (Photon, PlayFab, Steam, Pixelplacement): a hidden
// object that survives scene loads and runs their frame-by-frame work as coroutines.
using System;
using System.Collections;
using UnityEngine;

internal sealed class SdkRunner : MonoBehaviour {
	static SdkRunner inst;

	/// <summary>The runner, made anew when there is none (after Host.Reset destroyed it): a stand-in that keeps state
	/// for one run compares it with the runner it started with.</summary>
	internal static SdkRunner instance {
		get {
			if (!inst) {
				var go = new GameObject("SdkRunner");
				DontDestroyOnLoad(go);
				inst = go.AddComponent<SdkRunner>();
			}
			return inst;
		}
	}

	internal static Coroutine Run(IEnumerator routine) => instance.StartCoroutine(routine);

	/// <summary>Runs the action on the next frame.</summary>
	internal static void NextFrame(Action action) => Run(Later(action));

	static IEnumerator Later(Action action) {
		yield return null;
		action();
	}
}
