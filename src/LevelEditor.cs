using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// The level editor's hand, beside the Board of a "PlayScene" in editor mode: it opens the level to
/// play on the board, holds the current EditorAction and applies it to the touched cell through the
/// board's own Add..., Remove...ByCell and ChangeFishSizeByCell. Touching a cell that already holds a
/// fish, way, spawner, conveyor, save zone or start boost takes it away (a fish of another size is
/// resized). The action's values: TILE a TileType (NONE takes the tile away) and its colour, CELL a
/// CellType, UPPER_TILE an UpperTileType, FISH a width and height, WAYIN, WAYOUT and SPAWNER an id,
/// CANDYBAG the colour it spills, CHEHSIRE its turns, CONVAYOR its previous and next directions,
/// BOOST_1 to BOOST_3 a direction.
/// </summary>
public class LevelEditor : MonoBehaviour
{
	public EditorAction m_Action;
	public int m_Value1;
	public int m_Value2;

	Board m_Board;
	LevelInfo m_LevelInfo;

	IEnumerator Start()
	{
		m_Board = GetComponent<Board>();
		// The board fills its pools in its own Start.
		yield return null;
		m_LevelInfo = LevelInfo.GetLevelInfo(Refrigerator.Instance.LevelToPlay);
		m_Board.CreateBoardFromLevelInfo(m_LevelInfo);
		m_Board.RefreshBoardBorder();
	}

	void Update()
	{
		if (m_LevelInfo != null && Input.GetMouseButtonDown(0))
		{
			Cell c = m_Board.GetCellByPosition(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			if (c != null)
				Apply(c);
		}
	}

	void Apply(Cell c)
	{
		int row = c.m_Pos.row;
		int col = c.m_Pos.col;
		switch (m_Action)
		{
		case EditorAction.TILE:
			SetTile(c, (TileType)m_Value1, m_Value2);
			break;
		case EditorAction.CANDYBAG:
			SetTile(c, TileType.CANDYBAG, m_Value1);
			break;
		case EditorAction.CHEHSIRE:
			SetTile(c, TileType.CHESIRE, m_Value1);
			break;
		case EditorAction.GIFTBOX:
			SetTile(c, TileType.GIFT_BOX, 0);
			break;
		case EditorAction.CELL:
			c.SetCell((CellType)m_Value1);
			// A cell off the board holds no tile, as the board loads it.
			if (c.IsInvalid())
				SetTile(c, TileType.NONE, 0);
			m_Board.RefreshBoardBorder();
			break;
		case EditorAction.UPPER_TILE:
			c.SetUpperTile((UpperTileType)m_Value1);
			break;
		case EditorAction.FISH:
			Fish fish = m_Board.GetFishByCell(c);
			if (!fish)
				m_Board.AddFish(row, col, m_Value1, m_Value2);
			else if (fish.Width == m_Value1 && fish.Height == m_Value2)
				m_Board.RemoveFishByCell(c);
			else
				m_Board.ChangeFishSizeByCell(c, m_Value1, m_Value2);
			break;
		case EditorAction.WAYIN:
		case EditorAction.WAYOUT:
			if (m_Board.GetWayByCell(c))
				m_Board.RemoveWayByCell(c);
			else
				m_Board.AddWay(row, col, m_Value1, m_Action == EditorAction.WAYOUT, true);
			break;
		case EditorAction.SPAWNER:
			if (m_Board.GetSpawnerByCell(c))
				m_Board.RemoveSpawnerByCell(c);
			else
				m_Board.AddSpawner(row, col, m_Value1);
			break;
		case EditorAction.CONVAYOR:
			if (m_Board.GetConvayorByCell(c))
				m_Board.RemoveConvayorByCell(c);
			else
				m_Board.AddConvayor(row, col, m_Value1, m_Value2);
			break;
		case EditorAction.SAVEZONE:
			if (m_Board.GetSaveZoneByCell(c))
				m_Board.RemoveSaveZoneByCell(c);
			else
				m_Board.AddSaveZone(row, col);
			break;
		default:
			if (m_Board.GetStartBoostByCell(c))
				m_Board.RemoveStartBoostByCell(c);
			else
				m_Board.AddStartBoost(row, col, m_Action - EditorAction.BOOST_1 + 1, m_Value1);
			break;
		}
	}

	/// <summary>Puts a tile of that type on the cell, or takes its tile away for NONE.</summary>
	void SetTile(Cell c, TileType type, int color)
	{
		if (type == TileType.NONE)
		{
			if (c.m_Tile)
				Destroy(c.m_Tile.gameObject);
			c.m_Tile = null;
			return;
		}
		if (!c.m_Tile)
			m_Board.AddColor0TileToCell(c);
		c.m_Tile.SetTile(type, color);
	}

	/// <summary>Writes the level as edited to a level file (the board's cells and pieces over the opened level's target).</summary>
	public void Save(string path)
	{
		m_Board.GetLevelInfo(m_LevelInfo);
		File.WriteAllText(path, m_LevelInfo.ToJson());
	}
}
