/*
 * Moves gift-box tiles for one turn: coMoveAllGiftBox scans the grid and, for each idle gift box,
 * either clears its stun or swaps it with a random orthogonal neighbour holding a moveable tile.
 * Each swap runs as a separate coMoveSingleGiftBox coroutine, and the IsMoving flags set there
 * keep the scan from picking tiles already in a swap.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

public partial class Board : MonoBehaviour {
	public  static float m_CellSize = 1.168f;
	private static Row r = new Row();
	private static Column c = new Column();
	
	private IEnumerator coMoveSingleGiftBox (Cell a, Cell b, int direction) {
		m_MoveCellA = a;
		m_MoveCellB = b;
		
		Tile tileA = a.m_Tile;
		Tile tileB = b.m_Tile;
		
		tileA.IsMoving = true;
		tileB.IsMoving = true;
		
		// Both tiles get a z offset of -0.5 before the targets are read, so each tile ends at the
		// other's offset position.
		tileA.transform.position = a.transform.position + new Vector3(0.0f, 0.0f, -0.5f);
		tileB.transform.position = b.transform.position + new Vector3(0.0f, 0.0f, -0.5f);
		
		var startA = tileA.transform.position;
		var targetA = tileB.transform.position;
		var startB = tileB.transform.position;
		var targetB = tileA.transform.position;
		var time = 0.0f;
		 
		var box = a.m_Tile.GetGiftBox();
		box.StartRun(direction);
		
		// Advancing by twice deltaTime makes the slide last about half a second; in playtest a
		// single step reaches 1.
		while (time < 1.0f) {
			if (IsPlaytest) {
				time++;
			} else {
				time += Time.deltaTime * 2;
			}
			
			tileA.transform.position = Vector3.Lerp (startA, targetA, time);
			tileB.transform.position = Vector3.Lerp (startB, targetB, time);
			yield return Yielders.EndOfFrame;
		}
		
		box.StopRun ();
		
		// Cells and owners are swapped only after the slide ends, and IsMoving stays true until
		// then.
		a.m_Tile = tileB;
		tileB.m_CellOwner = a;
		
		b.m_Tile = tileA;
		tileA.m_CellOwner = b;
		
		tileA.IsMoving = false;
		tileB.IsMoving = false;
	}
	
	private IEnumerator coMoveAllGiftBox () {
		var dx = new [] { -1, 0, 1, 0 };
		var dy = new [] { 0, -1, 0, 1 };
		var move = false;
		// A box whose one-frame playtest move already ended is not moved again in this turn.
		var moved = new List<Tile> ();
		for (var i = 0; i < m_Height; i++)
			for (var j = 0; j < m_Width; j++) {
				if (!m_CellMat[i, j].IsEmpty() && m_CellMat[i, j].m_Tile.IsGiftBox() && !m_CellMat[i, j].m_Tile.IsMoving && !moved.Contains (m_CellMat[i, j].m_Tile)) {
					if (m_CellMat[i, j].m_Tile.IsStunning) {
						m_CellMat[i, j].m_Tile.RemoveStun();
					} else {
						var list = new List<int> ();
						
						// k selects the offset: 0 is (i-1, j), 1 is (i, j-1), 2 is (i+1, j) and 3
						// is (i, j+1); the same k is passed to StartRun.
						for (var k = 0; k < 4; k++) {
							var ii = i + dx[k];
							var jj = j + dy[k];
							
							if (IsBoardPositionValidAndContainTile (ii, jj) 
								&& m_CellMat[ii, jj].m_Tile.IsMoveable ()
								&& !m_CellMat[ii, jj].m_Tile.IsMoving) {
								list.Add (k);
							}
						}
						
						if (list.Count > 0) {
							// With valid k of 1 and 3, list is [1, 3] and the integer Random.Range
							// picks index 0 or 1.
							var k = list[Random.Range(0, list.Count)];
							var row = i + dx[k];
							var col = j + dy[k];
							
							moved.Add (m_CellMat[i, j].m_Tile);
							StartCoroutine(coMoveSingleGiftBox(m_CellMat[i, j], m_CellMat[row, col], k));
							
							yield return Yielders.EndOfFrame;
							
							move = true;
						}
					}
				}
			}
		
		if (move) {
			yield return Yielders.Get(0.5f);
		}
		
		yield return Yielders.EndOfFrame;
	}
}
