namespace Strategy.UI {
	using UnityEngine;
	using UnityEngine.UI;

	public class EndTurnButton2 : UGUIBehaviour {
        private Image glow;

	    void Start () {
	        button.onClick.AddListener(OnClick);
            glow = transform.Find("Glow").GetComponent<Image>();
	    }
	
	    void Update () {
            if (Player.localPlayer != null && Player.localPlayer.isMyTurn) {
                if (Unit.busy) {
                    img.color = GlobalColors.uiPrimaryPanelGrey;
                    text.text = "Please Wait";
                    button.interactable = false;
                } else if (Player.localPlayer.units.Count <= 0) {
                    img.color = GlobalColors.uiPrimaryPanelGrey;
                    text.text = "Deploy a Unit";
                    button.interactable = false;
                } else {
                    img.color = GlobalColors.barFriendlyHealth;
                    text.text = "End Turn";
                    button.interactable = true;

                    CheckForAllActionsMade();
                    
                    #if UNITY_STANDALONE
                        if (Input.GetKeyDown(KeyCode.End)) {
                            if(TurnManager.instance == null) { return; }
                            TurnManager.instance.TryEndTurn();
                        }
                    #endif
                }
            } else {
                img.color = GlobalColors.barEnemyHealth;
                text.text = "Enemy Turn";
                button.interactable = false;
                glow.enabled = false;
            }
        }

        private void CheckForAllActionsMade() {
            bool noAction = true;

			foreach (var u in Player.localPlayer.units) {
                if (u.movePoints > 0) {
                    noAction = false;
                }
            }

            // Check for Pool.
            if (noAction && Player.localPlayer.pool.Count <= 0 && ((int)Time.time % 2 == 0)) {
                glow.enabled = true;
            } else {
                glow.enabled = false;
            }
        }

        private static void OnClick() {
            if (TurnManager.instance == null) { return; }
            TurnManager.instance.TryEndTurn();
        }
    }
}
