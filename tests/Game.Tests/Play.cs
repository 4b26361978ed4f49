using System.IO;
using System.Linq;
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

	protected static Cell CellAt(int row, int col) => Engine.Find("Cell(" + row + "," + col + ")").GetComponent<Cell>();
}
