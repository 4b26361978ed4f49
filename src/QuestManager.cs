using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily quests and achievements listed in Resources/quests, one a line: kind (daily or
/// achievement), target (a QuestTargetID), number, reward, title and description. Only the targets
/// the game reports progress for move: stars, butterflies and levels. Progress and claims are kept
/// in PlayerPrefs by the quest's line, and written by Save, which progress calls at once.
/// </summary>
public class QuestManager
{
	public List<Quest> m_QuestList = new List<Quest>();

	public QuestManager()
	{
		foreach (string line in Resources.Load<TextAsset>("quests").text.Split('\n'))
		{
			string[] fields = line.Trim().Split('|');
			if (line.StartsWith("#") || fields.Length < 6)
			{
				continue;
			}
			Quest q = new Quest();
			q.daily = fields[0] == "daily";
			q.target = (QuestTargetID)Enum.Parse(typeof(QuestTargetID), fields[1]);
			q.targetNumber = int.Parse(fields[2]);
			q.reward = int.Parse(fields[3]);
			q.title = fields[4];
			q.description = fields[5];
			q.collected = PlayerPrefs.GetInt("QuestCollected" + m_QuestList.Count, 0);
			q.claimed = PlayerPrefs.GetInt("QuestClaimed" + m_QuestList.Count, 0) == 1;
			m_QuestList.Add(q);
		}
	}

	public void Save()
	{
		for (int i = 0; i < m_QuestList.Count; i++)
		{
			PlayerPrefs.SetInt("QuestCollected" + i, m_QuestList[i].collected);
			PlayerPrefs.SetInt("QuestClaimed" + i, m_QuestList[i].claimed ? 1 : 0);
		}
	}

	public bool AnyToClaim()
	{
		foreach (Quest q in m_QuestList)
		{
			if (q.IsCompleted() && !q.claimed)
			{
				return true;
			}
		}
		return false;
	}

	public void OnStarCollected(int count)
	{
		Collect(QuestTargetID.STAR, count);
	}

	public void OnButterFlyCollected()
	{
		Collect(QuestTargetID.BUTTERFLY, 1);
	}

	public void OnLevelCollected()
	{
		Collect(QuestTargetID.LEVEL, 1);
	}

	// Progress stops at the target, so a completed quest keeps its count until it starts again.
	void Collect(QuestTargetID target, int count)
	{
		foreach (Quest q in m_QuestList)
		{
			if (q.target == target)
			{
				q.collected = Mathf.Min(q.collected + count, q.targetNumber);
			}
		}
		Save();
	}
}
