/*
 * Holds per-side match state (team, name, units, deploy zones, purchasable pool, visible terrain,
 * force points and victory points) and the static player list for the current match. The Init
 * methods rebuild that list for single-player, multiplayer and AI-only games, always ordered blue
 * then red. This keeps a player's list position equal to its team number, which index,
 * nonLocalPlayer and MapManager.CreateUnit rely on. BeginTurn and EndTurn forward turn events to
 * the player's units, and setting victoryPoints triggers a victory check. TerminateGame clears the
 * list and the shared unit, zone and hex tables.
 */
using System.Collections.Generic;
using Strategy.UI;
using Options = Strategy.UI.Options;
using UnityEngine;

namespace Strategy {
	
	///<summary>
	/// Stores data about the two teams (color, name, units they own)
	///</summary>
	public class Player {

		// The player that this client is controlling
		internal static Player localPlayer;
		// All players
		internal static List<Player> players = new List<Player>();

		// Team for reference (0 = blue, 1 = red)
		internal Team team;
		// Player's name (for multiplayer)
		internal string name;
		internal bool ready;
		
		// Victory victory goal (10 in duels)
		internal int vpGoal;

		private int _victoryPoints;

		// Owned units list 
		internal readonly List<Unit> units = new List<Unit>();
		internal readonly List<Zone> deployZones = new List<Zone>();

		// List of units that can be purchased (doesn't work the other way - units already deployed are not here)
		internal List<UnitStats> pool = new List<UnitStats>();

		// Stores reference to terrain that player can currently see (updated when new vision is calculated)
		internal Hex[] visibleTerrain = new Hex[0];

		// Force Points available to player in judicator phase
		// Default of 20 is used if one isn't in the map/mission/match creation
		internal int forcePoints = 20;

		/// <summary>
		/// Force points come from the selected map when it defines them (any value but -1). Failing
		/// that, they come from the room's ReqPoints property under the same -1 rule; otherwise the
		/// default of 20 stays.
		/// </summary>
		protected Player() {
			// In missions or multiplayer duels we need to get the the forcePoints value
			if(MapManager.selectedMap != null && MapManager.selectedMap.reqPoints != -1) {
				forcePoints = MapManager.selectedMap.reqPoints;
			}
			// Only use photon properties if there's not a force points default (if there is, we're presumably in editor)
			else if(PhotonNetwork.inRoom &&
			        PhotonNetwork.room.CustomProperties.ContainsKey("ReqPoints") &&
			        (int)PhotonNetwork.room.CustomProperties["ReqPoints"] != -1) {
				forcePoints = (int)PhotonNetwork.room.CustomProperties["ReqPoints"];
			}
		}

		#region Player properties

		internal static Player nonLocalPlayer { get {
			// Assumes exactly two players and returns the other one; for example, a red local
			// player (index 1) gets players[0].
			return players[localPlayer.index == 0 ? 1 : 0];
		}}
		
		internal int index => (int)team;

		/// <summary>
		/// The active index is compared against the team number, which works because list position
		/// and team number match.
		/// </summary>
		internal bool isMyTurn => TurnManager.activePlayerIndex == (int) team;

		internal Color teamColor => (int)team == 0 ? GlobalColors.bluePrimary : GlobalColors.redPrimary;

		internal int victoryPoints {

			get => _victoryPoints;
			set {

				// Display info for the local player's advancement?
				if(this == localPlayer && value != _victoryPoints) {
					_victoryPoints = value;
					// Computed after the store, so with a vpGoal of 10 and a new value of 7 the
					// text reads Defeat 3 more units; nothing is shown once the goal is reached.
					int min = (localPlayer.vpGoal - localPlayer.victoryPoints);
					if(min > 0)
						DisplayObjectiveText.Show($"Defeat {min} more units");
				}
				else {
					_victoryPoints = value;
				}
				// Runs on every assignment, including one that leaves the value unchanged.
				VictoryManager.CheckVictory();
			}
		}
		
		/// <summary>
		/// A goal of 0 or less means this player can never win on points.
		/// </summary>
		internal bool victorious => vpGoal > 0 && victoryPoints >= vpGoal;
		#endregion
		
		#region Turn methods

		///<summary>
		/// Method automatically called just before it is this player's turn, or at game start for the first player
		///</summary>
		internal virtual void BeginTurn () {
			
			// Tell friendly units to do their new turn buffne
			foreach(Unit unit in units) {
				unit.NewTurn();
			}

			TurnRibbon.Show($"{name} Turn {TurnManager.turnNumber + 1}", teamColor);
		}

