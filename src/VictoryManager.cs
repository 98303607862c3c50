/*
 * Shows the end-of-game screen once a player is victorious. CheckVictory finds the winner, makes
 * its units celebrate, plays victory or defeat music, awards experience, ends the game in
 * TurnManager, then clears the static instance so later checks return false. ShowBanner then
 * animates the banner and background in, labels the end button, and either animates the experience
 * bar through any rank-ups or shows the no-XP panel when the account service is not connected.
 */
using System.Collections;
using SolriVia;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Strategy
{
    public class VictoryManager : UGUIBehaviour
    {
        #region Internals

        private static VictoryManager instance;
        [SerializeField] private Image victoryBanner;
        [SerializeField] private Image defeatBanner;
        [SerializeField] private Image background;
        [SerializeField] private Button endGameButton;

        [SerializeField] private GameObject xpPanel;
        [SerializeField] private GameObject noXpPanel;
        [SerializeField] private Text xpText;
        [SerializeField] private Text levelText;
        [SerializeField] private Slider xpSlider;
        /// <summary>
        /// Stores the background's configured colour, because the background is faded in from clear
        /// to this colour.
        /// </summary>
        private static Color bgColor;

        #endregion

        #region Setup

        private void Start()
        {
            instance = this;
            // The colour is captured before the background is hidden, so the fade target stays the
            // value set in the editor.
            bgColor = background.color;
            victoryBanner.gameObject.SetActive(false);
            defeatBanner.gameObject.SetActive(false);
            background.gameObject.SetActive(false);
            endGameButton.onClick.AddListener(OnClick);
            endGameButton.gameObject.SetActive(false);
            xpPanel.gameObject.SetActive(false);
            noXpPanel.gameObject.SetActive(false);
            xpText.gameObject.SetActive(false);
            cg.alpha = 0;
            cg.interactable = cg.blocksRaycasts = false;
        }

        #endregion

        internal static bool CheckVictory()
        {
            if (!instance) return false;
            Player victoriousPlayer = null;
            foreach (Player p in Player.players)
            {
                // If several players are victorious, the last one in the list wins.
                if (p.victorious) victoriousPlayer = p;
            }
            if (victoriousPlayer == null) return false;
            foreach (Unit u in victoriousPlayer.units)
            {
                u.Celebrate();
            }
            Debug.Log($"Player '{victoriousPlayer.name}' wins!");
            // The banner and rewards depend on the local player, not on the winner found above. A
            // winner gets 100 experience and a loser 50. Only online wins add a multiplayer win.
            if (Player.localPlayer.victorious)
            {
                instance.StartCoroutine(instance.ShowBanner(instance.victoryBanner));
                PlayFMOD("event:/Music/Victory");
                if (MapManager.activeMission != null) MapManager.activeMission.CompleteMission();
                PlayFabManager.AddExp(100);
                if (!PhotonNetwork.offlineMode) PlayFabManager.AddMultiplayerWin();
            }
            else
            {
                instance.StartCoroutine(instance.ShowBanner(instance.defeatBanner));
                PlayFMOD("event:/Music/Defeat");
                PlayFabManager.AddExp(50);
            }
            TurnManager.EndGame();
            // Online, only the winning client sends the end-game report. Offline, it is always
            // sent.
            if (PhotonNetwork.offlineMode || Player.localPlayer.victorious)
                AnalyticsManager.EndGameReport();
            // Clearing the instance makes every later CheckVictory return false, so the screen and
            // rewards fire only once.
            instance = null;
            return true;
        }

        private IEnumerator ShowBanner(Image banner)
        {
            DebugTogglesUI.showFog = false;
            SetMusicMix.StopMusic();
            PlayFMOD("event:/SFX/UI/Impact");
            Unit.Deselect();
            cg.alpha = 1;
            cg.interactable = cg.blocksRaycasts = true;
            banner.gameObject.SetActive(true);
            xpPanel.gameObject.SetActive(false);
            background.gameObject.SetActive(true);

            float t = 0;
            while (t < 1)
            {
                banner.transform.localScale = Vector3.Lerp(Vector3.one * 2, Vector3.one, t);
                banner.color = Color.Lerp(Color.clear, Color.white, t);
                background.color = Color.Lerp(Color.clear, bgColor, t);
                // t grows by 1.1 per second, so the banner shrinks from double size and fades in
                // over about 0.91 seconds.
                t += Time.deltaTime * 1.1f;
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);
            endGameButton.gameObject.SetActive(true);
            // The end button reads CELEBRATE for the victory banner and CONCEDE otherwise.
            endGameButton.GetComponentInChildren<Text>().text = (banner == victoryBanner) ? ScriptLocalization.Game.CELEBRATE : ScriptLocalization.Game.CONCEDE;
            if (PlayFabManager.connected) StartCoroutine(ShowExpGain());
            else noXpPanel.gameObject.SetActive(true);
        }

        private IEnumerator ShowExpGain()
        {
            PlayFabManager.RefreshPlayFabStatistics();
            while (PlayFabManager.waitingForUpdate)  yield return null;
            // Display their xp...
            xpPanel.gameObject.SetActive(true);
            // The fractional part of the previous rank is the starting bar fill. For example, a
            // previous rank of 4.3 with integer rank 4 starts the bar at 0.3.
            float startXpFraction = PlayFabManager.previousAccountRank - (PlayFabManager.previousAccountRankInt);
            float goalXpFraction = PlayFabManager.accountRankRem;
            int displayedRank = PlayFabManager.previousAccountRankInt;
            xpSlider.value = startXpFraction;
            levelText.text = displayedRank.ToString();
            yield return new WaitForSeconds(0.5f);
            // If their rank changed, level them up
            while (PlayFabManager.accountRankInt != displayedRank) 
            {
                Debug.Log("VictoryManager - Ranking up", this);
                float t = 0;
                float startVal = xpSlider.value;
                while (t < 1)
                {
                    xpSlider.value = Mathf.SmoothStep(startVal, 1, t);
                    t += Time.deltaTime;
                    yield return null;
                }
                xpSlider.value = 0;
                displayedRank++;
                levelText.text = displayedRank.ToString();
                // The bounce is started without waiting, so it plays while the bar keeps filling.
                StartCoroutine(BounceLevelText());
            }

            Debug.Log("VictoryManager - xpSlider.value:" + xpSlider.value + " goalXpFraction:" + goalXpFraction, this);
            yield return new WaitForSeconds(0.4f);
            // fill the bar up to the new-rank fraction
            float t2 = 0;
            float startVal2 = xpSlider.value;
            while (t2 < 1)
            {
                // After any rank-ups, the bar fills from its current value to the remainder of the
                // new rank over about one second. It is then set exactly to that value.
                xpSlider.value = Mathf.SmoothStep(startVal2, goalXpFraction, t2);
                t2 += Time.deltaTime;
                yield return null;
            }
            xpSlider.value = goalXpFraction;
            Debug.Log("VictoryManager - xpSlider.value:" + xpSlider.value + " goalXpFraction:" + goalXpFraction, this);

        }

        private IEnumerator BounceLevelText()
        {
            float t = 0;
            // t runs from 0 to pi at 10 per second, so the font grows from 60 to 100 and back to
            // 60 in about 0.31 seconds.
            while (t < Mathf.PI)
            {
                levelText.fontSize = 60 + (int)(Mathf.Sin(t) * 40f);
                t += Time.deltaTime * 10;
                yield return null;
            }
        }

        private static void OnClick()
        {
            ExitGameButton.OnClick();
        }
    }
}
