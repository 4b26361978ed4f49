/// <summary>
/// One daily quest or achievement of Resources/quests. collected counts up to targetNumber from the
/// game events of its target; reward is the coins paid when it is claimed. A daily quest starts
/// again each day (ProfileManager.UpdateDailyQuest).
/// </summary>
public class Quest
{
	public QuestTargetID target;
	public bool daily;
	public string title;
	public string description;
	public int collected;
	public int targetNumber;
	public int reward;
	public bool claimed;

	public string GetDescription()
	{
		return string.Format(description, targetNumber);
	}

	public bool IsCompleted()
	{
		return collected >= targetNumber;
	}
}
