using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The map and what hangs off it, run as a player runs them: the loading screen, the online
/// settings, the map, the level info, the settings, the daily gift and quests, free stuff and the
/// review prompt, the event map and the notifications.
/// </summary>
public class MapTests : Play
{
	/// <summary>The planned notifications' ids, in order.</summary>
	string Notes() => !File.Exists(NotesPath) ? "" : string.Join(",", Regex.Matches(File.ReadAllText(NotesPath), "\"id\": (\\d+)").Select(m => m.Groups[1].Value));

	string NotesPath => Path.Combine(m_Dir, "notifications.json");

	/// <summary>Seconds from now to the planned full-lives notification.</summary>
	double FullLivesIn()
	{
		string time = Regex.Match(File.ReadAllText(NotesPath), "\"id\": 1,[^}]*\"fireTime\": \"([^\"]+)\"").Groups[1].Value;
		return (DateTime.Parse(time, CultureInfo.InvariantCulture) - DateTime.Now).TotalSeconds;
	}

	static string Pref(string key) => Engine.Prefs.FirstOrDefault(kv => kv.Key == key).Value;

	/// <summary>Wins the level being played as a plain greedy player does, then presses Next and waits on the map.</summary>
	void Win()
	{
		PlayToEnd();
		Do("click Win/ButtonNext", "run 8");
	}

	[Fact]
	public void LoadingScreenShowsATipWithItsPictureAndSwitchesWhenTheTexturesAreDone()
	{
		Game.Boot();
		Do("run 0.1");
		Assert.Contains("LoadingBar: 0%", Show());
		Do("run 1");
		UILoadingScene loading = Engine.FindAll<UILoadingScene>().Single();
		int tip = Array.IndexOf(GlobalConfig.sTipString, loading.m_TipText.m_Text);
		Assert.Contains("Tutorial: picture Tutorial/tip" + (tip + 1), Show());
		// The map is loaded but held back until the 2 seconds and the textures are done.
		Assert.Contains("LoadingBar: 100%", m_Output.ToString());
		Assert.Equal(new[] { "LoadingScene" }, Engine.LoadedScenes);
		Do("run 6", "click PanelDailyGift/ButtonClose", "run 0.5");
		Assert.Contains("textures: Spine/Map, Spine/Avatar\n", Show());
		// To a level: its mode's textures loaded, the map's released but the first, which stays.
		Do("touch Level1", "run 0.5", "click PanelLevelInfo/ButtonPlay", "run 1");
		Assert.Equal(new[] { "LoadingScene" }, Engine.LoadedScenes);
		Assert.Contains("textures: Spine/Map, Spine/Alice, Spine/Guests\n", Show());
		Do("run 7");
		Assert.Equal(new[] { "PlayScene" }, Engine.LoadedScenes);
	}

	[Fact]
	public void OnlineSettingsChangeTheAdsAndAMissingOrBrokenFileLeavesTheDefaults()
	{
		PlayerPrefs.SetInt("CurrentLevel", 5);
		// The shipped file holds the plain values: ads from level 6.
		Game.Boot();
		Do("run 0.1");
		Assert.Contains("Found ... ==>watchtocontinue=1\nshowads=1\nadsinterval=2\nminLevel=6\nfirstAdsOverride=1\n<==", Engine.Log);
		Assert.False(GameManager.Instance.IsAllowAds());
		string folder = Path.Combine(m_Dir, "www", "config.example", "Config"), file = Path.Combine(folder, "juicyConfig.txt");
		Environment.SetEnvironmentVariable("UNITY_WWW_ROOT", Path.Combine(m_Dir, "www"));
		try
		{
			// Other values: ads from level 5, every third end of a level, none at the first, no video
			// for a continue.
			Directory.CreateDirectory(folder);
			File.WriteAllText(file, "minLevel=5\r\nadsinterval=3\r\nfirstAdsOverride=0\r\nwatchtocontinue=0\r\n");
			Game.Boot();
			Do("run 0.1");
			Assert.True(GameManager.Instance.IsAllowAds());
			Assert.False(GameManager.Instance.IsAllowWatchToContinue());
			Assert.False(GameManager.Instance.IsTimeToShowAds());
			// A page of other text, then no file: the defaults.
			File.WriteAllText(file, "<html>\r\n<body>Not Found</body>\r\n</html>\r\n");
			Game.Boot();
			Do("run 0.1");
			Assert.False(GameManager.Instance.IsAllowAds());
			File.Delete(file);
			Game.Boot();
			Do("run 0.1");
			Assert.Contains("Error .. 404 Not Found", Engine.Log);
			Assert.False(GameManager.Instance.IsAllowAds());
			// A broken number ends the reading, as Unity ends a coroutine that throws: what came
			// before it holds, the rest keeps its default.
			File.WriteAllText(file, "minLevel=5\nadsinterval=x\nfirstAdsOverride=0\n");
			Game.Boot();
			Engine.Run(0.1f);
			Assert.StartsWith("FormatException", Engine.Errors.Single());
			Assert.True(GameManager.Instance.IsAllowAds() && GameManager.Instance.IsTimeToShowAds());
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_WWW_ROOT", null);
		}
	}

