using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileTests : Fresh
{
	int m_Messages;

	/// <summary>The managers of the "Boot" scene, run until Facebook has answered.</summary>
	ProfileManager Boot()
	{
		Engine.RegisterScene("Boot", () =>
		{
			GameObject go = new GameObject("GameManager");
			go.AddComponent<EventManager>();
			go.AddComponent<GameManager>();
			go.AddComponent<SoundManager>();
			go.AddComponent<ProfileManager>();
		});
		Engine.LoadFirstScene("Boot");
		Engine.Run(0.1f);
		return ProfileManager.Instance;
	}

	static GameObject Part(Component parent, string name)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform);
		return go;
	}

	static UIAchievement AchievementRow()
	{
		UIAchievement row = new GameObject("Achievement", typeof(RectTransform)).AddComponent<UIAchievement>();
		GameObject bar = Part(row, "ProgressBar");
		row.m_ProgressBar = bar;
		row.m_ImageProgress = Part(bar.transform, "Fill").GetComponent<RectTransform>();
		row.m_TextProgress = Part(row, "Progress").AddComponent<Text>();
		row.m_TextTitle = Part(row, "Title").AddComponent<Text>();
		row.m_TextDescription = Part(row, "Description").AddComponent<Text>();
		row.m_TextCoin = Part(row, "Coin").AddComponent<Text>();
		row.m_ClaimButton = Part(row, "ButtonClaim");
		row.m_TextCompleted = Part(row, "Completed");
		row.m_TropyImage = Part(row, "Trophy").AddComponent<Image>();
		return row;
	}

	[Fact]
	public void QuestAdvancesFromItsEventAndPaysItsRewardOnceClaimed()
	{
		QuestManager quests = Boot().questManager;
		Quest stars = quests.m_QuestList.First(q => q.target == QuestTargetID.STAR);
		quests.OnStarCollected(stars.targetNumber - 1);
		quests.OnButterFlyCollected();
		Assert.False(stars.IsCompleted());
		Assert.False(quests.AnyToClaim());
		quests.OnStarCollected(3);
		Assert.Equal(stars.targetNumber, stars.collected);
		Assert.True(quests.AnyToClaim());

		UIAchievement row = AchievementRow();
		row.SetQuest(stars);
		Assert.True(row.m_ClaimButton.activeSelf);
		int coins = GameManager.Instance.GetCoin();
		row.OnClaim();
		Assert.Equal(coins + stars.reward, GameManager.Instance.GetCoin());
		Assert.False(quests.AnyToClaim());

		// After a restart the claim is remembered: the row offers no second one.
		Engine.Reset(7);
		stars = Boot().questManager.m_QuestList.First(q => q.target == QuestTargetID.STAR);
		row = AchievementRow();
		row.SetQuest(stars);
		Assert.True(stars.claimed);
		Assert.False(row.m_ClaimButton.activeSelf);
		Assert.True(row.m_TextCompleted.activeSelf);
	}

	[Fact]
	public void DailyGiftCountsConsecutiveDaysAndGivesOneGiftADay()
	{
		string yesterday = DailyGift.DayKey(DateTime.Today.AddDays(-1));
		PlayerPrefs.SetInt("DailyGiftDayCount", 3);
		PlayerPrefs.SetString("DailyGiftLastDay", yesterday);
		PlayerPrefs.SetString("DailyGiftDay", yesterday);
		DailyGift gift = Boot().dailyGift;
		Assert.Equal(4, gift.GetDayCount());
		Assert.True(gift.HasNewGift());
		int coins = GameManager.Instance.GetCoin();
		gift.Showed();
		gift.Showed();
		Assert.Equal(coins + DailyGift.m_Reward[3], GameManager.Instance.GetCoin());
		Assert.False(gift.HasNewGift());

		// Later the same day: the same count and no new gift.
		Engine.Reset(7);
		gift = Boot().dailyGift;
		Assert.Equal(4, gift.GetDayCount());
		Assert.False(gift.HasNewGift());

		// Back after a day missed: the run starts again.
		string twoDaysAgo = DailyGift.DayKey(DateTime.Today.AddDays(-2));
		PlayerPrefs.SetString("DailyGiftLastDay", twoDaysAgo);
		PlayerPrefs.SetString("DailyGiftDay", twoDaysAgo);
		Engine.Reset(7);
		gift = Boot().dailyGift;
		Assert.Equal(1, gift.GetDayCount());
		Assert.True(gift.HasNewGift());
	}

	[Fact]
	public void FreeSpinRefillsWithWallClockTimeAndIsSaved()
	{
		Boot();
		Assert.Equal(1, GameManager.Instance.GetFreeSpin());
		GameManager.Instance.ConsumeFreeSpin();
		Assert.Equal(0, GameManager.Instance.GetFreeSpin());
		Assert.Matches("^(12:00:00|11:59:5[0-9])$", GameManager.Instance.GetTimeToNextFreeSpin());
		Engine.Run(30f);
		Assert.Equal(0, GameManager.Instance.GetFreeSpin());

		// Started again twelve hours after the spin.
		Engine.Reset(7);
		Assert.Equal(0, PlayerPrefs.GetInt("FreeSpin", -1));
		PlayerPrefs.SetString("FreeSpinTime", DateTime.Now.AddHours(-12).AddSeconds(-1).ToString("o", CultureInfo.InvariantCulture));
		Boot();
		Assert.Equal(1, GameManager.Instance.GetFreeSpin());
		Assert.Equal(1, PlayerPrefs.GetInt("FreeSpin", -1));
		Assert.Equal("0:00:00", GameManager.Instance.GetTimeToNextFreeSpin());
	}

	[Fact]
	public void LivesAskedAndSentGoThroughTheFriendsInboxes()
	{
		ProfileManager pm = Boot();
		EventManager.StartListening("FBMessageUpdated", () => m_Messages++);
		Assert.False(pm.IsFacebookLogined());
		pm.LoginFacebook(null);
		Engine.Run(0.2f);
		string me = pm.GetLocalProfile().m_FacebookID;
		Friend friend = pm.GetFriendByIndex(0);
		pm.AskLives(new List<string> { friend.id });

		// The friend logs in, finds the ask and sends a life back.
		pm.Disconnect();
		Environment.SetEnvironmentVariable("FACEBOOK_USER", friend.id);
		pm.LoginFacebook(null);
		Engine.Run(0.2f);
		Assert.Equal(1, pm.GetRequestCount());
		Request ask = pm.GetRequestByIndex(0);
		Assert.Equal(("AskLive", me), (ask.data, ask.from));
		pm.SendLives(new List<string> { ask.from });
		pm.FinishRequest(ask);
		pm.Disconnect();

		Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
		pm.LoginFacebook(null);
		Engine.Run(0.2f);
		m_Messages = 0;
		pm.CheckRequest();
		Engine.Run(0.1f);
		Assert.Equal(1, m_Messages);
		Assert.Equal(1, pm.GetRequestCount());
		Request sent = pm.GetRequestByIndex(0);
		Assert.Equal(("SendLive", friend.id, friend.name), (sent.data, sent.from, sent.fromName));
		Assert.Empty(Engine.Errors);
	}
}
