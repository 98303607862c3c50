/*
 * Counts down each turn and shows the time as mm:ss. The limit starts at 120 seconds and drops by
 * 5 on each `NewTurn` until it reaches 30. In the last 15 seconds a tick sound plays and the text
 * pulses red. At zero, it ends the local player's turn. State is static, so `NewTurn` works
 * through the class.
 */
using FMOD.Studio;

namespace Strategy.UI {
	using UnityEngine;

    public class TurnTimer : UGUIBehaviour {
        private static TurnTimer instance;

	    void Start () {
	        instance = this;
	        // The sound instance is static, so it is created once and reused by later timers.
	        if (tickSound == null) {
	            tickSound = FMODUnity.RuntimeManager.CreateInstance("event:/SFX/UI/Timer_Tick");
	        }
	        // `Start` resets the limit to 120 for the new timer.
	        timer = limit = 120;
            // The timer is shown only in online play.
            gameObject.SetActive(!PhotonNetwork.offlineMode);
        }

	    void OnDisable() {
	        tickSound.stop(STOP_MODE.ALLOWFADEOUT);
	    }

	    private static int limit;
	    private static float timer;
        private static FMOD.Studio.EventInstance tickSound;
        void Update () {
	        // When the debug toggle is off, the countdown freezes and the text is not updated.
	        if (!DebugTogglesUI.turnTimer) { return; }
	        timer -= Time.deltaTime;
            // The time is cut to whole seconds first, so 75.4 shows "01:15".
            text.text = string.Format("{0:00}:{1:00}", (int)timer / 60, (int)timer % 60);

	        if (timer <= 15f) {
	            if (!tickSound.IsPlaying()) {
	                tickSound.start();
	            }
	            // Sin at 15 rad/s gives a fast pulse, and its negative half is clamped to white.
	            text.color = Color.Lerp(GlobalColors.textStandardWhite, Color.red, Mathf.Sin(Time.time * 15f));
	        } else if (tickSound.IsPlaying()) {
	            tickSound.stop(STOP_MODE.ALLOWFADEOUT);
	        }

	        // While the time is up on the local turn, `TryEndTurn` is called every frame until
	        // `NewTurn` resets the timer.
	        if (timer <= 0f) {
	            if (Player.localPlayer.isMyTurn) {
	                TurnManager.instance.TryEndTurn();
	            }
	        }
	    }

        internal static void NewTurn() {
            // The limit runs 120, 115, …, 35, 30 and then stays at 30.
            if (limit > 30) {
                limit -= 5;
            }
            timer = limit;

            if (instance) {
                instance.text.color = GlobalColors.textStandardWhite;
            }
        }

        internal static void DisableTimer() {
            if (instance) {
                instance.gameObject.SetActive(false);
            }
        }
    }
}
