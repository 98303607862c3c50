// Stand-in for Unity Test Tools' IntegrationTest (plain C#, no test runner): a test script's Pass and
// Assert record the result of the running test in IntegrationTest.results, which the host reads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class IntegrationTest {
	/// <summary>Every finished test: its name, whether it passed, and the failure message.</summary>
	public static readonly List<(string name, bool passed, string message)> results = new List<(string, bool, string)>();

	public static void Pass() => Finish(true, null);

	/// <summary>Passes the running test when the condition holds, else fails it.</summary>
	public static void Assert(bool condition, string message = null) => Finish(condition, condition ? null : message ?? "Assertion failed");

	/// <summary>A test finishes once: later calls for the same test are ignored, as the runner has moved on.</summary>
	static void Finish(bool passed, string message) {
		string name = SceneManager.GetActiveScene().name;
		if (results.Exists(r => r.name == name)) return;
		results.Add((name, passed, message));
		Debug.Log(passed ? $"IntegrationTest Pass: {name}" : $"IntegrationTest Fail: {name}: {message}");
	}
}
