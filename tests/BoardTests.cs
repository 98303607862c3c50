// The board's rules (issue 3): reach, vision, damage, attacks, moves and zones, on boards built as MapManager builds them.
using System.Linq;
using Strategy;
using UnityEngine;
using Xunit;
using static BoardWorld;

[Collection("engine")]
public class BoardTests : EngineTest {
	const string fixedInfantry = "Unit-Infantry {\"MinSuppressDamage\": 1, \"MaxSuppressDamage\": 1}";

	public BoardTests() => UseDataPath(Src());

	public override void Dispose() {
		Clear();
		base.Dispose();
	}

	static int[] Xs(Hex[] hexes) => hexes.Select(h => h.gridLoc.x).OrderBy(x => x).ToArray();

	[Fact]
	public void Reach_KeepsTheMinimumRange_AndCountersReachAtLeastTheAdjacentHex() {
		Build("PPPPPP");
		Unit art = AddUnit("Unit-Artillery", Team.blue, 0), own = AddUnit("Unit-Infantry", Team.blue, 3);
		Unit[] reds = new[] { 1, 2, 4, 5 }.Select(x => AddUnit("Unit-Infantry", Team.red, x)).ToArray();

		Assert.Equal(new[] { false, true, true, false }, reds.Select(r => HexGrid.Rangefind(art, r)));
		Assert.Equal(new[] { true, false }, reds.Take(2).Select(r => HexGrid.Rangefind(art, r, true)));
		Assert.Equal(new[] { reds[1], reds[2] }, HexGrid.FindAllPossibleTargets(art));

		// Refused: too close, own team, not the attacker's turn; nothing happens.
		Assert.False(art.AttackOrder(reds[0], null));
		Assert.False(art.AttackOrder(own, null));
		Assert.False(reds[0].AttackOrder(art, null));
		Assert.Equal((0, 0, true), (reds[0].suppression, own.suppression, art.canAttack));
	}

	[Fact]
	public void Vision_AddsTheElevationUnderfoot_HidesEnemiesInTheFog_AndTheFogSwitchRevealsAll() {
		Build("HPPPPPPP");
		AddUnit("Unit-Infantry", Team.blue, 0);
		AddUnit("Unit-Infantry", Team.blue, 7);
		Unit near = AddUnit("Unit-Infantry", Team.red, 3), far = AddUnit("Unit-Infantry", Team.red, 4);
		HexGrid.CalculateTeamVision();

		Assert.Equal(new[] { 0, 1, 2, 3, 5, 6, 7 }, Xs(Player.players[0].visibleTerrain));
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Xs(Player.players[1].visibleTerrain));
		Assert.Equal((true, false), (At(3).revealed, At(4).revealed));
		Assert.Equal((true, false), (near.visible, far.visible));

		DebugTogglesUI.showVision = true;
		Host.Frame();
		GameObject Overlay(int x) => At(x).debug.transform.Find("DebugHex").gameObject;
		Color Shade(int x) => Overlay(x).GetComponent<Renderer>().material.color;
		Assert.Equal((0f, 1f), (Shade(3).r, Shade(3).g));
		Assert.Equal((1f, 0f), (Shade(4).r, Shade(4).g));
		DebugTogglesUI.showVision = false;
		Host.Frame();
		Assert.False(Overlay(3).activeSelf);

