/*
 * One entry in the online friends list: Init stores the friend's Steam id and labels the button,
 * and a click asks MultiplayerTabManager to connect to that friend.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Multiplayer
{
    public class SteamFriendButton : UGUIBehaviour
    {
        private ulong id;
        
        internal void Init(ulong _id, string _name)
        {
            id = _id;
            text.text = $"{_name} is online";
            button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            MultiplayerTabManager.ConnectToFriend(id);
        }
    }
}
