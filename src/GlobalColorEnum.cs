/*
 * Base component that turns a stored integer choice into a Color read from the GlobalColors
 * statics and keeps it in targetCol. Subclasses override Activate, call the base version first so
 * targetCol is filled, and then apply it to their own UI element. The hidden integer, not the
 * visible enum field, decides the colour, since CalcColours overwrites the enum from it. The class
 * is marked to run in edit mode as well as in play mode.
 */
using SolriVia;
using UnityEngine;

//This script can be used for assigning any colour in the game to a UI element. Best Practise is set colour variables in inspector by enum list. Please Use this as opposed to baking in colour info in script.
namespace Strategy
{
    [ExecuteInEditMode]
    public class GlobalColorEnum : MonoBehaviour
    {
        /// <summary>
        /// Hidden integer that is the real source of the choice; CalcColours casts it to ColourList
        /// and copies the result over myColour.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private int colourEnumMask;
        /// <summary>
        /// Its TextStandardWhite default lasts only until the first CalcColours, which replaces it
        /// with whatever colourEnumMask holds.
        /// </summary>
        [SerializeField]
        private ColourList myColour = ColourList.TextStandardWhite;
        /// <summary>
        /// Output of CalcColours, read by subclasses after Activate; it is public and serialized,
        /// so the resolved value shows in the inspector.
        /// </summary>
        [Header("FOR DEBUG, DON'T CHANGE")]
        public Color targetCol;

        /// <summary>
        /// Overrides must call this before reading targetCol, or they apply the value left from an
        /// earlier run.
        /// </summary>
        public virtual void Activate()
        {
            CalcColours();
        }

        public virtual void CalcColours()
        {
            // Casting an int to an enum does not check that a member exists, so a mask value
            // matching no member reaches the final else.
            myColour = (ColourList)colourEnumMask;

            // Each branch reads a GlobalColors static, which goes through GlobalColors.instance
            // and its list, so that object and its list must be set up when this runs.
            if (myColour == ColourList.BluePrimary)
                targetCol = GlobalColors.bluePrimary;

            else if (myColour == ColourList.BlueSecondary)
                targetCol = GlobalColors.blueSecondary;

            else if (myColour == ColourList.RedPrimary)
                targetCol = GlobalColors.redPrimary;

            else if (myColour == ColourList.RedSecondary)
                targetCol = GlobalColors.redSecondary;

            else if (myColour == ColourList.TextStandardBlack)
                targetCol = GlobalColors.textStandardBlack;

            else if (myColour == ColourList.TextStandardWhite)
                targetCol = GlobalColors.textStandardWhite;

            else if (myColour == ColourList.TextDescription)
                targetCol = GlobalColors.textDescription;

            else if (myColour == ColourList.TextFlavour)
                targetCol = GlobalColors.textFlavour;

            else if (myColour == ColourList.TextBuffedStat)
                targetCol = GlobalColors.textBuffedStat;

            else if (myColour == ColourList.TextDebuffedStat)
                targetCol = GlobalColors.textDebuffedStat;

            else if (myColour == ColourList.BarFriendlyHealth)
                targetCol = GlobalColors.barFriendlyHealth;

            else if (myColour == ColourList.BarEnemyHealth)
                targetCol = GlobalColors.barEnemyHealth;

            else if (myColour == ColourList.BarSupression)
                targetCol = GlobalColors.barSupression;

            else if (myColour == ColourList.BarEmpty)
                targetCol = GlobalColors.barEmpty;

            else if (myColour == ColourList.UIPrimaryPanelGrey)
                targetCol = GlobalColors.uiPrimaryPanelGrey;

            else if (myColour == ColourList.UISecondaryPanelGrey)
                targetCol = GlobalColors.uiSecondaryPanelGrey;

            else if (myColour == ColourList.UIDarkPanelGrey)
                targetCol = GlobalColors.uiDarkPanelGrey;

            else if (myColour == ColourList.ActiveGlow)
                targetCol = GlobalColors.activeGlow;

            else if (myColour == ColourList.DarkGlowStrong)
                targetCol = GlobalColors.darkGlowStrong;

            else if (myColour == ColourList.DarkGlowWeak)
                targetCol = GlobalColors.darkGlowWeak;

            else
            {
                // Any value not matched above, including an undefined one, gives plain white.
                targetCol = Color.white;
            }
        }
    }
}
