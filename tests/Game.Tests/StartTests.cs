using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start as the host runs it: boot, the loading screen, the map, level 1's info, Play, and a
/// first move on the board.
/// </summary>
public class StartTests : Fresh
{
	readonly Commands m_Commands = new Commands(new StringWriter());

	void Do(params string[] lines)
	{
		foreach (string line in lines) Assert.True(m_Commands.Execute(line), line);
		Assert.Empty(Engine.Errors);
	}

	static Tile TileAt(int row, int col) => Engine.Find("Cell(" + row + "," + col + ")")?.GetComponent<Cell>().m_Tile;

	static int ColorAt(int row, int col)
	{
		Tile t = row < 0 || col < 0 || row >= 9 || col >= 9 ? null : TileAt(row, col);
		return t != null && t.m_Type == TileType.COLOR ? t.m_Color : -1;
	}

	/// <summary>A swap of two plain candies that lines up three of a colour: the cell and the direction.</summary>
	static (string cell, string dir) FindMove()
	{
		(int dr, int dc, string name)[] dirs = { (0, 1, "right"), (1, 0, "down") };
		for (int r = 0; r < 9; r++)
			for (int c = 0; c < 9; c++)
				foreach (var d in dirs)
				{
					int a = ColorAt(r, c), b = ColorAt(r + d.dr, c + d.dc);
					if (a < 0 || b < 0 || a == b) continue;
					if (Lines(r + d.dr, c + d.dc, a, r, c) || Lines(r, c, b, r + d.dr, c + d.dc)) return ("Cell(" + r + "," + c + ")", d.name);
				}
		return (null, null);
	}

	/// <summary>Whether a candy of this colour moved to (row, col) from (fromRow, fromCol) makes a line of three.</summary>
	static bool Lines(int row, int col, int color, int fromRow, int fromCol)
	{
		int Same(int dr, int dc)
		{
			int n = 0;
			for (int r = row + dr, c = col + dc; (r != fromRow || c != fromCol) && ColorAt(r, c) == color; r += dr, c += dc) n++;
			return n;
		}
		return Same(0, 1) + Same(0, -1) >= 2 || Same(1, 0) + Same(-1, 0) >= 2;
	}

	[Fact]
	public void BootLeadsThroughTheMapAndLevelOneToAFirstMove()
	{
		Game.Boot();
		Do("run 1");
		UILoadingScene loading = Engine.FindAll<UILoadingScene>().Single();
		Assert.Contains(loading.m_TipText.m_Text, GlobalConfig.sTipString);

		Do("run 6");
		Assert.Equal(new[] { "ProgMap" }, Engine.LoadedScenes);
		Assert.Equal("5", Engine.FindAll<UILivesBar>().Single().m_UITextLives.text);
		Assert.Equal("100", Engine.FindAll<UICoinBar>().Single().m_CoinText.text);
		Assert.Equal(1, GameManager.Instance.GetCurrentLevel());

		Do("click PanelDailyGift/ButtonClose", "run 0.5", "touch Level1", "run 0.5");
		UILevelInfo info = Engine.FindAll<UILevelInfo>().Single(i => i.gameObject.activeInHierarchy);
		Assert.Equal("Level 1", info.m_LevelText.m_Text);
		Assert.Equal("Complete 2 orders!", info.m_ModeDesText.text);

		Do("click PanelLevelInfo/ButtonPlay", "run 1");
		Assert.Equal(new[] { "LoadingScene" }, Engine.LoadedScenes);
		Do("run 7");
		Assert.Equal(new[] { "PlayScene" }, Engine.LoadedScenes);
		Assert.Equal(4, GameManager.Instance.GetLives());
		Do("click Tutorial11", "run 1");

		MissionManager mission = GameManager.Instance.MissionMgrInstance;
		int moves = mission.GetMovesLeft();
		string before = string.Join(",", Enumerable.Range(0, 81).Select(i => ColorAt(i / 9, i % 9)));
		var (cell, dir) = FindMove();
		Assert.NotNull(cell);
		Do("drag " + cell + " " + dir, "run 4");
		Assert.NotEqual(before, string.Join(",", Enumerable.Range(0, 81).Select(i => ColorAt(i / 9, i % 9))));
		Assert.True(mission.GetScore() > 0);
		Assert.Equal(moves - 1, mission.GetMovesLeft());
	}
}
