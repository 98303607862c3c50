using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Strategy.UI;
using UnityEngine;
using SolriVia;

namespace Strategy {
	/// <summary>
	/// A unit on the board: its hit points, move points and attack, its move and attack orders,
	/// selection and mouse handling, and the animation events its art forwards.
	/// </summary>
	public class Unit : ArcaneBehaviour {
		internal static readonly List<Unit> allUnits = new List<Unit>();
		internal static Unit selected;
		/// <summary>
		/// The unit under the mouse.
		/// </summary>
		internal static Unit hot;
		/// <summary>
		/// True while an order plays out; no other order starts meanwhile.
		/// </summary>
		internal static bool busy;

		/// <summary>
		/// Seconds one strike takes at animation speed 1.
		/// </summary>
		private const float strikeTime = .5f;

		internal UnitStats stats;
		internal int currentHp;
		internal int movePoints;
		internal int suppression;
		private int attacksLeft;
		private bool movedThisTurn;
		/// <summary>
		/// False while the unit is hidden in the fog from the local player.
		/// </summary>
		internal bool visible { get; private set; } = true;
		private Unit target;
		private bool ordering;
		/// <summary>
		/// The callback of the order given on this side, until its RPC carries the order out.
		/// </summary>
		private Action orderCallback;

		internal int fightingHp => Mathf.Max(0, currentHp - suppression);
		internal bool canAttack => isMyTurn && attacksLeft > 0 && !(stats.deploys && movedThisTurn);

		/// <summary>
		/// A copy of prefab at the cell under parent, with full hit points, move points and its
		/// attack, the team's art as a child, entered in allUnits and its player's units.
		/// </summary>
		internal static Unit Create(Unit prefab, UnitStats stats, Team team, Vector3Int cell, int viewId, Transform parent) {
			Unit u = Instantiate(prefab, HexGrid.grid.CellToWorld(cell), Quaternion.identity, parent);
			u.name = $"{stats.name} {team}";
			u.stats = stats;
			u.team = team;
			if (u.photonView)
				u.photonView.viewID = viewId;
			u.currentHp = stats.hp;
			u.movePoints = stats.moveRange;
			u.attacksLeft = UnitStats.attacksPerTurn;
			GameObject artPrefab = stats.ArtPrefab(team);
			if (artPrefab) {
				GameObject art = Instantiate(artPrefab, u.transform);
				AnimEventMessenger messenger = art.GetComponentInChildren<AnimEventMessenger>();
				if (messenger)
					messenger.Init(u);
			}
			allUnits.Add(u);
			u.myPlayer?.units.Add(u);
			u.UpdateVisible();
			CanvasManager.CreateUnitUI(u);
			return u;
		}

		private void OnDestroy() {
			Unlist();
			if (ordering)
				busy = false;
		}

		/// <summary>
		/// Out of allUnits and its player's units (Die does it at once, as Destroy waits for the
		/// frame's end; OnDestroy for units destroyed other ways).
		/// </summary>
		private void Unlist() {
			allUnits.Remove(this);
			if (team != Team.none)
				myPlayer?.units.Remove(this);
		}

		#region Turns

		/// <summary>
		/// Its player's turn begins: move points and attacks back, suppression cleared.
		/// </summary>
		internal void NewTurn() {
			movePoints = stats.moveRange;
			attacksLeft = UnitStats.attacksPerTurn;
			suppression = 0;
			movedThisTurn = false;
		}

		internal void EndTurn() {
			movePoints = 0;
			attacksLeft = 0;
		}

		#endregion

		#region Selection

		internal void Select() {
			selected = this;
			UnitPanel.SetSelected(this);
		}

		internal static void Deselect() {
			selected = null;
			UnitPanel.HideSelected();
			HideGuides();
		}

		/// <summary>
		/// Selects the local player's next unit after the selected one that can still move or
		/// attack.
		/// </summary>
		internal static void SelectNext() {
			List<Unit> units = Player.localPlayer?.units;
			if (units == null || units.Count == 0)
				return;
			int start = selected ? units.IndexOf(selected) : -1;
			for (int i = 1; i <= units.Count; i++) {
				Unit u = units[(start + i + units.Count) % units.Count];
				if (u && (u.movePoints > 0 || u.canAttack)) {
					u.Select();
					CamRig.Summon(u.pos);
					return;
				}
			}
		}

		#endregion

		#region Attack

