// The slips of issue 6: each test fails on the first commit's code and passes with the mend (the map type that
// version 1 and 2 headers lost is checked with those headers in MapHeaderTests).
using System;
using System.Collections.Generic;
using System.IO;
using Strategy;
using Strategy.UI;
using Strategy.UI.Requisition;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class SlipTests : EngineTest {
	/// <summary>
	/// The variable's value is captured at construction so that Dispose can put it back.
	/// </summary>
	readonly string steamStandin = Environment.GetEnvironmentVariable("STEAM_STANDIN");

	public SlipTests() => UseDataPath(temp);

	[Fact]
	public void WorkshopListing_GoesOnPastAnItemNotInstalled() {
		string steam = Path.Combine(temp, "steam");
		Directory.CreateDirectory(steam);
		// The Steam folder holds a user file and two workshop items. Item 1 carries a
		// .notinstalled marker, while item 2 is a plain version 1 map.
		File.WriteAllText(Path.Combine(steam, "user.json"), "{\"id\": 1, \"name\": \"Me\"}");
		MapHeaderTests.WriteMap(steam, "workshop/1/a.map", 1);
		File.WriteAllText(Path.Combine(steam, "workshop/1/.notinstalled"), "");
		MapHeaderTests.WriteMap(steam, "workshop/2/b.map", 1);
		Environment.SetEnvironmentVariable("STEAM_STANDIN", steam);
		MapTypeToggle.workshopShown = true;
		// The map list scene (Steam starts with the first scene load)
		Example.Program.Setup();
		SceneManager.LoadScene("CustomMapSelection");
		Host.Frame();
		// Exactly one row appears: the listing skips item 1 and still reaches item 2.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<UIMapInfo>());
	}

	sealed class Human : Player {
		/// <summary>
		/// Team is set from inside a Player subclass.
		/// </summary>
		internal Human(Team t) { team = t; }
	}

	/// <summary>A requisition menu with empty pools; the local player is blue.</summary>
	Transform RequisitionMenu() {
		// Player.players and localPlayer are static, so Dispose clears them after each test.
		Player.players = new List<Player> { new Human(Team.blue), new Human(Team.red) };
		Player.localPlayer = Player.players[0];
		GameObject g = Inactive("ReqMenu", typeof(ReqMenuManager));
		Transform blue = new GameObject("BluePool").transform;
		Set(g.GetComponent<ReqMenuManager>(), "statsList", new UnitStats[0]);
		Set(g.GetComponent<ReqMenuManager>(), "bluePool", blue);
		Set(g.GetComponent<ReqMenuManager>(), "redPool", new GameObject("RedPool").transform);
		g.SetActive(true);
		return blue;
	}

	static UnitToken Token(UnitStats stats, Transform parent = null) {
		var t = Make<UnitToken>(stats.name, parent);
		t.stats = stats;
		return t;
	}

	[Fact]
	public void TryRemove_AnswersFalseWhenTheArmyHoldsNoneOfThatType() {
		Transform army = RequisitionMenu();
		var held = ScriptableObject.CreateInstance<UnitStats>();
		var asked = ScriptableObject.CreateInstance<UnitStats>();
		// The army holds a unit of the held type only, so a request for the asked type is refused
		// and the points stay unchanged.
		Token(held, army);
		int points = Player.localPlayer.forcePoints;
		Assert.False(ReqMenuManager.TryRemove(Token(asked)));
		Assert.Equal(points, Player.localPlayer.forcePoints);
	}

	[Fact]
	public void TryRemove_RefundsOneUnitOfThatType() {
		Transform army = RequisitionMenu();
		var stats = ScriptableObject.CreateInstance<UnitStats>();
		Token(stats, army);
		// With one matching unit in the pool, removal refunds its pointCost and leaves the pool
		// empty.
		Player.localPlayer.pool.Add(stats);
		int points = Player.localPlayer.forcePoints;
		Assert.True(ReqMenuManager.TryRemove(Token(stats)));
		Assert.Equal(points + stats.pointCost, Player.localPlayer.forcePoints);
		Assert.Empty(Player.localPlayer.pool);
	}

	public override void Dispose() {
		// The variable is restored and the static player state is reset before the base cleanup
		// runs.
		Environment.SetEnvironmentVariable("STEAM_STANDIN", steamStandin);
		Player.players = new List<Player>();
		Player.localPlayer = null;
		base.Dispose();
	}
}
