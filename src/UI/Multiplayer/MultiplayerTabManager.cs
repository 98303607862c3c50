/*
 * Keeps one persistent multiplayer panel that slides up from the screen edge and walks the local
 * player through Photon matchmaking. Clicks only set flags or start coroutines. A chain of
 * coroutines does the work: JoinRoom or WaitForFriend, then FindOpponent, OpponentFound, an
 * optional workshop download, WaitForOpponentReady and StartGame. Each one polls PhotonNetwork
 * every frame and hands off to the next. Losing the room sends the chain back to automatch or
 * custom creation, losing the opponent sends it back to FindOpponent, and readiness is agreed
 * through Photon event code 0 before the master client loads the next scene for everyone.
 */
using Facepunch.Steamworks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using I2.Loc;
using MpTab = I2.Loc.ScriptLocalization.MpTab;

namespace Strategy.UI.Multiplayer {

    public class MultiplayerTabManager : Photon.PunBehaviour {

        /// <summary>
        /// The first panel to wake registers here; any later copy destroys itself, and the static
        /// ConnectToFriend reaches the panel through this field.
        /// </summary>
        static MultiplayerTabManager instance;

        [SerializeField] private Image toggleArrow;
        [SerializeField] private Text title;

        [SerializeField] private Text serverStatus;
        [SerializeField] private Text numbersMarquee;
        [SerializeField] private Text gameStatus;

        [SerializeField] private Button automatch;
        [SerializeField] private Button createCustom;
        [SerializeField] private Button startGame;
        [SerializeField] private Button disconnect;

        /// <summary>
        /// Set by the disconnect button and polled by the waiting coroutines; DisconnectFromGame
        /// clears it.
        /// </summary>
        private bool disconnectButtonCallback;
        /// <summary>
        /// Set by the start button and polled by OpponentFound, which clears it once the game
        /// proceeds.
        /// </summary>
        private bool startGameButtonCallback;

        /// <summary>
        /// Becomes true only when PanelUp finishes, and false when PanelDown finishes or a scene
        /// loads, so it lags behind a slide in progress.
        /// </summary>
        private bool raised = false;
        /// <summary>
        /// The running slide coroutine, kept so a new click can stop it.
        /// </summary>
        private IEnumerator slide;
        /// <summary>
        /// Players known to be ready. OpponentFound zeroes it, WaitForOpponentReady adds one for
        /// the local player, and OnEvent adds one per remote ready event; reaching two starts the
        /// game.
        /// </summary>
        private int readyPlayers = 0;
        /// <summary>
        /// The raised position is the layout position at Awake; the lowered one is 220 units below
        /// it.
        /// </summary>
        private Vector3 upPos;
        private Vector3 downPos;
        private RectTransform trans2D;
        private Button button;

        private Vector2 anchPos {
            get {
                return trans2D.anchoredPosition;
            }
            set {
                trans2D.anchoredPosition = value;
            }
        }

        void Awake() {

            // A duplicate removes its whole parent, not just itself, since the parent is what
            // survives scene loads.
            if (instance) {
                DestroyImmediate(transform.parent.gameObject);
                return;
            }

            instance = this;

            title.text = MpTab.MULTIPLAYER;

            trans2D = GetComponentInChildren<RectTransform>();
            button = GetComponentInChildren<Button>();

            upPos = anchPos;
            downPos = anchPos + Vector2.down * 220;

            // DontDestroyOnLoad only keeps root objects, so the parent is detached to the scene
            // root first.
            transform.parent.SetParent(null);
            DontDestroyOnLoad(transform.parent);

            button.onClick.AddListener(OnClickTitle);
            automatch.onClick.AddListener(OnClickAutomatch);
            createCustom.onClick.AddListener(OnClickCreateCustom);
            disconnect.onClick.AddListener(OnClickDisconnect);
            startGame.onClick.AddListener(OnClickStartGame);

            // Every later scene load snaps the panel back down.
            SceneManager.sceneLoaded += OnSceneLoad;

            StartCoroutine(UpdateGUI());

            PhotonNetwork.OnEventCall += OnEvent;
        }

