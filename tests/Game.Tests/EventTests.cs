using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventTests : Fresh
{
	int m_Fired;

	void LoadManagers()
	{
		Engine.RegisterScene("Events", () =>
		{
			new GameObject("EventManager").AddComponent<EventManager>();
			new GameObject("EventWaiter").AddComponent<EventWaiter>();
			new GameObject("EventTracker").AddComponent<EventTracker>();
		});
		Engine.LoadFirstScene("Events");
		EventManager.StartListening("Ping", () => m_Fired++);
	}

	[Fact]
	public void EventWaiterFiresNextFrameAndAfterGameTime()
	{
		LoadManagers();
		EventWaiter.Instance.TriggerEventNextFrame("Ping");
		Assert.Equal(0, m_Fired);
		Engine.Step();
		Assert.Equal(1, m_Fired);

		EventWaiter.Instance.TriggerEventAfterSeconds("Ping", 1.5f);
		Engine.Run(1.45f);
		Assert.Equal(1, m_Fired);
		Engine.Run(0.1f);
		Assert.Equal(2, m_Fired);
		Engine.Run(2f);
		Assert.Equal(2, m_Fired);
	}

	[Fact]
	public void AnalyticsReportCountsTrackedEventsPerLevel()
	{
		LoadManagers();
		EventTracker.Instance.PlayLevel(1, 1);
		EventTracker.Instance.PlayLevel(1, 2);
		EventTracker.Instance.PlayLevel(2, 1);
		EventTracker.Instance.ContinueConfirm(1, 2, true);
		EventTracker.Instance.EndLevel(1, 2, (int)EndLevelResult.win, 3, true, new int[3], new int[4]);

		UIAnalysis analysis = new GameObject("Analysis").AddComponent<UIAnalysis>();
		analysis.csvFile = new TextAsset(File.ReadAllText(Path.Combine(m_Dir, "analytics.csv")));
		analysis.OnAnalysis();

		Assert.Contains("Level 1 played: 2, win: 1, lose: 0, giveup: 0, rebuy: 1", Engine.Log);
		Assert.Contains("Level 2 played: 1, win: 0, lose: 0, giveup: 0, rebuy: 0", Engine.Log);
		Assert.Contains("Level 1 continuedAsk: 1", Engine.Log);
		Assert.Contains("Level 2 continuedAsk: 0", Engine.Log);
		Assert.Empty(Engine.Errors);
	}
}
