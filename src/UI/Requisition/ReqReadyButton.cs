/*
 * Ready button for the requisition screen. Clicking it, or a call to ExternalOnClick from
 * auto-requisition, marks the local player ready: directly when offline, or by an RPC to all
 * clients when online. Update polls every frame and keeps the button usable only while the pool is
 * not empty and the player is not ready. Once the ready count reaches the room's player count
 * online, or the player list count offline, it starts the game load, sends analytics and disables
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy.UI.Requisition
{
    public class ReqReadyButton : UGUIBehaviour
    {
        static ReqReadyButton instance;

        void Start()
        {
            instance = this;

            // With this set, the master client's scene load carries the other clients into Game,
            // which NetBeginGame relies on.
            PhotonNetwork.automaticallySyncScene = true;

            button.onClick.AddListener(OnClick);
        }

        void Update()
        {
            // Readying stays blocked until at least one unit is bought, and once the player is ready.
            button.interactable = Player.localPlayer.pool.Count > 0 && !Player.localPlayer.ready; // enable when spending some points

            // Count player readys
            int ready = 0;
            foreach(Player p in Player.players)
            {
                if(p.ready)
                {
                    ready++;
                }
            }

            // Loading
            if(online)
            {
                // Online, the target is the room's player count rather than Player.players.Count,
                // and the two need not match.
                if(ready >= PhotonNetwork.room.PlayerCount)
                {
                    NetBeginGame();

                    button.interactable = false;
                    // Disabling the component stops Update, so the game load starts only once.
                    enabled = false;
                }
            }
            else
            {
                if(ready >= Player.players.Count)
                {
                    BeginGame();

                    button.interactable = false;
                    enabled = false;
                }
            }
        }

        static internal void ExternalOnClick()
        {
            if(instance)
            {
                instance.OnClick();
            }
        }

        void OnClick()
        {
            button.interactable = false;
            text.text = "Waiting for opponent...";

            if (online)
            {
                // AllViaServer sends the call through the server to every client, this one
                // included, so the local ready flag is set when the RPC arrives rather than here.
                GetComponent<PhotonView>().RPC("PlayerReady", PhotonTargets.AllViaServer, Player.localPlayer.index);
            }
            else
            {
                Player.localPlayer.ready = true;
            }
        }

        [PunRPC, UsedImplicitly]
        void PlayerReady(int index)
        {
            // Indices outside Player.players are ignored.
            if (index < 0 || index >= Player.players.Count)
            {
                return;
            }

            Player.players[index].ready = true;
        }

        static void BeginGame()
        {
            PlayFMOD("event:/SFX/UI/Game_Start");
            AnalyticsGameStart();

            // Without a selected map, HexGenerator.randomMap is set for the game scene.
            if (MapManager.selectedMap == null)
            {
                HexGenerator.randomMap = true;
            }

            SolriVia.ScreenFader.FadeThenLoad(1.5f, "Loading...", "Game");
        }

        static void NetBeginGame()
        {
            Debug.Log("ReqReadyButton.NetBeginGame()");
            
            PlayFMOD("event:/SFX/UI/Game_Start");
            AnalyticsGameStart();

            // Online, the room's MapPath property decides this instead of MapManager.selectedMap.
            if (!PhotonNetwork.room.CustomProperties.ContainsKey("MapPath"))
            {
                HexGenerator.randomMap = true;
            }

            // Only the master client loads the scene; the other clients only fade, and automatic
            // scene sync then moves them.
            if (PhotonNetwork.isMasterClient)
            {
                SolriVia.ScreenFader.FadeThenPhotonLoad(1.5f, "Loading...", "Game");
            }
            else
            {
                SolriVia.ScreenFader.Fade(1.5f, "Loading...");
            }
        }

        /// <summary>
        /// Sends one unitRequisitioned event per pool entry, so a unit bought three times sends
        /// three events, then sends the army size, and then resets the session stats.
        /// </summary>
        static void AnalyticsGameStart()
        {
            AnalyticsRequisitionEvent();
            AnalyticsAverageArmySizeEvent();

            AnalyticsManager.ResetSessionStats();
        }

        static void AnalyticsRequisitionEvent()
        {
            foreach (UnitStats us in Player.localPlayer.pool)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("unitRequisitioned", new Dictionary<string, object>
                {
                    {"unit", us.name},
                });
            }
        }

        static void AnalyticsAverageArmySizeEvent()
        {
            UnityEngine.Analytics.Analytics.CustomEvent("averageArmySize", new Dictionary<string, object>
            {
                {"Army Size", Player.localPlayer.pool.Count},
            });
        }
    } // class ReqReadyButton
} // namespace Strategy.UI.Requisition
