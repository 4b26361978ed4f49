/*
 * Handles the part of the board that runs boosters, the autoplay helper, tile-spawn weighting,
 * chicken release and assorted board queries and effects. A booster use goes from
 * OnBoosterSelecte, which stores m_CurrentBoost, to OnUseBoost. OnUseBoost locks the board, runs
 * the matching Do* coroutine, releases any chickens that can now reach a target, and shuffles
 * until a good move exists. Every effect ends in MatchEndFill, which alternates refilling and
 * match resolution until m_Match drops. All methods read and change the shared m_CellMat grid, and
 * lock flags such as m_BoardLockedDuringBoost mark when the board is busy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public partial class Board : MonoBehaviour {

	/// <summary>
	/// Plays up to 100 moves and writes the count reached into result.moves. Each move scans from
	/// the last row up and tries all four neighbours of each unblocked tile. A pair that forms a
	/// combo is taken at once. Otherwise the pair is swapped in logic only, scored at both cells,
	/// and kept if it beats the best so far. The chosen pair is then swapped with animation.
	/// </summary>
	private IEnumerator AutoplayUntilWin(TestResult result) {
		// Row and column offsets per direction f: 0 is column-1, 1 is row-1, 2 is column+1, 3 is
		// row+1.
		int[] di = new int[] {0, -1, 0, 1};
		int[] dj = new int[] {-1, 0, 1, 0};
		int move = 0;
		while (move < 100) {
			++move;
			Cell saveA = null;
			Cell saveB = null;
			bool done = false;

			// Starts below zero so a valid swap scoring 0 is still recorded.
			int best = -1;
			for (int i = m_Height - 1; i >= 0; i--) {
				for (int j = 0; j < m_Width; j++) {
					if (m_CellMat[i, j].m_Tile && !m_CellMat[i, j].IsBlock()) {
						Cell c = m_CellMat[i, j];
						for (int f = 0; f < 4; f++) {
							int point = 0;
							BoardPosition bp = BoardPosition.GetBoardPosition(c.m_Pos.row + di[f], c.m_Pos.col + dj[f]);

							if (IsBoardPositionValidAndContainTile(bp) && !m_CellMat[bp.row, bp.col].IsBlock()) {
								Cell a = c;
								Cell b = m_CellMat[bp.row, bp.col];
								// The break only leaves the direction loop; done makes the checks
								// after the column and row loops stop the whole scan.
								if (IsCombo(a.m_Tile, b.m_Tile)) {
						
									saveA = a;
									saveB = b;						
									done = true;
									break;
								}
								// Clears marks left by the previous trial before this pair is
								// evaluated.
								ClearFormationMarks();
								SwapCellLogic(a, b);

								Fomation fm = new Fomation();
								GetNoneSquareFormationFromCell(a.m_Pos.row, a.m_Pos.col, ref fm);

								bool valid = false;
								if (fm.m_Valid) {
									point += GetFormationScore(fm);
									valid = true;
								}
								GetNoneSquareFormationFromCell(b.m_Pos.row, b.m_Pos.col, ref fm);
								if (fm.m_Valid) {
									point += GetFormationScore(fm);
									valid = true;
								}
								// A pair counts only if at least one of its two cells forms a
								// valid formation; a higher point total replaces the saved pair.
								if (point > best && valid) {
									best = point;
									saveA = a;
									saveB = b;
								}
								// Swapping again puts both cells back, so trials leave the board
								// as it was.
								SwapCellLogic(a, b);
							}
						}
						if (done) break;
					}
				}
				if (done) break;
			}

			// When no pair qualifies, nothing is swapped, but the move counter has already
			// advanced.
			if (saveA && saveB)
				yield return StartCoroutine(SwapCell(saveA, saveB));
			
			if (GameManager.Instance.MissionMgrInstance.IsMissionComplete()) {
				result.moves = move;
				break;
			}
		}
		result.moves = move;
	}


    /// <summary>
    /// Runs the countdown on every non-empty cell whose tile IsChesire.
    /// </summary>
    private void CheshireCountDownTest()
    {
        for(int i = 0; i < m_Height; ++i)
        {
            for(int j = 0; j < m_Width; ++j)
            {
                if(!m_CellMat[i, j].IsEmpty() && m_CellMat[i, j].m_Tile.IsChesire())
                {
                    m_CellMat[i, j].m_Tile.CheshireCountdown();
                }
            }
        }
    }

    private int GetFormationScore(Fomation fm) {
		return GameManager.Instance.MissionMgrInstance.GetFomationScore(fm);
    }

    /// <summary>
    /// Counts formation cells that sit on an ice cell inside a fish's rectangle, which starts at
    /// fish.Position and spans m_Height rows and m_Width columns. For example, a 2x1 fish at (3,4)
    /// with ice at both cells, and a formation of (3,4),(3,5),(3,6), gives 1. A cell is counted
    /// once per covering fish and once per matching formation entry.
    /// </summary>
    public int GetFishScore(Fomation fm)
    {
        int count = 0;

        for (int i = 0; i < m_FishList.Count; ++i)
        {
            Fish fish = m_FishList[i];
            for (int j = 0; j < fish.m_Height; ++j)
            {
                for (int k = 0; k < fish.m_Width; ++k)
                {
                    if (m_CellMat[j + fish.Position.row, k + fish.Position.col].IsIce())
                    {
                        for (int f = 0; f < fm.m_CellList.Count; ++f)
                        {
                            if (fm.m_CellList[f].row == j + fish.Position.row)
                            {
                                if (fm.m_CellList[f].col == k + fish.Position.col)
                                {
                                    ++count;
                                }

                            }

                        }
                    }

                }
            }
        }


        return count;
    }

    /// <summary>
    /// Same matching as GetFishScore, but against every cookie cell on the board: the result is how
    /// many formation entries land on cookie cells.
    /// </summary>
    public int GetCookieScore(Fomation fm)
    {
        int count = 0;

        for(int i = 0; i < m_Height; ++i)
        {
            for(int j = 0; j < m_Width; ++j)
            {
                if(m_CellMat[i, j].IsCookie())
                {
                    for(int k = 0; k < fm.m_CellList.Count; ++k)
                    {
                        if(fm.m_CellList[k].row == i)
                        {
                            if(fm.m_CellList[k].col == j)
                            {
                                ++count;
                            }
                        }
                    }
                }
            }
        }


        return count;
    }
	
	/// <summary>
	/// The int is cast straight to BoosterType; the boost is only carried out later through
	/// OnUseBoost.
	/// </summary>
	public void OnBoosterSelecte(int type) {
		m_IsBoostSelected = true;
		m_CurrentBoost = (BoosterType)type;
	}

	/// <summary>
	/// Resets both the selection state and the in-game UI highlight, and hides the selection
	/// marker.
	/// </summary>
	public void ClearBoostSelect() {
		m_IsBoostSelected = false;
		m_CurrentBoost = BoosterType.BOOSTER_NONE;
		GameManager.Instance.UIIngameInstance.DeSelectBoost();
        SetFXSelect(false);

	}

    /// <summary>
    /// Tutorial path that fires the current boost on the fixed cell at row 3, column 4.
    /// m_CurrentBoost must already be set. The marker is shown in boost style, and the coroutine's
    /// own ClearBoostSelect hides it again.
    /// </summary>
    public void UseBoostTutorial()
    {
        Cell c = m_CellMat[3, 4];
        m_IsBoostSelected = false;
       
        StartCoroutine(OnUseBoost(c));
        SetFXSelect(true, c, true);
    }

	private IEnumerator OnUseBoost(Cell c) {
		if (m_CurrentBoost != BoosterType.BOOSTER_NONE) {
			// The usage counter and tracker use the enum value minus one as index; the guard skips
			// both when no booster is selected.
			m_BoostUsed[(int)m_CurrentBoost - 1]++;
			EventTracker.Instance.UseBoost(m_CurrentLevel, GameManager.Instance.GetLevelTryCount(m_CurrentLevel), (int)m_CurrentBoost - 1);
		}
		BeginUseBoost();


		// Runs for any m_CurrentBoost, including none, followed by a booster UI refresh.
		GameManager.Instance.UseBooster((int)m_CurrentBoost);
		GameManager.Instance.UIIngameInstance.RefreshBoost();

		// Types without a case run no effect but still go through the cleanup below.
		switch (m_CurrentBoost) {
			case BoosterType.BOOSTER_SINGLE: {
					yield return StartCoroutine(DoBoostSingle(c));
					break;
				}
			case BoosterType.BOOSTER_ROW:    {
					yield return StartCoroutine(DoBoostRow(c));
					break;
				}
			case BoosterType.BOOSTER_COLUMN: {
					yield return StartCoroutine(DoBoostColumn(c));
					break;
				}
			case BoosterType.BOOSTER_COLOR: {
					yield return StartCoroutine(DoBoostColor(c));
					break;
				}
		}
		// Also called inside each effect; repeating it here covers paths that return early, such
		// as a single boost on an unaffected tile.
		ClearBoostSelect();
		// Chickens that the boost opened a path for run before the move check.
		yield return StartCoroutine(coReleaseChicken());

		// Shuffles and resolves the result again until a good move exists or no moves are left.
		while (!IsThereGoodMove() && GameManager.Instance.MissionMgrInstance.IsMovesLeft()) {
			yield return StartCoroutine(ShuffleBoard());
			yield return StartCoroutine(MatchEndFill());
		}

		// Unlocks only after chickens, shuffles and fills have all finished.
		EndUseBoost();
	}

	/// <summary>
	/// Acts only when the tile is affected by boosts; otherwise only the sound plays and no fill
	/// happens. The FX variant is 1 for cells right of x = 0, else 0. The explosion waits 1.3 s for
	/// the FX.
	/// </summary>
	private IEnumerator DoBoostSingle(Cell c) {
		SoundManager.Instance.PlayUseBoost();
		if (c.m_Tile && c.m_Tile.IsAffectedByBoost()) {
			GameObject go = SimplePool.Spawn("BoostFX", c.transform.position, Quaternion.identity);
			if (c.transform.position.x > 0)
				go.GetComponent<BoostFX>().Play(c.transform.position, 1);
			else
				go.GetComponent<BoostFX>().Play(c.transform.position, 0);

			yield return Yielders.Get(1.3f);

			SoundManager.Instance.PlayBoostBounce();
			c.m_Tile.StartExplode(false, Vector3.zero, true);
			ClearBoostSelect();
			yield return StartCoroutine(MatchEndFill());
		}


	}

	/// <summary>
	/// Spawns the rolling FX at column 5 of the chosen row, so the board needs at least six
	/// columns. Each frame, the next cell explodes once the FX's real x has passed it. i advances
	/// only then, so cells go left to right in step with the ball. The loop ends after the ball has
	/// passed every column.
	/// </summary>
	private IEnumerator DoBoostRow(Cell c) {
		SoundManager.Instance.PlayUseBoost();
		SoundManager.Instance.PlayRollingBall();
		Cell t = m_CellMat[c.m_Pos.row, 5];
		GameObject go = SimplePool.Spawn("BoostFX", t.transform.position, Quaternion.identity);

		go.GetComponent<BoostFX>().Play(t.transform.position, 2);

		// Waits two frames before the FX position is first read.
		yield return Yielders.EndOfFrame;
		yield return Yielders.EndOfFrame;

		for (int i = 0; i < m_Width;) {
			Vector3 p = go.GetComponent<BoostFX>().GetRealPosition();
			Cell c1 = m_CellMat[c.m_Pos.row, i];
			if (p.x > c1.transform.position.x) {
				if (c1 && c1.m_Tile && c1.m_Tile.IsAffectedByBoost()) {
					c1.m_Tile.StartExplode(false, Vector3.zero, true);
				}
				++i;
			}

			yield return Yielders.EndOfFrame;
        }

		ClearBoostSelect();
		SoundManager.Instance.StopRollingBall();

		yield return StartCoroutine(MatchEndFill());
	}

	/// <summary>
	/// Column version of DoBoostRow: starts at row 5. A cell is hit when the FX's y drops below it,
	/// so row 0 is reached first and rows follow in index order.
	/// </summary>
	private IEnumerator DoBoostColumn(Cell c) {
		SoundManager.Instance.PlayUseBoost();
		SoundManager.Instance.PlayRollingBall();
		Cell t = m_CellMat[5, c.m_Pos.col];
		GameObject go = SimplePool.Spawn("BoostFX", t.transform.position, Quaternion.identity);
		go.GetComponent<BoostFX>().Play(t.transform.position, 3);

		yield return Yielders.EndOfFrame;
		yield return Yielders.EndOfFrame;

		for (int i = 0; i < m_Height;) {
			Vector3 p = go.GetComponent<BoostFX>().GetRealPosition();
			Cell c1 = m_CellMat[i, c.m_Pos.col];
			if (p.y < c1.transform.position.y) {
				if (c1 && c1.m_Tile && c1.m_Tile.IsAffectedByBoost()) {
					c1.m_Tile.StartExplode(false, Vector3.zero, true);
				}
				++i;
			}

			yield return Yielders.EndOfFrame;
		}


		ClearBoostSelect();
		SoundManager.Instance.StopRollingBall();
        yield return StartCoroutine(MatchEndFill());
	}

    /// <summary>
    /// Same single-cell FX as DoBoostSingle, but without the boost-affected check and without a
    /// refill, so DoBoostColor can run many at once and fill once. The tile is checked again after
    /// the 1.3 s wait, since it may be gone by then.
    /// </summary>
    private IEnumerator DoBoostSingleNoFill(Cell c)
    {
        if (c.m_Tile)
        {
            GameObject go = SimplePool.Spawn("BoostFX", c.transform.position, Quaternion.identity);
            go.GetComponent<BoostFX>().Play(c.transform.position, 0);

            yield return Yielders.Get(1.3f);

            if (c.m_Tile)
            {
                SoundManager.Instance.PlayBoostBounce();
                c.m_Tile.StartExplode(false, Vector3.zero, true);
            }
           
        }
    }

    /// <summary>
    /// Takes the colour of the chosen tile and hits every tile whose m_Color matches, whatever its
    /// type. Row by row, each hit starts 0.2 s after the previous one. For example, the third match
    /// (k = 2) gets its FX at 0.4 s and explodes about 1.3 s later. A 1 s pause follows the loop,
    /// then one MatchEndFill.
    /// </summary>
    private IEnumerator DoBoostColor(Cell c)
    {
        SoundManager.Instance.PlayUseBoost();
        int color = c.m_Tile.m_Color;
        float step = 0.2f;

        float delay = 0;
        for(int i = 0; i < m_Height; ++i)
        {
            for(int j = 0; j < m_Width; ++j)
            {
                if(m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.m_Color == color)
                {
                    StartCoroutine(DoBoostSingleNoFill(m_CellMat[i, j]));
                    delay += step;
                    yield return Yielders.Get(step);

                }
            }
        }

        yield return Yielders.Get(1.0f);
        ClearBoostSelect();
        yield return StartCoroutine(MatchEndFill());
    }

	/// <summary>
	/// m_Match is forced true so at least one refill and check pass runs. The loop ends only when
	/// those coroutines set m_Match to false.
	/// </summary>
	private IEnumerator MatchEndFill() {
		m_Match = true;
		while (m_Match) {
			yield return StartCoroutine(RefillBoard());
			yield return StartCoroutine(CheckMatchAndFill());
		}
	}

	/// <summary>
	/// Delays the lose sound and the end-game panel, shown with false, by sec seconds.
	/// </summary>
	private IEnumerator DisplayEndGamePanelAfterSeconds(float sec) {
		yield return Yielders.Get(sec);
		SoundManager.Instance.PlayLoseAnimation();
		GameManager.Instance.MissionMgrInstance.ShowEndGame(false);

	}

	public int GetTurn() {
		return m_Turn;
	}

	/// <summary>
	/// Parenting the marker to the target makes it follow the cell, and z -1 keeps it in front.
	/// Boost style fires the "Target" animation and overrides the scale to 0.65. With no target,
	/// the marker keeps its previous parent and position.
	/// </summary>
	private void SetFXSelect(bool active, Cell target = null, bool isBoost = false) {
		if (active) {
			m_FXSelect.gameObject.SetActive(true);
			if (target != null) {
				m_FXSelect.transform.parent = target.transform;
				m_FXSelect.transform.position = target.transform.position + new Vector3(0, 0, -1f);
				m_FXSelect.transform.localScale = new Vector3(1, 1, 1);
				m_FXSelect.transform.rotation = Quaternion.identity;
            }

            if (isBoost)
            {
                m_FXSelect.GetComponent<Animator>().SetTrigger("Target");
				m_FXSelect.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            }

		} else {
			m_FXSelect.gameObject.SetActive(false);
		}
	}
	
	public void PutIngameObjectDown() {
		for (int i = 0; i < m_Height; ++i) {
			for (int j = 0; j < m_Width; ++j) {
				if (m_CellMat[i, j].m_Tile) {
					m_CellMat[i, j].m_Tile.PutItDown();
				}
			}
		}
	}

	private IEnumerator BossModeWin() {
		GameManager.Instance.MissionMgrInstance.PlayWinEffect();
		yield return Yielders.EndOfFrame;
    }

	private IEnumerator BossModeLose() {
		GameManager.Instance.MissionMgrInstance.PlayLostEffect();
		yield return Yielders.EndOfFrame;
	}

    private IEnumerator DoAfterSeconds(float secs, System.Action action)
    {
        yield return Yielders.Get(secs);
        action();
    }

    /// <summary>
    /// m_CheeringTextOn stays true for the 2 s the pooled text is shown, then clears after despawn.
    /// </summary>
    private IEnumerator ShowCheeringText(int score)
    {
        m_CheeringTextOn = true;
        GameObject go = SimplePool.Spawn("CheeringText", Vector3.zero, Quaternion.identity);
        go.GetComponent<CheeringText>().SetScore(score);
        go.transform.localScale = new Vector3(2, 2, 2);

        yield return Yielders.Get(2f);
        SimplePool.Despawn(go);
        m_CheeringTextOn = false;

    }

	public void AddMoveScore(int amount) {
		m_MoveScore += amount;
	}

	public void GetDropTileByRule(ref TileType type, ref int color, int spawnerID, bool fairyExclude) {
		m_DropRule.GetDropTileByRule(ref type, ref color, spawnerID, fairyExclude);
    }

    /// <summary>
    /// Picks the next spawned tile, biased toward mission demand. Demand codes 0-5 are colours, 6
    /// is chocolate and 7 is creamcake (see GetCountOfTile). Remaining need is required minus the
    /// on-board count, floored at 0, and the first largest wins. For example, demand [2,6] with
    /// value [10,5], 4 tiles of colour 2 and 5 chocolate gives remain [6,0], so colour 2 is
    /// favoured.
    /// </summary>
    private void GetRandomTile(ref TileType type, ref int color)
    {
        List<int> demand = new List<int>(5);
        List<int> value = new List<int>(5);
        List<int> remain = new List<int>();

        GameManager.Instance.MissionMgrInstance.GetCurrentDemand(ref demand, ref value);

        int maxRemain = 0;
        int maxIndex = -1;
        for (int i = 0; i < demand.Count; ++i)
        {
            int countOfTile = GetCountOfTile(demand[i]);
            if (countOfTile < value[i])
                remain.Add(value[i] - countOfTile);
            else
                remain.Add(0);

            if (maxRemain < remain[remain.Count - 1])
            {
                maxRemain = remain[remain.Count - 1];
                maxIndex = i;
            }
        }

        int addColor = 0;
        // Random.Range(0,5) returns 0-4, so the demanded tile is used 4 times in 5. With no unmet
        // demand, maxIndex stays -1 and a random colour is used.
        if (maxIndex >= 0 && Random.Range(0, 5) <= 3)
        {

            if (demand[maxIndex] <= 5)
            {
                type = TileType.COLOR;
                color = demand[maxIndex];
            }
            else if (demand[maxIndex] == 6)
            {

                // Chocolate demand spawns NUTELLA 1 time in 10, otherwise a random colour 0-5. A
                // code above 7 leaves type and color as passed in.
                if (Random.Range(0, 10) == 0)
                {
                    type = TileType.NUTELLA;
                    color = 0;
                }
                else
                {
                    type = TileType.COLOR;
                    color = Random.Range(0, 6);
                }
            }
            else if (demand[maxIndex] == 7)
            {
                type = TileType.CREAMCAKE_3;
                color = 0;
            }

            addColor = demand[maxIndex];
        }
        else
        {
            type = TileType.COLOR;
            color = Random.Range(0, 6);
            addColor = color;
        }

        // If the chosen code is already in m_LastSpawn twice, a random colour replaces it. For
        // example, history [2,1,2] with 2 chosen gives a count of 2, so colour 2 is swapped out.
        int count = 0;
        for (int i = 0; i < m_LastSpawn.Count; ++i)
        {
            if (m_LastSpawn[i] == addColor)
                ++count;
        }

		if (count >= 2)
        {
            type = TileType.COLOR;
            color = Random.Range(0, 6);
            addColor = color;
        }

        // The history keeps at most the three latest codes: once it reaches four, the oldest is
        // removed.
        m_LastSpawn.Add(addColor);
        if (m_LastSpawn.Count >= 4)
        {
            m_LastSpawn.RemoveAt(0);
        }
    }

    /// <summary>
    /// Maps a demand code to the tile type counted; codes above 7 count as 0.
    /// </summary>
    private int GetCountOfTile(int color)
    {
        if (color <= 5)
            return GetCountOfTile(TileType.COLOR, color);
        else if (color == 6)
            return GetCountOfTile(TileType.CHOCOLATE, 0);
        else if (color == 7)
            return GetCountOfTile(TileType.CREAMCAKE_3, 0);

        return 0;
    }

    /// <summary>
    /// Colour is compared only for tiles that report IsColor; any other tile of the type counts
    /// regardless of colour.
    /// </summary>
    private int GetCountOfTile(TileType type, int color)
    {
        int count = 0;
        for (int i = 0; i < m_Height; ++i)
        {
            for (int j = 0; j < m_Width; ++j)
            {
                if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.m_Type == type)
                {
                    if (m_CellMat[i, j].m_Tile.IsColor())
                    {
                        if (color == m_CellMat[i, j].m_Tile.m_Color)
                            ++count;
                    }
                    else
                        ++count;
                }
            }
        }

        return count;
    }

	public int GetCurrentLevel() {
		return m_CurrentLevel;
	}

	public int GetCurrentGameMode() {
		return GameManager.Instance.MissionMgrInstance.GetCurrentGameMode();
	}

    /// <summary>
    /// Picks uniformly among spider tiles; returns null when the board has none.
    /// </summary>
    private Tile GetRandomSpider() {
        List<Tile> lSpider = new List<Tile>();
        for(int i = 0; i < m_Height; ++i) {
            for(int j = 0; j < m_Width; ++j) {
                if (!m_CellMat[i, j].IsEmpty() && m_CellMat[i, j].m_Tile.IsSpider()) {
                    lSpider.Add(m_CellMat[i, j].m_Tile);
                }
            }
        }

        if (lSpider.Count > 0)
            return lSpider[Random.Range(0, lSpider.Count)];

        return null;
    }

    /// <summary>
    /// Ranks colours 0-5 by on-board count, highest first, with an exchange sort that moves the
    /// colour array in step, then returns the top four colours. For example, counts [3,7,1,7,0,2]
    /// give [1,3,0,5].
    /// </summary>
    public int[] GetTheMostColorInBoard() {
        int[] count = new int[6];
        int[] color = new int[6];

        int[] ret = new int[4];

        for (int i = 0; i < 6; ++i) {
            count[i] = GetCountOfTile(i);
            color[i] = i;
        }

        for (int i = 0; i < 5; ++i) {
            for (int j = i + 1; j < 6; ++j) {
                if (count[i] < count[j]) {
                    int tmp = count[i];
                    count[i] = count[j];
                    count[j] = tmp;
                    tmp = color[i];
                    color[i] = color[j];
                    color[j] = tmp;
                }
            }
        }

        for (int i = 0; i < 4; ++i)
            ret[i] = color[i];

        return ret;
    }

	public void SetCanShowEndGame(bool val) {
		m_CanShowEndGame = val;
    } 

    /// <summary>
    /// Counts non-empty cells whose tile is a fairy.
    /// </summary>
    public int GetFairyCount() {
        int count = 0;

        for (int i = 0; i < m_Height; ++i) {
            for (int j = 0; j < m_Width; ++j) {
                if (!m_CellMat[i, j].IsEmpty() && m_CellMat[i, j].m_Tile.IsFairy())
                    count++;
            }
        }

        return count;
    }

	public int GetCurrentMove() {
		return m_Move;
	}

    /// <summary>
    /// True when some non-invalid cell lies below row i in column j. False as soon as an exit way
    /// (IsOut) lies below row i in that column. The way check does not depend on k, so such a way
    /// ends it on the first pass. For the last row the loop never runs and the result is false.
    /// </summary>
    private bool IsThereAnyCellDown(int i, int j) {
        bool ret = false;

        for (int k = i + 1; k < m_Height; ++k) {
			if(!m_CellMat[k, j].IsInvalid())
				ret = true;

            for (int f = 0; f < m_WayList.Count; ++f) {
                if (m_WayList[f].IsOut) {
                    if (m_WayList[f].Position.col == j && m_WayList[f].Position.row > i) {
                        return false;
                    }
                }
            }
        }

        return ret;
    }

	/// <summary>
	/// After ten clicks, advances the saved level, records the current stars and score for this
	/// level, and loads the "ProgMap" scene.
	/// </summary>
	public void OnCheatClick() {
		m_CheatCount++;
		if (m_CheatCount >= 10) {
			GameManager.Instance.SetCurrentLevel(GameManager.Instance.GetCurrentLevel() + 1);
			Refrigerator.Instance.HaveNewLevel = true;
			GameManager.Instance.SetLevelResult(m_CurrentLevel, GameManager.Instance.MissionMgrInstance.GetStar());
			GameManager.Instance.SetLevelScore(m_CurrentLevel, GameManager.Instance.MissionMgrInstance.GetScore());

            SceneManager.LoadScene("ProgMap");
		}

	}

	public void StartPlay() {
		m_LevelStarted = true;
	}

	/// <summary>
	/// Waits one frame, then starts a colour change on every colour tile in a CELL_RANDOM cell
	/// without waiting for it. The sound and a 0.25 s pause happen once, if any random cell held a
	/// tile.
	/// </summary>
	private IEnumerator RandomCellExecute() {
		bool found = false;
		yield return Yielders.EndOfFrame;
		for (int i = 0; i < m_Height; ++i) {
			for (int j = 0; j < m_Width; ++j) {
				if (m_CellMat[i, j].cellType == CellType.CELL_RANDOM && false == m_CellMat[i, j].IsEmpty()) {
					found = true;
					Tile t = m_CellMat[i, j].m_Tile;
					if (t.IsColor()) {
						StartCoroutine(t.coChangeColor());
					}
				}
			}
		}

		if (found) {

				SoundManager.Instance.PlayRandomTile();

			yield return Yielders.Get(0.25f);
		}

	}

	private void BeginMove() {
		m_BoardLockedDuringMove = true;
	}

	private void EndMove() {
		m_BoardLockedDuringMove = false;
		CheckBoardPosition();
	}

	private void BeginUseBoost() {
		m_BoardLockedDuringBoost = true;
		SoundManager.Instance.PlayStartuseBooster();
    }

	private void EndUseBoost() {
		m_BoardLockedDuringBoost = false;
		// The tutorial appears only on the boost-unlock level, before any move and before
		// StartPlay.
		if (m_Move == 0 && m_CurrentLevel == GlobalConfig.LEVEL_UNLOCK_BOOST && !m_LevelStarted) {
            GameManager.Instance.UIIngameInstance.ShowTutorial75();
		}
	}

	private void CheckBoardPosition() {
		for (int i = 0; i < 10; i++) {
			for (int j = 0; j < 10; j++) {
				BoardPosition b = BoardPosition.GetBoardPosition(i, j);
				if (b.row == i && b.col != j) {
				}
			}
		}



	}

	/// <summary>
	/// Spawns star effects forever, about every 0.9 s; Random.Range(3,4) on ints always returns 3.
	/// hh is the half-height of the orthographic view, and hw scales it by the screen aspect.
	/// Points are redrawn until they are at least 4 units from lastPos. x falls in [-hw+1, hw+1]
	/// and y in [0, hh-2]. Each star is destroyed after 3 s.
	/// </summary>
	public IEnumerator PlayFxStarEffect() {
		float hh = Camera.main.orthographicSize;
		float hw = hh / Screen.height * Screen.width;

		Vector3 lastPos = Vector3.zero;
		while (true) {
			Vector3 p = lastPos;
			while ((p - lastPos).magnitude < 4) {
				p = new Vector3(Random.Range(-hw + 1, hw + 1), Random.Range(0, hh - 2), 0);
			}


			GameObject go = Instantiate(m_FxStarPrefab, p, Quaternion.identity);
			Destroy(go, 3f);

			yield return Yielders.Get(0.3f * Random.Range(3, 4));
		}

	}

	/// <summary>
	/// Releases the pool and clears GameManager's board reference if GameManager still exists.
	/// </summary>
	public void OnDestroy() {
		SimplePool.Release();
		if (GameManager.Instance)
			GameManager.Instance.BoardInstance = null;
	}

	/// <summary>
	/// After 0.1 s, eases Time.timeScale from 1 down to 0.2, holds briefly, then eases back. The
	/// ramp uses scaled deltaTime, so it slows as time slows. For example, at a deltaTime of 0.0167
	/// the first frame gives time 0.167 and a scale of about 0.87. Clamping makes the final scale
	/// exactly 0.2 + 0.8 = 1.
	/// </summary>
	public IEnumerator coSlowMotion() {
		float timeScale = 1.0f;
		yield return Yielders.Get(0.1f);
		float time = 0;
		while(time < 1) {
			time += Time.deltaTime * 10f;
			time = Mathf.Clamp(time, 0, 1);
			timeScale = 1 - time * 0.8f;
			Time.timeScale = timeScale;
			yield return Yielders.EndOfFrame;
		}

		yield return Yielders.Get(0.2f);
		time = 0;
		while (time < 1) {
			time += Time.deltaTime * 5f;
			time = Mathf.Clamp(time, 0, 1);
			timeScale = 0.2f + time * 0.8f;
			Time.timeScale = timeScale;
			yield return Yielders.EndOfFrame;
		}

	}

	public void PlaySlowMotion() {
		StartCoroutine(coSlowMotion());
	}

	/// <summary>
	/// Breadth-first search from the chicken through CELL_CHICKEN_PATH cells. A target tile counts
	/// if it is next to the start or to any visited path cell, even when its own cell is not a path
	/// cell. The fixed 9x9 visited grid limits boards to 9x9.
	/// </summary>
	private bool IsChickenCouldReachTarget(int row, int col) {
		List<int> rows = new List<int>();
		List<int> cols = new List<int>();
		rows.Add(row);
		cols.Add(col);

		int[] dr = {-1, 0, 1, 0};
		int[] dc = {0, -1, 0, 1};

		bool[,] unvisited = new bool[9, 9];
		for (int i = 0; i < 9; ++i)
			for (int j = 0; j < 9; ++j)
				unvisited[i, j] = true;
		unvisited[row, col] = false;

		while (rows.Count > 0) {
			int r = rows[0];
			int c = cols[0];

			rows.RemoveAt(0);
			cols.RemoveAt(0);

			for (int i = 0; i < 4; ++i) {
				int nr = r + dr[i];
				int nc = c + dc[i];
				if (IsBoardPositionValid(nr, nc) && unvisited[nr, nc]) {

					if (m_CellMat[nr, nc].cellType == CellType.CELL_CHICKEN_PATH) {
						rows.Add(nr);
						cols.Add(nc);
						unvisited[nr, nc] = false;
					}

					if (false == m_CellMat[nr, nc].IsEmpty() && m_CellMat[nr, nc].m_Tile.IsChickenTarget()) {
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Runs the same search as IsChickenCouldReachTarget but records each cell's predecessor. The
	/// chicken tile is detached from its cell first. The path is rebuilt from target to start, then
	/// walked backwards. Combo-exploding tiles on intermediate cells explode; the target tile
	/// itself is not exploded.
	/// </summary>
	private IEnumerator ChickenRunToTarget(int row, int col) {
		List<int> lr = new List<int>();
		List<int> lc = new List<int>();
		lr.Add(row);
		lc.Add(col);

		int[] dr = { -1, 0, 1, 0 };
		int[] dc = { 0, -1, 0, 1 };

		bool[,] unvisited = new bool[9, 9];
		for (int i = 0; i < 9; ++i)
			for (int j = 0; j < 9; ++j)
				unvisited[i, j] = true;
		unvisited[row, col] = false;

		BoardPosition[,] prev = new BoardPosition[9, 9];
		bool found = false;
		int er = row, ec = col;

		while (lr.Count > 0 && !found) {
			int r = lr[0];
			int c = lc[0];

			lr.RemoveAt(0);
			lc.RemoveAt(0);

			for (int i = 0; i < 4; ++i) {
				int nr = r + dr[i];
				int nc = c + dc[i];
				if (IsBoardPositionValid(nr, nc) && unvisited[nr, nc]) {

					if (m_CellMat[nr, nc].cellType == CellType.CELL_CHICKEN_PATH) {
						lr.Add(nr);
						lc.Add(nc);
						unvisited[nr, nc] = false;
						prev[nr, nc] = BoardPosition.GetBoardPosition(r, c);
					}

					if (false == m_CellMat[nr, nc].IsEmpty() && m_CellMat[nr, nc].m_Tile.IsChickenTarget()) {
						found = true;
						prev[nr, nc] = BoardPosition.GetBoardPosition(r, c);
						er = nr;
						ec = nc;
						unvisited[nr, nc] = false;
						found = true;
						break;
					}
				}
			}
			if (found) break;
		}

		Tile chickTile = m_CellMat[row, col].m_Tile;
		m_CellMat[row, col].m_Tile = null;
		chickTile.m_CellOwner = null;

		List<BoardPosition> path = new List<BoardPosition>();
		if (found) {
			while (er != row || ec != col) {
				path.Add(BoardPosition.GetBoardPosition(er, ec));
				BoardPosition b = prev[er, ec];
				er = b.row;
				ec = b.col;
			}
		}

		SoundManager.Instance.PlayChickenStartSound();
		Chicken chick = chickTile.GetChicken();
		chick.StartRun();

		yield return Yielders.Get(0.5f);

		for (int i = path.Count - 1; i >= 0; --i) {
			Cell c = m_CellMat[path[i].row, path[i].col];
			if (!c.IsEmpty()) {
				Tile t = c.m_Tile;
				if (i != 0 && t.IsExplodeInCombo())
					t.StartExplode(false, Vector3.zero, true);
			}

			SoundManager.Instance.PlayChickenStepSound();

			int direction = 0;

			// Direction codes: on the same row, 3 toward a larger column, else 1; on the same
			// column, 4 toward a larger row, else 2. row and col advance each step, so the
			// direction is relative to the previous cell.
			if (row == path[i].row) {
				if (col < path[i].col) {
					direction = 3;
				} else direction = 1;
			} else if (col == path[i].col) {
				if (row < path[i].row) {
					direction = 4;
				}
				else direction = 2;
			} 

			if (i == 0) {
				Vector3 middle = (c.transform.position + chickTile.transform.position) / 2f + new Vector3(0, 0, -0.5f);
				LeanTween.move(chickTile.gameObject, c.transform.position + new Vector3(0,0, -0.5f), 0.5f);
				chick.PlayFinish();
				yield return Yielders.Get(0.5f);

            } else {
				LeanTween.move(chickTile.gameObject, c.transform.position + new Vector3(0, 0, -0.5f), 0.2f);
				chick.SetDirection(direction);
				row = path[i].row;
				col = path[i].col;
				yield return Yielders.Get(0.2f);
			}

			// At the target, a pooled CHICKEN_FLY tile is spawned and handed to the mission
			// manager, and the running chicken tile is despawned after the loop.
			if (i == 0) {
				GameObject go = SimplePool.Spawn("Tile", c.transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity);
				go.GetComponent<Tile>().SetTile(TileType.CHICKEN_FLY, 0);
                go.name = "Chicken Fly";
                GameManager.Instance.MissionMgrInstance.OnChickenRelease(go.GetComponent<Tile>());
			}
		}

		SimplePool.Despawn(chickTile.gameObject);
	}

	/// <summary>
	/// Returns false if any chicken on the board cannot reach a target, and true otherwise,
	/// including when there are no chickens.
	/// </summary>
	public bool IsAllChickenReleased() {
		bool released = true;
		for (int i = 0; i < m_Height; ++i) {
			for (int j = 0; j < m_Width; ++j) {
				if (!m_CellMat[i, j].IsEmpty() && m_CellMat[i, j].m_Tile.IsChicken() && !IsChickenCouldReachTarget(i, j)) {
					return false;
				}
			}
		}

		return released;
	}

	/// <summary>
	/// Each pass runs every reachable chicken in turn, then resolves the board. Passes repeat until
	/// one finds no reachable chicken, so at least one MatchEndFill always runs.
	/// </summary>
	private IEnumerator coReleaseChicken() {
		bool found = true;
		while (found) {
			found = false;
			for (int i = 0; i < m_Height; ++i) {
				for (int j = 0; j < m_Width; ++j) {
					if (!m_CellMat[i, j].IsEmpty() && m_CellMat[i, j].m_Tile.IsChicken() && IsChickenCouldReachTarget(i, j)) {
						found = true;
						yield return StartCoroutine(ChickenRunToTarget(i, j));
					}
				}
			}

			yield return StartCoroutine(MatchEndFill());
		}
	}

    public void SetChickenMode() {
        m_MiniMap.gameObject.SetActive(false);
        m_Table.gameObject.SetActive(false);
    }
}
