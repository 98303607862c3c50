/*
 * Lists Steam friends who are in this game. It refreshes after one second and then every three
 * seconds, and also when its own button is clicked. Each refresh destroys the buttons it made
 * earlier and creates a fresh SteamFriendButton per friend under this object.
 */
using System.Collections.Generic;
using SolriVia;
using UnityEngine;
using Steamworks;

namespace Strategy.UI.Multiplayer
{
    public class SteamFriendList : UGUIBehaviour
    {
        [SerializeField] private SteamFriendButton prefab;

        private readonly List<SteamFriendButton> friendButtons = new List<SteamFriendButton>();

        private void OnEnable()
        {
            // OnEnable runs on every enable, so the repeating refresh is added again each time; the
            // listener is removed on disable.
            if (button)
                button.onClick.AddListener(RefreshSteamFriends);
            
            InvokeRepeating(nameof(RefreshSteamFriends), 1.0f, 3.0f);
        }

        private void OnDisable()
        {
            if (button)
                button.onClick.RemoveListener(RefreshSteamFriends);
        }
        
        private void RefreshSteamFriends()
        {
            // Without Steam, the old buttons stay as they are.
            if (!Steam.connected) return;
            
            // get steam friends
            foreach (SteamFriendButton child in friendButtons) 
                Destroy(child.gameObject);
            // Only buttons tracked in this list are removed, so other children of this transform
            // survive a refresh.
            friendButtons.Clear();

            foreach (var friend in Steam.FriendsInThisGame())
            {
                SteamFriendButton uiItem = Instantiate(prefab, transform);
                uiItem.Init(friend.Id, friend.Name);
                friendButtons.Add(uiItem);
            }
        }
    }
}
