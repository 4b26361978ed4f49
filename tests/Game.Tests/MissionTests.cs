using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The missions on their level files, started from the map as a player starts them: fish, cookies,
/// the queen, the chicken run and the Cheshire cat; their counters in show, the win at the target
/// and the loss when the moves run out.
/// </summary>
public class MissionTests : Play
{
	static MissionManager Mission => GameManager.Instance.MissionMgrInstance;

	/// <summary>From the map (the event map for an event level) into the level.</summary>
	void Enter(int level, bool isEvent = false)
	{
		ToMap(isEvent ? 1 : level);
		if (isEvent) Do("click ButtonEvent", "run 0.5", "click PanelEventPopup/ButtonGo", "run 8");
		StartLevel(level);
	}

	static void Set(TileType type, int color, params (int r, int c)[] cells)
	{
		foreach ((int r, int c) in cells) CellAt(r, c).m_Tile.SetTile(type, color);
	}

	/// <summary>
	/// Rows 5 to 7 cleared by one move: striped candies across them, set off by a vertical striped
	/// candy of column 2 that the move lines up with two candies of its colour in row 2.
	/// </summary>
	void ClearRowsFiveToSeven()
	{
		Set(TileType.HORIZONAL, 1, (5, 2), (6, 2), (7, 2));
		Set(TileType.VERTICAL, 0, (2, 2));
		Set(TileType.COLOR, 0, (2, 3), (1, 4));
		Set(TileType.COLOR, 2, (2, 4), (2, 1), (3, 4), (0, 4));
		Do("drag Cell(1,4) down", "run 8");
	}

	/// <summary>A line of three in row 0 by moving the candy at row 1, column 2 up.</summary>
	void PlainMove()
	{
		Set(TileType.COLOR, 5, (0, 0), (0, 1), (1, 2));
		Set(TileType.COLOR, 4, (0, 2), (0, 3));
		Do("drag Cell(1,2) up", "run 6");
	}

	/// <summary>Level 18 with its cat's countdown at one: the next move brings the cat's order.</summary>
	int CheshireOrderColor()
	{
		Enter(18);
		Set(TileType.CHESIRE, 1, (2, 4));
		Assert.Contains("Tile(Clone)/Label: 1", Show());
		PlainMove();
		Assert.True(Mission.IsInChesireMode());
		Assert.Contains("CheshireMode/Dishes/Order/Quantity: 10", Show());
		return Mission.m_CheshireMode.m_Order.GetColor();
	}

	/// <summary>Rows 5 to 7 get 16 candies of the colour, in no line of three.</summary>
	static void Paint(int color)
	{
		for (int r = 5; r <= 7; r++)
			for (int c = 0; c < 9; c++)
				Set(TileType.COLOR, (c + r) % 3 == 0 ? (color + 3) % 6 : color, (r, c));
	}

	/// <summary>After that many seconds the result panel is open: whether it tells a win.</summary>
	bool Won(int seconds)
	{
		Do("run " + seconds);
		Assert.Contains("popups: PanelResult", Show());
		return Engine.FindAll<UIPanelResult>().Single().m_WinObject.activeInHierarchy;
	}

	[Fact]
	public void AGiftBoxOrderQueuedBehindTheFirstThreeTakesTheSlotTheFirstOrderFrees()
	{
		JsonObject level = LevelFile(1);
		level["m_LevelTarget"]["m_TypeNeed"] = new JsonArray(5, 0, 1, 9);
		level["m_LevelTarget"]["m_TypeQuantity"] = new JsonArray(3, 8, 8, 1);
		CopyResources(("1", level.ToJsonString()));
		Enter(1);
		PlainMove();
		Assert.Equal(TileType.GIFT_BOX, Engine.Find("Orders/Order1").GetComponent<Order>().GetType());
	}

	[Fact]
	public void FishFreedFromTheIceAreEatenAndTheLevelIsWon()
	{
		Enter(8);
		Assert.Contains("OrderBar/StyleText: 3", Show());
		// Two fish lie under cleared ice already; a line over the third frees all of them.
		foreach ((int r, int c) in new[] { (1, 6), (2, 6), (5, 3), (5, 4), (6, 3), (6, 4) }) CellAt(r, c).SetCell(CellType.CELL_NORMAL);
		Set(TileType.COLOR, 0, (1, 0), (1, 2), (2, 1));
		Set(TileType.COLOR, 3, (1, 1), (0, 1), (3, 1));
		Do("drag Cell(2,1) up", "run 4");
		Assert.Contains("OrderBar/StyleText: 0", Show());
		Assert.True(Won(30));
	}

