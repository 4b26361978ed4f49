/// <summary>
/// A player's progress as the game server keeps it: the level reached and the best score of each
/// level from level 1 (m_Scores[0]); levels past the list score 0.
/// </summary>
public class PlayerProfile
{
	public string m_FacebookID;
	public int m_Level;
	public int[] m_Scores;

	public int GetCurrentLevel()
	{
		return m_Level;
	}

	public int GetLevelScore(int level)
	{
		return level >= 1 && level <= m_Scores.Length ? m_Scores[level - 1] : 0;
	}
}
