/*
 * Runs the custom map screen. List items call SetSelected through a static instance, which enables
 * buttons by map type and stores the choice in MapManager.selectedMap. The public button handlers
 * then edit, duplicate, play, delete or upload that selected map. An upload copies the map file
 * and a JPG of its preview into a fresh Temp folder, then chains two Steamworks.NET call results:
 * one creates a workshop item, the next submits an update that points at that folder. Scene
 * changes go through ScreenFader with a fade.
 */
using System.Collections;
using System.IO;
using SolriVia;
using FMODUnity;
using JetBrains.Annotations;
using Strategy.MapEdit;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI
{
    public class CustomMapManager : MonoBehaviour
    {
        /// <summary>
        /// Used as the app id in the Facepunch workshop path; the Steamworks.NET path asks
        /// SteamUtils for the id instead.
        /// </summary>
        private const uint WorkshopAppId = 0u; // Steam app id

        /// <summary>
        /// Set in Awake; the static SetSelected reaches the buttons through it, so this component
        /// must have woken first.
        /// </summary>
        private static CustomMapManager instance;
        
        /// <summary>
        /// Made non-interactable on Awake and after a delete, and stay that way until SetSelected
        /// enables them.
        /// </summary>
        [SerializeField] private Button[] disabledUntilSelect;
        [SerializeField] private Button play;
        [SerializeField] private Button edit;
        [SerializeField] private Button duplicate;
        [SerializeField] private Button delete;
        [SerializeField] private Button upload;
        [SerializeField] private RawImage bigPreview;
        [SerializeField] private GameObject workshopCurtain;
        /// <summary>
        /// Both paths are filled by UploadToSteam and read later in OnCreateItem, so they must be
        /// set before that callback arrives.
        /// </summary>
        private string tempDirPath;
        private string previewImgPath;

        private CallResult<CreateItemResult_t> createItem;
        private CallResult<SubmitItemUpdateResult_t> submitUpdate;
        
        /// <summary>
        /// Saved when the item is created so that OnSubmitItemUpdate can open that item's page.
        /// </summary>
        private PublishedFileId_t itemId;

        private void Awake()
        {
            instance = this;
            bigPreview.enabled = false;
            workshopCurtain.SetActive(false);
            
            foreach (var button in disabledUntilSelect)
                button.interactable = false;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                ReturnToMainMenu();
        }

        /// <summary>
        /// Play and duplicate are allowed for any map type. Edit and delete are allowed only for
        /// custom maps, and upload also needs a live Steam connection.
        /// </summary>
        internal static void SetSelected(MapInfo info)
        {
            instance.play.interactable = true;
            instance.edit.interactable = info.type == MapType.custom;
            instance.duplicate.interactable = true;
            instance.delete.interactable = info.type == MapType.custom;
            instance.upload.interactable = info.type == MapType.custom && Steam.connected; // only allow sharing of maps made by user for now
            MapManager.selectedMap = info;
            // A map without a preview texture, such as a version 1 file, leaves whatever the big
            // preview last showed.
            if (info.preview != null)
            {
                instance.bigPreview.texture = info.preview;
                instance.bigPreview.enabled = true;
            }
        }

        [UsedImplicitly]
        public void CreateNewMap()
        {
            // Both selections are cleared before the editor loads, and the random-map flag is
            // raised for it.
            MapManager.selectedMap = null;
            MapManager.activeMission = null;

            HexGenerator.randomMap = true;    // auto-generate map
            
            LoadScene("MapEditor");
        }

        [UsedImplicitly]
        public void EditSelectedMap()
        {
            if (MapManager.selectedMap == null)
                return;

            LoadScene("MapEditor");
        }

        [UsedImplicitly]
        public void DuplicateSelectedMap()
        {
            if (MapManager.selectedMap == null)
                return;

           // The copy goes to a fresh path from MapEditor, then the list is re-read so the
           // duplicate shows up; the selection stays on the original.
           File.Copy(MapManager.selectedMap.fullPath, MapEditor.GetNewFullPath());
           GetComponentInChildren<LoadAllMaps>().ReadAllMaps();
        }

        [UsedImplicitly]
        public void PlaySelectedMap()
        {
            if (MapManager.selectedMap == null)
                return;

            // With no Photon connection, the game is set up for a single player before loading.
            if (!PhotonNetwork.connected) 
                Player.InitSinglePlayer();

            // A map with requisition points goes through the requisition menu first; a map with 0
            // or fewer goes straight to the Game scene.
            if (MapManager.selectedMap.reqPoints > 0)
                LoadScene("RequisitionMenu");
            else
                LoadScene("Game");
        }

        [UsedImplicitly]
        public void DeleteSelectedMap()
        {
            if (MapManager.selectedMap == null)
                return;

            // Deletes by path relative to the data folder, then rebuilds the list, drops the
            // selection with its buttons and hides the now stale preview.
            File.Delete(Path.Combine(Application.dataPath, MapManager.selectedMap.path));
            GetComponentInChildren<LoadAllMaps>().ReadAllMaps();
            MapManager.selectedMap = null;
            foreach (var button in disabledUntilSelect)
                button.interactable = false;
            bigPreview.enabled = false;
        }

        [UsedImplicitly]
        public void UploadSelectedMap()
        {
            UploadToSteam();
        }

        private void UploadToSteam()
        {
            if (MapManager.selectedMap == null)
                return;

            if (!Steam.connected) return;
            
            // Temp is deleted with its contents and then recreated, so each upload's folder holds
            // only this map file and preview.jpg.
            tempDirPath = Path.Combine(Application.dataPath, Path.Combine("Maps", "Temp"));
            if (Directory.Exists(tempDirPath))
                Directory.Delete(tempDirPath, true);
            Directory.CreateDirectory(tempDirPath);
            File.Copy(MapManager.selectedMap.fullPath, Path.Combine(tempDirPath, MapManager.selectedMap.fileName));
            // The preview texture is encoded to JPG and written next to the map file to serve as
            // the workshop thumbnail.
            byte[] bytes = MapManager.selectedMap.preview.EncodeToJPG();
            previewImgPath = Path.Combine(tempDirPath, "preview.jpg");
            File.WriteAllBytes(previewImgPath, bytes);

            // The curtain is lowered again only in OnSubmitItemUpdate, on an OK result.
            workshopCurtain.SetActive(true);
            
            UploadWithSteamworksNET();
        }

        private void OnEnable()
        {
            // These CallResult objects route Steam's asynchronous answers to the two handlers;
            // calling Set on each one binds it to a specific API call.
            createItem = CallResult<CreateItemResult_t>.Create(OnCreateItem);
            submitUpdate = CallResult<SubmitItemUpdateResult_t>.Create(OnSubmitItemUpdate);
        }

        private void UploadWithSteamworksNET()
        {
            // Creates a community item under the running app's id; the answer arrives later in
            // OnCreateItem.
            SteamAPICall_t steamAPICall = SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
            createItem.Set(steamAPICall);
            Log("Called SteamUGC.CreateItem, waiting for callback...");
        }

        private void OnCreateItem(CreateItemResult_t callback, bool failure)
        {
            Log($"OnCreateItem callback - {callback.m_eResult}");
            // Only an OK result goes on to the update; any other result ends with the log line.
            if (callback.m_eResult == EResult.k_EResultOK)
            {
                itemId = callback.m_nPublishedFileId;
                // Builds one update for the new item and then submits it. It sets the selected
                // map's name as the title, a fixed description, the Temp folder as content, the
                // JPG as preview, and public visibility.
                var submit = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), itemId);

                SteamUGC.SetItemTitle(submit, MapManager.selectedMap.name);
                SteamUGC.SetItemDescription(submit, "Blank Description");
                SteamUGC.SetItemContent(submit, tempDirPath);
                Log($"Setting item path to {tempDirPath}");
                SteamUGC.SetItemPreview(submit, previewImgPath);
                Log($"Setting preview path to {previewImgPath}");
                SteamUGC.SetItemVisibility(submit, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic);
                SteamAPICall_t handle = SteamUGC.SubmitItemUpdate(submit, "Map Uploaded");
                submitUpdate.Set(handle);
                Log("Called SteamUGC.SubmitItemUpdate, waiting for callback...");
            }
        }

        private void OnSubmitItemUpdate(SubmitItemUpdateResult_t callback, bool failure)
        {
            Log($"OnSubmitItemUpdate callback - {callback.m_eResult}");
            // On success the curtain lifts and the Steam overlay opens the item's page, using the
            // id saved in OnCreateItem.
            if (callback.m_eResult == EResult.k_EResultOK)
            {
                workshopCurtain.SetActive(false);
                Steam.client.Overlay.OpenUrl($"steam://url/CommunityFilePage/{itemId.m_PublishedFileId}");
            }
        }

        private IEnumerator UploadWithFacepunch()
        {
            var item = Steam.client.Workshop.CreateItem(WorkshopAppId, Facepunch.Steamworks.Workshop.ItemType.Community);
            
            item.Title = MapManager.selectedMap.name;
            item.Description = "Blank Description";
            item.Visibility = Facepunch.Steamworks.Workshop.Editor.VisibilityType.Public;
            item.PreviewImage = "preview.jpg";
            item.Folder = tempDirPath;
            item.ChangeNote = "Map Uploaded";
            
            yield return null;
            Log($"workshopItem.Id = {item.Id}," +
                $"Publishing? {item.Publishing}," +
                $"Error: {item.Error}," +
                $"BytesTotal: {item.BytesTotal}," +
                $"Legal: {item.NeedToAgreeToWorkshopLegal}");
            yield return null;
            
            item.Publish();
            Log("workshopItem.Publish() CALLED");
            yield return null;
            
            Log($"workshopItem.Id = {item.Id}," +
                $"Publishing? {item.Publishing}," +
                $"Error: {item.Error}," +
                $"BytesTotal: {item.BytesTotal}," +
                $"Legal: {item.NeedToAgreeToWorkshopLegal}");
            yield return null;
            
            // This is how we could do our own progress bar, using pure C# and polling with Steamworks, not Unity's Editor.
            while (item.Progress < 1)
            {
                Steam.client.Update();
                Log("-------------------------------");
                Log($"workshopItem.Id = {item.Id}, " +
                    $"Publishing? {item.Publishing}, " +
                    $"Progress: {item.Progress}, " +
                    $"BytesUploaded: {item.BytesUploaded}, " +
                    $"Error: {item.Error}, " +
                    $"BytesTotal: {item.BytesTotal}, " +
                    $"Legal: {item.NeedToAgreeToWorkshopLegal}");
                yield return new WaitForSeconds(0.5f);
            }
            
            Log("PUBLISHING COMPLETE");
            yield return null;
            Log($"Error: {item.Error}");
            Log($"BytesTotal: {item.BytesTotal}");
            Log($"Legal: {item.NeedToAgreeToWorkshopLegal}");
            
            Steam.client.Overlay.OpenUrl($"steam://url/CommunityFilePage/{item.Id}");
        }

        /// <summary>
        /// Each message gets an orange bold tag and uses this component as its context object.
        /// </summary>
        private void Log(string msg) => Debug.Log($"<color=orange><b>CustomMap</b></color> {msg}", this);

        [UsedImplicitly]
        public void ReturnToMainMenu()
        {
            // Clears the selected map and mission, then fades to the main menu over half a second
            // with no caption.
            MapManager.selectedMap = null;
            MapManager.activeMission = null;

            ScreenFader.FadeThenLoad(0.5f, string.Empty, "MainMenu");
        }

        #region LOAD_SCENE
        /// <summary>
        /// The usual scene change for this screen: a 1.5 second fade with a Loading caption.
        /// </summary>
        private static void LoadScene(string scene) =>
            ScreenFader.FadeThenLoad(1.5f, "Loading...", scene);

        private static IEnumerator FadeAndLoad(string scene)
        {
            yield return ScreenFader.FadeThenLoad(1.5f, "Loading...", scene);
        }
        #endregion

    }
}
