/*
 * Builds the playing field from a binary map file and spawns units over the network. Awake indexes
 * every hex, unit and zone stat asset by its byte id. Start picks the map source: a random map
 * first, then the online room's properties, then the offline selectedMap. LoadMap dispatches on
 * the file's leading version byte to one reader. Each reader spawns all hexes before units and
 * zones, since those two are dropped when HexGrid.table lacks their position. Units always go
 * through CreateUnit, which sends one RPC that every client, the sender included, handles by
 * spawning the same unit with a shared view id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using Strategy.MapEdit;
using Strategy.UI;
using Strategy.UI.Campaign;
using UnityEngine;

namespace Strategy {
	
	public class MapManager : ArcaneBehaviour {

		// The selected map from UI
		internal static MapInfo selectedMap;
		// Mission being played
		internal static Mission activeMission;

		// Singleton
		private static MapManager _instance;
		/// <summary>
		/// Looked up lazily on first access and then cached; OnDestroy clears the cache so the next
		/// access searches the scene again instead of returning a destroyed object.
		/// </summary>
		internal static MapManager instance => _instance ?? (_instance = FindObjectOfType<MapManager>());


		// Scene objects that these items will be instantiated as
		[Header("Generic item prefabs")]
		[SerializeField]
		internal Hex hexPrefab;
		[SerializeField]
		internal Unit unitPrefab;
		[SerializeField]
		internal Zone zonePrefab;

		// Items are parented under these transforms
		[Header("Scene objects items will be parented under")]
		[SerializeField]
		internal Transform hexParent;
		[SerializeField]
		internal Transform unitParent;
		[SerializeField]
		internal Transform zoneParent;

		// Stats get stored in these to be used as templates
		[Header("Available item type stats")]
		[SerializeField]
		internal HexStats[] hexStats;
		[SerializeField]
		internal UnitStats[] unitStats;
		[SerializeField]
		internal ZoneStats[] zoneStats;

		// All available stat blocks, including Ids
		internal readonly Dictionary<byte, ArcaneStats>statBlocks = new Dictionary<byte, ArcaneStats>();


		#region Unity messages

		/// <summary>
		/// Runs before Start, so the id table is complete before any version 4 map looks ids up.
		/// Hex stats are added first, so when ids clash across kinds the hex entry keeps the key
		/// over a unit or zone one.
		/// </summary>
		private void Awake () {
			// Populate stat blocks
			AddStatBlocks(hexStats);
			AddStatBlocks(unitStats);
			AddStatBlocks(zoneStats);
		}

		/// <summary>
		/// Null array slots are skipped; a second asset with an id already present is logged and
		/// ignored, so the first one added keeps the id.
		/// </summary>
		private void AddStatBlocks(IEnumerable<ArcaneStats>blocks) {
			// Populate statBlocks
			foreach(ArcaneStats stat in blocks) {
				if(stat == null)continue;
				
				if(statBlocks.ContainsKey(stat.id)) {
					Debug.LogError($"statBlocks already contains key {stat.id}", stat);
					continue;
				}
				
				statBlocks.Add(stat.id, stat);
			}
		}

		/// <summary>
		/// The checks run in priority order: a random map from HexGenerator suppresses loading
		/// entirely, an online room overrides whatever selectedMap held offline, and only with
		/// neither is selectedMap loaded. The map editor is allowed to start with no map at all.
		/// </summary>
		private void Start () {

			// If the hex generator says we've got a random map from settings, just return
			if(HexGenerator.randomMap) {
				Debug.Log("MapManager - HexGenerator is telling us this map is random, won't try to load a map", this);
			}
			// In online game, look for map in room properties
			else if(online){

				// A workshop room carries both WorkshopId and MapPath, so it is tested before the
				// MapPath-only branch; the id is parsed from a string because NetManager stores it
				// with ToString.
				if(PhotonNetwork.room.CustomProperties.ContainsKey("WorkshopId") && PhotonNetwork.room.CustomProperties.ContainsKey("MapPath")){
					selectedMap = new MapInfo {
						type = MapType.workshop,
						path = (string)PhotonNetwork.room.CustomProperties["MapPath"],
						workshopId = ulong.Parse((string)PhotonNetwork.room.CustomProperties["WorkshopId"])
					};
					LoadMap();
				}
				else if(PhotonNetwork.room.CustomProperties.ContainsKey("MapPath")){
					selectedMap = new MapInfo {
						type = MapType.custom,
						path = (string)PhotonNetwork.room.CustomProperties["MapPath"],
					};
					LoadMap();
				}
				else{
					Debug.Log("MapManager - online game but no map property in room", this);
				}
			}
			// In offline game, load the map selectedMap indicates
			else if(selectedMap != null){
				LoadMap();
			}else if(MapEditor.live) {
				Debug.Log("Opening map editor with no selectedMap, creating blank map.", this);
			} else {
				Debug.Log("MapManager - offline game but selectedMap is null", this);
			}
		}

		private void OnDestroy () => _instance = null;

		#endregion

		#region Map loading

		/// <summary>
		/// The first byte of the file selects the reader, which then consumes the rest of the
		/// stream in that format. Vision and camera bounds are recalculated after the using block
		/// even when the version is unknown and nothing was spawned.
		/// </summary>
		private void LoadMap () {
			
			// fullPath comes from selectedMap, so this must only run once selectedMap is set; the
			// using block closes the file when reading ends or throws.
			using(BinaryReader br = new BinaryReader(File.OpenRead(selectedMap.fullPath))) {
				switch(br.ReadByte()) {
					case 1: LoadMapVer1(br);
						break;
					case 2: LoadMapVer2(br);
						break;
					case 3: LoadMapVer3(br);
						break;
					case 4: LoadMapVer4(br);
						break;
					default:
						Debug.LogError("Cannot load map - unknown version", this);
						// Debug.Break pauses playback in the editor so an unreadable map is
						// noticed at once.
						Debug.Break();
						break;
				}
			}
			// Do some extra calculations for the loaded maps		
			HexGrid.CalculateTeamVision();
			CamRig.CalculateMapBounds();
		}

		/// <summary>
		/// Version 1 layout: name, creator, an int timestamp, then three int counts. Hex records
		/// follow as x, y and a stats index, then unit and zone records as x, y, a stats index and
		/// an owner or team. Entries refer to the serialized stat arrays by position, so reordering
		/// hexStats, unitStats or zoneStats changes what these maps load.
		/// </summary>
		private void LoadMapVer1(BinaryReader reader) {

			// Map properties
			selectedMap.name = reader.ReadString();
			selectedMap.creator = reader.ReadString();
			selectedMap.unixTime = reader.ReadInt32();

			// Counts of hexes, units, and zones
			int hexCount = reader.ReadInt32();
			int unitCount = reader.ReadInt32();
			int zoneCount = reader.ReadInt32();


			for(int i = 0; i < hexCount; i++) {
				// Positions are stored as two ints; z is always 0 on this grid.
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				int hexIndex = reader.ReadInt32();
				// Every field of a record is read before this check, so skipping with continue
				// leaves the reader at the start of the next record.
				if(hexIndex >= hexStats.Length) {
					Debug.LogError("Hex cannot be spawned - index overruns stats array", this);
					continue;
				}
				
				// Spawn the hex
				Hex.Create(hexPrefab, hexStats[hexIndex], pos, HexGrid.grid.transform);
			}

			for(int i = 0; i < unitCount; i++) {
				
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				int unitIndex = reader.ReadInt32();
				int unitOwner = reader.ReadInt32();
				if(unitIndex >= unitStats.Length) {
					Debug.LogError($"Unit cannot be spawned at {pos} - index overruns stats array", this);
					continue;
				}
				
				// Units are only placed where HexGrid.table already has the position, which is why
				// the hex section is read first.
				if(!HexGrid.table.ContainsKey(pos)) {
					Debug.LogError($"Unit cannot be spawned at {pos} - underlying hex does not exist", this);
					continue;
				}

				// Spawns the unit
				CreateUnit(unitOwner, unitStats[unitIndex].id, pos);
			}

			for(int i = 0; i < zoneCount; i++) {
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				int zoneIndex = reader.ReadInt32();
				// zoneTeam is cast straight to Team, so a stored 0 means blue and 1 red, the same
				// order as Player.index.
				int zoneTeam = reader.ReadInt32();
				if(zoneIndex >= zoneStats.Length) {
					Debug.LogError($"Zone cannot be spawned at {pos} - index overruns stats array", this);
					continue;
				}
				
				if(!HexGrid.table.ContainsKey(pos)) {
					Debug.LogError($"Zone cannot be spawned at {pos} - underlying hex does not exist", this);
					continue;
				}

				// Spawns the zone
				Zone.Create(zonePrefab, zoneStats[zoneIndex], (Team) zoneTeam, pos, zoneParent, -1);
			}
		}

		
		/// <summary>
		/// Version 2 adds a length-prefixed thumbnail after the timestamp, which is read and
		/// discarded. It also parents hexes under hexParent and rejects negative hex indexes; the
		/// rest matches version 1.
		/// </summary>
		private void LoadMapVer2(BinaryReader reader) {

			// Map properties
			selectedMap.name = reader.ReadString();
			selectedMap.creator = reader.ReadString();
			selectedMap.unixTime = reader.ReadInt32();

			// Thumbnail data
			int thumbLen = reader.ReadInt32();
			// The bytes are read only to move the stream past the thumbnail, so that the counts
			// that follow line up.
			reader.ReadBytes(thumbLen);

			// Counts of hexes, units, and zones
			int hexCount = reader.ReadInt32();
			int unitCount = reader.ReadInt32();
			int zoneCount = reader.ReadInt32();

			for(int i = 0; i < hexCount; i++) {
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				int hexIndex = reader.ReadInt32();
				if(hexIndex >= hexStats.Length || hexIndex < 0) {
					Debug.LogError($"Hex cannot be spawned - index {hexIndex} overruns stats array", this);
					continue;
				}
				
				// Spawn the hex
				Hex.Create(hexPrefab, hexStats[hexIndex], pos, hexParent);
			}

			for(int i = 0; i < unitCount; i++) {
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				int unitIndex = reader.ReadInt32();
				int unitOwner = reader.ReadInt32();
				if(unitIndex >= unitStats.Length) {
					Debug.LogError($"Unit cannot be spawned at {pos} - index {unitIndex} overruns stats array", this);
					continue;
				}
				
				if(!HexGrid.table.ContainsKey(pos)) {
					Debug.LogError($"Unit cannot be spawned at {pos} - underlying hex does not exist", this);
					continue;
				}

				// Spawns the unit
				CreateUnit(unitOwner, unitStats[unitIndex].id, pos);
			}

			for(int i = 0; i < zoneCount; i++) {
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				int zoneIndex = reader.ReadInt32();
				int zoneTeam = reader.ReadInt32();
				if(zoneIndex >= zoneStats.Length) {
					Debug.LogError($"Zone cannot be spawned at {pos} - index {zoneIndex} overruns stats array", this);
					continue;
				}
				
				if(!HexGrid.table.ContainsKey(pos)) {
					Debug.LogError($"Zone cannot be spawned at {pos} - underlying hex does not exist", this);
					continue;
				}

				// Spawns the zone
				Zone.Create(zonePrefab, zoneStats[zoneIndex], (Team) zoneTeam, pos, zoneParent, -1);
			}

		}
        
        
        /// <summary>
        /// Version 3 adds the required force points after the thumbnail and gives tutorial zones
        /// special handling; everything else matches version 2.
        /// </summary>
        private void LoadMapVer3(BinaryReader reader) {

			// Map properties
			selectedMap.name = reader.ReadString();
			selectedMap.creator = reader.ReadString();
			selectedMap.unixTime = reader.ReadInt32();

			// Thumbnail data
			int thumbLen = reader.ReadInt32();
			reader.ReadBytes(thumbLen);
			// Force Points
			selectedMap.reqPoints = reader.ReadInt32();

			// Counts of hexes, units, and zones
			int hexCount = reader.ReadInt32();
			int unitCount = reader.ReadInt32();
			int zoneCount = reader.ReadInt32();

			for(int i = 0; i < hexCount; i++) {
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				int hexIndex = reader.ReadInt32();
				if(hexIndex >= hexStats.Length || hexIndex < 0) {
					Debug.LogError($"Hex cannot be spawned - index {hexIndex} overruns stats array", this);
					continue;
				}
				
				// Spawn the hex
				Hex.Create(hexPrefab, hexStats[hexIndex], pos, hexParent);
			}

			for(int i = 0; i < unitCount; i++) {
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				int unitIndex = reader.ReadInt32();
				int unitOwner = reader.ReadInt32();
				if(unitIndex >= unitStats.Length) {
					Debug.LogError($"Unit cannot be spawned at {pos} - index {unitIndex} overruns stats array", this);
					continue;
				}
				
				if(!HexGrid.table.ContainsKey(pos)) {
					Debug.LogError($"Unit cannot be spawned at {pos} - underlying hex does not exist", this);
					continue;
				}

				// Spawns the unit
				CreateUnit(unitOwner, unitStats[unitIndex].id, pos);
			}

			for(int i = 0; i < zoneCount; i++) {
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				int zoneIndex = reader.ReadInt32();
				int zoneTeam = reader.ReadInt32();
				if(zoneIndex >= zoneStats.Length) {
					Debug.LogError($"Zone cannot be spawned at {pos} - index {zoneIndex} overruns stats array", this);
					continue;
				}
				
				if(!HexGrid.table.ContainsKey(pos)) {
					Debug.LogError($"Zone cannot be spawned at {pos} - underlying hex does not exist", this);
					continue;
				}

				// Spawns the zone
				if(zoneStats[zoneIndex].subtype == ZoneType.tutorial){
					// For tutorial zones the int read as the team is not used as a team: it is
					// passed through as the last argument and the zone is owned by Team.none.
					// Every other zone gets -1 there.
					Zone.Create(zonePrefab, zoneStats[zoneIndex], Team.none, pos, zoneParent, zoneTeam);
				}
				else{
					Zone.Create(zonePrefab, zoneStats[zoneIndex], (Team)zoneTeam, pos, zoneParent, -1);
				}
			}

		}

		/// <summary>
		/// Version 4 swaps the array positions of earlier versions for one-byte stat ids looked up
		/// in statBlocks, so these maps stay valid when the serialized arrays are reordered, as
		/// long as ids are kept. Each id must exist and must name the right stats type for its
		/// section, or the record is skipped.
		/// </summary>
		private void LoadMapVer4(BinaryReader reader) {

			// Map properties
			selectedMap.name = reader.ReadString();
			selectedMap.creator = reader.ReadString();
			selectedMap.unixTime = reader.ReadInt32();

			// Thumbnail data
			int thumbLen = reader.ReadInt32();
			reader.ReadBytes(thumbLen);
			// Force Points
			selectedMap.reqPoints = reader.ReadInt32();

			// Counts of hexes, units, and zones
			int hexCount = reader.ReadInt32();
			int unitCount = reader.ReadInt32();
			int zoneCount = reader.ReadInt32();

			for(int i = 0; i < hexCount; i++) {
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				byte hexId = reader.ReadByte();
				if(!statBlocks.ContainsKey(hexId)){
					Debug.LogError($"Hex cannot be spawned - id {hexId} not present in statBlocks dictionary", this);
					continue;
				}
				// Ids share one table across hex, unit and zone stats, so a known id may still
				// belong to the wrong kind; for example, a unit id found in the hex section is
				// rejected here.
				if(!(statBlocks[hexId] is HexStats)){
					Debug.LogError($"Hex cannot be spawned - id {hexId} in statBlocks dictionary not of type HexStats", this);
					continue;
				}
				
				// Spawn the hex
				Hex.Create(hexPrefab, (HexStats)statBlocks[hexId], pos, hexParent);
			}

			for(int i = 0; i < unitCount; i++) {
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				byte unitId = reader.ReadByte();
				int unitOwner = reader.ReadInt32();
				if(!statBlocks.ContainsKey(unitId)){
					Debug.LogError($"Unit cannot be spawned at {pos} - id {unitId} not present in statBlocks dictionary", this);
					continue;
				}
				if(!(statBlocks[unitId] is UnitStats)){
					Debug.LogError($"Unit cannot be spawned - id {unitId} in statBlocks dictionary not of type UnitStats", this);
					continue;
				}
				
				if(!HexGrid.table.ContainsKey(pos)) {
					Debug.LogError($"Unit cannot be spawned at {pos} - underlying hex does not exist", this);
					continue;
				}

				// Spawns the unit
				CreateUnit(unitOwner, unitId, pos);
			}

			for(int i = 0; i < zoneCount; i++) {
				Vector3Int pos = new Vector3Int(reader.ReadInt32(), reader.ReadInt32(), 0);

				byte zoneId = reader.ReadByte();
				int zoneTeam = reader.ReadInt32();
				if(!statBlocks.ContainsKey(zoneId)){
					Debug.LogError($"Zone cannot be spawned at {pos} - id {zoneId} not present in statBlocks dictionary", this);
					continue;
				}
				if(!(statBlocks[zoneId] is ZoneStats)){
					Debug.LogError($"Zone cannot be spawned - id {zoneId} in statBlocks dictionary not of type ZoneStats", this);
					continue;
				}

				if(!HexGrid.table.ContainsKey(pos)) {
					Debug.LogError($"Zone cannot be spawned at {pos} - underlying hex does not exist", this);
					continue;
				}
				
				// Spawns the zone
				if(((ZoneStats)statBlocks[zoneId]).subtype == ZoneType.tutorial){
					Zone.Create(zonePrefab, (ZoneStats)statBlocks[zoneId], Team.none, pos, zoneParent, zoneTeam);
				}
				else{
					Zone.Create(zonePrefab, (ZoneStats)statBlocks[zoneId], (Team)zoneTeam, pos, zoneParent, -1);
				}
			}

		}
        #endregion

		#region Creating units

		/// <summary>
		/// Signature of the optional callback that receives the unit spawned by
		/// CreateUnitOnNetwork.
		/// </summary>
		internal delegate void Delegate(Unit u);

		// Optional callback to provide a reference once we've created the unit
		private Delegate callback;
		// Designed to be called by sub-types, (for example, ability effects that create units). You must provide a unit id - client will create a photon view id.
		internal void CreateUnit(int unitOwner, int statsId, Vector3Int newPos, Delegate unitCallback = null){
			// Only one callback is held at a time. It is stored on this client before the RPC goes
			// out, so a second call before the RPC arrives replaces the first. unitOwner is used
			// as an index into Player.players, which equals the team number.
			callback = unitCallback;
			// Online games, you must be the owner of the unit or a non local ai
			if(Player.players[unitOwner] ==	Player.localPlayer ||
			   Player.players[unitOwner] is PlayerAI && PhotonNetwork.isMasterClient){

				// Only the owning client, or the master client for an AI owner, sends this, so
				// only one client requests each unit. The RPC targets all clients including the
				// sender, and the view id allocated here is shared by every copy. Arguments are
				// narrowed to byte and short, so stats ids and owners must fit 0 to 255 and
				// coordinates -32768 to 32767.
				GetComponent<PhotonView>().RPC(
					nameof(CreateUnitOnNetwork),
					PhotonTargets.All,
					(byte) statsId,
					(byte) unitOwner,
					(short) newPos.x,
					(short) newPos.y,
					PhotonNetwork.AllocateViewID()
				);
			}
		}
		
		[PunRPC]
		[UsedImplicitly]
		private void CreateUnitOnNetwork(byte statsId, byte owner, short x, short y, int viewId){
			
			// statsId must be a key of statBlocks holding a UnitStats, or the dictionary lookup or
			// the cast throws. Version 4 maps check this before calling CreateUnit; earlier
			// formats pass the id of a unitStats entry.
			Unit newUnit = Unit.Create(unitPrefab, (UnitStats)statBlocks[statsId], (Team)owner,
				new Vector3Int(x, y, 0), viewId, unitParent);
			
			// Only a client that stored a callback has one to run; it fires for the next unit
			// spawned here and is then cleared.
			if(callback == null)return;
			callback(newUnit);
			callback = null;
		}

		#endregion

	}
}
