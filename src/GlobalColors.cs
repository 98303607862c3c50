/*
 * Scene singleton that passes the palette asset's colours on as static properties, so any code can
 * read a named colour without holding a reference. Every static getter goes through instance to
 * the list field, so both must exist when a colour is read. Reset and Awake fill the list from
 * Resources when none is assigned in the inspector.
 */
using UnityEngine;
using SolriVia;

namespace Strategy
{
    public class GlobalColors : Singleton<GlobalColors>
    {
        /// <summary>
        /// Must be non-null before any static getter runs, or the getter fails on reading from it.
        /// </summary>
        [SerializeField]
        GlobalColorList list;

        internal static Color bluePrimary { get { return instance.list.bluePrimary; } }
        internal static Color blueSecondary { get { return instance.list.blueSecondary; } }
        internal static Color redPrimary { get { return instance.list.redPrimary; } }
        internal static Color redSecondary { get { return instance.list.redSecondary; } }
        internal static Color textStandardBlack { get { return instance.list.textStandardBlack; } }
        internal static Color textStandardWhite { get { return instance.list.textStandardWhite; } }
        internal static Color textDescription { get { return instance.list.textDescription; } }
        internal static Color textFlavour { get { return instance.list.textFlavour; } }
        internal static Color textBuffedStat { get { return instance.list.textBuffedStat; } }
        internal static Color textDebuffedStat { get { return instance.list.textDebuffedStat; } }
        internal static Color barFriendlyHealth { get { return instance.list.barFriendlyHealth; } }
        internal static Color barEnemyHealth { get { return instance.list.barEnemyHealth; } }
        internal static Color barSupression { get { return instance.list.barSupression; } }
        internal static Color barEmpty { get { return instance.list.barEmpty; } }
        internal static Color uiPrimaryPanelGrey { get { return instance.list.uiPrimaryPanelGrey; } }
        internal static Color uiSecondaryPanelGrey { get { return instance.list.uiSecondaryPanelGrey; } }
        internal static Color uiDarkPanelGrey { get { return instance.list.uiDarkPanelGrey; } }
        internal static Color activeGlow { get { return instance.list.activeGlow; } }
        internal static Color darkGlowStrong { get { return instance.list.darkGlowStrong; } }
        internal static Color darkGlowWeak { get { return instance.list.darkGlowWeak; } }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which pre-fills
        /// the field there. A list already assigned is kept. If no asset named ColorList is found,
        /// or it is not a GlobalColorList, the as cast leaves null.
        /// </summary>
        void Reset()
        {
            if (list == null) list = Resources.Load("ColorList") as GlobalColorList;
        }

        /// <summary>
        /// Runs the same fallback at runtime, so a scene object with an empty field still gets the
        /// Resources asset.
        /// </summary>
        void Awake()
        {
            Reset();
        }
    }
}
