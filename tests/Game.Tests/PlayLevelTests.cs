using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// A level played to its end as the host runs it: swaps and matches, hints and shuffles,
/// the special candies and their combos, a board piece, a win, and losses with and without the
/// continue, with the result panel's buttons and the lives.
/// </summary>
public class PlayLevelTests : Play
{
	static readonly Dictionary<string, TileType> Kinds = new Dictionary<string, TileType>
	{
		{ "c", TileType.COLOR }, { "h", TileType.HORIZONAL }, { "v", TileType.VERTICAL }, { "w", TileType.WRAPPED },
		{ "**", TileType.BOMB }, { "K1", TileType.CREAMCAKE_1 }, { "CO", TileType.CHOCOLATE },
	};

	static MissionManager Mission => GameManager.Instance.MissionMgrInstance;

	/// <summary>
	/// Sets the board's tiles from rows of README tile codes. ".." (or a row too short) keeps colour
	/// (r + 2c) % 5, which makes no match and no move; rows 7 and 8, unless given, hold one spare move
	/// of colour 5 (Cell(7,8) down), so that no shuffle follows a move. Level 1 never drops colour 5.
	/// </summary>
	static void Arrange(params string[] rows)
	{
		string[] spare = { ".. .. .. .. .. .. .. .. c5", ".. .. .. .. .. .. c5 c5" };
		for (int r = 0; r < 9; r++)
		{
			string row = r < rows.Length ? rows[r] : r >= 7 ? spare[r - 7] : "";
			string[] codes = row.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			for (int c = 0; c < 9; c++)
			{
				Tile tile = CellAt(r, c).m_Tile;
				string code = c < codes.Length ? codes[c] : "..";
				if (tile == null) continue;
				if (code == "..") tile.SetTile(TileType.COLOR, (r + 2 * c) % 5);
				else if (Kinds.ContainsKey(code)) tile.SetTile(Kinds[code], 0);
				else tile.SetTile(Kinds[code.Substring(0, 1)], code[1] - '0');
			}
		}
	}

	/// <summary>Runs until the move, its cascades and what follows it are over.</summary>
	void Settle()
	{
		Do("run 0.5");
		for (int i = 0; i < 300 && GameManager.Instance.BoardInstance.IsBoardLockedDuringMove; i++) Do("run 0.1");
	}

	/// <summary>The board as show prints it: row r, column c is at r, 3c.</summary>
	string[] Shown()
	{
		Do("show");
		string[] lines = m_Output.ToString().Split('\n');
		int board = Array.FindLastIndex(lines, l => l.StartsWith("board:"));
		return lines.Skip(board + 1).Take(9).Select(l => l.Substring(2)).ToArray();
	}

	static bool Active(string name) => Engine.Find(name) != null;

	static string Prefs(string key) => Engine.Prefs.FirstOrDefault(kv => kv.Key == key).Value;

	/// <summary>The cells "r,c" given as row and column spans, "4,0-8;0-8,1" for row 4 and column 1.</summary>
	static IEnumerable<string> Cells(string spans)
	{
		foreach (string part in spans.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int[][] s = part.Split(',').Select(p => p.Split('-').Select(int.Parse).ToArray()).ToArray();
			for (int r = s[0][0]; r <= s[0].Last(); r++)
				for (int c = s[1][0]; c <= s[1].Last(); c++)
					yield return r + "," + c;
		}
	}

	[Fact]
	public void SwapsByDragOrTwoTouchesMatchScoreAndRefillAndABadSwapGoesBackFree()
	{
		ToMap();
		StartLevel(1);
		Arrange("", "", "", "", "c5 c5 c0", ".. .. c5");
		Do("drag Cell(5,2) up");
		Settle();
		Assert.Equal(60, Mission.GetScore());
		Assert.Equal(19, Mission.GetMovesLeft());
		Assert.DoesNotContain(Shown(), row => row.Contains(".."));

		Arrange();
		string[] before = Shown();
		Do("drag Cell(4,4) left", "run 1");
		Assert.Equal(before, Shown());
		Assert.Equal(19, Mission.GetMovesLeft());

		Arrange("", "", "", "", "c5 c5 c0", ".. .. c5");
		Do("touch Cell(5,2)", "run 0.2", "touch Cell(4,2)");
		Settle();
		Assert.Equal(120, Mission.GetScore());
		Assert.Equal(18, Mission.GetMovesLeft());
	}

