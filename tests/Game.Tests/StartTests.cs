using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start as the host runs it: boot, the loading screen, the map, level 1's info, Play, and a
/// first move on the board.
/// </summary>
public class StartTests : Play
{
	static string Board() => string.Join(",", Engine.FindAll<Cell>().Where(c => c.m_Tile).Select(c => c.name + c.m_Tile.m_Color));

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
		// The first day's gift has paid its 10 coins.
		Assert.Equal("110", Engine.FindAll<UICoinBar>().Single().m_CoinText.text);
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
		string before = Board();
		// Row 3 holds two candies of colour 0 at columns 5 and 6; the one below column 4 moves up.
		Do("drag Cell(4,4) up", "run 4");
		Assert.NotEqual(before, Board());
		Assert.True(mission.GetScore() > 0);
		Assert.Equal(moves - 1, mission.GetMovesLeft());
	}
}
