/*
 * Plays the shop, booster, lives and ad flows through Play's command strings (click, touch, run)
 * and checks the results in PlayerPrefs, in GameManager and MissionManager counts, and in UI label
 * text found by path. Each purchase test reads Coins before acting and again afterwards, so a
 * refused or failed purchase shows up as an unchanged balance. UseBooster and RunOutOfMoves wrap
 * the repeated steps, and Logged counts engine log lines so that shown ads can be counted.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Boosters, start boosts, lives, the shop and ads, as a player reaches them from the map.
/// </summary>
public class ShopTests : Play
{
	/// <summary>
	/// Read fresh on every use, with 100 when the key is absent, so a value taken before a purchase
	/// can be compared with one taken after it.
	/// </summary>
	static int Coins => PlayerPrefs.GetInt("Coin", 100);
	static MissionManager Mission => GameManager.Instance.MissionMgrInstance;
	static bool IsOpen(string popup) => Engine.Find(popup) != null;
	static int Logged(string line) => Engine.Log.Count(l => l.Contains(line));
	static string TextOf(string path) => Engine.Find(path).GetComponent<Text>().text;

	/// <summary>Uses a booster on a cell; the cells it must clear are empty together while every other cell keeps its candy.</summary>
	void UseBooster(int id, int row, int col, Func<Cell, bool> cleared)
	{
		// Taken before the booster fires: only the cells that hold a tile, in one fixed order that
		// both lists keep.
		Cell[] board = Engine.FindAll<Cell>().Where(c => c.m_Tile).ToArray();
		Cell[] target = board.Where(cleared).ToArray();
		Do("click Booster" + id, "touch Cell(" + row + "," + col + ")");
		// Steps at most 600 frames while any target cell still has its tile, so a booster that
		// clears nothing ends at the assertion below instead of looping forever.
		for (int i = 0; i < 600 && target.Any(c => c.m_Tile); i++) Engine.Step();
		// Both sides keep the order of board, so equality means exactly the target cells are empty
		// at that moment, no more and no fewer.
		Assert.Equal(target, board.Where(c => !c.m_Tile));
		Do("run 4");
	}

	/// <summary>Spends the moves left; the board then offers a continue, or ends the level.</summary>
	void RunOutOfMoves()
	{
		while (Mission.IsMovesLeft()) Mission.DecreseMove();
		Do("run 2");
	}

	[Fact]
	public void BoostersClearACellARowAColumnOrAColourAndCostNoMove()
	{
		for (int i = 1; i <= 4; i++) PlayerPrefs.SetInt("Booster" + i, 1);
		ToMap(8);
		StartLevel(7);
		int moves = Mission.GetMovesLeft();

		UseBooster(1, 2, 2, c => c.name == "Cell(2,2)");
		UseBooster(2, 4, 4, c => c.m_Pos.row == 4);
		UseBooster(3, 3, 6, c => c.m_Pos.col == 6);
		// Read before the booster because cell (6,6) is cleared along with the others; booster 4
		// must then empty every cell of that colour.
		int colour = CellAt(6, 6).m_Tile.m_Color;
		UseBooster(4, 6, 6, c => c.m_Tile.m_Color == colour);

		Assert.Equal(moves, Mission.GetMovesLeft());
		Assert.All(Enumerable.Range(1, 4), i => Assert.Equal(0, GameManager.Instance.GetBoostLeft(i)));
		Assert.Equal("+", TextOf("Booster1/Image1/TextPlus"));
	}

	[Fact]
	public void ABoosterTappedTwiceIsCancelledAndNoneLeftSellsThreeForItsPrice()
	{
		PlayerPrefs.SetInt("Booster2", 1);
		ToMap(8);
		StartLevel(7);
		// The second tap deselects Booster2, so the touch spends nothing and the count stays at 1.
		Do("click Booster2", "click Booster2", "touch Cell(4,4)", "run 3");
		Assert.Equal(1, GameManager.Instance.GetBoostLeft(2));
		// Tapping one with none left deselects the other on the board too, not only on screen.
		Do("click Booster2", "click Booster1", "run 0.5", "click PanelBuyBooster/ButtonClose", "run 1", "touch Cell(4,4)", "run 3");
		Assert.Equal(1, GameManager.Instance.GetBoostLeft(2));

		int coins = Coins;
		Do("click Booster1", "run 0.5");
		// Booster 1 costs BOOST[0] because the price arrays are indexed by id minus one, just as
		// start boost 2 costs START_BOOST[1] below.
		Assert.Equal("Buy 3 for " + GlobalConfig.BOOST[0], TextOf("PanelBuyBooster/ButtonBuy/StyleText/TextContent"));
		Do("click PanelBuyBooster/ButtonBuy", "run 1.5");
		Assert.Equal(coins - GlobalConfig.BOOST[0], Coins);
		// The three bought are selected at once: a touch spends one.
		Do("touch Cell(0,0)", "run 4");
		// Three were bought and the touch spent one, leaving 2.
		Assert.Equal(2, GameManager.Instance.GetBoostLeft(1));
	}

	[Fact]
	public void BoostersAreHiddenBelowTheirLevelAndStartBoostsLocked()
	{
		ToMap(6);
		Do("touch Level6", "run 0.5");
		Assert.False(m_Commands.Execute("click StartBoost1"));
		Do("click PanelLevelInfo/ButtonPlay", "run 8");
		Assert.Null(Engine.Find("Booster1"));
	}

	[Fact]
	public void StartBoostsBoughtAndSelectedAreOnTheBoardWhenLevelElevenStarts()
	{
		// One StartBoost1 is owned and StartBoost2 has none, so clicking StartBoost2 opens
		// PanelBuyBooster.
		PlayerPrefs.SetInt("StartBoost1", 1);
		ToMap(11);
		int coins = Coins;
		Do("touch Level11", "run 0.5", "click StartBoost1", "click StartBoost2", "run 0.5");
		Assert.True(IsOpen("PanelBuyBooster"));
		Do("click PanelBuyBooster/ButtonBuy", "run 1.5");
		Assert.Equal(coins - GlobalConfig.START_BOOST[1], Coins);
		Assert.Equal(3, GameManager.Instance.GetStartBoostLeft(2));

		Do("click PanelLevelInfo/ButtonPlay", "run 10");
		// Level 11's start-boost cells: a striped pair at (4,2) and (4,3), a rainbow at (4,6).
		Assert.Equal(new[] { TileType.VERTICAL, TileType.HORIZONAL, TileType.BOMB }, new[] { CellAt(4, 2), CellAt(4, 3), CellAt(4, 6) }.Select(c => c.m_Tile.m_Type));
		// Start boost 1 went from 1 to 0 and start boost 2 from 3 to 2, so each selected boost
		// spends one; start boost 3 was never selected.
		Assert.Equal(new[] { 0, 2, 0 }, new[] { 1, 2, 3 }.Select(GameManager.Instance.GetStartBoostLeft));
	}

	[Fact]
	public void LivesRefillOverTimeAcrossRestartsAndAreWonByAVideo()
	{
		PlayerPrefs.SetInt("Lives", 2);
		PlayerPrefs.SetString("LastTimeAddLives", DateTime.Now.AddSeconds(-1500).ToString());
		ToMap();
		// One life came in the 1500 s away; the next is due in 900 s.
		Assert.Equal(3, GameManager.Instance.GetLives());
		// A life every 1200 s: 1500 s gives one life and leaves 300 s toward the next, so the
		// timer shows 15:00 counting down, and 14:xx allows for a second passing.
		Assert.Matches("^1[45]:[0-5][0-9]$", TextOf("LivesBar/Timer"));

		Do("click LivesBar/ButtonAdd", "run 0.5", "click PanelAskForLives/ButtonWatchVideo", "run 1");
		Assert.Equal(4, GameManager.Instance.GetLives());
		Assert.False(IsOpen("PanelAskForLives"));
		// The notification for full lives is planned for when the last one comes in.
		string push = File.ReadAllText(Path.Combine(m_Dir, "notifications.json"));
		DateTime fire = DateTime.Parse(System.Text.RegularExpressions.Regex.Match(push, "\"fireTime\": \"([^\"]+)\"").Groups[1].Value);
		// The window allows for the seconds the test's own steps take around the roughly 900 s
		// still to wait.
		Assert.InRange((fire - DateTime.Now).TotalSeconds, 880, 905);
	}

	[Fact]
	public void TheStoreRefusesAPackUntilATestLetsOneThroughWhichPaysAndRemovesAds()
	{
		ToMap();
		int coins = Coins;
		Do("click CoinBar/ButtonAddCoin", "run 0.5", "click PanelShop/ButtonPack1", "run 0.5");
		Assert.Equal(coins, Coins);

		UnityPurchasing.ApproveNextPurchase();
		Do("click PanelShop/ButtonBestValuePack", "run 1");
		Assert.Equal(coins + GlobalConfig.IAP_Pack5, Coins);
		Assert.Equal(Coins.ToString(), TextOf("CoinBar/Coin"));
		Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds", 0));
		Assert.False(IsOpen("PanelShop"));
		Assert.False(GameManager.Instance.IsAllowAds());
	}

	[Fact]
	public void AnInterstitialFollowsTheFirstAndEverySecondFinishedLevelAndAVideoBuysAContinue()
	{
		ToMap(6);
		StartLevel(6);
		RunOutOfMoves();
		Do("click PanelContinue/ButtonWatch", "run 1");
		Assert.Equal(1, Logged("Ad shown: rewarded video ad"));
		Assert.Equal(Mission.m_ContinueMoves, Mission.GetMovesLeft());

		// In round 0 the already continued level runs out again with no continue to close, while
		// later rounds replay the level and close the continue offered. The counts 1, 1, 2 mean an
		// interstitial after the first finished level, none after the second and one after the
		// third.
		int[] shown = new int[3];
		for (int i = 0; i < 3; i++)
		{
			if (i > 0) Do("click Lose/ButtonReplay", "run 0.5", "click PanelLevelInfo/ButtonPlay", "run 8");
			RunOutOfMoves();
			if (i > 0) Do("click PanelContinue/ButtonClose");
			Do("run 4");
			shown[i] = Logged("Ad shown: interstitial ad");
		}
		Assert.Equal(new[] { 1, 1, 2 }, shown);
	}

	[Fact]
	public void WhenCoinsAreShortTheShopOpensAndNothingIsBought()
	{
		// With no coins, every purchase below must open the shop instead; with 4 lives, an
		// unbought life shows as an unchanged count.
		PlayerPrefs.SetInt("Coin", 0);
		PlayerPrefs.SetInt("Lives", 4);
		ToMap(11);
		int coins = Coins;
		Do("touch Level11", "run 0.5", "click StartBoost3", "run 0.5", "click PanelBuyBooster/ButtonBuy", "run 0.5");
		Assert.True(IsOpen("PanelShop"));
		Do("click PanelShop/ButtonClose", "click PanelBuyBooster/ButtonClose", "run 1");
		Do("click PanelLevelInfo/ButtonClose", "run 1", "click LivesBar/ButtonAdd", "run 0.5", "click PanelAskForLives/ButtonBuy", "run 0.5");
		Assert.True(IsOpen("PanelShop"));
		Assert.Equal(4, GameManager.Instance.GetLives());
		Do("click PanelShop/ButtonClose", "click PanelAskForLives/ButtonClose", "run 1");

		StartLevel(11);
		Do("click Booster4", "run 0.5", "click PanelBuyBooster/ButtonBuy", "run 0.5");
		Assert.True(IsOpen("PanelShop"));
		Do("click PanelShop/ButtonClose", "click PanelBuyBooster/ButtonClose", "run 1");
		RunOutOfMoves();
		// Continuing also needs coins: the shop opens and the moves stay at 0.
		Do("click PanelContinue/ButtonContinue", "run 0.5");
		Assert.True(IsOpen("PanelShop"));
		Assert.Equal(0, Mission.GetMovesLeft());

		Assert.Equal(coins, Coins);
		Assert.Equal(new[] { 0, 0 }, new[] { GameManager.Instance.GetStartBoostLeft(3), GameManager.Instance.GetBoostLeft(4) });
	}
}
