using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// What enters the board at the spawners, read from "rule/&lt;level&gt;" ("rule/ev_&lt;level&gt;" for an
/// event level), the LitJson mapping of these public fields. m_BoardRule gives the colours of the
/// starting board and of every spawner without a rule of its own; m_SpawnerRule[id] is the rule of
/// the spawners with that id (null for none). A level without a rule drops the six colours.
/// </summary>
public class DropRule
{
	public BoardRule m_BoardRule;
	public List<BoardRule> m_SpawnerRule = new List<BoardRule>();

	public void LoadLevelRule(int level)
	{
		TextAsset ruleFile = Resources.Load<TextAsset>("rule/" + (Refrigerator.Instance.IsEvent ? "ev_" : string.Empty) + level);
		DropRule rule = ruleFile != null ? JsonMapper.ToObject<DropRule>(ruleFile.text) : new DropRule();
		m_BoardRule = rule.m_BoardRule;
		m_SpawnerRule = rule.m_SpawnerRule;
	}

	/// <summary>
	/// Picks one piece of the spawner's rule at random. A fairy is left out while fairyExclude is
	/// set (a fairy was freed in this refill); a piece that is not a candy takes one of the rule's
	/// colours.
	/// </summary>
	public void GetDropTileByRule(ref TileType type, ref int color, int spawnerID, bool fairyExclude)
	{
		BoardRule rule = m_BoardRule;
		if (spawnerID >= 0 && spawnerID < m_SpawnerRule.Count && m_SpawnerRule[spawnerID] != null)
		{
			rule = m_SpawnerRule[spawnerID];
		}

		List<int> ids = new List<int>();
		List<int> colors = new List<int>();
		if (rule != null)
		{
			for (int i = 0; i < rule.m_ID.Count; i++)
			{
				if (rule.m_ID[i] < 6)
					colors.Add(rule.m_ID[i]);

				if (!fairyExclude || rule.m_ID[i] != (int)TileType.FAIRY)
					ids.Add(rule.m_ID[i]);
			}
		}

		if (colors.Count == 0)
		{
			for (int i = 0; i < 6; i++)
				colors.Add(i);
		}

		if (ids.Count == 0)
			ids = colors;

		int id = ids[Random.Range(0, ids.Count)];
		if (id < 6)
		{
			type = TileType.COLOR;
			color = id;
		}
		else
		{
			type = (TileType)id;
			color = colors[Random.Range(0, colors.Count)];
		}
	}
}
