/*
 * Fills the map list. ReadAllMaps clears the content parent and, for each category MapTypeToggle
 * leaves visible, creates one UIMapInfo per readable map file. Files come from the Maps folders
 * under the data folder or from installed Steam Workshop subscriptions. LoadMapFile opens a .map
 * file, reads only its header and dispatches on the first byte to a reader for that version; files
 * it cannot read give null and are left out. Other screens call ReadAllMaps again after they
 * change files or toggles.
 */
using System;
using System.IO;
using SolriVia;
using Steamworks;
using UnityEngine;

namespace Strategy.UI
{
    public class LoadAllMaps : MonoBehaviour
    {
        [SerializeField] private UIMapInfo uiMapPrefab;
        [SerializeField] private Transform contentParent;
        
        private void Start()
        {
            ReadAllMaps();
        }

        internal void ReadAllMaps()
        {
            // first, destroy all children
            foreach (Transform child in contentParent)
                Destroy(child.gameObject);
            
            // then show only what we need
            if (MapTypeToggle.customShown)
            {
                // The order of these blocks sets the list order: custom maps, then workshop maps,
                // then included maps.
                LoadMapsFromDir("Maps", MapType.custom);
                LoadMapsFromDir(Path.Combine("Maps", "Custom"), MapType.custom);    // also check separate Custom folder for now
            }

            if (MapTypeToggle.workshopShown)
            {
                LoadMapsFromSteamWorkshop();
            }
            
            if (MapTypeToggle.includedShown)
            {
                LoadMapsFromDir(Path.Combine("Maps", "Included"), MapType.included);
            }
        }

        private void LoadMapsFromDir(string relativePath, MapType type)
        {
            // CreateDirectory returns the folder and makes it first if it is missing, so an absent
            // folder gives an empty list rather than an exception. GetFiles does not recurse, so
            // reading Maps does not pick up the Custom or Included subfolders.
            FileInfo[] files = Directory.CreateDirectory(Path.Combine(Application.dataPath, relativePath)).GetFiles();
            Debug.Log($"Found {files.Length} files in directory {relativePath} (includes meta files)", this);
            
            foreach (FileInfo info in files)
            {
                // The path stays relative to the data folder; the delete handler later joins it
                // back onto Application.dataPath.
                MapInfo mapInfo = LoadMapFile(Path.Combine(relativePath, info.Name), type);
                if (mapInfo == null) continue;
                
                UIMapInfo item = Instantiate(uiMapPrefab, contentParent);
                item.Init(mapInfo);
            }
        }

        private void LoadMapsFromSteamWorkshop()
        {
            if (!Steam.connected || Steam.client.Workshop.NumSubscribedItems <= 0) return;

            ulong[] subscribedItems = new ulong[Steam.client.Workshop.NumSubscribedItems];
            Steam.client.Workshop.GetSubscribedItems(subscribedItems);
            // The parent of the first subscription's folder becomes the shared workshop root on
            // MapInfo, set before any item is read.
            MapInfo.workshopPath = Steam.client.Workshop.GetItem(subscribedItems[0]).Directory.Parent?.FullName;
                
            foreach (var itemID in subscribedItems)
            {
                Facepunch.Steamworks.Workshop.Item item = Steam.client.Workshop.GetItem(itemID);

                // An uninstalled item is skipped; later subscriptions are still listed.
                if (!item.Installed)
                    continue;

                foreach (var fileInfo in item.Directory.EnumerateFiles())
                {
                    // Workshop files are passed as a bare file name plus the item id, whereas
                    // folder maps carry a path relative to the data folder.
                    MapInfo mapInfo = LoadMapFile(fileInfo.Name, MapType.workshop, itemID);
                    if (mapInfo == null) continue;
        
                    mapInfo.workshopId = itemID;
                    UIMapInfo uiItem = Instantiate(uiMapPrefab, contentParent);
                    uiItem.Init(mapInfo);
                }
            }
        }

