using System.Collections.Generic;

/// <summary>
/// One match found on the board: its squares, and the special tile it creates (TileType.NONE for
/// none) with its colour at m_CreatePos.
/// </summary>
public class Fomation
{
	public List<BoardPosition> m_CellList = new List<BoardPosition>();
	public BoardPosition m_CreatePos;
	public TileType m_CreateType;
	public int m_Color;
	public bool m_Valid;
}
