/*
 * When randomMap is set, builds a sizeX by sizeY grid of hexes with types drawn at random from
 * tileSet, grouped under one "Row" object per x. It adds blue deploy zones in column 0 and red
 * ones in the last column, then recalculates vision and camera bounds. Online games seed Random
 * from the room's "Seed" property, so clients with the same seed draw the same tile sequence.
 */
using UnityEngine;

namespace Strategy
{
    public class HexGenerator : MonoBehaviour
    {
        [SerializeField, Tooltip("Pool of hex types generator will pick from")] private HexStats[] tileSet; 
        [SerializeField] private ZoneStats deployZoneStats;
        [SerializeField, Range(0, 100)] private int sizeX = 10, sizeY = 10;

        internal static bool randomMap = false;

        /// <summary>
        /// Resetting here means the flag must be set again before the next generated map.
        /// </summary>
        private void OnDisable()
        {
            randomMap = false;
        }

        private void Start ()
        {
            if (!randomMap)
                return; 
            if (ArcaneBehaviour.online)
                Random.InitState((int)PhotonNetwork.room.CustomProperties["Seed"]);
            InitGrid();
        }

        private void InitGrid()
        {
            for (int x = 0; x < sizeX; x++)
            {
                var row = new GameObject("Row" + x).transform;
                row.SetParent(transform);
                
                for (int y = 0; y < sizeY; y++)
                {
                    // tileSet must not be empty, or the index fails.
                    Hex.Create(MapManager.instance.hexPrefab, tileSet[Random.Range(0, tileSet.Length)], new Vector3Int(x, y, 0), row);

                    // With sizeX of 1, both teams get zones on the same column.
                    if (x == 0)
                        Zone.Create(MapManager.instance.zonePrefab, deployZoneStats, Team.blue, new Vector3Int(x, y, 0), MapManager.instance.zoneParent);

                    if (x == sizeX - 1)
                        Zone.Create(MapManager.instance.zonePrefab, deployZoneStats, Team.red, new Vector3Int(x, y, 0), MapManager.instance.zoneParent);
                }
            }
            
            // Vision is recalculated before the camera bounds; computing the bounds also starts
            // the camera's start-position glide.
            HexGrid.CalculateTeamVision();
            CamRig.CalculateMapBounds();
        }
    }
}
