/*
 * Holds game-wide tuning values as public static fields, covering pack amounts, boost values with
 * matching descriptions, level limits, tips and event settings; none are const or readonly, so any
 * code can change them at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public static class GlobalConfig {
	// list price packages of IAP id
	
	public static int  IAP_Pack1 = 100 ;
	
	public static int  IAP_Pack2 = 540 ;
	
	public static int  IAP_Pack3 = 1100 ;
	
	public static int  IAP_Pack4 = 2300 ;
	
	public static int  IAP_Pack5 = 5900 ;
	
	/// <summary>
	/// START_BOOST and START_BOOST_DES each have three entries, and BOOST and BOOST_DES each have
	/// four, so index i of a value array lines up with index i of its description array; keep the
	/// lengths in step.
	/// </summary>
	public static int[] START_BOOST = {30, 60, 90};
	public static int[] BOOST = {30, 75, 75, 150};

	public static int CONTINUE = 20;
	
 	public static int FULL_LIVE = 100 ;
	
	
	public static string[] START_BOOST_DES = {"Start with a Strip-Strip combo", "Start with a Rainbow candy", "Start with a Wrap-Strip combo"};
	public static string[] BOOST_DES = {"Remove any object on the board", "Remove a row on the board", "Remove a column on the board","Remove all candies with same color"};	
	
	public static int MAX_LEVEL = 150;
	public static int TOTAL_MAP = 9;

	/// <summary>
	/// C# allows the trailing comma after the last tip, so this array holds ten strings.
	/// </summary>
	public static string[] sTipString = {
		"Match 3 candies of the same color to match them", 
		"Match 4 in a row or column to create Stripped Candy", 
		"Match 5 in a row or column to create powerful Rainbow Candy", 
		"Match 2-by-2 square shape to create a Butterfly", 
		"Match a T or L shape to create Bomb Candy", 
		"Combine special candies to create powerful combo", 
		"Use special Candy to clear hard-to-reach object", 
		"IceCube have layers, match next to them to remove a layer", 
		"Cookie have layers, collect candy above them to remove a layer", 
		"Combine Rainbow Candy with any others and see what happen", 
		
	};


   	public static int SPIN_COST = 15 ;
	public static int LEVEL_UNLOCK_STARTBOOST = 11;
	public static int LEVEL_UNLOCK_BOOST = 7;

	//Event
	public static int EVENT_MAX_LEVEL = 8;
	public static string EVENT_MODE_DESCRIPTION = "Help the Santa!!";
}