	[Fact]
	public void IdlingShowsAHintAndABoardWithoutAMoveIsShuffled()
	{
		ToMap();
		StartLevel(1);
		// A move restarts the idle time; a second spare move keeps the board from being shuffled.
		Arrange("", "", "", "", "", "", "", ".. .. c5 .. .. .. .. .. c5", "c5 c5 .. .. .. .. c5 c5");
		Do("drag Cell(7,2) down");
		Settle();
		// The hint nudges the two candies of the longest move towards each other: the five in row 4, not the
		// spare move below nor the three that shares two of its candies.
		Arrange("", "", "", ".. .. c5", "c5 c5 .. c5 c5", ".. .. .. .. .. c5");
		Animator up = CellAt(4, 2).m_Tile.GetComponent<Animator>(), down = CellAt(3, 2).m_Tile.GetComponent<Animator>();
		up.SetBool("MissUp", false);
		down.SetBool("MissDown", false);
		Do("run 9");
		Assert.False(up.GetBool("MissUp") || down.GetBool("MissDown"));
		Do("run 1.5");
		Assert.True(up.GetBool("MissUp") && down.GetBool("MissDown"));

		// The top row's match leaves three new candies between chocolate: no move is left.
		Arrange("c5 c5 CO CO", "CO CO c5 CO", "", "", "", "", "", "..", "..");
		GameObject scrambler = GameManager.Instance.BoardInstance.transform.Find("Scrambler").gameObject;
		bool shuffled = false;
		Do("drag Cell(1,2) up");
		for (int i = 0; i < 600 && !shuffled; i++, Engine.Step()) shuffled = scrambler.activeSelf;
		Assert.True(shuffled);
		string[] before = Shown();
		Settle();
		Assert.NotEqual(before.Skip(3), Shown().Skip(3));
	}

	[Theory]
	[InlineData("", "c5 c5 c5 .. c5", "", "Cell(4,4) left", "h5")]
	[InlineData("", "c5 c5 .. c5", ".. .. c5", "Cell(5,2) up", "v5")]
	[InlineData(".. .. c5", "c5 c5", ".. .. c5\n.. .. c5", "Cell(3,2) down", "w5")]
	[InlineData(".. .. c5", "c5 c5 .. c5 c5", "", "Cell(3,2) down", "**")]
	[InlineData("", "c5 c5", "c5 .. c5", "Cell(5,2) left", "h")]
	public void FourInALineAnLOrT5AndASquareMakeTheirSpecialCandies(string row3, string row4, string below, string drag, string made)
	{
		ToMap();
		StartLevel(1);
		Arrange(new[] { "", "", "", row3, row4 }.Concat(below.Split('\n')).ToArray());
		Do("drag " + drag);
		Settle();
		// A line of 4 is striped along the swap; the square's butterfly flies to a candy and stripes it.
		Assert.Single(string.Join(" ", Shown()).Split(' '), code => code.StartsWith(made));
	}