        /// <summary>
        /// Refreshes the connection line every frame while the component is enabled: grey when
        /// offline, green with Photon's detailed state when connected, orange otherwise.
        /// </summary>
        IEnumerator UpdateGUI() {
            float counter = 0f;
            while (enabled) {
                counter += Time.deltaTime * 0.6f;
                if (counter > 3f) {
                    counter = 0f;
                }

                if (PhotonNetwork.offlineMode) {
                    serverStatus.color = Color.grey;
                    serverStatus.text = string.Format("{0} Offline", MpTab.STATUS);
                    numbersMarquee.text = string.Empty;
                    gameStatus.text = string.Empty;
                }
                else if (PhotonNetwork.connected) {
                    serverStatus.color = Color.green;
                    serverStatus.text = string.Format("{0} {1}", MpTab.STATUS, PhotonNetwork.connectionStateDetailed);
                    numbersMarquee.text = string.Empty;
                }
                else {
                    serverStatus.color = new Color(1, 0.5f, 0);
                    serverStatus.text = string.Format("{0} {1}", MpTab.STATUS, PhotonNetwork.connectionStateDetailed);
                    numbersMarquee.text = string.Empty;
                    gameStatus.text = string.Empty;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Runs on every scene load, including loads started by PhotonNetwork.LoadLevel.
        /// </summary>
        void OnSceneLoad(Scene s, LoadSceneMode m) {
            // Just so it doesn't get copied to other scenes.
            if (instance && instance != this) {
                DestroyImmediate(transform.parent.gameObject);
                return;
            }

            // The panel starts each scene lowered, with the arrow back at zero rotation.
            anchPos = downPos;
            raised = false;

            toggleArrow.transform.eulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Toggles the panel and, on the way, begins connecting if Photon is disconnected; in
        /// offline mode the matchmaking buttons are hidden instead.
        /// </summary>
        void OnClickTitle() {
            if (PhotonNetwork.offlineMode) {
                DisableAllButtons();
            }
            else if (PhotonNetwork.connectionState == ConnectionState.Disconnected) {
                StartCoroutine(ConnectToServer());
            }

            // A slide still in progress is stopped, so only one moves the panel.
            if (slide != null) StopCoroutine(slide);

            // Since raised only flips when a slide finishes, a click during a slide restarts a
            // slide toward the same position.
            slide = raised ? PanelDown() : PanelUp();
            StartCoroutine(slide);
        }

        void OnClickAutomatch() {
            // JoinRandomRoom returns true when the request is sent; JoinRoom then waits for the
            // actual join.
            if (PhotonNetwork.JoinRandomRoom()) {
                StartCoroutine(JoinRoom());
            }
        }

        void OnClickCreateCustom() {
            // A custom room needs a selected map; without one only a message is shown.
            if (MapManager.selectedMap == null) {
                gameStatus.text = MpTab.CANT_CREATE_CUSTOM;
                return;
            }

            if (NetManager.CreateCustomRoom()) {
                StartCoroutine(JoinRoom());
            }
        }

        void OnClickDisconnect() {
            disconnectButtonCallback = true;
        }

        void OnClickStartGame() {
            startGameButtonCallback = true;
        }

        /// <summary>
        /// Each frame lerps from the current position toward the target with a growing factor, so
        /// the motion eases out. The factor t grows by 1.5 per second, so the slide lasts about two
        /// thirds of a second, and the arrow turns toward 180 degrees about z.
        /// </summary>
        IEnumerator PanelUp() {

            float t = 0;

            while (t < 1) {
                toggleArrow.transform.eulerAngles = Vector3.Lerp(toggleArrow.transform.eulerAngles, Vector3.forward * 180, t);
                anchPos = Vector2.Lerp(anchPos, upPos, t);
                t += Time.deltaTime * 1.5f;
                yield return null;
            }

            raised = true;

        }

        /// <summary>
        /// Mirror of PanelUp, moving to the lowered position and turning the arrow back to zero.
        /// </summary>
        IEnumerator PanelDown() {

            float t = 0;

            while (t < 1) {
                toggleArrow.transform.eulerAngles = Vector3.Lerp(toggleArrow.transform.eulerAngles, Vector3.forward * 0, t);
                anchPos = Vector2.Lerp(anchPos, downPos, t);
                t += Time.deltaTime * 1.5f;
                yield return null;
            }

            raised = false;

        }

        /// <summary>
        /// Hides the four action buttons; callers re-show only those that fit the next step.
        /// </summary>
        void DisableAllButtons() {
            automatch.gameObject.SetActive(false);
            createCustom.gameObject.SetActive(false);
            startGame.gameObject.SetActive(false);
            disconnect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Keeps the buttons hidden until Photon is connected and ready, then offers automatch and
        /// custom creation.
        /// </summary>
        IEnumerator ConnectToServer() {
            NetManager.Connect();

            DisableAllButtons();

            while (!PhotonNetwork.connectedAndReady) {
                yield return null;
            }

            automatch.gameObject.SetActive(true);
            createCustom.gameObject.SetActive(true);
        }

        /// <summary>
        /// Clears the flag first so the next waiting loop does not react to the same click, then
        /// leaves the room and reconnects to bring the buttons back.
        /// </summary>
        void DisconnectFromGame() {
            disconnectButtonCallback = false;
            PhotonNetwork.LeaveRoom();
            gameStatus.text = MpTab.GAME_DISCONNECTED;
            StartCoroutine(ConnectToServer());
        }

        /// <summary>
        /// Both friends call this with the other's id; since addition is order-independent, each
        /// side derives the same room name from the pair.
        /// </summary>
        internal static void ConnectToFriend(ulong theirId) {
            ulong myId = SolriVia.Steam.userId;

            ulong roomNameUlong = myId + theirId;

            string roomName = roomNameUlong.ToString();

            Debug.Log(roomName);

            instance.StartCoroutine(instance.WaitForFriend(roomName));
        }

        IEnumerator WaitForFriend(string roomName) {

            // Raising the panel also starts a connection if Photon is disconnected.
            if (!raised) {
                OnClickTitle();
            }

            // When not already connected, waits for NetManager's master-connection flag and resets
            // it so a later wait starts fresh.
            if (PhotonNetwork.connectionState != ConnectionState.Connected) {
                while (!NetManager.onConnectedToMasterCallback) {
                    yield return null;
                }
                NetManager.onConnectedToMasterCallback = false;
            }

            DisableAllButtons();

            gameStatus.text = MpTab.JOINING_PRIVATE;

            // Create or join room given unique id
            NetManager.CreateOrJoinPrivateRoom(roomName);

            while (!PhotonNetwork.inRoom) {
                yield return null;
            }

            // From here the friend wait matches FindOpponent: the room is reopened and the loop
            // ends once a second player is in it.
            startGame.gameObject.SetActive(false);
            disconnect.gameObject.SetActive(true);

            PhotonNetwork.room.IsOpen = true;
            gameStatus.text = MpTab.WAITING_FOR_FRIEND;

            // A lost room or connection is handled as the disconnect button is.
            while (!PhotonNetwork.inRoom || PhotonNetwork.room.PlayerCount < 2) {

                if (disconnectButtonCallback || !PhotonNetwork.inRoom) {
                    DisconnectFromGame();
                    yield break;
                }

                yield return null;
            }

            StartCoroutine(OpponentFound());
        }

        /// <summary>
        /// Shared wait after an automatch or custom room request; the buttons stay hidden until the
        /// room is joined.
        /// </summary>
        IEnumerator JoinRoom() {
            DisableAllButtons();

            gameStatus.text = MpTab.JOINING_ROOM;

            while (!PhotonNetwork.inRoom) {
                yield return null;
            }

            StartCoroutine(FindOpponent());
        }

        IEnumerator FindOpponent() {
            // The room is reopened here because OpponentFound closes it and this step is
            // re-entered when the opponent leaves.
            startGame.gameObject.SetActive(false);
            disconnect.gameObject.SetActive(true);

            PhotonNetwork.room.IsOpen = true;
            gameStatus.text = MpTab.WAITING_FOR_OPPONENT;

            // A lost room or connection is handled as the disconnect button is.
            while (!PhotonNetwork.inRoom || PhotonNetwork.room.PlayerCount < 2) {

                if (disconnectButtonCallback || !PhotonNetwork.inRoom) {
                    DisconnectFromGame();
                    yield break;
                }

                yield return null;
            }

            StartCoroutine(OpponentFound());
        }

        IEnumerator OpponentFound() {

            // Closes the room so no further player joins, and zeroes the ready count for a fresh
            // handshake.
            PhotonNetwork.room.IsOpen = false;
            readyPlayers = 0;

            SuperBehaviour.PlayFMOD("event:/SFX/UI/MP_Match_Found");

            // The map name comes from the room's MapName property when present; otherwise the
            // message says the map is random.
            if (PhotonNetwork.room.CustomProperties.ContainsKey("MapName")) {
                string mapName = PhotonNetwork.room.CustomProperties["MapName"].ToString();
                // otherPlayers[0] names the opponent; the step before ensures at least one other
                // player is present.
                gameStatus.text = string.Format("{0} {1} {2} {3}",
                    MpTab.FOUND_OPPONENT, PhotonNetwork.otherPlayers[0].NickName, MpTab.ON_MAP, mapName);
            }
            else {
                gameStatus.text = string.Format("{0} {1} {2}",
                    MpTab.FOUND_OPPONENT, PhotonNetwork.otherPlayers[0].NickName, MpTab.ON_RANDOM_MAP);
            }

            // Raised so a player who lowered the panel still sees the match.
            if (!raised) {
                StartCoroutine(PanelUp());
            }

            startGame.gameObject.SetActive(true);

            // Polls until start is pressed; disconnect, a lost room or a departed opponent leave
            // the loop for the matching recovery step.
            while (!startGameButtonCallback) {
                if (disconnectButtonCallback) {
                    DisconnectFromGame();
                    yield break;
                }

                // if for some reason host left room(maybe due to internet) rejoin automatch
                if (!PhotonNetwork.inRoom) {

                    // Recovery repeats the kind of request the player made: no selected map means
                    // automatch, otherwise a new custom room.
                    if (MapManager.selectedMap == null) {
                        OnClickAutomatch();
                    }
                    else {
                        OnClickCreateCustom();
                    }

                    yield break;
                }

                // if a player left(maybe due to internet), wait for another player again
                if (PhotonNetwork.room.PlayerCount < 2) {
                    StartCoroutine(FindOpponent());
                    yield break;
                }

                yield return null;
            }

            // Cleared so the next match needs a fresh press.
            startGameButtonCallback = false;

            // A workshop map is fetched first only when Steam is connected and the room names one.
            if (SolriVia.Steam.connected && PhotonNetwork.room.CustomProperties.ContainsKey("WorkshopId")) {
                StartCoroutine(DownloadWorkshopMap());
            }
            else {
                StartCoroutine(WaitForOpponentReady());
            }
        }

        IEnumerator DownloadWorkshopMap() {
            // The condition is checked again here, so a start without it goes straight to the
            // ready wait.
            if (SolriVia.Steam.connected && PhotonNetwork.room.CustomProperties.ContainsKey("WorkshopId")) {

                // The room stores the workshop id as a string, parsed to ulong for the item
                // lookup.
                Workshop.Item mapItem = SolriVia.Steam.client.Workshop.GetItem(ulong.Parse((string)PhotonNetwork.room.CustomProperties["WorkshopId"]));

                // An installed item is used as it is; otherwise it is subscribed and downloaded,
                // with the progress shown each frame until the download ends.
                if (!mapItem.Installed) {

                    gameStatus.text = MpTab.DOWNLOADING_WORKSHOP;

                    mapItem.Subscribe();

                    mapItem.Download(true);

                    while (mapItem.Downloading) {
                        gameStatus.text = string.Format("{0} {1}%", MpTab.DOWNLOADING_WORKSHOP, mapItem.DownloadProgress);
                        yield return null;
                    }
                }
            }

            StartCoroutine(WaitForOpponentReady());
        }

        IEnumerator WaitForOpponentReady() {

            gameStatus.text = MpTab.WAITING_FOR_OTHER_READY;

            // Both buttons are hidden so the handshake can't be interrupted from the panel; loss
            // of the room or the opponent is handled as in OpponentFound.
            startGame.gameObject.SetActive(false);
            disconnect.gameObject.SetActive(false);

            // The local player counts itself, then event code 0 tells the others; OnEvent counts
            // each arrival from another player, so an event delivered back locally is not counted twice.
            readyPlayers++;
            PhotonNetwork.RaiseEvent(0, null, true, null);

            while (readyPlayers < 2) {

                if (!PhotonNetwork.inRoom) {

                    if (MapManager.selectedMap == null) {
                        OnClickAutomatch();
                    }
                    else {
                        OnClickCreateCustom();
                    }

                    yield break;
                }

                if (PhotonNetwork.room.PlayerCount < 2) {
                    StartCoroutine(FindOpponent());
                    yield break;
                }

                yield return null;
            }

            StartGame();
        }

        void StartGame() {

            gameStatus.text = MpTab.STARTING_GAME;

            Player.InitMultiPlayer();

            // With scene sync on, other clients follow the master's LoadLevel, so only the master
            // loads.
            PhotonNetwork.automaticallySyncScene = true;

            if (PhotonNetwork.isMasterClient) {
                // The requisition menu comes first for a random map or one with requisition
                // points; a map with zero or fewer points goes straight to Game.
                if (MapManager.selectedMap == null) {
                    PhotonNetwork.LoadLevel("RequisitionMenu");
                }
                else if (MapManager.selectedMap.reqPoints > 0) {
                    PhotonNetwork.LoadLevel("RequisitionMenu");
                }
                else {
                    PhotonNetwork.LoadLevel("Game");
                }
            }
        }

        /// <summary>
        /// Photon event callback, subscribed in Awake.
        /// </summary>
        void OnEvent(byte eventCode, object content, int senderId) {

            if (eventCode == 0) {

                // Only an event from another player counts and changes the message.
                PhotonPlayer sender = PhotonPlayer.Find(senderId);

                if (!sender.Equals(PhotonNetwork.player)) {
                    readyPlayers++;
                    gameStatus.text = MpTab.OTHER_HAS_READIED;
                }
            }
        }

        /// <summary>
        /// Whenever any other player leaves and a local game player exists, that local player
        /// resigns through TurnManager by its index.
        /// </summary>
        public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
            base.OnPhotonPlayerDisconnected(otherPlayer);

            if (Player.localPlayer != null) {
                TurnManager.Resign(Player.localPlayer.index);
            }
        }

    }
}