	[Fact]
	public void MapShowsTheLevelsAndAfterAWinWalksToTheNewLevelAndOpensIt()
	{
		ToMap();
		string show = Show();
		Assert.Contains("levels: Level1 current, Level2-Level150 locked\navatar: at Level1\n", show);
		Assert.Contains("clouds over: WorldMap, World3, World4, World5, World6, World7, World8, World9, World10\n", show);
		Assert.Contains("LivesBar/Lives: 5\n  Canvas/UIProgMap/LivesBar/Timer: FULL\n  Canvas/UIProgMap/CoinBar/Coin: 110\n", show);

		StartLevel(1);
		Win();
		int stars = GameManager.Instance.GetLevelResult(1);
		show = Show();
		Assert.Contains("popups: PanelLevelInfo\n", show);
		Assert.Contains("PanelLevelInfo/LevelText: Level 2\n", show);
		Assert.Contains("levels: Level1 won " + stars + " stars, Level2 current, Level3-Level150 locked\navatar: at Level2\n", show);

		// Escape closes the open popup; with none open it leaves the game.
		Do("key Escape", "run 0.5");
		Assert.Contains("popups: \n", Show());
		Assert.False(Engine.QuitRequested);
		Do("key Escape");
		Assert.True(Engine.QuitRequested);

		// The buttons show what was saved.
		Game.Boot();
		Do("run 7");
		Assert.Contains("levels: Level1 won " + stars + " stars, Level2 current, Level3-Level150 locked\navatar: at Level2\n", Show());
	}

	[Fact]
	public void LevelInfoShowsTheLevelAndPlaysItOrOffersLivesWhenNoneAreLeft()
	{
		PlayerPrefs.SetInt("StartBoost1", 2);
		PlayerPrefs.SetInt("LevelStar10", 2);
		ToMap(11);
		Do("touch Level10", "run 0.5");
		string show = Show();
		Assert.Contains("PanelLevelInfo/LevelText: Level 10\n  Canvas/PanelLevelInfo/ModeDescription: Crack all the cookies!!\n", show);
		Assert.Contains("StartBoost1/TextLeft: 2\n  Canvas/PanelLevelInfo/StartBoost2/TextLeft: +\n", show);
		Assert.Contains("PanelLevelInfo/MiniMap: picture miniMap01\n", show);
		Assert.Equal(4, Regex.Matches(show, @"PlayerBar/Root/FriendSlot\(Clone\)/Score: \d+").Count);
		Assert.Equal(2, Engine.FindAll<UIStarBar>().Single(b => b.isActiveAndEnabled).m_Stars.Count(s => s.activeSelf));
		Do("click StartBoost1", "run 0.2");
		Assert.DoesNotContain("StartBoost1/TextLeft", Show());
		Do("click PanelLevelInfo/ButtonPlay", "run 8");
		Assert.Equal(new[] { "PlayScene" }, Engine.LoadedScenes);
		Assert.Equal(4, GameManager.Instance.GetLives());
		Assert.Equal(new[] { true, false, false }, Refrigerator.Instance.PreboostSelect);

		// With no life left, Play opens the panel to get lives and stays on the map.
		PlayerPrefs.SetInt("Lives", 0);
		ToMap(11);
		Do("touch Level11", "run 0.5", "click PanelLevelInfo/ButtonPlay", "run 1");
		Assert.Contains("PanelAskForLives", Show());
		Assert.Matches(@"LivesBar/Lives: 0\n  Canvas/UIProgMap/LivesBar/Timer: (20:00|19:5\d)\n", m_Output.ToString());
		Assert.Equal(new[] { "ProgMap" }, Engine.LoadedScenes);
	}