	[Theory]
	[InlineData(".. .. c5", "c5 h5", "Cell(3,2) down", "4,0-8", -1)]
	[InlineData(".. .. c5", "c5 v5", "Cell(3,2) down", "0-8,1;4,0;4,2", -1)]
	[InlineData(".. .. c5", "c5 w5", "Cell(3,2) down", "3-5,0-2", -1)]
	[InlineData("", ".. .. **", "Cell(4,2) right", "4,2", 0)]
	[InlineData("", ".. .. h5 h5", "Cell(4,2) right", "4,0-8;0-8,3", -1)]
	[InlineData("", ".. .. h5 w3", "Cell(4,2) right", "3-5,0-8;0-8,2-4", -1)]
	[InlineData("", ".. .. w5 w3", "Cell(4,2) right", "2-6,1-5", -1)]
	[InlineData("", ".. .. ** **", "Cell(4,2) right", "0-8,0-8", -1)]
	public void SpecialCandiesAndTheirCombosExplodeTheirOwnWay(string row3, string row4, string drag, string spans, int colour)
	{
		ToMap();
		StartLevel(1);
		Arrange("", "", "", row3, row4);
		// A rainbow swapped with a candy takes every candy of that colour.
		IEnumerable<string> expected = Cells(spans).Concat(Engine.FindAll<Cell>()
			.Where(c => c.m_Tile && c.m_Tile.IsCandy() && c.m_Tile.m_Color == colour).Select(c => c.m_Pos.row + "," + c.m_Pos.col)).ToList();
		Do("drag " + drag);
		List<string> blast = new List<string>();
		for (int frame = 0, still = 0; frame < 300 && still < 10; frame++, Engine.Step())
		{
			List<string> empty = Engine.FindAll<Cell>().Where(c => !c.m_Tile).Select(c => c.m_Pos.row + "," + c.m_Pos.col).ToList();
			still = empty.Count > blast.Count ? 0 : blast.Count > 0 ? still + 1 : 0;
			if (empty.Count > blast.Count) blast = empty;
		}
		Assert.Equal(expected.Distinct().OrderBy(c => c), blast.OrderBy(c => c));
	}

	[Fact]
	public void ABoardNarrowerThanItIsHighPlaysToItsEnd()
	{
		// Level 1 without its last two columns: 7 columns in 9 rows.
		JsonObject level = LevelFile(1);
		level["m_Width"] = 7;
		foreach (string list in new[] { "m_CellType", "m_TileType", "m_TileColor", "m_TileLevel", "m_UpperTileType" })
			level[list] = new JsonArray(level[list].AsArray().Where((v, i) => i % 9 < 7).Select(v => v.DeepClone()).ToArray());
		level["m_SpawnerList"] = new JsonArray(level["m_SpawnerList"].AsArray().Where(s => (int)s["col"] < 7).Select(s => s.DeepClone()).ToArray());
		CopyResources(("1", level.ToJsonString()));
		ToMap();
		StartLevel(1);
		Assert.All(Shown(), row => Assert.Equal(7, row.Split(' ').Length));
		PlayToEnd();
		Assert.True(Active("PanelResult"));
	}

	[Fact]
	public void TilesFallThroughAWayIntoItsEntry()
	{
		// Level 17: a way leads from (3,4) over the missing cell (4,4) into (5,4).
		ToMap(17);
		StartLevel(17);
		Arrange("", "", "", "", "", ".. .. .. .. c5", ".. .. .. .. c5", ".. .. .. c5 .. .. .. .. c5");
		Tile[] above = Enumerable.Range(0, 4).Select(r => CellAt(r, 4).m_Tile).ToArray();
		Do("drag Cell(7,3) right");
		Settle();
		Assert.Equal(above, new[] { 3, 5, 6, 7 }.Select(r => CellAt(r, 4).m_Tile));
	}

	[Fact]
	public void AWinTurnsMovesLeftIntoABonusSavesStarsAndScoreAndAtLevel6UnlocksTheBoosters()
	{
		// Level 6 orders 4 cream cakes and 12 candies of colour 4; two wrapped candies clear 5 x 5.
		ToMap(6);
		StartLevel(6);
		Arrange("", "", ".. c4 c4 c4 c4 c4", ".. K1 c4 c4 c4 K1", ".. c4 w4 w4 c4 c4", ".. K1 c4 c4 c4 K1", ".. c4 c4 c4 c4 c4");
		Do("drag Cell(4,2) right", "run 0.5");
		Assert.Equal(29, Mission.GetMovesLeft());
		for (int i = 0; i < 120 && !Active("PanelResult"); i++) Do("run 1");
		Assert.Equal(0, Mission.GetMovesLeft());
		Assert.True(Mission.GetScore() >= 29 * ScoreConfig.MOVE_LEFT);
		Assert.True(Active("Win/ButtonNext"));
		Assert.Equal(new[] { "2", Mission.GetScore().ToString(), "7", "1", "1", "1", "1", "1", "5" },
			new[] { "LevelStar6", "LevelScore6", "CurrentLevel", "UnlockBoost", "Booster1", "Booster2", "Booster3", "Booster4", "Lives" }.Select(Prefs));
	}

