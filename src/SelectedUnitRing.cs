/*
 * Pulses the ring's scale each frame and, while the selected unit's hex is revealed, places the
 * ring on that unit, tinted by ownership and attack readiness; otherwise it is moved 1000 units
 * up.
 */
using UnityEngine;
namespace Strategy {
public class SelectedUnitRing : SuperBehaviour {
	[SerializeField] private Color friendlyActiveCol = Color.yellow;
	[SerializeField] private Color friendlyInactiveCol = new Color(.5f, .5f, .5f, .5f);
	[SerializeField] private Color hostileCol = Color.red;
	private static Unit u => Unit.selected;
	private void Update() {
		// Scale swings between 0.95 and 1.05.
		scale = Vector3.one - Vector3.one * (Mathf.Sin(Time.time * 5) * 0.05f);
		if (u && u.hex.revealed) {
			pos = u.pos;
			if (u.locallyOwned)
				mat.SetColor("_TintColor", u.canAttack ? friendlyActiveCol : friendlyInactiveCol);
			else
				mat.SetColor("_TintColor", hostileCol);
		}
		else
			pos = Vector3.up * 1000;
	}
}
}
