using UnityEngine;

/// <summary>
/// One end of a way: the exit (IsOut) of an id leads tiles into the entry of the same id. The
/// children "Score" (its ScoreText showing the id) and "Image" are shown in the editor only.
/// </summary>
public class Way : MonoBehaviour {

	public ScoreText m_ScoreText;

	BoardPosition m_Pos;

	int m_ID;

	bool m_IsOut;

	bool m_Visible = true;

	public int ID
	{
		get { return m_ID; }
	}

	public bool IsOut
	{
		get { return m_IsOut; }
	}

	public bool Visible
	{
		get { return m_Visible; }
	}

	public BoardPosition Position
	{
		get { return m_Pos; }
		set { m_Pos = value; }
	}

	public void SetID(int id, bool isout, bool visible)
	{
		m_ID = id;
		m_IsOut = isout;
		m_Visible = visible;

		m_ScoreText.SetScore(id);
	}
}