	[Fact]
	public void AWinOnTheLastMoveSetsOffEveryStripedCandyLeftThreeAtATime()
	{
		ToMap(6);
		StartLevel(6);
		while (Mission.GetMovesLeft() > 1) Mission.DecreseMove();
		// Four striped candies outside the wrapped candies' blast, in columns of their own.
		Arrange("v5 .. .. .. .. .. v5 .. v5", "", ".. c4 c4 c4 c4 c4", ".. K1 c4 c4 c4 K1", ".. c4 w4 w4 c4 c4", ".. K1 c4 c4 c4 K1", ".. c4 c4 c4 c4 c4",
			".. .. v5");
		Do("drag Cell(4,2) right");
		for (int i = 0; i < 120 && !Active("PanelResult"); i++) Do("run 1");
		Assert.True(Active("Win/ButtonNext"));
		Assert.DoesNotContain(string.Join(" ", Shown()).Split(' '), code => code.Length == 2 && "vhw".Contains(code[0]));
	}

	[Fact]
	public void AWinWithMoreMovesLeftThanCandiesStillEnds()
	{
		// Level 6 with 90 moves, won by the first.
		JsonObject level = LevelFile(6);
		level["m_LevelTarget"]["m_Moves"] = 90;
		CopyResources(("6", level.ToJsonString()));
		ToMap(6);
		StartLevel(6);
		Arrange("", "", ".. c4 c4 c4 c4 c4", ".. K1 c4 c4 c4 K1", ".. c4 w4 w4 c4 c4", ".. K1 c4 c4 c4 K1", ".. c4 c4 c4 c4 c4");
		Do("drag Cell(4,2) right");
		for (int i = 0; i < 300 && !Active("PanelResult"); i++) Do("run 1");
		Assert.True(Active("Win/ButtonNext"));
		Assert.Equal(0, Mission.GetMovesLeft());
	}

	/// <summary>Spends all moves but the last, which the spare move then uses up.</summary>
	void RunOutOfMoves()
	{
		while (Mission.GetMovesLeft() > 1) Mission.DecreseMove();
		Arrange();
		Do("drag Cell(7,8) down");
		Settle();
		Do("run 0.5");
	}

	[Fact]
	public void OutOfMovesTheContinueTakes20CoinsForMoreMovesThenTheLossCostsTheLifeAndReplayStartsAgain()
	{
		ToMap();
		StartLevel(1);
		RunOutOfMoves();
		Assert.Equal("+5 moves for 20 coins", Engine.Find("PanelContinue/Text").GetComponent<UnityEngine.UI.Text>().text);
		// A move is left on the board, so the moves added need no shuffle.
		Arrange();
		Do("click PanelContinue/ButtonContinue", "run 1");
		Assert.False(Active("PanelContinue"));
		Assert.Equal(5, Mission.GetMovesLeft());
		Assert.Equal("90", Prefs("Coin"));

		// The second time the moves run out, the level is lost without a further offer.
		RunOutOfMoves();
		Do("run 2");
		Assert.False(Active("PanelContinue"));
		Assert.True(Active("Lose/ButtonReplay"));
		Assert.Equal("4", Prefs("Lives"));
		Assert.True(Engine.Find("Live5").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("LiveBreak"));

		Do("click Lose/ButtonReplay", "run 0.5");
		Assert.True(Active("PanelLevelInfo"));
		Do("click PanelLevelInfo/ButtonPlay", "run 9");
		Assert.Equal(new[] { "PlayScene" }, Engine.LoadedScenes);
		Assert.Equal(20, Mission.GetMovesLeft());
		Assert.Equal("3", Prefs("Lives"));
	}
}