	[Fact]
	public void SettingsSwitchesPersistAndTakeEffect()
	{
		ToMap();
		Do("click ButtonSetting", "run 0.5");
		Assert.Contains("settings: sound on, music on, notifications on, logged out\n", Show());
		Assert.Contains("music: ProgmapBG\n", m_Output.ToString());
		Do("click PanelSetting/ButtonSound", "click PanelSetting/ButtonMusic", "click PanelSetting/ButtonPush", "click PanelSetting/ButtonLogin", "run 0.5");
		Assert.Contains("settings: sound off, music off, notifications off, logged in\n", Show());
		Assert.Contains("music: \n", m_Output.ToString());
		Assert.Equal("", Notes());
		Do("click PanelSetting/ButtonLogout", "run 0.2", "click PanelSetting/ButtonCredit", "run 0.5");
		Assert.Contains("popups: UICredits\n", Show());
		Assert.Equal("0", Pref("Sound"));

		// After a restart the switches show what was saved and the music stays off.
		Game.Boot();
		Do("run 7", "click ButtonSetting", "run 0.5");
		Assert.Contains("settings: sound off, music off, notifications off, logged out\n", Show());
		Assert.Contains("music: \n", m_Output.ToString());
		Do("click PanelSetting/ButtonMusic", "click PanelSetting/ButtonPush", "run 0.2");
		Assert.Contains("music: ProgmapBG\n", Show());
		Assert.Equal("2,3,4,5,6,7", Notes());
	}

	[Fact]
	public void DailyGiftOnANewDayAndQuestRewardsClaimedOnce()
	{
		string yesterday = DailyGift.DayKey(DateTime.Today.AddDays(-1));
		PlayerPrefs.SetString("DailyGiftLastDay", yesterday);
		PlayerPrefs.SetString("DailyGiftDay", yesterday);
		PlayerPrefs.SetInt("DailyGiftDayCount", 2);
		PlayerPrefs.SetString("DailyQuestDay", DailyGift.DayKey(DateTime.Today));
		// Explorer: one of its two new levels.
		PlayerPrefs.SetInt("QuestCollected2", 1);
		Game.Boot();
		Do("run 7");
		string show = Show();
		Assert.Contains("popups: PanelDailyGift\n", show);
		Assert.Contains("Day1/DayOff: Day 1\n  Canvas/PanelDailyGift/Day2/DayOff: Day 2\n  Canvas/PanelDailyGift/Day3/DayOn: Day 3\n  Canvas/PanelDailyGift/Day3/TextAmount: 20\n", show);
		Assert.Contains("CoinBar/Coin: 120\n", show);
		Assert.Equal(new[] { true, true, false }, Engine.FindAll<UIGiftBox>().Take(3).Select(b => b.m_CheckIcon.activeSelf));
		Do("click PanelDailyGift/ButtonClose", "run 0.5");
		Assert.DoesNotContain("NotifIcon/Mark: !", Show());

		StartLevel(1);
		Win();
		Assert.Contains("ButtonDailyQuest/NotifIcon/Mark: !\n", Show());
		Assert.Equal("2", Pref("QuestCollected2"));
		Do("click PanelLevelInfo/ButtonClose", "run 0.5", "click ButtonDailyQuest", "run 0.5");
		Assert.Matches(@"Quest\(Clone\)/Description: Unlock 2 new levels\n  \S+/Progress: 2/2\n", Show());
		Do("click PanelDailyQuest/ButtonClose", "run 0.5", "click ButtonAchievements", "run 0.5", "click ButtonClaim", "run 0.5");
		Assert.Equal(140, GameManager.Instance.GetCoin());
		Assert.Equal("1", Pref("QuestClaimed2"));
		Assert.Equal(ProfileManager.Instance.questManager.AnyToClaim(), Show().Contains("NotifIcon/Mark: !"));
		Do("click PanelAchievements/ButtonClose", "run 0.5", "click ButtonAchievements", "run 0.5");
		Assert.False(Engine.FindAll<UIAchievement>().Single(a => a.m_TextTitle.text == "Explorer").m_ClaimButton.activeSelf);
		// Opened again, the claimed quest is listed last.
		Assert.Equal("Explorer", Engine.FindAll<UIAchievement>().OrderBy(a => a.GetComponent<RectTransform>().anchoredPosition.y).First().m_TextTitle.text);

		// A day missed: the run starts again at day 1.
		string twoDaysAgo = DailyGift.DayKey(DateTime.Today.AddDays(-2));
		PlayerPrefs.SetString("DailyGiftLastDay", twoDaysAgo);
		PlayerPrefs.SetString("DailyGiftDay", twoDaysAgo);
		Game.Boot();
		Do("run 7");
		Assert.Contains("Day1/DayOn: Day 1\n", Show());
	}

