/*
 * Sets the local player's team from a slider, starting at blue on Awake. When this client is the
 * master of an online room, it publishes the choice as the room's HostTeam property.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI
{
    public class PlayerTeamToggle : UGUIBehaviour
    {
        internal static Team team;

        private void Awake()
        {
            team = Team.blue;
            slider.onValueChanged.AddListener(Slide);
        }
        
        private void Slide(float value)
        {
            // Any positive slider value means red; 0 or a negative value means blue.
            if (value > 0)
            {
                team = Team.red;
                text.text = "Red";
            }
            else
            {
                team = Team.blue;
                text.text = "Blue";
            }
            
            if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
            {
                Hashtable hashtable = new Hashtable();
                // The team enum is stored in the room property as an int.
                hashtable.Add("HostTeam", (int)team);
                PhotonNetwork.room.SetCustomProperties(hashtable);
            }
        }
    }
}
