using UnityEngine;

/// <summary>
/// One conveyor cell. m_Prev is the side its tile and cell come from, m_Next the side they go to:
/// 1 col-1, 2 row-1, 3 col+1, 4 row+1 (0 none). The belt is turned to point the way tiles go.
/// </summary>
public class Convayor : MonoBehaviour {

	public int m_Prev;
	public int m_Next;

	BoardPosition m_Pos;

	public BoardPosition Position
	{
		get { return m_Pos; }
		set { m_Pos = value; }
	}

	public void SetConvayor(int prev, int next)
	{
		m_Prev = prev;
		m_Next = next;

		// Rows grow downward, so row-1 points up the screen.
		float[] angle = { 0, 180, 90, 0, 270 };
		transform.rotation = Quaternion.Euler(0, 0, angle[next]);
	}
}
