using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tools as the host starts them: the play test and the stress test by their switches, the
/// analytics report over the analytics file after play, the level editor and its saved level.
/// </summary>
public class ToolTests : Play
{
	[Fact]
	public void PlayTestAutoplaysTheLevelUntilWonFromItsFullOrdersAndShowsTheMoves()
	{
		Game.Boot(playtest: true);
		Do("run 7", "click PanelDailyGift/ButtonClose", "run 0.5");
		StartLevel(1);
		UnityEngine.UI.Text dashboard = Engine.Find("TestingDashboard/Text").GetComponent<UnityEngine.UI.Text>();
		// A run starts as the dashboard counts the one before, won, and the level loaded again; its
		// orders are set before its first move.
		for (string run = dashboard.text; !run.StartsWith("RUN: 20\r"); Engine.Step())
		{
			if (dashboard.text == run) continue;
			run = dashboard.text;
			Do("run 0.9");
			Assert.Equal(new[] { "0:8", "1:8" }, Engine.FindAll<Order>().Where(o => o.gameObject.activeInHierarchy).Select(o => o.GetColor() + ":" + o.GetQuantity()).OrderBy(o => o));
		}
		Assert.Equal("RUN: 20\r\nMoves min: 2\r\nMoves max: 8\r\nMoves average: 3\r\n", dashboard.text);
	}

	[Fact]
	public void StressTestPlaysLevelAfterLevelThroughTheMap()
	{
		Game.Boot(stress: true);
		Do("run 15");
		Assert.Equal(new[] { "Level: 1", "Level: 2" }, Engine.Log.Where(l => l.StartsWith("Level: ")));
		Assert.Contains("Unload: ProgMap", Engine.Log);
	}

	[Fact]
	public void AnalyticsReportCountsTheWinOfAPlay()
	{
		ToMap();
		StartLevel(1);
		PlayToEnd();
		Do("analysis");
		Assert.Contains("Level 1 played: 1, win: 1, lose: 0, giveup: 0, rebuy: 0", Engine.Log);
		Assert.Contains("Level 1 continuedAsk: 0", Engine.Log);
	}

	[Fact]
	public void EditorSavesALevelThatLoadsBackEqualAndPlays()
	{
		string file = Path.Combine(CopyResources(), "level", "3.json");
		Game.Boot(editLevel: 3);
		// A way over the cell made invalid at (3,6), its entry placed before its exit.
		Do("run 1", "edit TILE JAM", "touch Cell(4,4)", "edit CELL CELL_INVALID", "touch Cell(0,0)", "touch Cell(3,6)", "edit FISH 2 2", "touch Cell(1,1)",
			"edit FISH 1 2", "touch Cell(1,1)", "edit WAYOUT 1", "touch Cell(2,2)", "touch Cell(2,2)", "edit WAYIN 2", "touch Cell(4,6)",
			"edit WAYOUT 2", "touch Cell(2,6)", "save " + file);
		string saved = File.ReadAllText(file);
		LevelInfo li = LevelInfo.LoadFromJson(saved);
		Assert.Equal((TileType.JAM, CellType.CELL_INVALID, 0), (li.m_TileType[40], li.m_CellType[0], li.m_SaveZoneList.Count));
		Assert.Equal((1, 1, 1, 2), (li.m_FishLish.Single().row, li.m_FishLish[0].col, li.m_FishLish[0].width, li.m_FishLish[0].height));
		Assert.Equal(22, li.m_LevelTarget.m_Moves);

		Game.Boot(editLevel: 3);
		Do("run 1", "save " + file);
		Assert.Equal(saved, File.ReadAllText(file));

		ToMap(3);
		StartLevel(3);
		Assert.Equal(TileType.JAM, CellAt(4, 4).m_Tile.m_Type);
		Assert.True(CellAt(0, 0).IsInvalid());
		Assert.Same(CellAt(4, 6), CellAt(2, 6).Down);
		// Row 5 holds colour 4 at columns 3 and 4; the one at column 6 moves left.
		Do("drag Cell(5,6) left", "run 3");
		Assert.Equal(21, GameManager.Instance.MissionMgrInstance.GetMovesLeft());
	}
}