	[Fact]
	public void FreeStuffPaysForSharesAndTheFifthWinAsksForAReview()
	{
		ToMap();
		Do("click ButtonFreeStuff", "run 0.5", "click PanelFreeStuff/ButtonLike", "click PanelFreeStuff/ButtonLike", "click PanelFreeStuff/ButtonShare", "run 0.5");
		Assert.Equal(2, Engine.Log.Count(l => l == "OpenURL: https://www.facebook.com/examplestudio/"));
		Assert.Equal(new[] { "1", "1" }, new[] { Pref("FreeStuff0"), Pref("FreeStuff1") });
		Assert.Equal(120, GameManager.Instance.GetCoin());

		// Five wins since the start, the fifth a new level: level 1, three times again, then level 2.
		Do("click PanelFreeStuff/ButtonClose", "run 0.5");
		for (int i = 0; i < 4; i++)
		{
			StartLevel(1);
			Win();
			if (i == 0) Do("click PanelLevelInfo/ButtonClose", "run 0.5");
		}
		StartLevel(2);
		Win();
		Assert.Contains("popups: PanelAskReview\n", Show());
		Do("click PanelAskReview/ButtonRate", "run 0.5");
		Assert.Contains("OpenURL: http://store.example/review", Engine.Log);
		Assert.Equal("1", Pref("ReviewStatus"));
		Assert.Contains("PanelLevelInfo/LevelText: Level 3\n", Show());
	}

	[Fact]
	public void EventMapKeepsItsOwnProgressAndGivesItsPrizeOnce()
	{
		PlayerPrefs.SetInt("HasNewEvent", 0);
		PlayerPrefs.SetInt("CurrentLevelEvent", 7);
		ToMap(3);
		Do("click ButtonEvent", "run 0.5", "click PanelEventPopup/ButtonGo", "run 8");
		Assert.Contains("levels: Level1-Level6 won 0 stars, Level7 current, Level8 locked\navatar: at Level7\n", Show());
		// Event level 7 is not the map's level 7: no booster tutorial.
		Do("touch Level7", "run 0.5", "click PanelLevelInfo/ButtonPlay", "run 8");
		Assert.DoesNotContain("Tutorial71", Show());
		Assert.Contains("LevelDescription/Text: Help the Santa!!", m_Output.ToString());
		Win();
		Do("click PanelLevelInfo/ButtonPlay", "run 8");
		Win();
		Assert.Contains("popups: PrizePopup\n", Show());
		Assert.Equal(new[] { "1", "9" }, new[] { Pref("AliceSkin"), Pref("CurrentLevelEvent") });
		Do("click PrizePopup/ButtonClose", "run 1");
		Assert.Equal("1", Pref("EventClaimed"));
		Assert.Equal(3, GameManager.Instance.GetCurrentLevel());

		// The event's new level stays on the event map: the main map opens no level by itself.
		Do("click ButtonBack", "run 8");
		Assert.Contains("popups: \n", Show());
		Do("click ButtonEvent", "run 0.5", "click PanelEventPopup/ButtonGo", "run 8");
		Assert.Contains("popups: \n", Show());
		Assert.Null(Engine.Find("PrizeBox"));
		// A login on the event map refreshes the event's levels.
		string levels = Show().Split('\n').Single(l => l.StartsWith("levels: "));
		Do("click ButtonSetting", "run 0.5", "click PanelSetting/ButtonLogin", "run 0.5", "click PanelSetting/ButtonClose", "run 1");
		Assert.Contains(levels + "\navatar: at Level8\n", Show());
	}

	[Fact]
	public void FullLivesNotificationFollowsTheLivesAndTheSetting()
	{
		PlayerPrefs.SetInt("Lives", 4);
		PlayerPrefs.SetString("LastTimeAddLives", DateTime.Now.AddMinutes(-10).ToString());
		ToMap();
		// Three lives: the one on its way in 10 minutes, then one more.
		StartLevel(1);
		Assert.Equal("1", Notes());
		Assert.InRange(FullLivesIn(), 1790, 1800);
		// Given up before a move, the life comes back: the notification moves to 10 minutes.
		Do("click ButtonSetting", "run 0.5", "click PanelSetting/ButtonHome", "run 0.5", "click PanelQuitConfirm/ButtonYes", "run 3");
		Assert.InRange(FullLivesIn(), 590, 600);
		// Bought to full for 20 coins: none left.
		Do("click PanelResult/ButtonHome", "run 8", "click LivesBar/ButtonAdd", "run 0.5", "click PanelAskForLives/ButtonBuy", "run 0.5");
		Assert.Equal(new[] { "5", "90" }, new[] { Pref("Lives"), Pref("Coin") });
		Assert.Equal("", Notes());

		// With the notifications off, a life spent plans nothing.
		Do("click PanelAskForLives/ButtonClose", "run 0.5", "click ButtonSetting", "run 0.5", "click PanelSetting/ButtonPush", "click PanelSetting/ButtonClose", "run 0.5");
		StartLevel(1);
		Assert.Equal("", Notes());
	}
}
