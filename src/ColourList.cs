/*
 * Enumerates named colour roles: team primaries and secondaries, text styles, bar fills, panel
 * greys and glow strengths.
 */
namespace Strategy
{
	public enum ColourList
	{
		BluePrimary,
		BlueSecondary,
		RedPrimary,
		RedSecondary,
		TextStandardBlack,
		TextStandardWhite,
		TextDescription,
		TextFlavour,
		TextBuffedStat,
		TextDebuffedStat,
		BarFriendlyHealth,
		BarEnemyHealth,
		BarSupression,
		BarEmpty,
		UIPrimaryPanelGrey,
		UISecondaryPanelGrey,
		UIDarkPanelGrey,
		ActiveGlow,
		DarkGlowStrong,
		DarkGlowWeak,
	};
}
