using UnityEngine;
namespace SolriVia {
/// <summary>
/// A unit's sound component, found through ArcaneBehaviour.sound; nothing in the game calls it yet.
/// </summary>
public class SoapboxManager : MonoBehaviour {
}
}
