using System;
using UnityEngine;
namespace Strategy.Tests {
/// <summary>
/// An inclusive range of values set in the inspector.
/// </summary>
[Serializable]
public class MinMaxRange {
	[SerializeField] internal float rangeStart;
	[SerializeField] internal float rangeEnd;
}
}