        /// <summary>
        /// Reads only the header (name, creator, time, preview, points), never the map body.
        /// Returns null for non-.map files, unknown versions and unreadable headers.
        /// </summary>
        internal static MapInfo LoadMapFile(string relativePath, MapType type, ulong workshopId = 0)
        {
            // skip any meta files
            if (relativePath.EndsWith(".meta"))
                return null;
            
            // skip anything that isn't .map
            if (!relativePath.EndsWith(".map"))
                return null;

            // This first MapInfo only supplies fullPath for opening the file. Each version reader
            // returns a new MapInfo without the workshop id, which is why
            // LoadMapsFromSteamWorkshop sets workshopId again afterwards.
            MapInfo mapInfo = new MapInfo { type = type, path = relativePath, workshopId = workshopId };
            using (BinaryReader reader = new BinaryReader(File.OpenRead(mapInfo.fullPath)))
            {
                try
                {
                    // The first byte is the format version, and versions 3 and 4 share one header
                    // layout. For example, a file starting with 0x02 goes to LoadMapInfoVer2 and
                    // yields a name, a creator, a time and a preview.
                    byte version = reader.ReadByte();
                    switch (version)
                    {
                        case 0x1:
                            mapInfo = LoadMapInfoVer1(reader, mapInfo.path, type);
                            break;
                        case 0x2:
                            mapInfo = LoadMapInfoVer2(reader, mapInfo.path, type);
                            break;
                        case 0x3:
                        case 0x4:
                            mapInfo = LoadMapInfoVer3(reader, mapInfo.path, type);
                            break;
                        default:
                            Debug.LogError($"Cannot load map file '{relativePath}' - unknown version");
                            // Debug.Break pauses the editor when it meets an unknown version.
                            Debug.Break();
                            return null;
                    }
                }
                catch
                {
                    // When reading fails partway, the map is not listed.
                    Debug.LogError($"Failed to load map file '{relativePath}' - data may be corrupt");
                    return null;
                }

                return mapInfo;
            }
        }

        private static MapInfo LoadMapInfoVer1(BinaryReader reader, string relativePath, MapType type)
        {
            // The version 1 header holds two length-prefixed BinaryReader strings and a 32-bit
            // Unix time. It has no preview, so preview stays null.
            string name = reader.ReadString();
            string creator = reader.ReadString();
            int unixTime = reader.ReadInt32();

            return new MapInfo { name = name, creator = creator, unixTime = unixTime, path = relativePath, type = type };
        }

        private static MapInfo LoadMapInfoVer2(BinaryReader reader, string relativePath, MapType type)
        {
            string name = reader.ReadString();
            string creator = reader.ReadString();
            int unixTime = reader.ReadInt32();
            // Version 2 adds a 32-bit byte count followed by that many image bytes. The 2x2
            // texture is only a starting size, since LoadImage resizes it to the decoded image,
            // and point filtering is set afterwards.
            int imageSize = reader.ReadInt32();
            byte[] previewImgBytes = ReadPreviewBytes(reader, imageSize);
            
            Texture2D preview = new Texture2D(2, 2);
            preview.LoadImage(previewImgBytes);
            preview.filterMode = FilterMode.Point;

            return new MapInfo { name = name, creator = creator, unixTime = unixTime, path = relativePath, preview = preview, type = type };
        }

        private static MapInfo LoadMapInfoVer3(BinaryReader reader, string relativePath, MapType type)
        {
            string name = reader.ReadString();
            string creator = reader.ReadString();
            int unixTime = reader.ReadInt32();
            int imageSize = reader.ReadInt32();
            byte[] previewImgBytes = ReadPreviewBytes(reader, imageSize);
            
            Texture2D preview = new Texture2D(2, 2);
            preview.LoadImage(previewImgBytes);
            
            // Version 3 and later put requisition points after the preview; this texture keeps the
            // default filter mode.
            int reqPoints = reader.ReadInt32();

            return new MapInfo
            {
                name = name, 
                creator = creator, 
                unixTime = unixTime, 
                path = relativePath, 
                preview = preview, 
                reqPoints = reqPoints,
                type = type
            };
        }

        private static byte[] ReadPreviewBytes(BinaryReader reader, int imageSize)
        {
            Stream stream = reader.BaseStream;
            // Checks the declared size against the bytes left, so a negative or oversized count
            // throws EndOfStreamException, which LoadMapFile's catch turns into null. For example,
            // with 1000 bytes left, an imageSize of 5000 throws.
            if (imageSize < 0 || imageSize > stream.Length - stream.Position)
                throw new EndOfStreamException("Preview image size exceeds the map file");
            return reader.ReadBytes(imageSize);
        }
    }
}
