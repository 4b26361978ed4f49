using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the game as a player does, through the host's own boot, scenes and commands.
/// </summary>
public abstract class Play : Fresh
{
	protected readonly StringWriter m_Output = new StringWriter();
	protected readonly Commands m_Commands;

	protected Play()
	{
		m_Commands = new Commands(m_Output);
	}

	/// <summary>Runs host commands; each must be known and the game must throw nothing.</summary>
	protected void Do(params string[] lines)
	{
		foreach (string line in lines) Assert.True(m_Commands.Execute(line), line + "\n" + m_Output);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>Boots to the map, the player having reached this level; the first day's gift is closed.</summary>
	protected void ToMap(int currentLevel = 1)
	{
		if (currentLevel > 1) PlayerPrefs.SetInt("CurrentLevel", currentLevel);
		Game.Boot();
		Do("run 7");
		if (Engine.Find("PanelDailyGift") != null) Do("click PanelDailyGift/ButtonClose", "run 0.5");
	}

	/// <summary>From the map into a level: its info, Play, the loading screen, and its tutorial closed.</summary>
	protected void StartLevel(int level)
	{
		Do("touch Level" + level, "run 0.5", "click PanelLevelInfo/ButtonPlay", "run 8");
		UITutorial tutorial = Engine.FindAll<UITutorial>().FirstOrDefault(t => t.IsOn());
		if (tutorial != null)
		{
			foreach (Transform step in tutorial.transform)
				if (step.gameObject.activeSelf) Engine.Click(step.GetComponent<Button>());
			Do("run 1");
		}
	}

	/// <summary>
	/// The game's resources copied to the test folder and used from there until the test ends, with
	/// each level file given (its number and text) written over its copy; returns the folder.
	/// </summary>
	protected string CopyResources(params (string level, string json)[] levels)
	{
		string root = Path.Combine(m_Dir, "Resources");
		foreach (string f in Directory.GetFiles(Engine.ResourcesRoot, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(root, Path.GetRelativePath(Engine.ResourcesRoot, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		foreach (var (level, json) in levels) File.WriteAllText(Path.Combine(root, "level", level + ".json"), json);
		Engine.ResourcesRoot = root;
		return root;
	}

	/// <summary>The game's level file of that number, to be changed and given to CopyResources.</summary>
	protected static JsonObject LevelFile(int level) => JsonNode.Parse(File.ReadAllText(Path.Combine(Engine.ResourcesRoot, "level", level + ".json"))).AsObject();

	/// <summary>What `show` prints now.</summary>
	protected string Show()
	{
		int from = m_Output.ToString().Length;
		Do("show");
		return m_Output.ToString().Substring(from);
	}

	/// <summary>A plain greedy player: the swap making the longest lines of candies, lowest rows first, until the result panel shows.</summary>
	protected void PlayToEnd()
	{
		Board b = GameManager.Instance.BoardInstance;
		int Color(int r, int c)
		{
			Cell cell = r < 0 || c < 0 || r >= b.m_Height || c >= b.m_Width ? null : CellAt(r, c);
			return cell != null && cell.m_Tile != null && !cell.IsBlock() && cell.m_Tile.IsCandy() ? cell.m_Tile.m_Color : -1;
		}
		int Line(int r, int c, int dr, int dc, int color, (int, int) skip)
		{
			int n = 0;
			for (int k = 1; (r + k * dr, c + k * dc) != skip && Color(r + k * dr, c + k * dc) == color; k++) n++;
			return n;
		}
		for (int move = 0; move < 60 && Engine.Find("PanelResult") == null; move++)
		{
			string best = "run 2";
			int bestScore = 0;
			for (int r = b.m_Height - 1; r >= 0; r--)
				for (int c = 0; c < b.m_Width; c++)
					foreach (var (dr, dc, dir) in new[] { (0, 1, "right"), (-1, 0, "up") })
					{
						int a = Color(r, c), n = Color(r + dr, c + dc), score = 0;
						if (a < 0 || n < 0) continue;
						// Each candy at the other's place, its lines not counting its old place.
						foreach (var (pr, pc, color, from) in new[] { (r, c, n, (r + dr, c + dc)), (r + dr, c + dc, a, (r, c)) })
						{
							int h = 1 + Line(pr, pc, 0, -1, color, from) + Line(pr, pc, 0, 1, color, from);
							int v = 1 + Line(pr, pc, -1, 0, color, from) + Line(pr, pc, 1, 0, color, from);
							score += (h >= 3 ? h : 0) + (v >= 3 ? v : 0);
						}
						if (score > bestScore) (bestScore, best) = (score, "drag Cell(" + r + "," + c + ") " + dir);
					}
			Do(best, "run 3");
		}
	}

	protected static Cell CellAt(int row, int col) => Engine.Find("Cell(" + row + "," + col + ")").GetComponent<Cell>();
}
