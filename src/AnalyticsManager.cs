/*
 * Collects per-game combat statistics in static counters and lists, and sends them as Unity
 * Analytics custom events when a game ends. During play, SubmitDamage appends each damage value to
 * a list chosen by the unit type's name. SubmitUnitKilled bumps four counters per kill: the
 * attacker's hex and unit type as a victory, and the defender's as a death. EndGameReport then
 * averages and groups these values, together with play time, turn count, hardware specs, frame
 * rate and the winning team, into events. All state is static and outlives a single game, so
 * ResetSessionStats must run before a new game or the next report includes the previous game's
 * numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using SolriVia;

namespace Strategy
{
	/// <summary>
	/// Used only through its static members; no method reads or writes instance state, so the
	/// component itself carries no data.
	/// </summary>
	public class AnalyticsManager : MonoBehaviour
	{
    /// <summary>
    /// Damage values per unit type, filled by SubmitDamage and averaged per type in
    /// AnalyticsAverageUnitDPSEvent. They grow for the whole game until ResetSessionStats clears
    /// them.
    /// </summary>
    private static readonly List<int> damageList_Artillery = new List<int>();
    private static readonly List<int> damageList_ATGun = new List<int>();
    private static readonly List<int> damageList_Cavalry = new List<int>();
    private static readonly List<int> damageList_CombatCar = new List<int>();
    private static readonly List<int> damageList_HeavyTank = new List<int>();
    private static readonly List<int> damageList_Infantry = new List<int>();
    private static readonly List<int> damageList_LightTank = new List<int>();
    private static readonly List<int> damageList_MachineGun = new List<int>();
    private static readonly List<int> damageList_Marksman = new List<int>();
    private static readonly List<int> damageList_Mortar = new List<int>();
    private static readonly List<int> damageList_ShockTroops = new List<int>();

	
	/// <summary>
	/// Kills credited to the attacking unit's type in SubmitUnitKilled.
	/// </summary>
	private static int unitKillCount_Artillery        = 0;
	private static int unitKillCount_ATGun            = 0;
	private static int unitKillCount_Cavalry          = 0;
	private static int unitKillCount_CombatCar        = 0;
	private static int unitKillCount_HeavyTank        = 0;
	private static int unitKillCount_Infantry         = 0;
	private static int unitKillCount_LightTank        = 0;
	private static int unitKillCount_MachineGun       = 0;
	private static int unitKillCount_Marksman         = 0;
	private static int unitKillCount_Mortar           = 0;
	private static int unitKillCount_ShockTroops      = 0;

	/// <summary>
	/// Losses counted by the defending unit's type in SubmitUnitKilled.
	/// </summary>
	private static int unitDeathCount_Artillery       = 0;
	private static int unitDeathCount_ATGun           = 0;
	private static int unitDeathCount_Cavalry         = 0;
	private static int unitDeathCount_CombatCar       = 0;
	private static int unitDeathCount_HeavyTank       = 0;
	private static int unitDeathCount_Infantry        = 0;
	private static int unitDeathCount_LightTank       = 0;
	private static int unitDeathCount_MachineGun      = 0;
	private static int unitDeathCount_Marksman        = 0;
	private static int unitDeathCount_Mortar          = 0;
	private static int unitDeathCount_ShockTroops     = 0;

	
	/// <summary>
	/// Kills counted by the terrain the defender stood on when it died, chosen from the name of its
	/// hex stats.
	/// </summary>
	private static int hexDeathCount_Plains 		       = 0;
	private static int hexDeathCount_Town           	   = 0;
	private static int hexDeathCount_Trench          	 = 0; 
	private static int hexDeathCount_Road  		         = 0;   
	private static int hexDeathCount_River          	 = 0;   
	private static int hexDeathCount_Lake       	     = 0;
	private static int hexDeathCount_Hill       	     = 0;
	private static int hexDeathCount_Forest   	       = 0;
	private static int hexDeathCount_CitySquare        = 0;
	private static int hexDeathCount_CityStreet  	     = 0;
	private static int hexDeathCount_CityCanal	       = 0;
	private static int hexDeathCount_CityBlock  	     = 0;

	/// <summary>
	/// Kills counted by the terrain the attacker stood on when it made the kill.
	/// </summary>
	private static int hexVictoryCount_Plains 	       = 0;
	private static int hexVictoryCount_Town          	 = 0;
	private static int hexVictoryCount_Trench         = 0; 
	private static int hexVictoryCount_Road      	     = 0;   
	private static int hexVictoryCount_River       	   = 0;   
	private static int hexVictoryCount_Lake       	   = 0;
	private static int hexVictoryCount_Hill  	         = 0;
	private static int hexVictoryCount_Forest 	       = 0;
	private static int hexVictoryCount_CitySquare      = 0;
	private static int hexVictoryCount_CityStreet  	   = 0;
	private static int hexVictoryCount_CityCanal   	   = 0;
	private static int hexVictoryCount_CityBlock	     = 0;

	/// <summary>
	/// Gates every Debug.Log in this class and the immediate event flush at the end of
	/// EndGameReport. While it is false, reporting runs without console output.
	/// </summary>
	private static bool debugAnalytics = false;

	/// <summary>
	/// Zeroes every counter and empties every damage list, so the next EndGameReport reflects only
	/// what was submitted after this call. The lists are cleared in place because the fields are
	/// readonly and cannot be reassigned.
	/// </summary>
	public static void ResetSessionStats()
		{
			 hexDeathCount_Plains 		           = 0;
			 hexDeathCount_Town           	     = 0;
			 hexDeathCount_Trench          	  	 = 0; 
			 hexDeathCount_Road  		             = 0;   
			 hexDeathCount_River          	     = 0;   
			 hexDeathCount_Lake       	       = 0;
			 hexDeathCount_Hill       	       = 0;
			 hexDeathCount_Forest   	         = 0;
			 hexDeathCount_CitySquare           = 0;
			 hexDeathCount_CityStreet  	       = 0;
			 hexDeathCount_CityCanal	         = 0;
			 hexDeathCount_CityBlock  	       = 0;

			 hexVictoryCount_Plains 	         = 0;
			 hexVictoryCount_Town           	 = 0;
			 hexVictoryCount_Trench          	 = 0; 
			 hexVictoryCount_Road      	       = 0;   
			 hexVictoryCount_River       	     = 0;   
			 hexVictoryCount_Lake       	     = 0;
			 hexVictoryCount_Hill  	           = 0;
			 hexVictoryCount_Forest 	         = 0;
			 hexVictoryCount_CitySquare        = 0;
			 hexVictoryCount_CityStreet  	     = 0;
			 hexVictoryCount_CityCanal   	     = 0;
			 hexVictoryCount_CityBlock	       = 0;

			unitKillCount_Artillery           = 0;
			unitKillCount_ATGun               = 0;
			unitKillCount_Cavalry             = 0;
			unitKillCount_CombatCar           = 0;
			unitKillCount_HeavyTank           = 0;
			unitKillCount_Infantry            = 0;
			unitKillCount_LightTank           = 0;
			unitKillCount_MachineGun          = 0;
			unitKillCount_Marksman            = 0;
			unitKillCount_Mortar              = 0;
			unitKillCount_ShockTroops         = 0;

			unitDeathCount_Artillery          = 0;
			unitDeathCount_ATGun              = 0;
			unitDeathCount_Cavalry            = 0;
			unitDeathCount_CombatCar          = 0;
			unitDeathCount_HeavyTank          = 0;
			unitDeathCount_Infantry           = 0;
			unitDeathCount_LightTank          = 0;
			unitDeathCount_MachineGun         = 0;
			unitDeathCount_Marksman           = 0;
			unitDeathCount_Mortar             = 0;
			unitDeathCount_ShockTroops        = 0; 

      damageList_Artillery.Clear();
      damageList_ATGun    .Clear();
      damageList_Cavalry  .Clear();
      damageList_CombatCar.Clear();
      damageList_HeavyTank.Clear();
      damageList_Infantry .Clear();
      damageList_LightTank.Clear();
      damageList_MachineGun.Clear();
      damageList_Marksman .Clear();
      damageList_Mortar   .Clear();
      damageList_ShockTroops.Clear();
				
			if(debugAnalytics)
			{
				Debug.Log("<color=orange><b>Analytics:</b></color> Resetting Session Stats");
			}
		}

	/// <summary>
	/// Sends the end-of-game events from the current static totals in a fixed order. It reads the
	/// totals but does not reset them, so calling it twice sends the same numbers again;
	/// ResetSessionStats is the only place they are cleared.
	/// </summary>
	public static void EndGameReport()
	{
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Beginning end game report");
		}

		AnalyticsHexDeathEvent();
		AnalyticsHexVictoryEvent();
		AnalyticsUnitKillEvent();
		AnalyticsUnitDeathEvent();
		AnalyticsAverageUnitDPSEvent();
		AnalyticsGameTimeLengthEvent();
		AnalyticsGameTurnLengthEvent();
		AnalyticsSpecsEvent();
		AnalyticsFPSEvent();
		
		// Player.players needs entries at index 0 and 1 for this check. Player 0 is tested first,
		// and if neither player is marked victorious, no win event is sent at all.
		if(Player.players[0].victorious)
		{
			AnalyticsTeamWinRateEvent(0);
		}
		else if(Player.players[1].victorious)
		{
			AnalyticsTeamWinRateEvent(1);
		}

		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> End game report complete");
		}		

		// Queued events are flushed immediately only in debug mode.
		if(debugAnalytics)
			Analytics.FlushEvents();
    }

    /// <summary>
    /// Records one damage value under the unit type named by unitStatBlock.name. The name must
    /// match one of the listed strings exactly. Any other name falls through the switch, and the
    /// value is dropped without a warning. Zero or negative values are stored as given and pull the
    /// later average down.
    /// </summary>
    public static void SubmitDamage(int damage, UnitStats unitStatBlock)
    {
      switch(unitStatBlock.name)
	  {
	  case "Unit-Artillery":
	      damageList_Artillery.Add(damage);
	      break;
      case "Unit-ATGun":
        damageList_ATGun.Add(damage);
        break;
      case "Unit-Cavalry":
        damageList_Cavalry.Add(damage);
        break;
      case "Unit-CombatCar":
        damageList_CombatCar.Add(damage);
        break;
      case "Unit-HeavyTank":
        damageList_HeavyTank.Add(damage);
        break;
      case "Unit-Infantry":
        damageList_Infantry.Add(damage);
        break;
      case "Unit-LightTank":
        damageList_LightTank.Add(damage);
        break;
      case "Unit-MachineGun":
        damageList_MachineGun.Add(damage);
        break;
      case "Unit-Marksman":
        damageList_Marksman.Add(damage);
        break;
      case "Unit-Mortar":
        damageList_Mortar.Add(damage);
        break;
      case "Unit-ShockTroops":
        damageList_ShockTroops.Add(damage);
        break;
	  
	  }

    }

	/// <summary>
	/// Credits one kill four ways: the attacker's hex type as a victory hex, the defender's hex
	/// type as a death hex, the attacker's unit type as a kill, and the defender's unit type as a
	/// death. Each switch ignores names it does not list, so a kill can land in some tallies and
	/// not others.
	/// </summary>
	public static void SubmitUnitKilled(Unit attacker, Unit defender)
	{
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Submitting unit " + attacker.name + " killed unit " + defender.name);
		}

		// Terrain is read from each unit's hex at the moment of the call, so this must run before
		// either unit leaves its hex.
		HexStats attackerHexStats = attacker.hex.stats;
		HexStats defenderHexStats = defender.hex.stats;

		UnitStats attackerUnitStats = attacker.stats;
		UnitStats defenderUnitStats = defender.stats;

		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Victory Hex " + attackerHexStats.name);
		}

		// Hex names map onto twelve terrain counters. Line-style hexes have a "Line" segment in
		// their names, and city hexes a "City" segment; for example, "Hex-City-Line-Canal" counts
		// as CityCanal.
		switch(attackerHexStats.name)
		{
			case "Hex-Plains":
				hexVictoryCount_Plains++;
				break;

			case "Hex-Town":
				hexVictoryCount_Town++;
				break;

			case "Hex-Line-Trench":
				hexVictoryCount_Trench++;
				break;

			case "Hex-Line-Road":
				hexVictoryCount_Road++;
				break;
			
			case "Hex-Line-River":
				hexVictoryCount_River++;
				break;

			case "Hex-Lake":
				hexVictoryCount_Lake++;
				break;

			case "Hex-Hill":
				hexVictoryCount_Hill++;
				break;

			case "Hex-Forest":
				hexVictoryCount_Forest++;
				break;

			case "Hex-City-Square":
				hexVictoryCount_CitySquare++;
				break;

			case "Hex-City-Line-Street":
				hexVictoryCount_CityStreet++;
				break;

			case "Hex-City-Line-Canal":
				hexVictoryCount_CityCanal++;
				break;

			case "Hex-City-Block":
				hexVictoryCount_CityBlock++;
				break;
		}

		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Death Hex " + defenderHexStats.name);
		}

		switch(defenderHexStats.name)
		{
			case "Hex-Plains":
				hexDeathCount_Plains++;
				break;

			case "Hex-Town":
				hexDeathCount_Town++;
				break;

			case "Hex-Line-Trench":
				hexDeathCount_Trench++;
				break;

			case "Hex-Line-Road":
				hexDeathCount_Road++;
				break;
			
			case "Hex-Line-River":
				hexDeathCount_River++;
				break;

			case "Hex-Lake":
				hexDeathCount_Lake++;
				break;

			case "Hex-Hill":
				hexDeathCount_Hill++;
				break;

			case "Hex-Forest":
				hexDeathCount_Forest++;
				break;

			case "Hex-City-Square":
				hexDeathCount_CitySquare++;
				break;

			case "Hex-City-Line-Street":
				hexDeathCount_CityStreet++;
				break;

			case "Hex-City-Line-Canal":
				hexDeathCount_CityCanal++;
				break;

			case "Hex-City-Block":
				hexDeathCount_CityBlock++;
				break;
		
		}

		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Victory unit type " + attackerUnitStats.name);
		}

		// Unit-type matching uses the same name strings as SubmitDamage, so a unit type counted in
		// one place is counted in the other.
		switch(attackerUnitStats.name)
		{
		case "Unit-Artillery":
				unitKillCount_Artillery++;
				break;
      case "Unit-ATGun":
        unitKillCount_ATGun++;
        break;
			
      case "Unit-Cavalry":
        unitKillCount_Cavalry++;
        break;
      case "Unit-CombatCar":
        unitKillCount_CombatCar++;
        break;
      case "Unit-HeavyTank":
        unitKillCount_HeavyTank++;
        break;
      case "Unit-Infantry":
        unitKillCount_Infantry++;
        break;
      case "Unit-LightTank":
        unitKillCount_LightTank++;
        break;
      case "Unit-MachineGun":
        unitKillCount_MachineGun++;
        break;
      case "Unit-Marksman":
        unitKillCount_Marksman++;
        break;
      case "Unit-Mortar":
        unitKillCount_Mortar++;
        break;
      case "Unit-ShockTroops":
        unitKillCount_ShockTroops++;
        break;

		}    

		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Death Unit type " + defenderUnitStats.name);
		}

		switch(defenderUnitStats.name)
		{
		case "Unit-Artillery":
				unitDeathCount_Artillery++;
				break;
      case "Unit-ATGun":
        unitDeathCount_ATGun++;
        break;

      case "Unit-Cavalry":
        unitDeathCount_Cavalry++;
        break;
      case "Unit-CombatCar":
        unitDeathCount_CombatCar++;
        break;
      case "Unit-HeavyTank":
        unitDeathCount_HeavyTank++;
        break;
      case "Unit-Infantry":
        unitDeathCount_Infantry++;
        break;
      case "Unit-LightTank":
        unitDeathCount_LightTank++;
        break;
      case "Unit-MachineGun":
        unitDeathCount_MachineGun++;
        break;
      case "Unit-Marksman":
        unitDeathCount_Marksman++;
        break;
      case "Unit-Mortar":
        unitDeathCount_Mortar++;
        break;
      case "Unit-ShockTroops":
        unitDeathCount_ShockTroops++;
        break;
		}    
	}	

	/// <summary>
	/// Returns the integer mean of the list, or 0 for an empty list, which avoids a division by
	/// zero. The sum and the division are both int, so the result is truncated toward zero: for [3,
	/// 4], the sum 7 divided by 2 gives 3, not 3.5.
	/// </summary>
	private static int AverageIntList(List<int> intList)
	{
		int average = 0;

		if(intList.Count == 0)
		{
			return 0;
		}

		foreach(int j in intList)
		{
			average += j;
		}

		average /= intList.Count;

		return average;
	}

	/// <summary>
	/// Averages each unit type's damage list and sends the results as two averageUnitDPS events.
	/// One holds the armoured types (CombatCar, HeavyTank, LightTank) and the other holds the
	/// remaining eight. A type with no recorded damage reports 0, the same as a type whose hits
	/// averaged 0.
	/// </summary>
	private static void AnalyticsAverageUnitDPSEvent()
	{
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> calculating Average unit DPS");
		}
		
		// Although declared as a float, it only ever holds the truncated int from AverageIntList,
		// so every reported value is a whole number.
		float averageDPS = 0;

		Dictionary<string, object> unArmouredList 	= new Dictionary<string, object>();
		Dictionary<string, object> armouredList 	= new Dictionary<string, object>();

		averageDPS = AverageIntList(damageList_Artillery);
		unArmouredList.Add("Artilery DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Artillery DPS " + averageDPS);
		}

		averageDPS = AverageIntList(damageList_ATGun);
		unArmouredList.Add("ATGun DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> ATGun DPS " + averageDPS);
		}
		
		averageDPS = AverageIntList(damageList_Cavalry);
		unArmouredList.Add("Cavalry DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Cavalry DPS " + averageDPS);
		}

		averageDPS = AverageIntList(damageList_CombatCar);
		armouredList.Add("CombatCar DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Combat Car DPS " + averageDPS);
		}

		averageDPS = AverageIntList(damageList_HeavyTank);
		armouredList.Add("HeavyTank DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Heavy Tank DPS " + averageDPS);
		}

		averageDPS = AverageIntList(damageList_Infantry);
		unArmouredList.Add("Infantry DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Infantry DPS " + averageDPS);
		}

		averageDPS = AverageIntList(damageList_LightTank);
		armouredList.Add("LightTank DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Light Tank DPS " + averageDPS);
		}

		averageDPS = AverageIntList(damageList_MachineGun);
		unArmouredList.Add("MachineGun DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Machine Gun DPS " + averageDPS);
		}

		averageDPS = AverageIntList(damageList_Marksman);
		unArmouredList.Add("Marksman DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Marksman DPS " + averageDPS);
		}

		averageDPS = AverageIntList(damageList_Mortar);
		unArmouredList.Add("Mortar DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Mortar DPS " + averageDPS);
		}

		averageDPS = AverageIntList(damageList_ShockTroops);
		unArmouredList.Add("ShockTroops DPS", averageDPS);
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> ShockTroops DPS " + averageDPS);
		}

		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Sending Average DPS");
		}

		// Both groups go out under the same event name and differ only in the parameters each one
		// carries.
		AnalyticsResult result = Analytics.CustomEvent("averageUnitDPS", unArmouredList);
		result = Analytics.CustomEvent("averageUnitDPS", armouredList);
	}

	/// <summary>
	/// Sends kill counts as two events, split the same way as the damage report: eight unarmoured
	/// types first, then the three armoured types. A fresh dictionary is built for the second event
	/// instead of reusing the first one.
	/// </summary>
	private static void AnalyticsUnitKillEvent()
	{
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Sending Unit Kill Count");
		}
		
		string eventName = "unitUnArmouredKillCount";
		Dictionary<string, object> unitList = new Dictionary<string, object>();
		
		unitList.Add("Artillery"  	, unitKillCount_Artillery );
		unitList.Add("ATGun"  	    , unitKillCount_ATGun     );
		unitList.Add("Cavalry"  	, unitKillCount_Cavalry   );
		unitList.Add("Infantry"  		, unitKillCount_Infantry  );
		unitList.Add("MachineGun" , unitKillCount_MachineGun);
		unitList.Add("Marksman"  	, unitKillCount_Marksman  );
		unitList.Add("Mortar" 	  , unitKillCount_Mortar    );
		unitList.Add("ShockTroops"      , unitKillCount_ShockTroops    );


		AnalyticsResult result = Analytics.CustomEvent(eventName, unitList);

		string eventName1 = "unitArmouredKillCount";

		unitList = new Dictionary<string, object>();

		unitList.Add("CombatCar"    , unitKillCount_CombatCar  );
		unitList.Add("HeavyTank"    , unitKillCount_HeavyTank  );
		unitList.Add("LightTank"    , unitKillCount_LightTank  );


		result = Analytics.CustomEvent(eventName1, unitList);
		
	}

	/// <summary>
	/// Sends losses per unit type in the same unarmoured and armoured groups as the kill report;
	/// only the order of the parameters differs.
	/// </summary>
	private static void AnalyticsUnitDeathEvent()
	{
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Sending Unit Death Count");
		}
		
		string eventName = "unitUnarmouredDeathCount";
		Dictionary<string, object> unitList = new Dictionary<string, object>();
		
		unitList.Add("Cavalry"        , unitDeathCount_Cavalry);
		unitList.Add("Infantry"       , unitDeathCount_Infantry);
		unitList.Add("MachineGun"     , unitDeathCount_MachineGun);
		unitList.Add("Marksman"       , unitDeathCount_Marksman);
		unitList.Add("ShockTroops"    , unitDeathCount_ShockTroops);
		unitList.Add("Artillery"  	  , unitDeathCount_Artillery);
		unitList.Add("ATGun"  	      , unitDeathCount_ATGun);
		unitList.Add("Mortar" 	      , unitDeathCount_Mortar);



		AnalyticsResult result = Analytics.CustomEvent(eventName, unitList);

		string eventName1 = "unitArmouredDeathCount";

		unitList = new Dictionary<string, object>();

		unitList.Add("CombatCar"    , unitDeathCount_CombatCar  );
		unitList.Add("HeavyTank"    , unitDeathCount_HeavyTank  );
		unitList.Add("LightTank"    , unitDeathCount_LightTank  );


		result = Analytics.CustomEvent(eventName1, unitList);
		}


	/// <summary>
	/// Sends death counts per terrain as two events: the eight open-terrain hex types under one
	/// name and the four city types under another.
	/// </summary>
	private static void AnalyticsHexDeathEvent()
	{
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Sending Hex Death Count");
		}
		
		string eventName = "hexGrasslandsDeathCount";
		Dictionary<string, object> hexList = new Dictionary<string, object>();
		
		hexList.Add("Hex Plains"	, hexDeathCount_Plains);
		hexList.Add("Hex Town"	    , hexDeathCount_Town);
		hexList.Add("Hex Trench"	    , hexDeathCount_Trench);
		hexList.Add("Hex Road"		, hexDeathCount_Road );
		hexList.Add("Hex River"	    , hexDeathCount_River );
		hexList.Add("Hex Lake"		, hexDeathCount_Lake );
		hexList.Add("Hex Hill"		, hexDeathCount_Hill );
		hexList.Add("Hex Forest"		, hexDeathCount_Forest );

		AnalyticsResult result = Analytics.CustomEvent(eventName, hexList);
		string eventName1 = "hexCityDeathCount";

		hexList = new Dictionary<string, object>();
		
		hexList.Add("Hex City Square"	, hexDeathCount_CitySquare);
		hexList.Add("Hex City Street"	    , hexDeathCount_CityStreet);
		hexList.Add("Hex City Canal"	    , hexDeathCount_CityCanal);
		hexList.Add("Hex City Block"		, hexDeathCount_CityBlock);
		
	

		result = Analytics.CustomEvent(eventName1, hexList);

	}
	
	/// <summary>
	/// Uses the same grouping as AnalyticsHexDeathEvent, but counts the terrain the attacker stood
	/// on.
	/// </summary>
	private static void AnalyticsHexVictoryEvent()
	{
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Sending Hex Victory Count");
		}
		
		string eventName = "hexGrasslandsVictoryCount";
		Dictionary<string, object> hexList = new Dictionary<string, object>();
		
		hexList.Add("Hex Plains"		, hexVictoryCount_Plains );
		hexList.Add("Hex Town"	    , hexVictoryCount_Town );
		hexList.Add("Hex Trench"	    , hexVictoryCount_Trench );
		hexList.Add("Hex Road"		, hexVictoryCount_Road   );
		hexList.Add("Hex River"		, hexVictoryCount_River   );
		hexList.Add("Hex Lake"		, hexVictoryCount_Lake  );
		hexList.Add("Hex Hill"		, hexVictoryCount_Hill  );
		hexList.Add("Hex Forest"		, hexVictoryCount_Forest);

		AnalyticsResult result = Analytics.CustomEvent(eventName, hexList);
		string eventName1 = "hexCityVictoryCount";

		hexList = new Dictionary<string, object>();
		
		hexList.Add("Hex City Square"		, hexVictoryCount_CitySquare );
		hexList.Add("Hex City Street"	    , hexVictoryCount_CityStreet );
		hexList.Add("Hex City Canal"	    , hexVictoryCount_CityCanal );
		hexList.Add("Hex City Block"		, hexVictoryCount_CityBlock   );
		
	

		result = Analytics.CustomEvent(eventName1, hexList);
	}
	
	/// <summary>
	/// Reports the seconds since the current scene loaded as the game length. A game that starts
	/// after the scene has already been running for a while therefore reports a longer time than it
	/// lasted.
	/// </summary>
	private static void AnalyticsGameTimeLengthEvent()
	{
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Sending Game time "+ Time.timeSinceLevelLoad);
		}
		
		string eventName = "gameTimeLength";
		Dictionary<string, object> gameList = new Dictionary<string, object>();
		
		gameList.Add("Game Time Length"	, Time.timeSinceLevelLoad );

		AnalyticsResult result = Analytics.CustomEvent(eventName, gameList);
	}
	
	/// <summary>
	/// Reports TurnManager.turnNumber as it stands when the report runs.
	/// </summary>
	private static void AnalyticsGameTurnLengthEvent()
	{
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Sending Game turn count "+ TurnManager.turnNumber);
		}
		string eventName = "gameTurnLength";
		Dictionary<string, object> gameList = new Dictionary<string, object>();
		
		gameList.Add("Game Turn Length"	, TurnManager.turnNumber );

		AnalyticsResult result = Analytics.CustomEvent(eventName, gameList);
	}

	/// <summary>
	/// Reports the team of the player at teamIndex, the winner the callers found: "Blue" or "Red".
	/// </summary>
	private static void AnalyticsTeamWinRateEvent(int teamIndex)
	{
		if(debugAnalytics)
		{
			Debug.Log("<color=orange><b>Analytics:</b></color> Sending Which team won");
		}
		// Any team other than blue is reported as "Red".
		if(Player.players[teamIndex].team == Team.blue)
		{
			string eventName = "teamWinRate";
			Dictionary<string, object> teamWinRate = new Dictionary<string, object>();
			
			teamWinRate.Add("Team Win Rate"	, "Blue" );

			AnalyticsResult result = Analytics.CustomEvent(eventName, teamWinRate);
		}
		else
		{
			string eventName = "teamWinRate";
			Dictionary<string, object> teamWinRate = new Dictionary<string, object>();
			
			teamWinRate.Add("Team Win Rate"	, "Red" );

			AnalyticsResult result = Analytics.CustomEvent(eventName, teamWinRate);
		}
	}

	/// <summary>
	/// Sends the processor type, graphics device name and system memory size reported by Unity's
	/// SystemInfo; the memory size is in megabytes.
	/// </summary>
	private static void AnalyticsSpecsEvent()
	{
		string eventName = "systemSpecs";
		Dictionary<string, object> specs = new Dictionary<string, object>();
		
		specs.Add("CPU"		, SystemInfo.processorType );
		specs.Add("GPU"  , SystemInfo.graphicsDeviceName );
		specs.Add("RAM"	    , SystemInfo.systemMemorySize );

		AnalyticsResult result = Analytics.CustomEvent(eventName, specs);
	}

	/// <summary>
	/// Reports FPS.runningAvg and FPS.lowest as they stand when the report runs; nothing in this
	/// class resets them.
	/// </summary>
	private static void AnalyticsFPSEvent()
	{
		string eventName = "FPS";
		Dictionary<string, object> fps = new Dictionary<string, object>();
		fps.Add("Average"	, FPS.runningAvg );
		fps.Add("Lowest"  , FPS.lowest );

		AnalyticsResult result = Analytics.CustomEvent(eventName, fps);
	}
	}
}
