/// <summary>
/// One autoplay run of the play test. Setting moves ends the run, so the score reached is taken with
/// it, before the level is reloaded.
/// </summary>
public class TestResult
{
	private int m_Moves;

	public int score;

	public int moves
	{
		get { return m_Moves; }
		set
		{
			m_Moves = value;
			score = GameManager.Instance.MissionMgrInstance.GetScore();
		}
	}
}