		/// <summary>
		/// The damage attacker would deal to this unit now: half its strength (plus modifier, not
		/// below 0) less this hex's cover share; armour subtracts and armour pen adds against an
		/// armoured unit; never below 0.
		/// </summary>
		internal float Prick(Unit attacker, int modifier = 0) {
			bool fullStrength = attacker.stats.fury ||
			                    (attacker.stats.flanker && stats.attackType == UnitStats.ATTACKTYPE.indirect);
			float strength = Mathf.Max(0, (fullStrength ? attacker.currentHp : attacker.fightingHp) + modifier);
			Hex h = hex;
			float damage = strength / 2f * (1 - (h ? h.stats.coverBonus : 0));
			if (stats.armoured)
				damage += attacker.stats.armourPen - stats.armour;
			return Mathf.Max(0, damage);
		}

		/// <summary>
		/// Attacks target, which answers a direct attack it survives when it reaches back: checked
		/// here, with the suppression of the strike and of the answer rolled here, and carried out
		/// on both sides by AttackRPC. False, and nothing happens, when the attack can't be made.
		/// </summary>
		internal bool AttackOrder(Unit target, Action callback) {
			if (busy || !target || !canAttack || target.team == team || !HexGrid.Rangefind(this, target))
				return false;
			orderCallback = callback;
			photonView.RPC(nameof(AttackRPC), PhotonTargets.All, target.photonView.viewID, stats.randomSuppressDamage,
				target.stats.randomSuppressDamage);
			return true;
		}

		[PunRPC, UsedImplicitly]
		private void AttackRPC(int targetViewId, int suppressed, int answerSuppressed) {
			attacksLeft--;
			movePoints = 0;
			StartCoroutine(Attack(allUnits.Find(u => u.photonView.viewID == targetViewId), suppressed, answerSuppressed,
				TakeCallback()));
		}

		/// <summary>
		/// The callback of the order given on this side (null for the other side's orders).
		/// </summary>
		private Action TakeCallback() {
			Action callback = orderCallback;
			orderCallback = null;
			return callback;
		}

		private IEnumerator Attack(Unit defender, int suppressed, int answerSuppressed, Action callback) {
			busy = ordering = true;
			HideGuides();
			bool indirect = stats.attackType == UnitStats.ATTACKTYPE.indirect;
			Aim(defender);
			if (!DebugTogglesUI.fastAnim)
				yield return new WaitForSeconds(strikeTime / animSpeed);
			Strike(defender, indirect, suppressed);
			if (!indirect && defender && defender.currentHp > 0 && HexGrid.Rangefind(defender, this, true)) {
				defender.Aim(this);
				if (!DebugTogglesUI.fastAnim)
					yield return new WaitForSeconds(strikeTime / animSpeed);
				defender.Strike(this, false, answerSuppressed);
			}
			// Nothing below yields, so it runs even when this unit has just died.
			busy = ordering = false;
			callback?.Invoke();
		}

		/// <summary>
		/// Turns to d and starts the attack animation, whose events fire the effects.
		/// </summary>
		private void Aim(Unit d) {
			target = d;
			Face(d.pos);
			if (anim)
				anim.SetTrigger("Attack");
		}

		/// <summary>
		/// One hit on d: hit points (direct only) and the suppression rolled, its number, a camera
		/// shake, and death at 0 hit points.
		/// </summary>
		private void Strike(Unit d, bool indirect, int suppressed) {
			int damage = indirect ? 0 : (int)d.Prick(this);
			d.suppression += suppressed;
			if (!indirect) {
				d.currentHp = Mathf.Max(0, d.currentHp - damage);
				AnalyticsManager.SubmitDamage(damage, stats);
			}
			bool kill = d.currentHp <= 0;
			CanvasManager.CreateFloatingNumber(indirect ? suppressed : damage, d.pos, indirect, kill);
			CamRig.Shake(d.pos);
			if (kill)
				d.Die(this);
		}

		/// <summary>
		/// Out of every list, destroyed, and a victory point to the killer's player.
		/// </summary>
		private void Die(Unit killer) {
			AnalyticsManager.SubmitUnitKilled(killer, this);
			Unlist();
			if (selected == this)
				Deselect();
			OnMouseExit();
			PlayFMODAt(stats.dieSoundEvent);
			Destroy(gameObject);
			Player winner = killer.myPlayer;
			if (winner != null)
				winner.victoryPoints++;
			// Of an attack, only a death changes what anyone sees.
			HexGrid.CalculateTeamVision();
		}

