/*
 * Palette asset holding twenty serialized colours, grouped under inspector headers into team,
 * text, health bar and panel sets. Each colour is private and is exposed through a read-only
 * internal property with a lower-case name. GlobalColors holds one of these assets and passes its
 * properties on as statics, which is how GlobalColorEnum and the UI panels reach them. Only the
 * inspector edits the values; the code offers no way to change them.
 */
using UnityEngine;

namespace Strategy
{
    /// <summary>
    /// GlobalColors loads an asset named ColorList from Resources when its own field is empty, so
    /// the asset stored there needs that name.
    /// </summary>
    [CreateAssetMenu(fileName = "ColorList", menuName = "ArcaneBattalion/Color List")]
    public class GlobalColorList : ScriptableObject
    {
        /// <summary>
        /// Every colour except TextStandardBlack starts as white, so a newly created asset shows
        /// white for almost everything until it is edited.
        /// </summary>
        [Header("Team Colours")]
        [SerializeField]
        Color BluePrimary = Color.white;
        [SerializeField]
        Color BlueSecondary = Color.white;
        [SerializeField]
        Color RedPrimary = Color.white;
        [SerializeField]
        Color RedSecondary = Color.white;
        [Header("Text Colours")]
        [SerializeField]
        Color TextStandardBlack = Color.black;
        [SerializeField]
        Color TextStandardWhite = Color.white;
        [SerializeField]
        Color TextDescription = Color.white;
        [SerializeField]
        Color TextFlavour = Color.white;
        [SerializeField]
        Color TextBuffedStat = Color.white;
        [SerializeField]
        Color TextDebuffedStat = Color.white;
        [Header("Health Bar Colours")]
        [SerializeField]
        Color BarFriendlyHealth = Color.white;
        [SerializeField]
        Color BarEnemyHealth = Color.white;
        [SerializeField]
        Color BarSupression = Color.white;
        [SerializeField]
        Color BarEmpty = Color.white;
        /// <summary>
        /// The three glow colours also sit under this header, because no later header is declared
        /// for them.
        /// </summary>
        [Header("UI Panel Colours")]
        [SerializeField]
        Color UIPrimaryPanelGrey = Color.white;
        [SerializeField]
        Color UISecondaryPanelGrey = Color.white;
        [SerializeField]
        Color UIDarkPanelGrey = Color.white;
        [SerializeField]
        Color ActiveGlow = Color.white;
        [SerializeField]
        Color DarkGlowStrong = Color.white;
        [SerializeField]
        Color DarkGlowWeak = Color.white;

        /// <summary>
        /// Color is a struct, so these getters hand back copies and callers cannot change the asset
        /// through them.
        /// </summary>
        internal Color bluePrimary { get { return BluePrimary; } }
        internal Color blueSecondary { get { return BlueSecondary; } }
        internal Color redPrimary { get { return RedPrimary; } }
        internal Color redSecondary { get { return RedSecondary; } }
        internal Color textStandardBlack { get { return TextStandardBlack; } }
        internal Color textStandardWhite { get { return TextStandardWhite; } }
        internal Color textDescription { get { return TextDescription; } }
        internal Color textFlavour { get { return TextFlavour; } }
        internal Color textBuffedStat { get { return TextBuffedStat; } }
        internal Color textDebuffedStat { get { return TextDebuffedStat; } }
        internal Color barFriendlyHealth { get { return BarFriendlyHealth; } }
        internal Color barEnemyHealth { get { return BarEnemyHealth; } }
        internal Color barSupression { get { return BarSupression; } }
        internal Color barEmpty { get { return BarEmpty; } }
        internal Color uiPrimaryPanelGrey { get { return UIPrimaryPanelGrey; } }
        internal Color uiSecondaryPanelGrey { get { return UISecondaryPanelGrey; } }
        internal Color uiDarkPanelGrey { get { return UIDarkPanelGrey; } }
        internal Color activeGlow { get { return ActiveGlow; } }
        internal Color darkGlowStrong { get { return DarkGlowStrong; } }
        internal Color darkGlowWeak { get { return DarkGlowWeak; } }
    }
}
