using System.Collections.Generic;

/// <summary>
/// A square of the board, row 0 at the top. Positions are compared with ==, so GetBoardPosition hands
/// out one shared instance per square, squares off the board (such as row -1) included.
/// </summary>
public class BoardPosition
{
	public int row;
	public int col;

	static Dictionary<long, BoardPosition> m_Shared = new Dictionary<long, BoardPosition>();

	public BoardPosition(int row, int col)
	{
		this.row = row;
		this.col = col;
	}

	public static BoardPosition GetBoardPosition(int row, int col)
	{
		long key = ((long)row << 32) ^ (uint)col;
		BoardPosition pos;
		if (!m_Shared.TryGetValue(key, out pos))
		{
			pos = new BoardPosition(row, col);
			m_Shared.Add(key, pos);
		}
		return pos;
	}

	/// <summary>
	/// The square offset by b, as the shared instance.
	/// </summary>
	public static BoardPosition operator +(BoardPosition a, BoardPosition b)
	{
		return GetBoardPosition(a.row + b.row, a.col + b.col);
	}
}