		#endregion

		#region Move

		/// <summary>
		/// The hexes whose debug labels show the last search's costs.
		/// </summary>
		private static readonly List<Hex> costsShown = new List<Hex>();

		/// <summary>
		/// The hexes this unit would walk towards destination, starting with its own: the
		/// cheapest path (impassable and occupied hexes can't be entered; an occupied destination
		/// is walked up to; one that arrives within the move points without going on from a
		/// sticky hex comes first), cut where the move points run out or after a sticky hex. Only
		/// the start when no step can be made.
		/// </summary>
		internal List<Hex> PlanPath(Hex destination) {
			var path = new List<Hex>();
			Hex start = hex;
			if (!start)
				return path;
			path.Add(start);
			if (!destination || destination == start)
				return path;

			var taken = new HashSet<Hex>();
			foreach (Unit u in allUnits) {
				Hex h = u ? u.hex : null;
				if (h)
					taken.Add(h);
			}
			// Dijkstra: each hex entered costs its move price. Entering a sticky hex ends the move,
			// so the first search goes on from none (but the start), and stands when it arrives
			// within the move points; else the second goes through them, to be cut at the first.
			Dictionary<Hex, int> cost = null;
			Dictionary<Hex, Hex> cameFrom = null;
			for (int pass = 0; pass < 2; pass++) {
				cost = new Dictionary<Hex, int> { [start] = 0 };
				cameFrom = new Dictionary<Hex, Hex>();
				var open = new PriorityQueue<Hex, int>();
				open.Enqueue(start, 0);
				while (open.TryDequeue(out Hex current, out int c)) {
					if (c > cost[current])
						continue;
					if (current == destination)
						break;
					if (pass == 0 && current != start && current.stats.sticky)
						continue;
					foreach (Hex n in current.adjacent) {
						if (!n || n.knownImpassable || (taken.Contains(n) && n != destination))
							continue;
						int nc = c + n.stats.movePrice;
						if (cost.TryGetValue(n, out int known) && known <= nc)
							continue;
						cost[n] = nc;
						cameFrom[n] = current;
						open.Enqueue(n, nc);
					}
				}
				if (cost.TryGetValue(destination, out int arrived) && arrived <= movePoints)
					break;
			}
			if (DebugTogglesUI.showPathCost) {
				foreach (Hex h in costsShown) {
					if (h && !cost.ContainsKey(h))
						h.UnsetCost();
				}
				costsShown.Clear();
				foreach (var kv in cost) {
					if (kv.Key.debug)
						kv.Key.debug.SetCost(kv.Value, 0, cameFrom.TryGetValue(kv.Key, out Hex f) ? f.transform : null);
					costsShown.Add(kv.Key);
				}
			}
			if (!cameFrom.ContainsKey(destination))
				return path;

			var route = new List<Hex>();
			for (Hex h = destination; h != start; h = cameFrom[h])
				route.Add(h);
			route.Reverse();
			if (taken.Contains(destination))
				route.RemoveAt(route.Count - 1);
			int spent = 0;
			foreach (Hex h in route) {
				spent += h.stats.movePrice;
				if (spent > movePoints)
					break;
				path.Add(h);
				if (h.stats.sticky)
					break;
			}
			return path;
		}

		/// <summary>
		/// Walks towards destination as far as the move points pay for: checked here, carried out
		/// on both sides by MoveRPC. False, and nothing happens, when an order is playing, no move
		/// points are left or no step can be made.
		/// </summary>
		internal bool MoveOrder(Hex destination, Action callback) {
			if (busy || movePoints <= 0 || PlanPath(destination).Count < 2)
				return false;
			orderCallback = callback;
			Vector3Int cell = destination.gridLoc;
			photonView.RPC(nameof(MoveRPC), PhotonTargets.All, cell.x, cell.y);
			return true;
		}

		[PunRPC, UsedImplicitly]
		private void MoveRPC(int x, int y) {
			StartCoroutine(Move(PlanPath(HexGrid.table[new Vector3Int(x, y, 0)]), TakeCallback()));
		}