		///<summary>
		/// Method automatically called just after it is this player's turn
		///</summary>
		internal void EndTurn () {
			
			// Tell friendly units to to do their end turn event
			foreach(Unit unit in units) {
				unit.EndTurn();
			}
		}
		#endregion
		#region Game start/end

		///<summary>
		/// Programmatically build player lists and how we're playing, like all the players
		///</summary>
		internal static void InitSinglePlayer () {
			Debug.Log("InitSinglePlayer - players created");

			// Set up room
			if(PhotonNetwork.connected) {
				PhotonNetwork.Disconnect();
			}
			
			// Set to offline game, leave any room, create an offline room
			PhotonNetwork.offlineMode = true;
			// Offline mode makes Photon calls run locally, and the offline room lets
			// room-dependent code such as RPCs work without a server.
			PhotonNetwork.LeaveRoom();
			PhotonNetwork.CreateRoom(null);
			
			// Set up players
			if(PlayerTeamToggle.team == Team.blue) {
				// The human and the AI are placed by team with blue first, so list position equals
				// team number in both branches.
				players = new List<Player> {
					new Player {
						name = Options.PlayerName.playerName,
						team = Team.blue,
					}, new PlayerAI {
						name = "AI",
						team = Team.red,
					}
				};

				localPlayer = players[0];
			}
			else {
				players = new List<Player> {
					new PlayerAI {
						name = "AI",
						team = Team.blue,
					}, new Player {
						name = Options.PlayerName.playerName,
						team = Team.red,
					}
				};
				
				localPlayer = players[1];
			}
		}

		///<summary>
		/// Select the right player to be the local player for netmode type, set up player code too
		///</summary>
		internal static void InitMultiPlayer () {
			Debug.Log("InitMultiplayer - players created");

			// Get who the host wants to be red
			bool hostIsRed = PhotonNetwork.room.CustomProperties.ContainsKey("HostTeam") &&
			                 ((Team)PhotonNetwork.room.CustomProperties["HostTeam"]) == Team.red;
			bool thisIsHost = PhotonNetwork.isMasterClient;
			// true = we're blue, false = we're red
			bool thisIsBlue = hostIsRed ^ thisIsHost;

			// Assumes a second player is already in the room; otherPlayers[0] is that player.
			string otherName = PhotonNetwork.otherPlayers[0].NickName;
			string localName = PhotonNetwork.player.NickName;

			players = new List<Player> {
				new Player {
					name = thisIsBlue ? localName : otherName,
					team = Team.blue,
				}, new Player {
					name = thisIsBlue ? otherName : localName, 
					team = Team.red, 
				}
			};

			// Make the one that this client is controlling the local (and true) player
			localPlayer = players[thisIsBlue ? 0 : 1];
			
			Debug.Log($"Player[0] (Blue) is '{players[0].name}', Player[1] (Red) is '{players[1].name}'");
		}

		///<summary>
		/// Create debug AI vs AI game from menu scene
		///</summary>
		internal static void InitZeroPlayer() {
			
			// Set to offline game, leave any room, create an offline room
			PhotonNetwork.offlineMode = true;
			PhotonNetwork.LeaveRoom();
			PhotonNetwork.CreateRoom(null);
			
			// Set up AI players
			players = new List<Player> {
				new PlayerAI {
					name = "Blue",
					team = Team.blue
				}, new PlayerAI {
					name = "Red",
					team = Team.red
				}
			};
				
			localPlayer = players[0];
		}

		///<summary>
		/// Flush static values when leave to main menu occurs
		///</summary>
		internal static void TerminateGame() {
			Debug.Log("Terminating match - destroying object lists and players");
			
			// Units and zones are cleared per player before the list itself is dropped.
			foreach(Player player in players) {
				player.units.Clear();
				player.deployZones.Clear();
			}

			HexGrid.table.Clear();
			Unit.allUnits.Clear();
			Zone.allZones.Clear();

			players.Clear();
			localPlayer = null;

			if(PhotonNetwork.inRoom) {
				PhotonNetwork.LeaveRoom();
			}
			
			PhotonNetwork.offlineMode = false;

			AnalyticsManager.ResetSessionStats();
			
			// The team toggle goes back to blue so the next match starts from the default side.
			PlayerTeamToggle.team = Team.blue;
		}
		#endregion
		
	}
	
}
