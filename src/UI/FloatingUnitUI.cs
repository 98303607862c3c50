using UnityEngine;
using UnityEngine.UI;
namespace Strategy.UI {
/// <summary>
/// A unit's floating hit point label: follows the unit, is hidden while the unit is hidden in
/// the fog, and removes itself once the unit is gone.
/// </summary>
public class FloatingUnitUI : FloatingEntity {
	private Unit unit;
	private Text hp;
	private Graphic[] graphics;
	internal void Init(Unit u) {
		unit = u;
		target = u.transform;
		hp = GetComponentInChildren<Text>();
		graphics = GetComponentsInChildren<Graphic>(true);
		LateUpdate();
	}
	protected override void LateUpdate() {
		if (!unit) {
			Destroy(gameObject);
			return;
		}
		base.LateUpdate();
		bool shown = unit.visible;
		foreach (Graphic g in graphics)
			g.enabled = shown;
		if (hp)
			hp.text = unit.currentHp.ToString();
	}
}
}
