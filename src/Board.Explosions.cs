/*
 * Turns matched tile groups into explosions and new special tiles, fires the area effects of
 * special tiles, and searches the board for moves. The two formation searches collect positions
 * into a Fomation and mark their cells through Cell.IsSelectedInFomation; FomationExplode then
 * explodes those cells, creates the special tile and shows the score. The move searches
 * (IsThereGoodMove, AutoMove, BossMove) try swaps of orthogonal neighbours with SwapCellLogic, run
 * the run-based search on both cells, and swap back before going on. AutoMove and BossMove clear
 * the marks before each trial. Row, column, 3x3 and colour-wide blasts all go through
 * Tile.StartExplode on tiles that pass IsExplodeInCombo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;



public partial class Board : MonoBehaviour {
	/// <summary>
	/// Coroutine that explodes every tile still present in a formation. When the formation creates
	/// a special tile, non-wrapped tiles get StartExplode with true and the create cell's position
	/// shifted -0.5 on z. Wrapped tiles, and every tile of a formation with no create type, explode
	/// with false and Vector3.zero.
	/// </summary>
	private IEnumerator FomationExplode(Fomation fm)
	{
		// Running sums of the x and y world positions of the cells that held a tile, used to place
		// the score text.
		float sy = 0f;
		float sx = 0f;
		Tile.DelayFly = 0.0f;
		for(int i = 0; i < fm.m_CellList.Count; i++)
		{

			BoardPosition pos = fm.m_CellList[i];
			if(m_CellMat[pos.row, pos.col].m_Tile)
			{
				if(fm.m_CreateType != TileType.NONE)
				{
					if(!m_CellMat[pos.row, pos.col].m_Tile.IsWrapped())
					{					
						m_CellMat[pos.row, pos.col].m_Tile.StartExplode(true, m_CellMat[fm.m_CreatePos.row, fm.m_CreatePos.col].transform.position + new Vector3(0f, 0f, -0.5f), true);
					}
					else
					{
						m_CellMat[pos.row, pos.col].m_Tile.StartExplode(false, Vector3.zero, true);
					}
				}else
				{
					m_CellMat[pos.row, pos.col].m_Tile.StartExplode(false, Vector3.zero, true);
				}

				sx += m_CellMat[pos.row, pos.col].transform.position.x;
				sy += m_CellMat[pos.row, pos.col].transform.position.y;
			}
		}

		// The special tile is made only when the create cell is empty right after the explosions
		// start. After a 0.2 s wait, a tile that has arrived in that cell is converted in place.
		// Otherwise a pooled tile is spawned, linked to the cell in both directions and placed at
		// -0.5 on z.
		if(fm.m_CreateType != TileType.NONE && m_CellMat[fm.m_CreatePos.row, fm.m_CreatePos.col].m_Tile == null)
		{
			yield return Yielders.Get(0.2f);
			if(m_CellMat[fm.m_CreatePos.row, fm.m_CreatePos.col].m_Tile)
			{
				Tile t =  m_CellMat[fm.m_CreatePos.row, fm.m_CreatePos.col].m_Tile;
				t.SetTile(fm.m_CreateType,fm.m_Color);
				t.PlayComboApper();
			}else
			{
				
				GameObject go = SimplePool.Spawn("Tile", Vector3.zero, Quaternion.identity);
				Tile tile = go.GetComponent<Tile>();
				tile.m_CellOwner = m_CellMat[fm.m_CreatePos.row, fm.m_CreatePos.col];
				m_CellMat[fm.m_CreatePos.row, fm.m_CreatePos.col].m_Tile = tile;
				tile.transform.position = m_CellMat[fm.m_CreatePos.row, fm.m_CreatePos.col].transform.position + new Vector3(0f, 0f, -0.5f);
				tile.SetTile(fm.m_CreateType,fm.m_Color);
				tile.PlayComboApper();
			}
		}

		// The score is one FORMATION_BASE plus FORMATION_BASE + FORMATION_INCREMENT * j for each
		// cell past the third, with j starting at 3. A 5-cell formation gives 3 * FORMATION_BASE +
		// 7 * FORMATION_INCREMENT, while 3 cells give FORMATION_BASE alone.
		int score = ScoreConfig.FORMATION_BASE;
		for(int j = 3; j < fm.m_CellList.Count ; j++)
		{
			score += ScoreConfig.FORMATION_BASE + ScoreConfig.FORMATION_INCREMENT * j;
		}
		// The text sits at the position sums divided by the full list count, with z 0.
		ShowScoreText(score, new Vector3(sx / fm.m_CellList.Count, sy / fm.m_CellList.Count, 0f), 0.0f);
	}

	/// <summary>
	/// Builds a run-based formation around (i, j) into fm: a straight run of 3 or more through the
	/// cell, grown across crossing runs and 2x2 same-colour blocks. cellA and cellB, when given,
	/// are the swapped cells; they steer where the special tile is created and which stripe a 4-run
	/// makes. The cell at (i, j) must hold a tile, because its colour is read without a check.
	/// </summary>
	private void GetNoneSquareFormationFromCell(int i, int j, ref Fomation fm, Cell cellA = null, Cell cellB = null)
	{
		// posList and typeList stay parallel. Type 0 means the position came from a horizontal run
		// or a square and its column is still to be checked. Type 1 means it came from a vertical
		// run and its row is still to be checked.
		List<BoardPosition> posList = new List<BoardPosition>();
		List<int> typeList = new List<int>();
		List<BoardPosition> blockList = new List<BoardPosition>();
		
		int index = 0;

		Row tmpRow = GetRowContain(i, j, true);
		// The create position defaults to the start cell until a swapped cell is found in the run.
		fm.m_CreatePos = BoardPosition.GetBoardPosition(i, j);
		fm.m_Color = m_CellMat[i, j].m_Tile.m_Color;
		// The row is tried first, and the column only when the row run is shorter than 3. A plain
		// 3-run leaves fm.m_CreateType as it was.
		if(tmpRow.count >= 3)
		{
			for(int l = 0; l < tmpRow.count; l++)
			{
				BoardPosition p = BoardPosition.GetBoardPosition(tmpRow.row, tmpRow.col + l);
				posList.Add(p);
				typeList.Add(0);

				if((cellA && p == cellA.m_Pos) || (cellB && p == cellB.m_Pos))
				{
					fm.m_CreatePos = p;
				}
			}

			
			// For 4 in a row with both swapped cells given, a swap within one row gives HORIZONAL
			// and any other swap gives VERTICAL. Without them the result is VERTICAL; the column
			// branch below defaults to HORIZONAL instead.
			if(tmpRow.count == 4)
			{
				if(cellA && cellB)
				{
					if(cellA.m_Pos.row == cellB.m_Pos.row)
					{
						fm.m_CreateType = TileType.HORIZONAL;
					}else
					{
						fm.m_CreateType = TileType.VERTICAL;
					}
				}else
				{
					fm.m_CreateType = TileType.VERTICAL;
				}
			}else if(tmpRow.count >= 5)
			{
				fm.m_CreateType = TileType.BOMB;
			}
			


		}
		else
		{
			Column tmpCol = GetColumnContain(i, j, true);
			if(tmpCol.count >= 3)
			{

				for(int l = 0; l < tmpCol.count; l++)
				{
					BoardPosition p = BoardPosition.GetBoardPosition(tmpCol.row + l , tmpCol.col);
					posList.Add(p);
					typeList.Add(1);

					if((cellA && p == cellA.m_Pos) || (cellB && p == cellB.m_Pos))
					{
						fm.m_CreatePos = p;
					}
				}

				if(tmpCol.count == 4)
				{
					if(cellA && cellB)
					{
						if(cellA.m_Pos.row == cellB.m_Pos.row)
						{
							fm.m_CreateType = TileType.HORIZONAL;
						}else
						{
							fm.m_CreateType = TileType.VERTICAL;
						}
					}else
					{
						fm.m_CreateType = TileType.HORIZONAL;
					}
				}else if(tmpCol.count >= 5)
				{
					fm.m_CreateType = TileType.BOMB;
				}


			}
		}
		
		// Breadth-first growth: posList grows while it is walked, so each added position is itself
		// checked for crossing runs and squares until nothing new is added.
		while(index < posList.Count)
		{
			BoardPosition p = posList[index];
			int type = typeList[index];
			index++;

		
			// check wrap
			if(type == 0)//check col
			{
				// A crossing column of 3 or more makes an L or T shape, and its new cells get type
				// 1. The create position moves to the crossing cell p if the swap pair is not both
				// given; if both are given, it moves only when p is one of them.
				Column c = GetColumnContain(p.row, p.col, false);
				if(c.count >= 3)
				{
					for(int l = 0; l < c.count; l++)
					{
						BoardPosition pCheck = BoardPosition.GetBoardPosition(c.row + l , c.col);
						if(!IsBoardPointInList(posList, pCheck))
						{
							posList.Add(pCheck);
							typeList.Add(1);

							if (cellA != null && cellB != null) 
							{
								if((cellA && p == cellA.m_Pos) || (cellB && p == cellB.m_Pos))
								{
									fm.m_CreatePos = p;
								}
							}else
							{
								fm.m_CreatePos = p;
							}
						}

						// Each cell of the crossing run, even one already listed, sets the type:
						// BOMB when the crossing run has 5 or more cells, else WRAPPED. BOMB is
						// never downgraded.
						if(fm.m_CreateType != TileType.BOMB)
						{
							if(c.count >= 5)
							{
								fm.m_CreateType = TileType.BOMB;
							}else
							{
								fm.m_CreateType = TileType.WRAPPED;
							}
						}
					}

				}
			}else if(type == 1)//check row
			{
				// Same as the column case with the axes exchanged, so cells from crossing rows are
				// added as type 0.
				Row r = GetRowContain(p.row, p.col, false);
				if(r.count >= 3)
				{
					for(int l = 0; l < r.count; l++)
					{
						BoardPosition pCheck = BoardPosition.GetBoardPosition(r.row, r.col + l);
						if(!IsBoardPointInList(posList, pCheck))
						{
							posList.Add(pCheck);
							typeList.Add(0);

							if (cellA != null && cellB != null) 
							{
								if((cellA && p == cellA.m_Pos) || (cellB && p == cellB.m_Pos))
								{
									fm.m_CreatePos = p;
								}
							}else
							{
								fm.m_CreatePos = p;
							}
						}

						if(fm.m_CreateType != TileType.BOMB)
						{
							if(r.count >= 5)
							{
								fm.m_CreateType = TileType.BOMB;
							}else
							{
								fm.m_CreateType = TileType.WRAPPED;
							}
						}
					}

				}
			}
		
			// check square
			BoardPosition pCellTL = BoardPosition.GetBoardPosition(p.row - 1, p.col);
			BoardPosition pCellTR = BoardPosition.GetBoardPosition(p.row - 1, p.col + 1);
			BoardPosition pCellRR = BoardPosition.GetBoardPosition(p.row, p.col + 1);
			// Cell p joins a 2x2 block with (row-1, col), (row-1, col+1) and (row, col+1) when all
			// three hold tiles of fm.m_Color. Missing ones are added as type 0, so their columns
			// get checked later. Only colour is compared here.
			if(IsBoardPositionValidAndContainTile(pCellTL) && m_CellMat[pCellTL.row, pCellTL.col].m_Tile.m_Color == fm.m_Color
				&& IsBoardPositionValidAndContainTile(pCellTR) && m_CellMat[pCellTR.row, pCellTR.col].m_Tile.m_Color == fm.m_Color
				&& IsBoardPositionValidAndContainTile(pCellRR) && m_CellMat[pCellRR.row, pCellRR.col].m_Tile.m_Color == fm.m_Color
				)
			{
				if(!IsBoardPointInList(posList, pCellTL))
				{
					posList.Add(pCellTL);
					typeList.Add(0);
				}
				if(!IsBoardPointInList(posList, pCellTR))
				{
					posList.Add(pCellTR);
					typeList.Add(0);
				}
				if(!IsBoardPointInList(posList, pCellRR))
				{
					posList.Add(pCellRR);
					typeList.Add(0);
				}
			}


			
			// The second block uses (row, col-1), (row+1, col-1) and (row+1, col), the block
			// diagonally opposite the first.
			pCellTL = BoardPosition.GetBoardPosition(p.row, p.col - 1);
			pCellTR = BoardPosition.GetBoardPosition(p.row + 1, p.col - 1);
			pCellRR = BoardPosition.GetBoardPosition(p.row + 1 , p.col );
			if(IsBoardPositionValidAndContainTile(pCellTL) && m_CellMat[pCellTL.row, pCellTL.col].m_Tile.m_Color == fm.m_Color
				&& IsBoardPositionValidAndContainTile(pCellTR) && m_CellMat[pCellTR.row, pCellTR.col].m_Tile.m_Color == fm.m_Color
				&& IsBoardPositionValidAndContainTile(pCellRR) && m_CellMat[pCellRR.row, pCellRR.col].m_Tile.m_Color == fm.m_Color
				)
			{
				if(!IsBoardPointInList(posList, pCellTL))
				{
					posList.Add(pCellTL);
					typeList.Add(0);
				}
				if(!IsBoardPointInList(posList, pCellTR))
				{
					posList.Add(pCellTR);
					typeList.Add(0);
				}
				if(!IsBoardPointInList(posList, pCellRR))
				{
					posList.Add(pCellRR);
					typeList.Add(0);
				}
			}
				
		}
		// A valid formation needs at least 3 cells and a colour other than -1, and only then are
		// its cells marked. Colours above 5 keep the cells but create no special tile. An invalid
		// fm still receives the list, which may be empty.
		fm.m_CellList = posList;
		if(fm.m_CellList.Count >= 3 && fm.m_Color != -1)
		{
			fm.m_Valid = true;
			for(int k = 0; k < posList.Count; k++)
			{
				m_CellMat[posList[k].row, posList[k].col].IsSelectedInFomation = true;
			}
			if(fm.m_Color > 5)
			{
				fm.m_CreateType = TileType.NONE;
			}
		
		}
		else
		{
			fm.m_Valid = false;
		}
	}
	
	/// <summary>
	/// Looks for a 2x2 block of one matchable colour among the four blocks that contain (i, j) and,
	/// if one is found, grows it through crossing runs into a BUTTERFLY formation. Cells already
	/// marked by an earlier formation are skipped throughout. fm.m_Color is not assigned here, so
	/// the colour check at the end uses whatever value the caller left in fm.
	/// </summary>
	private void GetSquareFormationFromCell(int i, int j, ref Fomation fm, Cell cellA, Cell cellB)
	{
		
		List<BoardPosition> posList = new List<BoardPosition>();
		fm.m_CellList = new List<BoardPosition>();

		for(int a = i - 1; a <= i ; a++)
		{
			for(int b = j - 1; b <= j; b++)
			{
				// (a, b) is the top-left corner of a block, with a in i-1..i and b in j-1..j. The
				// bounds a < m_Height - 1 and b < m_Width - 1 keep a + 1 and b + 1 inside the
				// matrix. For (i, j) = (0, 0), only the block at (0, 0) is tested.
				if(a >= 0 && b >= 0 && a < m_Height - 1 && b < m_Width -1
					&& !m_CellMat[a, b].IsEmpty() && !m_CellMat[a, b].IsSelectedInFomation
					&& m_CellMat[a,b].m_Tile.IsMatchable())
				{
					bool isConnect = true;
					int color = m_CellMat[a,b].m_Tile.m_Color;
					if(m_CellMat[a, b + 1].IsEmpty() || m_CellMat[a, b + 1].m_Tile.m_Color != color || m_CellMat[a, b + 1].IsSelectedInFomation || (!m_CellMat[a, b + 1].m_Tile.IsMatchable()))
					{
						isConnect = false;
					}
					if(m_CellMat[a + 1, b].IsEmpty() || m_CellMat[a + 1, b].m_Tile.m_Color != color  || m_CellMat[a + 1, b].IsSelectedInFomation || (!m_CellMat[a + 1, b].m_Tile.IsMatchable()))
					{
						isConnect = false;
					}
					if(m_CellMat[a + 1, b + 1].IsEmpty() || m_CellMat[a + 1, b + 1].m_Tile.m_Color != color || m_CellMat[a + 1, b + 1].IsSelectedInFomation || (!m_CellMat[a + 1, b + 1].m_Tile.IsMatchable()))
					{
						isConnect = false;
					}
					
					// Each passing block appends its four cells and overwrites the create
					// position, so when several blocks match, the last one tested decides it.
					if(isConnect && color != -1)
					{
						BoardPosition posA = BoardPosition.GetBoardPosition(a, b);
						BoardPosition posB = BoardPosition.GetBoardPosition(a + 1, b);
						BoardPosition posC = BoardPosition.GetBoardPosition(a, b + 1);
						BoardPosition posD = BoardPosition.GetBoardPosition(a + 1, b + 1);

						posList.Add(posA);
						posList.Add(posB);
						posList.Add(posC);
						posList.Add(posD);

						// The create position is the first of A, B, C, D that is a swapped cell,
						// else (i, j).
						if(cellA && cellB)
						{
							if(posA == cellA.m_Pos || posA == cellB.m_Pos)
							{
								fm.m_CreatePos = posA;
							}
							else if(posB == cellA.m_Pos || posB == cellB.m_Pos)
							{
								fm.m_CreatePos = posB;
							}else if(posC == cellA.m_Pos || posC == cellB.m_Pos)
							{
								fm.m_CreatePos = posC;
							}else if(posD == cellA.m_Pos || posD == cellB.m_Pos)
							{
								fm.m_CreatePos = posD;
							}
							else
							{
								fm.m_CreatePos = BoardPosition.GetBoardPosition(i, j);
							}
						}else
						{
							fm.m_CreatePos = BoardPosition.GetBoardPosition(i, j);
						}

						fm.m_CreateType = TileType.BUTTERFLY;
						fm.m_Valid = true;
						
					}
					
				}
			}

		}
		
		// Grows the block like the run search, adding any row or column run of 3 or more through a
		// listed cell and skipping cells marked by an earlier formation. Cells added from runs do
		// not change the BUTTERFLY type.
		int index = 0;
		while(index < posList.Count)
		{
			BoardPosition p = posList[index];
			index++;
			

			// check col
			
			Column c = GetColumnContain(p.row, p.col, false);
			
			if(c.count >= 3)
			{
				for(int l = 0; l < c.count; l++)
				{
					BoardPosition pCheck = BoardPosition.GetBoardPosition(c.row + l , c.col);
					if(!IsBoardPointInList(posList, pCheck) && (!m_CellMat[pCheck.row, pCheck.col].IsSelectedInFomation))
					{
						posList.Add(pCheck);
					}
				}
			}
			
			// check row
			
			Row r = GetRowContain(p.row, p.col, false);
			if(r.count >= 3)
			{
				for(int l = 0; l < r.count; l++)
				{
					BoardPosition pCheck = BoardPosition.GetBoardPosition(r.row, r.col + l);
					if(!IsBoardPointInList(posList, pCheck) && (!m_CellMat[pCheck.row, pCheck.col].IsSelectedInFomation))
					{
						posList.Add(pCheck);
					}
				}
			}
			
		}
		
		
		// When no block matched, fm keeps the empty list set at the start, and m_Valid is left
		// untouched.
		if(fm.m_Valid)
		{
			fm.m_CellList = posList;
			for(int k = 0; k < posList.Count; k++)
			{
				m_CellMat[posList[k].row, posList[k].col].IsSelectedInFomation = true;
			}
			if(fm.m_Color > 5)
			{
				fm.m_CreateType = TileType.NONE;
			}
				
		}
		
	}
	
	/// <summary>
	/// Fires the area effect of a special tile according to its type. Stripes run through
	/// coroutines, wrapped and bomb tiles act at once, and any other type does nothing.
	/// </summary>
	public void ExplodeTile(Tile tile)
	{
		switch(tile.m_Type)
		{
			case TileType.HORIZONAL:
				StartCoroutine(ExplodeHorizonalTile(tile));
				break;
			case TileType.VERTICAL:
				StartCoroutine(ExplodeVerticalTile(tile));
				break;
			case TileType.WRAPPED:
				ExplodeWrapped(tile);
				break;
			case TileType.BOMB:
				ExplodeBomb(tile);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Explodes every tile in the owner's row that passes IsExplodeInCombo. It then shows a pooled
	/// SingleExplosion at the tile with z -0.2 and despawns it after 1 s. All the work happens
	/// before the first yield, so it runs inside the StartCoroutine call.
	/// </summary>
	private IEnumerator ExplodeHorizonalTile(Tile tile)
	{

		BoardPosition p = tile.m_CellOwner.m_Pos;
		for(int j = 0; j < m_Width; j++)
		{
			if(m_CellMat[p.row, j].m_Tile && m_CellMat[p.row, j].m_Tile.IsExplodeInCombo())
			{
				m_CellMat[p.row, j].m_Tile.StartExplode(false, Vector3.zero, true);
			}
		}

		GameObject go = SimplePool.Spawn("SingleExplosion", Vector3.zero, Quaternion.identity);
		Vector3 offset = tile.transform.position;
		offset.z = -0.2f;
		go.transform.position = offset;
		go.GetComponent<Explosion>().PlayLongExplosion(tile.m_Color);
		Despawn(go, 1f);
		yield return Yielders.EndOfFrame;
	}
	
	/// <summary>
	/// Column version of the row blast; the effect is turned 90 degrees about z.
	/// </summary>
	private IEnumerator ExplodeVerticalTile(Tile tile)
	{
		BoardPosition p = tile.m_CellOwner.m_Pos;
		for(int i = 0; i < m_Height; i++)
		{
			if(m_CellMat[i, p.col].m_Tile && m_CellMat[i, p.col].m_Tile.IsExplodeInCombo())
			{
				m_CellMat[i, p.col].m_Tile.StartExplode(false, Vector3.zero, true);
			}
		}

		GameObject go = SimplePool.Spawn("SingleExplosion", Vector3.zero, Quaternion.identity);
		Vector3 offset = tile.transform.position;
		offset.z = -0.2f;
		go.transform.position = offset;
		go.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
		go.GetComponent<Explosion>().PlayLongExplosion(tile.m_Color);
		Despawn(go, 1f);
		yield return Yielders.EndOfFrame;
	}
	
	/// <summary>
	/// Explodes the eight neighbours of the tile's cell, skipping positions that are off the board
	/// or on invalid cells.
	/// </summary>
	private void ExplodeWrapped(Tile tile)
	{
		BoardPosition p = tile.m_CellOwner.m_Pos;
		for(int i = -1; i < 2; i++)
		{
			for(int j = -1; j < 2; j++)
			{
				if(i != 0 || j != 0)
				{
					BoardPosition pCheck = BoardPosition.GetBoardPosition(p.row + i, p.col + j);
					if(IsBoardPositionValid(pCheck) && m_CellMat[pCheck.row, pCheck.col].m_Tile && m_CellMat[pCheck.row, pCheck.col].m_Tile.IsExplodeInCombo())
					{
						m_CellMat[pCheck.row, pCheck.col].m_Tile.StartExplode(false, Vector3.zero, true);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike ExplodeWrapped, this includes the centre cell.
	/// </summary>
	private void ExplodeCellSecondTime(Cell cell)
	{
		// Off-board and invalid positions are skipped, so a corner cell reaches at most 4 cells.
		BoardPosition p = cell.m_Pos;
		for(int i = -1; i < 2; i++)
		{
			for(int j = -1; j < 2; j++)
			{
				BoardPosition pCheck = BoardPosition.GetBoardPosition(p.row + i, p.col + j);
				if(IsBoardPositionValid(pCheck) && m_CellMat[pCheck.row, pCheck.col].m_Tile && m_CellMat[pCheck.row, pCheck.col].m_Tile.IsExplodeInCombo())
				{
					m_CellMat[pCheck.row, pCheck.col].m_Tile.StartExplode(false, Vector3.zero, true);
				}
			}
		}
	}


	/// <summary>
	/// Finds the colour with the most plain colour tiles on the board and explodes all of them.
	/// count has six slots, one for each colour 0 to 5.
	/// </summary>
	private void ExplodeBomb(Tile tile)
	{
		int[] count = new int[6];
		for(int i = 0; i < m_Height; i++)
		{
			for(int j = 0; j < m_Width; j++)
			{
				if(IsBoardPositionValidAndContainTile(i, j) && m_CellMat[i, j].m_Tile.IsColor())
				{
					count[m_CellMat[i, j].m_Tile.m_Color] ++;
				}
			}
		}
		// The strict < keeps the lowest colour on ties: counts {4, 7, 7, 2, 0, 1} pick colour 1.
		// With no colour tiles every count is 0, and colour 0 is picked.
		int max = count[0];
		int maxIndex = 0;
		
		for(int i = 1; i < 6; i++)
		{
			if(max < count[i])
			{
				max = count[i];
				maxIndex = i;
			}
		}
		
		for(int i = 0; i < m_Height; i++)
		{
			for(int j = 0; j < m_Width; j++)
			{
				if(IsBoardPositionValidAndContainTile(i, j) && m_CellMat[i, j].m_Tile.IsColor() && m_CellMat[i, j].m_Tile.m_Color == maxIndex)
				{
					m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Bounds are checked before indexing, and &amp;&amp; short-circuits, so IsInvalid is only
	/// called on in-range cells.
	/// </summary>
	private bool IsBoardPositionValid(BoardPosition b)
	{
		return (b.row >= 0 && b.row < m_Height && b.col >= 0 && b.col < m_Width && !m_CellMat[b.row, b.col].IsInvalid());
	}
	
	private bool IsBoardPositionValid(int row, int col)
	{
		return (row >= 0 && row < m_Height && col >= 0 && col < m_Width && !m_CellMat[row, col].IsInvalid());
	}
	
	/// <summary>
	/// Also requires the cell to be non-empty. Callers use this before reading m_Tile at neighbour
	/// positions.
	/// </summary>
	private bool IsBoardPositionValidAndContainTile(BoardPosition b)
	{
		return (b.row >= 0 && b.row < m_Height && b.col >= 0 && b.col < m_Width && !m_CellMat[b.row, b.col].IsInvalid() && !m_CellMat[b.row, b.col].IsEmpty());
	}
	
	private bool IsBoardPositionValidAndContainTile(int row, int col)
	{
		return (row >= 0 && row < m_Height && col >= 0 && col < m_Width && !m_CellMat[row, col].IsInvalid() && !m_CellMat[row, col].IsEmpty());
	}
	
	/// <summary>
	/// Plays the strip sound and, if asked, shows the long explosion at b in the given colour. It
	/// then explodes every tile in b's row that passes IsExplodeInCombo. It takes a position rather
	/// than a tile.
	/// </summary>
	private void ExplodeRow(BoardPosition b, bool playeffect = false, int color = 0)
	{
		SoundManager.Instance.PlayStripEffect();
		Cell c = m_CellMat[b.row, b.col];
		if(playeffect)
		{
			GameObject go = SimplePool.Spawn("SingleExplosion", Vector3.zero, Quaternion.identity);
			Vector3 offset = c.transform.position;
			offset.z = -0.2f;
			go.transform.position = offset;
			go.GetComponent<Explosion>().PlayLongExplosion(color);

			Despawn(go, 1f);
		}
		for(int j = 0; j < m_Width; j++)
		{
			if(m_CellMat[b.row, j].m_Tile && m_CellMat[b.row, j].m_Tile.IsExplodeInCombo())
			{
				m_CellMat[b.row, j].m_Tile.StartExplode(false, Vector3.zero, true);
			}
		}
	}
	
	/// <summary>
	/// Column version of ExplodeRow; the effect is turned 90 degrees.
	/// </summary>
	private void ExplodeColumn(BoardPosition b, bool playeffect = false, int color = 0)
	{
		SoundManager.Instance.PlayStripEffect();
		Cell c = m_CellMat[b.row, b.col];
		if(playeffect)
		{
			GameObject go = SimplePool.Spawn("SingleExplosion", Vector3.zero, Quaternion.identity);
			Vector3 offset = c.transform.position;
			offset.z = -0.2f;
			go.transform.position = offset;
			go.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
			go.GetComponent<Explosion>().PlayLongExplosion(color);
			Despawn(go, 1f);
		}
		for(int i = 0; i < m_Height; i++)
		{
			if(m_CellMat[i, b.col].m_Tile && m_CellMat[i, b.col].m_Tile.IsExplodeInCombo())
			{
				m_CellMat[i, b.col].m_Tile.StartExplode(false, Vector3.zero, true);
			}
		}
	}
	
	
	/// <summary>
	/// True for the special pairs that combine when swapped, in either order: two stripes, two
	/// wrapped tiles, two bombs, a stripe with a wrapped tile or a bomb, a wrapped tile with a
	/// bomb, and a bomb with a plain colour. A stripe or wrapped tile next to a plain colour is not
	/// a combo.
	/// </summary>
	private bool IsCombo(Tile a, Tile b)
	{
		if(a.IsStripped() && b.IsStripped())
		{
			return true;
		}
		if(a.IsStripped() && b.IsWrapped()  || a.IsWrapped() && b.IsStripped())
		{
			return true;
		}
		if(a.IsStripped() && b.IsBomb()  || a.IsBomb() && b.IsStripped())
		{
			return true;
		}
		if(a.IsWrapped() && b.IsBomb()  || a.IsBomb() && b.IsWrapped())
		{
			return true;
		}
		if(a.IsBomb() && b.IsBomb()  || a.IsBomb() && b.IsBomb())
		{
			return true;
		}
		if(a.IsBomb() && b.IsColor()  || a.IsColor() && b.IsBomb())
		{
			return true;
		}
		if(a.IsWrapped() && b.IsWrapped())
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Reports whether any swap of two orthogonal neighbours, neither on a blocked cell, gives a
	/// combo or a run-based formation. Each trial swaps the tile references, tests both cells and
	/// swaps back before deciding, so the board is unchanged on return. The cells of a found
	/// formation stay marked.
	/// </summary>
	private bool IsThereGoodMove()
	{
		// di and dj list the four neighbours: left, row-1, right and row+1.
		int[] di = {0,-1,0,1};
		int[] dj = {-1,0,1,0};
		for(int i = 0; i < m_Height; i++)
		{
			for(int j = 0; j < m_Width; j++)
			{
				m_CellMat[i, j].IsSelectedInFomation = false;
			}
		}
		
		// Scans from the last row to the first, left to right, and the first hit returns.
		for (int i = m_Height - 1; i >= 0; i--)
		{
			for (int j = 0; j < m_Width; j++)
			{
				if(m_CellMat[i, j].m_Tile && !m_CellMat[i, j].IsBlock())
				{
					Cell a = m_CellMat[i, j];
					for(int k = 0; k < 4; k++)
					{
						
						BoardPosition pCheck = BoardPosition.GetBoardPosition(a.m_Pos.row + di[k], a.m_Pos.col + dj[k]);
						if(IsBoardPositionValidAndContainTile(pCheck) && !m_CellMat[pCheck.row, pCheck.col].IsBlock())
						{
							Cell b = m_CellMat[pCheck.row, pCheck.col];
							Tile tileA = a.m_Tile;
							Tile tileB = b.m_Tile;

							if(IsCombo(tileA, tileB))
							{
								return true;
							}

							bool valid = false;
							// During the trial swap, a holds b's tile, so each formation is
							// searched from the new position.
							SwapCellLogic(a, b);
							Fomation fm = new Fomation();
							GetNoneSquareFormationFromCell(a.m_Pos.row, a.m_Pos.col, ref fm, null, null);
							if(fm.m_Valid)
							{
								valid = true;
							}
							if(!valid)
							{
								GetNoneSquareFormationFromCell(b.m_Pos.row, b.m_Pos.col, ref fm, null, null);
								if(fm.m_Valid)
								{
									valid = true;	
								}
							}
							
							// The second swap undoes the first and must run before any return.
							SwapCellLogic(a, b);
						
							if(valid) 
							{					
								return true;
							}
							
						}
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Clears the marks that formation searches leave on the cells they claim.
	/// </summary>
	private void ClearFormationMarks()
	{
		for(int i = 0; i < m_Height; i++)
		{
			for(int j = 0; j < m_Width; j++)
			{
				m_CellMat[i, j].IsSelectedInFomation = false;
			}
		}
	}

	/// <summary>
	/// Picks and plays one swap. A combo is started at once; otherwise the chosen swap is the one
	/// whose two formations together hold the most cells. Ties keep the first swap found in scan
	/// order, and nothing happens when no swap forms a match.
	/// </summary>
	private void AutoMove()
	{
		int[] di = {0,-1,0,1};
		int[] dj = {-1,0,1,0};
		int cellSwapCount = 0; 
		Cell cellSwap1 = null, cellSwap2 = null;
		
		for (int i = m_Height - 1; i >= 0; i--)
		{
			for (int j = 0; j < m_Width; j++)
			{
				if(m_CellMat[i, j].m_Tile && !m_CellMat[i, j].IsBlock())
				{
					Cell a = m_CellMat[i, j];
					for(int k = 0; k < 4; k++)
					{
						
						int cellCount = 0;
						BoardPosition pCheck = BoardPosition.GetBoardPosition(a.m_Pos.row + di[k], a.m_Pos.col + dj[k]);
						if(IsBoardPositionValidAndContainTile(pCheck) && !m_CellMat[pCheck.row, pCheck.col].IsBlock())
						{
							Cell b = m_CellMat[pCheck.row, pCheck.col];
							
							if(IsCombo(a.m_Tile, b.m_Tile))
							{
								StartCoroutine(SwapCell(a, b));
								return;
							}
							
							// Marks from the previous trial are cleared so each trial starts
							// unmarked.
							ClearFormationMarks();
							SwapCellLogic(a, b);
							Fomation fm = new Fomation();
							
							GetNoneSquareFormationFromCell(a.m_Pos.row, a.m_Pos.col,ref fm, null, null);
							if(fm.m_Valid)
							{
								// The same fm is reused for b's search, and the cell counts of
								// both searches are added; for example, 3 from a and 4 from b give
								// 7.
								cellCount += fm.m_CellList.Count;
							}
							GetNoneSquareFormationFromCell(b.m_Pos.row, b.m_Pos.col,ref fm, null, null);
							if(fm.m_Valid)
							{
								cellCount += fm.m_CellList.Count;
							}

							if(cellCount > cellSwapCount)
							{
								cellSwapCount = cellCount;
								cellSwap1 = a; cellSwap2 = b;
							}
							
							SwapCellLogic(a, b);
							
						}
					}
				}
			}
		}
		if(cellSwap1 && cellSwap2)
		{		
			StartCoroutine(SwapCell(cellSwap1, cellSwap2));
		}
		
	}
	
	
	
	/// <summary>
	/// Coroutine for the boss's turn, with m_BossMoving set until the chosen swap has finished. It
	/// scores each neighbour swap with GetFormationScoreForBoss and takes a combo at once. It then
	/// highlights the tiles of the best move, waits, informs the mission manager, waits again and
	/// plays the swap.
	/// </summary>
	private IEnumerator BossMove()
	{
		m_BossMoving = true;
		int[] di = {0,-1,0,1};
		int[] dj = {-1,0,1,0};
		// Any valid move scoring above -10 replaces this start value, and ties keep the first move
		// found.
		int bestGain = -10; 
		Cell bestA = null, bestB = null;


		List<Tile> selfieList = new List<Tile>();
		bool isMoveA = false;
		bool done = false;
		for (int i = m_Height - 1; i >= 0; i--)
		{
			for (int j = 0; j < m_Width; j++)
			{


				if(m_CellMat[i, j].m_Tile && !m_CellMat[i, j].IsBlock())
				{
					Cell a = m_CellMat[i, j];

					for(int k = 0; k < 4; k++)
					{
						
						int point = 0;
						BoardPosition pCheck = BoardPosition.GetBoardPosition(a.m_Pos.row + di[k], a.m_Pos.col + dj[k]);
						if(IsBoardPositionValidAndContainTile(pCheck) && !m_CellMat[pCheck.row, pCheck.col].IsBlock())
						{
							Cell b = m_CellMat[pCheck.row, pCheck.col];

							//combo -> move ok
							if(IsCombo(a.m_Tile, b.m_Tile))
							{
								bestA = a;
								bestB = b;
								// done breaks out of the neighbour, column and row loops so the
								// combo is used as found.
								done = true;
								break;
							}
						
							bool valid = false;
							ClearFormationMarks();
							SwapCellLogic(a, b);
							// f1 and f2 are separate objects, so both results survive for building
							// the tile list.
							Fomation f1 = new Fomation();

							GetNoneSquareFormationFromCell(a.m_Pos.row, a.m_Pos.col, ref f1, null, null);
							if(f1.m_Valid)
							{
								point += GetFormationScoreForBoss(f1);
								valid = true;
							}
						
							Fomation f2 = new Fomation();
							GetNoneSquareFormationFromCell(b.m_Pos.row, b.m_Pos.col, ref f2, null, null);
							if(f2.m_Valid)
							{
								point += GetFormationScoreForBoss(f2);
								valid = true;
							}
						
						
							if(point > bestGain && valid)
							{
								bestGain = point;
								bestA = a;
								bestB = b;
								selfieList.Clear();
								// Tiles are read while the trial swap is in place, so the list
								// holds the tiles that form the match. isMoveA ends false when
								// only a's formation is valid and true whenever b's is valid.
								if(f1.m_Valid == true)
								{
									for(int m = 0; m < f1.m_CellList.Count; m++)
									{
										Cell cell = m_CellMat[f1.m_CellList[m].row, f1.m_CellList[m].col];
										selfieList.Add(cell.m_Tile);
									}
									isMoveA = false;
								}

								if(f2.m_Valid == true)
								{
									for(int m = 0; m < f2.m_CellList.Count; m++)
									{
										Cell cell = m_CellMat[f2.m_CellList[m].row, f2.m_CellList[m].col];
										selfieList.Add(cell.m_Tile);
									}
									isMoveA = true;
								}
							
								
							}
						
							SwapCellLogic(a, b);
						}
						
						
						if(done) break;
					}
				}
				if(done) break;
			}
			if(done) break;
		}
		
		if(bestA && bestB)
		{


			for(int i = 0; i < selfieList.Count; i++)
			{
				selfieList[i].PlaySelfieLoop();
			}
			yield return Yielders.Get(1f);
			GameManager.Instance.MissionMgrInstance.BossMove(bestA, bestB);

			yield return Yielders.Get(1f);
			for(int i = 0; i < selfieList.Count; i++)
			{
				selfieList[i].StopSelfieLoop();
			}

			// The swap order follows isMoveA: (bestB, bestA) when only a's side matched, (bestA,
			// bestB) otherwise. The coroutine waits for the swap to finish before clearing
			// m_BossMoving.
			if(!isMoveA)
			{
				yield return StartCoroutine(SwapCell(bestB, bestA));
			}else
			{
				yield return StartCoroutine(SwapCell(bestA, bestB));
			}
		}
		m_BossMoving = false;
	}
	
	/// <summary>
	/// Swaps only the tile references and owner links, not positions on screen, and both cells must
	/// hold tiles. Calling it twice restores the original state, which the trial swaps rely on.
	/// </summary>
	private void SwapCellLogic(Cell a, Cell b)
	{

		Tile ta = a.m_Tile;
		Tile tb = b.m_Tile;
		a.m_Tile = tb;
		tb.m_CellOwner = a;
		
		b.m_Tile = ta;
		ta.m_CellOwner = b;
	}

	/// <summary>
	/// Creates a plain colour-0 tile from m_TilePrefab, not from the pool, in cell c at -0.5 on z.
	/// It links cell and tile both ways, replacing any tile reference the cell had.
	/// </summary>
	public void AddColor0TileToCell(Cell c)
	{
		Tile tile = Instantiate(m_TilePrefab).GetComponent<Tile>();
		tile.transform.position = c.transform.position + new Vector3(0f, 0f, -0.5f);
		tile.m_CellOwner = c;
		tile.SetTile(TileType.COLOR ,0);
		c.m_Tile = tile;
	}
}