		DebugTogglesUI.showFog = false;
		HexGrid.CalculateTeamVision();
		Assert.True(HexGrid.table.Values.All(h => h.revealed));
		Assert.True(far.visible);
	}

	[Theory]
	[InlineData("Unit-Infantry", "Unit-Infantry", 'P', 4, 0, 3f)] // half the fighting hit points
	[InlineData("Unit-Infantry", "Unit-Infantry", 'F', 4, 0, 2.25f)] // less the cover share
	[InlineData("Unit-Infantry", "Unit-Infantry", 'P', 4, 2, 4f)] // modifier added to the strength
	[InlineData("Unit-ATGun", "Unit-LightTank", 'P', 4, -8, 1f)] // strength not below 0, before armour and pen
	[InlineData("Unit-Infantry {\"Fury\": true}", "Unit-Infantry", 'P', 4, 0, 5f)] // fury: full hit points
	[InlineData("Unit-LightTank", "Unit-Artillery", 'P', 4, 0, 5f)] // flanker against an indirect unit: full hit points
	[InlineData("Unit-LightTank", "Unit-Infantry", 'P', 4, 0, 3f)] // flanker against a direct one: fighting hit points
	[InlineData("Unit-Infantry", "Unit-LightTank", 'F', 4, 0, 1.25f)] // cover, then armour subtracted
	[InlineData("Unit-ATGun", "Unit-LightTank", 'P', 4, 0, 3f)] // armour pen added against armour
	[InlineData("Unit-ATGun", "Unit-Infantry", 'P', 4, 0, 2f)] // but not against an unarmoured unit
	[InlineData("Unit-Infantry", "Unit-LightTank", 'P', 10, 0, 0f)] // damage not below 0
	public void Prick_FollowsTheDamageRule(string attacker, string defender, char terrain, int suppression, int modifier, float damage) {
		Build("P" + terrain);
		Unit a = AddUnit(attacker, Team.blue, 0), d = AddUnit(defender, Team.red, 1);
		a.suppression = suppression;
		Assert.Equal(damage, d.Prick(a, modifier), 3);
	}

	[Fact]
	public void DirectAttack_PlaysOutOverTime_AndIsAnsweredOnlyFromWithinCounterRange() {
		Build("PFPPPP");
		DebugTogglesUI.fastAnim = false;
		Unit a = AddUnit(fixedInfantry, Team.blue, 0), d = AddUnit(fixedInfantry, Team.red, 1), far = AddUnit(fixedInfantry, Team.red, 5);
		Unit gun = AddUnit("Unit-ATGun {\"MinSuppressDamage\": 0, \"MaxSuppressDamage\": 0}", Team.blue, 3);

		int start = Time.frameCount;
		Assert.True(Play(done => {
			bool given = a.AttackOrder(d, done);
			Assert.True(Unit.busy);
			Assert.False(gun.AttackOrder(d, null));
			return given;
		}));
		Assert.InRange(Time.frameCount - start, 60, 62); // two strikes of half a second each
		Assert.Equal((7, 1), (d.currentHp, d.suppression)); // 3.75 in the forest, cut to 3
		Assert.Equal((7, 1), (a.currentHp, a.suppression)); // answered at fighting strength 7 - 1
		Assert.Equal((0, false, false), (a.movePoints, a.canAttack, Unit.busy));
		Assert.False(a.AttackOrder(d, null));

		Assert.True(Play(done => gun.AttackOrder(far, done))); // two hexes away: out of the infantry's counter range
		Assert.Equal((6, 8), (far.currentHp, gun.currentHp));
	}

	[Fact]
	public void Kill_RemovesTheUnit_AndGivesTheKillerAVictoryPoint() {
		Build("PP");
		Unit a = AddUnit("Unit-Infantry", Team.blue, 0), d = AddUnit("Unit-Infantry", Team.red, 1);
		d.currentHp = 2;

		Assert.True(Play(done => a.AttackOrder(d, done)));
		Assert.DoesNotContain(d, Unit.allUnits);
		Assert.DoesNotContain(d, Player.players[1].units);
		Assert.Equal((1, 0), (Player.players[0].victoryPoints, Player.players[1].victoryPoints));
		Assert.Equal(10, a.currentHp);
		Host.Frame();
		Assert.True(d == null);
	}

	[Fact]
	public void IndirectAttack_OnlySuppresses_IsNeverAnswered_AndDeployingUnitsCannotMoveAndShoot() {
		Build("PPPPPP");
		Unit art = AddUnit("Unit-Artillery {\"MinSuppressDamage\": 3, \"MaxSuppressDamage\": 3}", Team.blue, 0);
		Unit moved = AddUnit("Unit-Artillery", Team.blue, 5), gun = AddUnit("Unit-ATGun", Team.red, 2);

		Assert.True(Play(done => art.AttackOrder(gun, done)));
		Assert.Equal((8, 3, 5), (gun.currentHp, gun.suppression, gun.fightingHp));
		Assert.Equal((8, 0), (art.currentHp, art.suppression));

		Assert.True(moved.canAttack);
		Assert.True(Play(done => moved.MoveOrder(At(4), done)));
		Assert.False(moved.canAttack);
		Assert.False(moved.AttackOrder(gun, null));

		Player.players[0].BeginTurn();
		gun.NewTurn();
		Assert.Equal((true, 2, 0), (moved.canAttack, moved.movePoints, gun.suppression));
	}

	[Fact]
	public void Move_GlidesAsFarAsThePointsPay_ThenUpdatesVision() {
		Build("PFPPP");
		DebugTogglesUI.fastAnim = false;
		Unit u = AddUnit("Unit-Infantry", Team.blue, 0), enemy = AddUnit("Unit-Infantry", Team.red, 3);
		HexGrid.CalculateTeamVision();
		Assert.False(enemy.visible);

		int start = Time.frameCount;
		Assert.True(Play(done => {
			bool given = u.MoveOrder(At(2), done);
			Assert.False(u.MoveOrder(At(2), null));
			return given;
		}));
		Assert.InRange(Time.frameCount - start, 30, 32); // one hex at two hexes a second
		Assert.Equal((At(1), 0, false), (u.hex, u.movePoints, Unit.busy)); // the forest costs both points
		Assert.True(enemy.visible);
		Assert.False(u.MoveOrder(At(2), null));
	}

	[Theory]
	[InlineData("PFFP/PPPP", "Unit-LightTank", 3, 2, 1, 0, -1)] // the cheapest path, round the forest
	[InlineData("PPRPP", "Unit-LightTank", 4, 2, 0, 0, -1)] // a river ends the move
	[InlineData("PRP/PPP", "Unit-LightTank", 2, 2, 0, 0, -1)] // but a way round it that arrives is taken
	[InlineData("PLPPP", "Unit-Infantry", 4, 0, 0, 2, -1)] // a lake can't be entered: no step
	[InlineData("PPPPP", "Unit-Infantry", 2, 1, 0, 1, 2)] // an occupied destination is walked up to
	public void Move_StopsWhereThePathEnds(string rows, string stats, int to, int endX, int endY, int pointsLeft, int blocker) {
		Build(rows);
		Unit u = AddUnit(stats, Team.blue, 0);
		if (blocker >= 0) AddUnit("Unit-Infantry", Team.red, blocker);
		bool moves = endX + endY > 0;
		Assert.Equal(moves, Play(done => u.MoveOrder(At(to), done)));
		Assert.Equal((At(endX, endY), pointsLeft), (u.hex, u.movePoints));
	}

	[Fact]
	public void Zones_ScoreAndHealAtTheEndOfTheirTeamsTurn_AndDeployZonesJoinTheirPlayer() {
		Build("PPPPP");
		Zone[] zones = {
			AddZone("Zone-Victory", Team.none, 0), AddZone("Zone-Supply", Team.blue, 1),
			AddZone("Zone-Deploy", Team.blue, 3), AddZone("Zone-Deploy", Team.blue, 4),
		};
		AddUnit("Unit-Infantry", Team.blue, 0);
		Unit hurt = AddUnit("Unit-Infantry", Team.blue, 1);
		hurt.currentHp = 9;

		void EndTurn(Team t) { foreach (Zone z in Zone.allZones) z.EndTurn(t); }
		EndTurn(Team.red);
		Assert.Equal((0, 9), (Player.players[0].victoryPoints, hurt.currentHp));
		EndTurn(Team.blue);
		EndTurn(Team.blue);
		Assert.Equal((2, 10), (Player.players[0].victoryPoints, hurt.currentHp));

		Assert.Equal(zones[2..], Player.players[0].deployZones);
		Assert.Empty(Player.players[1].deployZones);
		// One outline a group: the deploy group's first line was given back when it grew.
		Assert.Equal(3, Object.FindObjectsOfType<LineRenderer>().Count(l => l.positionCount > 0));
	}
}
