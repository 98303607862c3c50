using System;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;
using SolriVia;
using static Strategy.Player;
using Random = UnityEngine.Random;


namespace Strategy
{
  /// <summary>
  /// Base class helps units of Arcane Strategy share common
  /// functions for describing in-game space wrt the Hex grid.
  /// </summary>
  public class ArcaneBehaviour : SuperBehaviour
  {
    readonly CacheComponent<SoapboxManager> cachedSound = new CacheComponent<SoapboxManager>();
    [SerializeField]
    internal Team team = Team.none;

    /// <summary>
    /// Gets (and caches) SFX manager.
    /// </summary>
    protected SoapboxManager sound { get { return cachedSound.Get(this); } }

    /// <summary>
    /// The location coordinate of this object in Hex Grid space.
    /// </summary>
    internal Vector3Int gridLoc => HexGrid.grid.WorldToCell(pos);

    /// <summary>
    /// Whichever Hex is directly beneath this object.
    /// </summary>
    internal Hex hex => HexGrid.table.ContainsKey(gridLoc) ? HexGrid.table[gridLoc] : null;

    /// <summary>
    /// The team's enum value is used as the index into players. The result is null when players is
    /// null or has no entry for that index.
    /// </summary>
    internal Player myPlayer => players?.Count > (int)team ? players[(int)team] : null;
    /// <summary>
    /// Assumes at least two players, and returns whichever of the first two is not myPlayer.
    /// </summary>
    protected Player otherPlayer => players[0] == myPlayer ? players[1] : players[0];

    /// <summary>
    /// Determines whether user has authority over this entity.  Whether or not
    /// this instance is mine.
    /// </summary>
    internal bool locallyOwned => team == localPlayer.team;
    /// <summary>
    /// True if the active player is on this object's team.
    /// </summary>
    protected bool isMyTurn => TurnManager.activePlayer != null && TurnManager.activePlayer.team == team;

    // Mouse over gui elements.
    static MovePath mpCache;
    /// <summary>
    /// MovePath used in mouse over movement gui elements.
    /// </summary>
    protected static MovePath mouseOverPath => mpCache ? mpCache : mpCache = MovePathPool.Request();
    /// <summary>
    /// The mouse-over path and arc are static, so all behaviours share one pooled instance of each,
    /// requested on first use.
    /// </summary>
    static AttackArc aaCache;
    /// <summary>
    /// AttackArc used in mouse over attack gui elements.
    /// </summary>
    protected static AttackArc mouseOverArc => aaCache ? aaCache : aaCache = AttackArcPool.Request();

    // Photon
    PhotonView pvCache;
    /// <summary>
    /// The PhotonView lookup runs until a non-null component is found and is then cached.
    /// </summary>
    internal PhotonView photonView { get { return pvCache ?? (pvCache = GetComponent<PhotonView>()); } }

    /// <summary>
    /// Counts as online only when offline mode is off and the Photon connection is ready.
    /// </summary>
    internal static bool online => !PhotonNetwork.offlineMode && PhotonNetwork.connectedAndReady;
  }
}
