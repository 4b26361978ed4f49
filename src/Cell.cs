using UnityEngine;

/// <summary>
/// A square of the board. It holds its tile, the piece under the tile (its CellType: ice, jelly,
/// cookie, nutella...) and the lock over it (m_UpperTile). Needs a child named "Border" for the board
/// border.
/// </summary>
public class Cell : MonoBehaviour
{
	public BoardPosition m_Pos;
	public Tile m_Tile;
	public UpperTile m_UpperTile;
	public CellType cellType;

	// Where a tile in this cell falls: set by Board.CreateCellMapping.
	public Cell Down;
	public Cell DownLeft;
	public Cell DownRight;

	public bool IsSelectedInFomation;
	// Set when a wrapped candy explodes here: the next cascade pass explodes around it once more.
	public bool IsToBeExplode;

	void OnEnable()
	{
		// A pooled cell starts without the marks of its previous use.
		IsSelectedInFomation = false;
		IsToBeExplode = false;
	}

	public void SetCell(CellType type)
	{
		cellType = type;
	}

	public void SetUpperTile(UpperTileType type)
	{
		if (!m_UpperTile)
		{
			GameObject go = new GameObject("UpperTile");
			go.transform.SetParent(transform, false);
			go.transform.localPosition = new Vector3(0, 0, -1f);
			m_UpperTile = go.AddComponent<UpperTile>();
		}
		m_UpperTile.m_Type = type;
	}

	public void BreakUpperTile()
	{
		m_UpperTile.Break();
		m_UpperTile = null;
	}

	/// <summary>
	/// The tile on this cell was exploded: the piece under it takes the hit. Ice breaks and may free
	/// a fish, jelly and nutella are cleaned off (green jelly and nutella give a piece to the
	/// mission), a cookie cracks and, cracked a second time, flies to the cookie dish.
	/// </summary>
	public void OnTileExplode()
	{
		Board board = GameManager.Instance.BoardInstance;
		Vector3 pos = transform.position + new Vector3(0, 0, -1f);
		switch (cellType)
		{
			case CellType.CELL_ICE:
				SetCell(CellType.CELL_NORMAL);
				Tile.PlayFx("FxGroundIce", pos);
				board.CheckFishFree();
				break;
			case CellType.CELL_GREEN_JELLY:
				SetCell(CellType.CELL_NORMAL);
				board.StartCoroutine(board.SpawnRandomJelly(pos));
				GameManager.Instance.MissionMgrInstance.OnJellyRemoved(false);
				break;
			case CellType.CELL_RED_JELLY:
				SetCell(CellType.CELL_NORMAL);
				GameManager.Instance.MissionMgrInstance.OnJellyRemoved(true);
				break;
			case CellType.CELL_NUTELLA:
				SetCell(CellType.CELL_NORMAL);
				SoundManager.Instance.PlayChocolate();
				Tile chocolate = SimplePool.Spawn("Tile", pos, Quaternion.identity).GetComponent<Tile>();
				chocolate.SetTile(TileType.CHOCOLATE, -1);
				if (!chocolate.TryEarn())
				{
					SimplePool.Despawn(chocolate.gameObject);
				}
				break;
			case CellType.CELL_COOKIE:
				SetCell(CellType.CELL_COOKIE1);
				Tile.PlayFx("FxCookie", pos);
				SoundManager.Instance.PlayCookieCrack();
				break;
			case CellType.CELL_COOKIE1:
				SetCell(CellType.CELL_NORMAL);
				Tile.PlayFx("FxCookie", pos);
				CookieMode mode = FindObjectOfType<CookieMode>();
				if (mode)
				{
					mode.HandleCookieCrack(SimplePool.Spawn("Cookie", pos, Quaternion.identity).GetComponent<Cookie>());
				}
				break;
		}
	}

	public bool IsEmpty() { return m_Tile == null; }
	public bool IsInvalid() { return cellType == CellType.CELL_INVALID; }
	public bool IsIce() { return cellType == CellType.CELL_ICE; }
	public bool IsGreenJelly() { return cellType == CellType.CELL_GREEN_JELLY; }
	public bool IsRedJelly() { return cellType == CellType.CELL_RED_JELLY; }
	public bool IsCookie() { return cellType == CellType.CELL_COOKIE || cellType == CellType.CELL_COOKIE1; }
	public bool HasNetLock() { return m_UpperTile; }

	/// <summary>
	/// A block holds its tile in place and lets none fall in: a BLOCK cell, a locked cell, or a cell
	/// whose tile is a fixed piece (ice cube, jam, cake...).
	/// </summary>
	public bool IsBlock()
	{
		return cellType == CellType.BLOCK || m_UpperTile || (m_Tile && !m_Tile.IsMoveable());
	}

	public bool IsAbleToShuffle()
	{
		return !IsBlock() && m_Tile && m_Tile.IsCandy();
	}
}