		private IEnumerator Move(List<Hex> path, Action callback) {
			busy = ordering = true;
			movedThisTurn = true;
			HideGuides();
			if (anim)
				anim.SetBool("Moving", true);
			for (int i = 1; i < path.Count; i++) {
				Hex next = path[i];
				movePoints = Mathf.Max(0, movePoints - next.stats.movePrice);
				// Entering a sticky hex ends the unit's move for this turn.
				if (next.stats.sticky)
					movePoints = 0;
				Vector3 from = pos, to = next.pos;
				Face(to);
				if (!DebugTogglesUI.fastAnim) {
					float perSecond = stats.moveSpeed * animSpeed;
					for (float t = 0; t < 1; t += Time.deltaTime * perSecond) {
						pos = Vector3.Lerp(from, to, t);
						yield return null;
					}
				}
				pos = to;
			}
			if (anim)
				anim.SetBool("Moving", false);
			busy = ordering = false;
			HexGrid.CalculateTeamVision();
			callback?.Invoke();
		}

		private static float animSpeed => Mathf.Max(.01f, UI.Options.GlobalAnimSpeed.value);

		/// <summary>
		/// Turns the unit to look at p across the board.
		/// </summary>
		private void Face(Vector3 p) {
			p.y = pos.y;
			if (p != pos)
				transform.LookAt(p);
		}

		#endregion

		#region Fog

		/// <summary>
		/// Hides the unit when it is the other team's and its hex is not revealed.
		/// </summary>
		internal void UpdateVisible() {
			Player local = Player.localPlayer;
			Hex under = hex;
			SetVisible(local == null || team == local.team || !under || under.revealed);
		}

		/// <summary>
		/// Shows or hides the unit's renderers (HexGrid.CalculateTeamVision hides enemies in the
		/// fog); a hidden unit ignores the mouse.
		/// </summary>
		private void SetVisible(bool on) {
			if (visible == on)
				return;
			visible = on;
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
				r.enabled = on;
			if (!on && hot == this)
				OnMouseExit();
		}

		#endregion

		#region Mouse

		private static bool arcShown;

		private static void HideArc() {
			if (!arcShown)
				return;
			arcShown = false;
			mouseOverArc.Unset();
		}

		/// <summary>
		/// Clears the mouse-over path and attack arc.
		/// </summary>
		private static void HideGuides() {
			Hex.HidePath();
			HideArc();
		}

		/// <summary>
		/// The selected unit when it is the local player's, else null.
		/// </summary>
		internal static Unit localSelection =>
			selected && Player.localPlayer != null && selected.team == Player.localPlayer.team ? selected : null;

		private void OnMouseEnter() {
			if (!visible)
				return;
			hot = this;
			UnitPanel.SetHover(this);
			Unit s = localSelection;
			if (s && s.team != team && HexGrid.Rangefind(s, this)) {
				mouseOverArc.Set(s.pos, pos);
				arcShown = true;
			}
		}

		private void OnMouseExit() {
			if (hot != this)
				return;
			hot = null;
			UnitPanel.HideHover();
			HideArc();
		}

		/// <summary>
		/// A left click: attacks this unit with the local player's selected unit on its turn when
		/// this one is an enemy, else selects this one.
		/// </summary>
		private void OnMouseOver() {
			if (!visible || !Input.GetMouseButtonUp(0) || (eventSystem && eventSystem.IsPointerOverGameObject()))
				return;
			Unit s = localSelection;
			if (s && Player.localPlayer.isMyTurn && team != s.team)
				s.AttackOrder(this, null);
			else
				Select();
		}

		#endregion

		#region Animation events

		private Transform muzzle {
			get {
				Muzzle m = GetComponentInChildren<Muzzle>(true);
				return m ? m.transform : transform;
			}
		}

		internal void EmitAttackEffect() {
			SparklerManager.Emit(stats.muzzleSparkler, muzzle);
		}

		internal void FireEvent() {
			PlayFMODAt(stats.shootEvent);
			if (stats.projectilePrefab && target) {
				Transform from = muzzle;
				Projectile p = Instantiate(stats.projectilePrefab, from.position, from.rotation);
				p.Init(from.position, target.pos);
			}
		}

		internal void Footstep() {
			PlayFMODAt(stats.moveEvent);
		}

		internal void PistolOn() => SetPistol(true);

		internal void PistolOff() => SetPistol(false);

		private void SetPistol(bool on) {
			foreach (Transform t in GetComponentsInChildren<Transform>(true)) {
				if (t.name == "Pistol")
					t.gameObject.SetActive(on);
			}
		}

		internal void Celebrate() {
			if (anim)
				anim.SetTrigger("Celebrate");
		}

		#endregion
	}
}
