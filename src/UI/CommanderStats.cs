/*
 * Asset that holds a commander's art prefab and, for each of six emotes, the lines the speech
 * bubble can show.
 */
namespace Strategy.UI {
	using UnityEngine;

    [CreateAssetMenu(fileName = "Commander-", menuName = "ArcaneBattalion/Commander Stat Block")]
    public class CommanderStats : ScriptableObject {
        [SerializeField] private GameObject ArtPrefab;
        [SerializeField] private string[] OopsText = new[] {"Oops!"};
        [SerializeField] private string[] WowText = new[] {"Wow!"};
        [SerializeField] private string[] GreetText = new[] {"Greetings!"};
        [SerializeField] private string[] WellPlayedText = new[] {"Well Played!"};
        [SerializeField] private string[] ThanksText = new[] {"Thanks!"};
        [SerializeField] private string[] ThreatText = new[] {"Grr!"};

        internal GameObject artPrefab { get { return ArtPrefab; } }
        /// <summary>
        /// Builds a new outer array on every read, in the order Oops, Wow, Greet, WellPlayed,
        /// Thanks, Threat. `Commander` indexes this with the same id it uses for its animator state
        /// names.
        /// </summary>
        internal string[][] emoteTexts { get { return new[] {OopsText, WowText, GreetText, WellPlayedText, ThanksText, ThreatText}; } }
    }
}