	[Fact]
	public void CrackedCookiesFlyToTheDishAndTheLevelIsWon()
	{
		Enter(10);
		Assert.Contains("CookieDish/Cookie/Quantity: 15", Show());
		// The three whole cookies in the middle are cracked once already.
		foreach (int c in new[] { 3, 4, 5 }) CellAt(6, c).SetCell(CellType.CELL_COOKIE1);
		ClearRowsFiveToSeven();
		Assert.Contains("CookieDish/Cookie/Quantity: 0", Show());
		Assert.True(Won(30));
	}

	[Fact]
	public void FriendsFreedFromTheQueenFlyToTheirAvatarsAndTheLevelIsWon()
	{
		Enter(15);
		string shown = Show();
		Assert.Contains("OrderBar/StyleText: 3", shown);
		Assert.Contains("Boss/GreenLeft: 5", shown);
		Assert.Contains("Boss/RedLeft: 8", shown);
		ClearRowsFiveToSeven();
		shown = Show();
		Assert.Contains("OrderBar/StyleText: 0", shown);
		// Rows 5 to 7 held all the green jelly and half the red.
		Assert.Contains("Boss/GreenLeft: 0", shown);
		Assert.True(Mission.m_BossMode.GetRedLeft() <= 4);
		// The bar moves to the red jelly's share.
		Assert.Equal(1f, Mission.m_BossBar.m_Target);
		Assert.True(Won(30));
	}

	[Fact]
	public void ChickensFallAsTheWayClearsRunThePathHomeAndTheLevelIsWon()
	{
		Enter(1, true);
		Assert.Contains("ChickenOrder/Order/Foo/Text: 2", Show());
		// Rows 4 to 7 cleared: the chickens of row 1 fall next to the path of rows 6 to 8 and run
		// along it to the target.
		Set(TileType.HORIZONAL, 1, (4, 2));
		ClearRowsFiveToSeven();
		Do("run 3");
		Assert.Contains("ChickenOrder/Order/Foo/Text: 0", Show());
		Assert.True(Won(30));
	}

	[Fact]
	public void AChickenFallenIntoAWrappedCandysSecondBlastIsSpared()
	{
		Enter(1, true);
		// The wrapped candy under the chicken of column 3 goes off in a line of three; the chicken
		// falls into the blast's middle before the second blast.
		Set(TileType.WRAPPED, 0, (2, 3));
		Set(TileType.COLOR, 0, (2, 2), (3, 4));
		Set(TileType.COLOR, 3, (2, 4));
		Do("drag Cell(3,4) up", "run 8");
		string board = Show();
		Assert.Equal(2, board.Split("CK").Length - 1);
		Assert.Contains("ChickenOrder/Order/Foo/Text: 2", board);
	}

	[Fact]
	public void TheQueenAnswersEachMoveWithoutSpendingOne()
	{
		Enter(15);
		Animator queen = Engine.Find("BossMode/Queen").GetComponent<Animator>();
		PlainMove();
		Assert.True(queen.HasTrigger("Move"));
		Assert.Equal(27, Mission.GetMovesLeft());
	}

	[Fact]
	public void TheCheshireOrderFedFromMatchedCandiesGivesTheLevelBack()
	{
		int color = CheshireOrderColor();
		Paint(color);
		ClearRowsFiveToSeven();
		Assert.False(Mission.IsInChesireMode());
		string shown = Show();
		Assert.DoesNotContain("CheshireMode/Dishes", shown);
		Assert.Contains("Orders/Order1/Quantity", shown);
	}

	[Theory]
	[InlineData(8, "FishMode/Flamingo3", "Fail")]
	[InlineData(10, "CookieMode/Twin", "Fail")]
	[InlineData(15, "BossMode/Queen", "Lost")]
	[InlineData(0, "ChickenMode/Chicken", "Lost")]
	[InlineData(18, "GuestMode/Guest1", "Fail")]
	public void RunningOutOfMovesLosesWithTheModesDisappointment(int level, string who, string trigger)
	{
		// 0: the event level 1, its moves all played in row 0, over the chickens; 18 with the
		// Cheshire cat's order open.
		if (level == 0) Enter(1, true);
		else if (level == 18) CheshireOrderColor();
		else Enter(level);
		while (Mission.GetMovesLeft() > 1)
			if (level == 0) PlainMove(); else Mission.DecreseMove();
		PlainMove();
		Assert.Contains("popups: PanelContinue", Show());
		Do("click PanelContinue/ButtonClose");
		Assert.False(Won(4));
		if (level == 0) Assert.Contains("ChickenOrder/Order/Foo/Text: 2", Show());
		Assert.True(Engine.Find(who).GetComponentInChildren<Animator>().HasTrigger(trigger));
	}
}
