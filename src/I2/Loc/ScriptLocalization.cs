/*
 * Exposes localization terms as static string properties that fetch their translations through
 * LocalizationManager.GetTranslation. Get is the single funnel: each property calls it with a term
 * path built from its nested class and its own name, and Get passes its options on untouched.
 * Nothing is cached here, so every read performs a fresh lookup and returns whatever
 * LocalizationManager gives at that moment.
 */
using UnityEngine;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		/// <summary>
		/// Forwards every argument unchanged; the property getters below pass only a term, so they
		/// take these defaults: FixForRTL on, maxLineLengthForRTL 0, ignoreRTLnumbers true, no
		/// parameter application, no parameter root and no override language.
		/// </summary>
		public static string Get(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
		{
			return LocalizationManager.GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
		}

		/// <summary>
		/// Term keys are the class path followed by the property name, so TURN looks up the term
		/// Game/TURN.
		/// </summary>
		public static class Game
		{
			/// <summary>
			/// The getter calls Get on every read rather than storing a result, so two reads may
			/// return different text.
			/// </summary>
			public static string TURN { get { return Get("Game/TURN"); } }
			public static string CELEBRATE { get { return Get("Game/CELEBRATE"); } }
			public static string CONCEDE { get { return Get("Game/CONCEDE"); } }
		};
		/// <summary>
		/// The underscore in the class name stands for a slash in the term path: BOMBARD looks up
		/// Game/CombatCalc/BOMBARD.
		/// </summary>
		public static class Game_CombatCalc
		{
			public static string BOMBARD { get { return Get("Game/CombatCalc/BOMBARD"); } }
			public static string DEFEAT { get { return Get("Game/CombatCalc/DEFEAT"); } }
			public static string MIN_VIC { get { return Get("Game/CombatCalc/MIN_VIC"); } }
			public static string MIN_DEF { get { return Get("Game/CombatCalc/MIN_DEF"); } }
			public static string MAJ_VIC { get { return Get("Game/CombatCalc/MAJ_VIC"); } }
			public static string MAJ_DEF { get { return Get("Game/CombatCalc/MAJ_DEF"); } }
			public static string KILL_BLOW { get { return Get("Game/CombatCalc/KILL_BLOW"); } }
			public static string INEFFEC { get { return Get("Game/CombatCalc/INEFFEC"); } }
		};
		/// <summary>
		/// Every term here sits under MpTab/, and each property name is copied verbatim as the
		/// term's last segment.
		/// </summary>
		public static class MpTab
		{
			public static string CANT_CREATE_CUSTOM { get { return Get("MpTab/CANT_CREATE_CUSTOM"); } }
			public static string CLICK_TO_MATCH { get { return Get("MpTab/CLICK_TO_MATCH"); } }
			public static string CREATE_CUSTOM_GAME { get { return Get("MpTab/CREATE_CUSTOM_GAME"); } }
			public static string DISCONNECT { get { return Get("MpTab/DISCONNECT"); } }
			public static string DOWNLOADING_WORKSHOP { get { return Get("MpTab/DOWNLOADING_WORKSHOP"); } }
			public static string FOUND_OPPONENT { get { return Get("MpTab/FOUND_OPPONENT"); } }
			public static string FRIEND_IS_ONLINE { get { return Get("MpTab/FRIEND_IS_ONLINE"); } }
			public static string GAMES_IN_PROGRESS { get { return Get("MpTab/GAMES_IN_PROGRESS"); } }
			public static string GAME_DISCONNECTED { get { return Get("MpTab/GAME_DISCONNECTED"); } }
			public static string JOINING_PRIVATE { get { return Get("MpTab/JOINING_PRIVATE"); } }
			public static string JOINING_ROOM { get { return Get("MpTab/JOINING_ROOM"); } }
			public static string LEAVE_GAME_TO_JOIN { get { return Get("MpTab/LEAVE_GAME_TO_JOIN"); } }
			public static string MULTIPLAYER { get { return Get("MpTab/MULTIPLAYER"); } }
			public static string ON_MAP { get { return Get("MpTab/ON_MAP"); } }
			public static string ON_RANDOM_MAP { get { return Get("MpTab/ON_RANDOM_MAP"); } }
			public static string OTHERS_LFG { get { return Get("MpTab/OTHERS_LFG"); } }
			public static string OTHER_HAS_READIED { get { return Get("MpTab/OTHER_HAS_READIED"); } }
			public static string PLAYERS_ONLINE { get { return Get("MpTab/PLAYERS_ONLINE"); } }
			public static string RANDOM_OPPONENT { get { return Get("MpTab/RANDOM_OPPONENT"); } }
			public static string STARTING_GAME { get { return Get("MpTab/STARTING_GAME"); } }
			public static string START_GAME { get { return Get("MpTab/START_GAME"); } }
			public static string STATUS { get { return Get("MpTab/STATUS"); } }
			public static string WAITING_FOR_FRIEND { get { return Get("MpTab/WAITING_FOR_FRIEND"); } }
			public static string WAITING_FOR_OPPONENT { get { return Get("MpTab/WAITING_FOR_OPPONENT"); } }
			public static string WAITING_FOR_OTHER_READY { get { return Get("MpTab/WAITING_FOR_OTHER_READY"); } }
		};
		/// <summary>
		/// The same pattern applies here: NEXT looks up Tutorial/NEXT.
		/// </summary>
		public static class Tutorial
		{
			public static string BACK { get { return Get("Tutorial/BACK"); } }
			public static string HIDE { get { return Get("Tutorial/HIDE"); } }
			public static string NEXT { get { return Get("Tutorial/NEXT"); } }
		}
	}
}
