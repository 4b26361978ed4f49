/*
 * Runs the board's turn after a swap. SwapCell animates the exchange, then runs either a match
 * check or a combo, undoes a swap that made no match, and loops refills and match checks. It then
 * runs the conveyor, jam, Cheshire, gift box, chicken and boss steps, and reshuffles while no good
 * move exists and moves remain. RefillBoard settles the grid in rounds, building waypoint routes
 * per tile and spawning tiles at spawners, then plays every movement together and sends freed
 * butterflies to color tiles. ConvayorMove shifts tiles and cell types one step along the
 * conveyor, and ShuffleBoard redistributes tiles while planting a ready-made move. All of them
 * share m_CellMat and flags such as m_Match, m_CanMove and m_IsRefilling, and they keep
 * cell.m_Tile and tile.m_CellOwner linked in both directions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Runs one full turn for a swap of two cells' tiles. m_CanMove stays false from here until the
    /// whole chain of follow-up steps has finished, so input is blocked for that whole span.
    /// </summary>
    IEnumerator SwapCell(Cell cell1, Cell cell2)
    {
        // Holds the swap until at least half a second has passed since lastTimeSuggest, checking
        // once per frame.
        while(Time.time - lastTimeSuggest < 0.5f)
        {
            yield return Yielders.EndOfFrame;
        }

        SoundManager.Instance.PlaySwapCandy();
        
        // Per-move flags are reset here. m_bSpiderHit and IsJamExploded later decide whether a jam
        // may spawn, and m_MoveScore gathers the points that decide the cheering text.
        BeginMove();
        m_bSpiderHit = false;
        m_MoveScore = 0;
        IsJamExploded = false;
        // The queen's swap is her turn, not one of the player's moves.
        if(!m_BossMoving)
        {
            GameManager.Instance.MissionMgrInstance.OnTileMoved();
        }
        m_CanMove = false;

        m_MoveCellA = cell1;
        m_MoveCellB = cell2;

        Tile aTile = cell1.m_Tile;
        Tile bTile = cell2.m_Tile;

        // Both tiles are first snapped to their cell centres at depth -0.5, so the lerp runs
        // exactly between the two cell positions.
        aTile.transform.position = cell1.transform.position + new Vector3(0, 0, -0.5f);
        bTile.transform.position = cell2.transform.position + new Vector3(0, 0, -0.5f);

        Vector3 aStart = aTile.transform.position;
        Vector3 aEnd = bTile.transform.position;
        Vector3 bStart = bTile.transform.position;
        Vector3 bEnd = aTile.transform.position;

        // fTime grows by 8 × deltaTime per frame, so the exchange takes about 1/8 s. At 60 fps it
        // rises by about 0.133 per frame and finishes in 8 frames, while playtest reaches 1 in a
        // single frame. Vector3.Lerp clamps t to 1, so the last frame lands exactly on the end
        // points.
        float fTime = 0;
        while(fTime < 1.0f)
        {
            if(IsPlaytest)
            {
                ++fTime;
            }
            else
            {
                fTime += Time.deltaTime * 8.0f;
            }

            aTile.transform.position = Vector3.Lerp(aStart, aEnd, fTime);
            bTile.transform.position = Vector3.Lerp(bStart, bEnd, fTime);

            yield return Yielders.EndOfFrame;
        }

        // Ownership is exchanged only after the animation and in both directions, so cells and
        // tiles agree before the match check below runs.
        cell1.m_Tile = bTile;
        bTile.m_CellOwner = cell1;
        cell2.m_Tile = aTile;
        aTile.m_CellOwner = cell2;

        // The countdown runs before the match check, and only when IsInChesireMode returns false.
        if(!GameManager.Instance.MissionMgrInstance.IsInChesireMode())
        {
            yield return StartCoroutine(CheshireCountDown());
        }
        bool combo = false;

        // A plain match check is used when at least one tile is a color tile and neither is a
        // bomb. Any other pair goes to ComboMove and is counted as a match, so it is never swapped
        // back.
        if ((aTile.IsColor() || bTile.IsColor()) && !aTile.IsBomb() && !bTile.IsBomb())
        {
            yield return StartCoroutine(CheckMatchAndFill(cell1, cell2));
        }
        else
        {
            m_Match = true;
            combo = true;
            yield return StartCoroutine(ComboMove(cell1, cell2));
        }

        // No match: each tile now sits in the other's cell, so the two are animated back with the
        // same 1/8 s lerp and relinked to their original cells.
        if(!m_Match && !combo)
        {
            aTile = cell1.m_Tile;
            bTile = cell2.m_Tile;

            aStart = aTile.transform.position;
            aEnd = bTile.transform.position;
            bStart = bTile.transform.position;
            bEnd = aTile.transform.position;

            fTime = 0;
            while (fTime < 1.0f)
            {
                if (IsPlaytest)
                {
                    ++fTime;
                }
                else
                {
                    fTime += Time.deltaTime * 8.0f;
                }

                aTile.transform.position = Vector3.Lerp(aStart, aEnd, fTime);
                bTile.transform.position = Vector3.Lerp(bStart, bEnd, fTime);
                yield return Yielders.EndOfFrame;
            }

            cell1.m_Tile = bTile;
            bTile.m_CellOwner = cell1;
            cell2.m_Tile = aTile;
            aTile.m_CellOwner = cell2;            
        }
        else
        {
            // Cascade loop. Each pass adds 5 to the move score, refills the board and rechecks it
            // with no swapped cells given. It repeats for as long as m_Match is still true after a
            // check.
            while (m_Match)
            {
                AddMoveScore(5);
                yield return StartCoroutine(RefillBoard(true));
                yield return StartCoroutine(CheckMatchAndFill(null, null));
            }

            // The cheering text starts once per move at 20 points or more and is not waited for.
            // For example, four cascade passes contribute 4 × 5 = 20 on their own.
            if(m_MoveScore >= 20)
            {
                Debug.Log("Move Score: " + m_MoveScore);
                StartCoroutine(ShowCheeringText(m_MoveScore));
            }

            if(!IsPlaytest && m_LevelStarted)
            {
                CheckEndGame();
            }
        }
        // These follow-up steps run after every swap, matched or not, in this fixed order. A jam
        // is only considered when this move set neither IsJamExploded nor m_bSpiderHit.
        yield return StartCoroutine(ConvayorMove());
        if(!IsJamExploded && !m_bSpiderHit)
        {
            yield return SpawnJamIfNeeded();
        }
        yield return StartCoroutine(CheckCheshireExplode());
        yield return StartCoroutine(RandomCellExecute());
        yield return StartCoroutine(coMoveAllGiftBox());
        yield return StartCoroutine(MatchEndFill());
        if(GameManager.Instance.MissionMgrInstance.IsChickenRunMode())
        {
            yield return StartCoroutine(coReleaseChicken());
        }
        // Shuffles repeat until IsThereGoodMove succeeds, but stop as soon as IsMovesLeft is
        // false.
        while(!IsThereGoodMove() && GameManager.Instance.MissionMgrInstance.IsMovesLeft())
        {
            yield return StartCoroutine(ShuffleBoard());
            yield return StartCoroutine(MatchEndFill());
        }

        // In the boss mode the queen answers each of the player's moves while the mission is open.
        MissionManager mission = GameManager.Instance.MissionMgrInstance;
        if(mission.IsBossMode() && !m_BossMoving && mission.IsMovesLeft() && !mission.IsMissionComplete())
        {
            yield return StartCoroutine(BossMove());
        }

        // Input is re-enabled, the hint timer restarts and m_Move is incremented, also when the
        // swap was undone.
        m_CanMove = true;
        m_SuggestMoveTimer = m_TimeToSuggest;
        ++m_Move;

        EndMove();
    }
    
    /// <summary>
    /// Settles the board after tiles have gone. It drops tiles into gaps round by round, spawns new
    /// ones at spawners and records every step as route waypoints, then plays all movements and
    /// waits for them. m_IsRefilling is true for the whole span.
    /// </summary>
    IEnumerator RefillBoard(bool wait = true)
    {
        m_IsRefilling = true;
        // A 0.3 s pause before anything falls, cut to one frame in playtest.
        if(IsPlaytest)
            yield return Yielders.EndOfFrame;
        else
            yield return Yielders.Get(0.3f);

        // padCount gets one entry per column, all zero, and feeds the spawn height offset further
        // down.
        List<int> padCount = new List<int>();

        List<GameObject> listBF = new List<GameObject>();
        List<Tile> movingTiles = new List<Tile>();
        List<bool> routedThisRound = new List<bool>();
        List<Tile> freedFairies = new List<Tile>();

        for (int i = 0; i < m_Width; ++i)
        {
            padCount.Add(0);
        }

        RoutineWaiter rw = new RoutineWaiter();

        // Every butterfly tile is unlinked from its cell, replaced by a pooled flying ButterFly
        // object at z -6, and despawned. Its cell then counts as a gap for the drop loop, and the
        // flying objects are launched only after all routes are built.
        for (int row = 0; row < m_Height; ++row)
        {
            for (int col = 0; col < m_Width; ++col)
            {
                if (!m_CellMat[row, col].IsEmpty() && m_CellMat[row, col].m_Tile.IsButterFly())
                {
                    Tile butterfly = m_CellMat[row, col].m_Tile;
                    butterfly.m_CellOwner.m_Tile = null;
                    butterfly.m_CellOwner = null;
                    Vector3 position = butterfly.transform.position;
                    position.z = -6;
                    GameObject obj = SimplePool.Spawn("ButterFly", position, Quaternion.Euler(0, 270, 180));
                    listBF.Add(obj);
                    SimplePool.Despawn(butterfly.gameObject);
                    if(ProfileManager.Instance)
                    {
                        ProfileManager.Instance.questManager.OnButterFlyCollected();
                    }
                }
            }
        }

        float delay = 0;
        float step = 0.01f;

        RoutineWaiter rw1 = new RoutineWaiter();

        int round = 0;

        // Each pass of this loop is one "round", and every tile in movingTiles gets exactly one
        // waypoint per round. A tile that first joins in round n is padded with n waypoints at its
        // current spot, and tiles not moved in a round repeat their last waypoint. Route index
        // then equals round for all tiles, so they animate in lockstep.
        bool found = true;
        while (found)
        {
            // moved marks cells that received a tile in the current round. The straight-down pass
            // will not fill a marked cell, and the Cheshire and diagonal passes will not move a
            // tile out of one. The fixed 9 by 9 size needs m_Height and m_Width to be at most 9.
            bool[,] moved = new bool[9, 9];

            for(int row = 0; row < 9; ++row)
            {
                for(int col = 0; col < 9; ++col)
                {
                    moved[row, col] = false;
                }
            }

            found = false;

            for(int i = 0; i < routedThisRound.Count; ++i)
            {
                routedThisRound[i] = false;
            }

            for (int row = 0; row < m_Height; ++row)
            {
                for (int col = 0; col < m_Width; ++col)
                {
                    // A fairy standing on a save-zone cell is lifted off the board and routed
                    // slightly below that cell. freedFairies later tells the drop rule that a fairy
                    // was freed during this refill.
                    if(!m_CellMat[row, col].IsEmpty() && m_CellMat[row, col].m_Tile.IsFairy())
                    {
                        for(int i = 0; i < m_SaveZoneList.Count; ++i)
                        {
                            if(m_SaveZoneList[i].Position == m_CellMat[row, col].m_Pos)
                            {                                
                                Tile fairy = m_CellMat[row, col].m_Tile;
                                freedFairies.Add(m_CellMat[row, col].m_Tile);
                                m_CellMat[row, col].m_Tile.m_CellOwner = null;
                                m_CellMat[row, col].m_Tile = null;
                                fairy.AddRoute(m_CellMat[row, col].transform.position + new Vector3(0, -0.15f, -0.5f), false);

                                bool bFound = false;
                                for (int i2 = 0; i2 < movingTiles.Count; ++i2)
                                {
                                    if(movingTiles[i2] == fairy)
                                    {
                                        routedThisRound[i2] = true;
                                        bFound = true;
                                        break;
                                    }
                                }

                                if(!bFound)
                                {
                                    movingTiles.Add(fairy);
                                    routedThisRound.Add(true);
                                    for (int j = 0; j < round; ++j)
                                    {
                                        fairy.AddRoute(fairy.transform.position, false);
                                    }
                                }

                                found = true;
                            }
                        }
                    }
                }
            }

            bool haveNewMoveDown = true;

            // Repeats the Cheshire and straight-down passes until a pass changes nothing, so tiles
            // above a gap can keep sliding within one round.
            while (haveNewMoveDown)
            {
                   haveNewMoveDown = false;
                    for (int row = 0; row < m_Height; ++row)
                    {
                        for (int col = 0; col < m_Width; ++col)
                        {
                            // A Cheshire tile with no Down cell and no cell below it per
                            // IsThereAnyCellDown leaves the board. It is unlinked from its cell
                            // and routed one cell height below it.
                            if (!m_CellMat[row, col].IsEmpty() && m_CellMat[row, col].m_Tile.IsChesire() && !moved[row, col])
                            {                          
                                if(m_CellMat[row, col].Down == null && !IsThereAnyCellDown(row, col))
                                {
                                    Tile cheshire = m_CellMat[row, col].m_Tile;
                                    cheshire.m_CellOwner.m_Tile = null;
                                    cheshire.m_CellOwner = null;
                                    cheshire.AddRoute(m_CellMat[row, col].transform.position + new Vector3(0, -m_CellSize, -0.5f), false);

                                    bool bFound = false;
                                    for (int i = 0; i < movingTiles.Count; ++i)
                                    {
                                        if (movingTiles[i] == cheshire)
                                        {
                                            routedThisRound[i] = true;
                                            bFound = true;
                                            break;
                                        }
                                    }

                                    if (!bFound)
                                    {
                                        movingTiles.Add(cheshire);
                                        routedThisRound.Add(true);
                                        for (int j = 0; j < round; ++j)
                                        {
                                            cheshire.AddRoute(cheshire.transform.position, false);
                                        }
                                    }

                                    found = true;
                                    haveNewMoveDown = true;
                                }
                            }
                        }
                    }
                // Straight-down pass, scanning from the bottom row up so that a whole column
                // shifts in one sweep. Example: A is at row 0, B at row 1, and row 2 is empty. Row
                // 1 is scanned first and B drops to row 2, which leaves row 1 empty and unmarked,
                // so A drops into it in the same sweep.
                for (int row = m_Height - 1; row >= 0; --row)
                {
                    // delay is only reset here. After the loops it is 0, and it becomes the start
                    // value for the staggered launches further down.
                    delay = 0;
                    for (int col = 0; col < m_Width; ++col)
                    {
                        // Down may be a cell in another column. The move needs a tile in the
                        // source cell, a free Down cell not yet marked in moved, and neither cell
                        // a block.
                        Cell cell = m_CellMat[row, col].Down;
                        if (!m_CellMat[row, col].IsEmpty() && !m_CellMat[row, col].IsBlock() && cell != null &&
                            !moved[cell.m_Pos.row, cell.m_Pos.col] && 
                            cell != null && !cell.IsBlock() && cell.m_Tile == null )
                        {
                            // The grid is updated at once in both directions, so later passes in
                            // this round see the tile in its new cell. The sprite stays at its old
                            // position until the routes are played.
                            Tile tile = m_CellMat[row, col].m_Tile;
                            m_CellMat[row, col].m_Tile = null;
                            tile.m_CellOwner = cell;
                            cell.m_Tile = tile;
                            
                            // Find-or-add into movingTiles, used the same way in every pass.
                            // routedThisRound shares its indices, so the two lists are always
                            // appended to together.
                            bool bFound = false;
                            for (int i = 0; i < movingTiles.Count; ++i)
                            {
                                if (movingTiles[i] == tile)
                                {
                                    routedThisRound[i] = true;
                                    bFound = true;
                                    break;
                                }
                            }

                            if(!bFound)
                            {
                                movingTiles.Add(tile);
                                routedThisRound.Add(true);
                                for (int j = 0; j < round; ++j)
                                {
                                    tile.AddRoute(tile.transform.position, false);
                                }
                            }

                            // The second AddRoute argument is set only when Down lies in a
                            // different column from the source.
                            if(cell.m_Pos.col != col)
                            {
                                tile.AddRoute(cell.transform.position + new Vector3(0, 0, -0.5f), true);
                            }
                            else
                            {
                                tile.AddRoute(cell.transform.position + new Vector3(0, 0, -0.5f), false);
                            }
                            
                            found = true;
                            moved[cell.m_Pos.row, cell.m_Pos.col] = true;
                            haveNewMoveDown = true;
                        }
                    }
                }
            }

            // Diagonal pass, from the top row to the second-last, run once per round after
            // straight drops have stopped. A tile not moved this round slides down-left into an
            // empty non-block cell when IsBlockAbove holds for that target. Otherwise it tries
            // down-right under the same test, so left always wins.
            for (int row = 0; row < m_Height - 1; ++row)
            {
                for (int col = 0; col < m_Width; ++col)
                {
                    if (!m_CellMat[row, col].IsEmpty() && !m_CellMat[row, col].IsBlock() && !moved[row, col])
                    {
                        Cell dl = m_CellMat[row, col].DownLeft;
                        Cell dr = m_CellMat[row, col].DownRight;
                        // The col > 0 and col < m_Width - 1 tests keep the row + 1, col ∓ 1
                        // indices inside the grid, because the move itself indexes m_CellMat
                        // rather than going through dl or dr.
                        if (col > 0 && dl && !dl.IsBlock() && dl.m_Tile == null && IsBlockAbove(row + 1, col - 1))
                        {
                            Tile tile = m_CellMat[row, col].m_Tile;
                            m_CellMat[row, col].m_Tile = null;
                            tile.m_CellOwner = m_CellMat[row + 1, col - 1];
                            m_CellMat[row + 1, col - 1].m_Tile = tile;

                            bool bFound = false;
                            for (int i = 0; i < movingTiles.Count; ++i)
                            {
                                if (movingTiles[i] == tile)
                                {
                                    routedThisRound[i] = true;
                                    bFound = true;
                                    break;
                                }
                            }

                            if (!bFound)
                            {
                                movingTiles.Add(tile);
                                routedThisRound.Add(true);
                                for (int j = 0; j < round; ++j)
                                {
                                    tile.AddRoute(tile.transform.position, false);
                                }
                            }

                            tile.AddRoute(m_CellMat[row + 1, col - 1].transform.position + new Vector3(0, 0, -0.5f), false);
                            
                            found = true;
                            moved[row + 1, col - 1] = true;
                        }
                        else if (col < m_Width - 1 && dr && !dr.IsBlock() && dr.m_Tile == null && IsBlockAbove(row + 1, col + 1))
                        {
                            Tile tile = m_CellMat[row, col].m_Tile;
                            m_CellMat[row, col].m_Tile = null;
                            tile.m_CellOwner = m_CellMat[row + 1, col + 1];
                            m_CellMat[row + 1, col + 1].m_Tile = tile;

                            bool bFound = false;
                            for (int i = 0; i < movingTiles.Count; ++i)
                            {
                                if (movingTiles[i] == tile)
                                {
                                    routedThisRound[i] = true;
                                    bFound = true;
                                    break;
                                }
                            }

                            if (!bFound)
                            {
                                movingTiles.Add(tile);
                                routedThisRound.Add(true);
                                for (int j = 0; j < round; ++j)
                                {
                                    tile.AddRoute(tile.transform.position, false);
                                }
                            }

                            tile.AddRoute(m_CellMat[row + 1, col + 1].transform.position + new Vector3(0, 0, -0.5f), false);
                            
                            found = true;
                            moved[row + 1, col + 1] = true;
                        }
                    }
                }
            }

            // Spawner pass. Each spawner whose cell is not a block and is empty gets a new tile,
            // and that counts as movement, so another round follows. A drop rule, when one is set,
            // receives the spawner ID and whether any fairy was freed during this refill.
            int spawnCount = 0;
            for (int i = 0; i < m_SpawnerList.Count; ++i)
            {
                int row = m_SpawnerList[i].Position.row;
                int col = m_SpawnerList[i].Position.col;

                if (m_CellMat[row, col].cellType != CellType.BLOCK && m_CellMat[row, col].m_Tile == null)
                {
                    TileType type = TileType.COLOR;
                    int color = 0;

                    if(m_DropRule == null)
                    {
                        GetRandomTile(ref type, ref color);
                    }
                    else
                    {
                        GetDropTileByRule(ref type, ref color, m_SpawnerList[i].ID, freedFairies.Count > 0);
                    }

                    GameObject tile = SimplePool.Spawn("Tile", Vector3.zero, Quaternion.identity);
                    // A new tile starts padCount[col] + 1 cell heights above its spawner. With a
                    // pad count of 0 that is one cell height.
                    tile.transform.position = m_CellMat[row, col].transform.position + new Vector3(0, 0, -0.5f) + new Vector3(0, m_CellSize * (padCount[col] + 1), 0);
                    // The cell and the tile are linked at once, so the next round sees the spawner
                    // cell as full and can move this tile on down.
                    tile.GetComponent<Tile>().m_CellOwner = m_CellMat[row, col];
                    tile.GetComponent<Tile>().SetTile(type, color);
                    m_CellMat[row, col].GetComponent<Cell>().m_Tile = tile.GetComponent<Tile>();

                    bool bFound = false;
                    for (int i2 = 0; i2 < movingTiles.Count; ++i2)
                    {
                        if (movingTiles[i2] == tile)
                        {
                            routedThisRound[i2] = true;
                            bFound = true;
                            break;
                        }
                    }

                    if (!bFound)
                    {
                        movingTiles.Add(tile.GetComponent<Tile>());
                        routedThisRound.Add(true);
                        for (int j = 0; j < round; ++j)
                        {
                            tile.GetComponent<Tile>().AddRoute(tile.transform.position, false);
                        }
                    }

                    tile.GetComponent<Tile>().AddRoute(m_CellMat[row, col].transform.position + new Vector3(0, 0, -0.5f), false);
                    
                    ++spawnCount;
                    // Every fifth spawn in a round yields one frame. spawnCount restarts at 0 each
                    // round.
                    if(spawnCount >= 5)
                    {
                        spawnCount = 0;
                        yield return Yielders.EndOfFrame;
                    }

                    found = true;
                }
            }

            for (int i = 0; i < routedThisRound.Count; ++i)
            {
                if (!routedThisRound[i])
                {
                    movingTiles[i].AddRoute(movingTiles[i].GetLastRoute(), false);
                }
            }

            // The loop ends after a round in which no pass moved, freed or spawned anything. Each
            // finished round yields a frame.
            ++round;

            yield return Yielders.EndOfFrame;
        }

        // Routes are started only once the board has settled logically. Outside playtest each
        // start is delayed 0.01 s more than the one before, beginning at 0.01, so with 30 tiles
        // the last starts at 0.30 s. Playtest starts all of them at delay 0. Every completion is
        // counted on rw1.
        for (int i = 0; i < movingTiles.Count; ++i)
        {
            if(IsPlaytest)
            {
                movingTiles[i].StartMoveToOwner(delay, rw1.OnTaskComplete);
            }
            else
            {
                movingTiles[i].StartMoveToOwner(delay += step, rw1.OnTaskComplete);
            }
            rw1.AddTask();
        }

        // The first butterfly targets come from color tiles that are not moving, picked at random
        // and removed so that none is picked twice here.
        List<Tile> tileList = new List<Tile>();        

        for(int row = 0; row < m_Height; ++row)
        {
            for(int col = 0; col < m_Width; ++col)
            {
                if(!m_CellMat[row, col].IsEmpty() && !m_CellMat[row, col].m_Tile.IsMoving && m_CellMat[row, col].m_Tile.IsColor())
                {
                    tileList.Add(m_CellMat[row, col].m_Tile);
                }
            }
        }

        while(listBF.Count > 0 && tileList.Count > 0)
        {
            int rand = Random.Range(0, tileList.Count);
            Tile tile = tileList[rand];
            tileList.RemoveAt(rand);
            SoundManager.Instance.PlayButterFlyStart();
            listBF[0].GetComponent<ButterFly>().SetTarget(tile, tile.m_CellOwner.transform.position + new Vector3(0, 0, -1), TileType.HORIZONAL, rw1.OnTaskComplete);
            listBF[0].GetComponent<ButterFly>().StartFly();
            listBF.RemoveAt(0);            
            rw1.AddTask();
        }

        // Leftover butterflies, when there were too few resting color tiles, go to random picks
        // from a rebuilt list of all color tiles. That list includes moving tiles and tiles
        // already targeted above.
        if(listBF.Count > 0)
        {
            tileList.Clear();

            for (int row = 0; row < m_Height; ++row)
            {
                for (int col = 0; col < m_Width; ++col)
                {
                    if (!m_CellMat[row, col].IsEmpty() && m_CellMat[row, col].m_Tile.IsColor())
                    {
                        tileList.Add(m_CellMat[row, col].m_Tile);
                    }
                }
            }

            while (listBF.Count > 0 && tileList.Count > 0)
            {
                int rand = Random.Range(0, tileList.Count);
                Tile tile = tileList[rand];
                tileList.RemoveAt(rand);
                SoundManager.Instance.PlayButterFlyStart();
                listBF[0].GetComponent<ButterFly>().SetTarget(tile, tile.m_CellOwner.transform.position + new Vector3(0, 0, -1), TileType.HORIZONAL, rw1.OnTaskComplete);
                listBF[0].GetComponent<ButterFly>().StartFly();
                listBF.RemoveAt(0);
                rw1.AddTask();
            }
        }

        // rw1 tracks both the tile moves and the butterfly flights, and both waiters must finish
        // before m_IsRefilling is cleared.
        yield return StartCoroutine(WaitForAllFinish(rw1));
        yield return StartCoroutine(WaitForAllFinish(rw));

        m_IsRefilling = false;

        yield return null;
    }

    /// <summary>
    /// Moves each tile on a conveyor cell one step to that cell's m_Next neighbour, and gives each
    /// conveyor cell the type of its m_Prev neighbour. MatchEndFill then runs if any tile moved.
    /// </summary>
    IEnumerator ConvayorMove()
    {
        List<Cell> removeList = new List<Cell>();
        List<Tile> movedTile = new List<Tile>();
        List<CellType> cellTypeList = new List<CellType>();

        // Direction table, with dx added to the row and dy to the column: 1 is col - 1, 2 is row -
        // 1, 3 is col + 1, 4 is row + 1 and 0 is no offset. For example, m_Next = 4 on a conveyor
        // at row 2, col 5 sends its tile to row 3, col 5.
        int[] dx = { 0, 0, -1, 0, 1 };
        int[] dy = { 0, -1, 0, 1, 0 };

        bool move = false;

        for (int i = 0; i < m_ConvayorList.Count; ++i)
        {
            BoardPosition pos = m_ConvayorList[i].Position;
            int prev = m_ConvayorList[i].m_Prev;
            int next = m_ConvayorList[i].m_Next;

            if (!m_CellMat[pos.row, pos.col].IsEmpty())
            {
                Tile tile = m_CellMat[pos.row, pos.col].m_Tile;
                // Only the tile's owner changes now. The cells' m_Tile fields keep pointing at the
                // old tiles until after the wait below, so no tile is overwritten while other
                // conveyor cells are still being read.
                tile.m_CellOwner = m_CellMat[pos.row + dx[next], pos.col + dy[next]];
                tile.AddRoute(m_CellMat[pos.row + dx[next], pos.col + dy[next]].transform.position + new Vector3(0, 0, -0.5f), false);
                tile.StartMoveToOwner(0, null);
                movedTile.Add(tile);
                removeList.Add(m_CellMat[pos.row, pos.col]);
                move = true;
            }

            // Types are collected for every conveyor cell before any SetCell call, so each cell
            // takes the type its m_Prev neighbour had before the shift. Types shift even when no
            // tile moved.
            cellTypeList.Add(m_CellMat[pos.row + dx[prev], pos.col + dy[prev]].cellType);
        }

        for (int i = 0; i < m_ConvayorList.Count; ++i)
        {
            BoardPosition pos = m_ConvayorList[i].Position;

            m_CellMat[pos.row, pos.col].SetCell(cellTypeList[i]);
        }

        if (move)
        {
            // The 0.3 s wait plus one frame lets the moves play, since they were started with no
            // completion callback to wait on.
            yield return Yielders.Get(0.3f);
            yield return Yielders.EndOfFrame;

            // All old links are cleared before any new one is set, so a conveyor cell that both
            // loses and receives a tile ends up holding the incoming one.
            for(int i = 0; i < removeList.Count; ++i)
            {
                removeList[i].m_Tile = null;
            }

            for (int i = 0; i < movedTile.Count; ++i)
            {
                movedTile[i].m_CellOwner.m_Tile = movedTile[i];
            }

            yield return StartCoroutine(MatchEndFill());
        }        
    }

    /// <summary>
    /// Advances the countdown of each Cheshire tile on the board once, then waits a frame.
    /// </summary>
    IEnumerator CheshireCountDown()
    {
        for(int row = 0; row < m_Height; ++row)
        {
            for(int col = 0; col < m_Width; ++col)
            {
                if(!m_CellMat[row, col].IsEmpty() && m_CellMat[row, col].m_Tile.IsChesire())
                {
                    m_CellMat[row, col].m_Tile.CheshireCountdown();
                }
            }
        }
        yield return Yielders.EndOfFrame;
    }

    /// <summary>
    /// Linear search by position. Coordinates off the board never match, so ShuffleBoard also uses
    /// this as its bounds check.
    /// </summary>
    bool IsCellInList(List<Cell> l, int row, int col)
    {
        for(int i = 0; i < l.Count; ++i)
        {
            if(l[i].m_Pos.row == row && l[i].m_Pos.col == col)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Redistributes all shuffleable tiles while trying to plant one sure match. It looks for a
    /// three-cell line from the shuffle set plus a side cell and puts three tiles of one color into
    /// three of those four cells, then places the rest at random. While m_Scrambler is shown, the
    /// tiles fly to the world origin and then to their new cells.
    /// </summary>
    IEnumerator ShuffleBoard()
    {
        List<Cell> saveList = new List<Cell>();
        List<Cell> shuffleList = new List<Cell>();
        List<Tile> tileList = new List<Tile>();
        List<Tile> savedTiles = new List<Tile>();

        m_Scrambler.SetActive(true);
        SoundManager.Instance.PlayNoMove();
        SoundManager.Instance.PlayNoMoveVoice();
        yield return Yielders.Get(0.5f);

        // Every shuffleable cell is unlinked from its tile. shuffleList and tileList are filled in
        // step, so they have equal counts.
        for (int row = 0; row < m_Height; ++row)
        {
            for (int col = 0; col < m_Width; ++col)
            {
                if(m_CellMat[row, col].IsAbleToShuffle())
                {
                    shuffleList.Add(m_CellMat[row, col]);
                    tileList.Add(m_CellMat[row, col].m_Tile);
                    m_CellMat[row, col].m_Tile.m_CellOwner = null;
                    m_CellMat[row, col].m_Tile = null;
                }
            }
        }

        bool found = false;

        System.Random r = new System.Random();

        // Cells are tried in random order, and the search stops at the first pattern found.
        foreach (int i in Enumerable.Range(0, shuffleList.Count).OrderBy(x => r.Next()))
        {
            int row = shuffleList[i].m_Pos.row;
            int col = shuffleList[i].m_Pos.col;

            // Vertical pattern: (row - 1, col), (row, col) and (row + 1, col) are all shuffleable,
            // plus a side cell at (row + j, col ± 1). The line cell at row + j is left out and the
            // other three are saved. Example with j = -1 on the left: the saved cells are (row,
            // col), (row + 1, col) and (row - 1, col - 1), and swapping the side cell with (row -
            // 1, col) completes a vertical three.
            if(IsCellInList(shuffleList, row - 1, col) && IsCellInList(shuffleList, row + 1, col))
            {
                for(int j = -1; j <= 1; ++j)
                {
                    if(IsCellInList(shuffleList, row + j, col - 1))
                    {
                        if (j != 0)
                        {
                            saveList.Add(m_CellMat[row, col]);
                        }
                        if (j != -1)
                        {
                            saveList.Add(m_CellMat[row - 1, col]);
                        }
                        if (j != 1)
                        {
                            saveList.Add(m_CellMat[row + 1, col]);
                        }
                        saveList.Add(m_CellMat[row + j, col - 1]);
                        found = true;
                        break;
                    }

                    if(IsCellInList(shuffleList, row + j, col + 1))
                    {
                        if (j != 0)
                        {
                            saveList.Add(m_CellMat[row, col]);
                        }
                        if (j != -1)
                        {
                            saveList.Add(m_CellMat[row - 1, col]);
                        }
                        if (j != 1)
                        {
                            saveList.Add(m_CellMat[row + 1, col]);
                        }
                        saveList.Add(m_CellMat[row + j, col + 1]);
                        found = true;
                        break;
                    }
                }
            }

            if(found)
            {
                break;
            }

            // Horizontal version of the same pattern, with the side cell above or below a
            // three-cell row.
            if (IsCellInList(shuffleList, row, col - 1) && IsCellInList(shuffleList, row, col + 1))
            {
                for (int j = -1; j <= 1; ++j)
                {
                    if (IsCellInList(shuffleList, row - 1, col + j))
                    {
                        if (j != 0)
                        {
                            saveList.Add(m_CellMat[row, col]);
                        }
                        if (j != -1)
                        {
                            saveList.Add(m_CellMat[row, col - 1]);
                        }
                        if (j != 1)
                        {
                            saveList.Add(m_CellMat[row, col + 1]);
                        }
                        saveList.Add(m_CellMat[row - 1, col + j]);
                        found = true;
                        break;
                    }

                    if (IsCellInList(shuffleList, row + 1, col + j))
                    {
                        if (j != 0)
                        {
                            saveList.Add(m_CellMat[row, col]);
                        }
                        if (j != -1)
                        {
                            saveList.Add(m_CellMat[row, col - 1]);
                        }
                        if (j != 1)
                        {
                            saveList.Add(m_CellMat[row, col + 1]);
                        }
                        saveList.Add(m_CellMat[row + 1, col + j]);
                        found = true;
                        break;
                    }
                }
            }

            if (found)
            {
                break;
            }
        }

        if(saveList.Count >= 3)
        {
            // check counts color tiles per color index, so a color tile's m_Color must lie in
            // 0..5. The first color to reach three is used. If no color reaches three, k stays -1
            // and the saved cells stay in shuffleList and are filled at random.
            int[] check = new int[6];
            int k = -1;
            for (int i = 0; i < tileList.Count; ++i)
            {
                if(tileList[i].IsColor())
                {
                    ++check[tileList[i].m_Color];
                    if(check[tileList[i].m_Color] >= 3)
                    {
                        k = tileList[i].m_Color;
                        break;
                    }
                }
            }

            if(k != -1)
            {
                // Each saved cell leaves shuffleList and receives one tile of color k, which also
                // leaves tileList. This keeps the two lists the same length for the random fill.
                while(saveList.Count > 0)
                {
                    Cell c = saveList[0];
                    saveList.RemoveAt(0);
                    for(int i = 0; i < shuffleList.Count; ++i)
                    {
                        if(shuffleList[i] == c)
                        {
                            shuffleList.RemoveAt(i);
                            break;
                        }
                    }

                    for (int i = 0; i < tileList.Count; ++i)
                    {
                        if (tileList[i].m_Color == k)
                        {
                            Tile t = tileList[i];
                            t.m_CellOwner = c;
                            c.m_Tile = t;
                            savedTiles.Add(t);
                            tileList.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        // Random fill without repetition, which relies on tileList and shuffleList having equal
        // counts.
        for(int i = 0; i < shuffleList.Count; ++i)
        {            
            int rand = Random.Range(0, tileList.Count);
            Tile t = tileList[rand];
            tileList.RemoveAt(rand);
            t.m_CellOwner = shuffleList[i];
            shuffleList[i].m_Tile = t;
        }

        yield return Yielders.Get(0.5f);

        RoutineWaiter rw = new RoutineWaiter();

        // All the reassigned tiles first fly to the world origin, and the fixed 1 s wait comes
        // before waiting on rw. A fresh waiter then tracks the flights to each tile's new cell at
        // depth -0.5.
        for(int i = 0; i < shuffleList.Count; ++i)
        {
            shuffleList[i].m_Tile.StartFlyToBottle(Vector3.zero, rw.OnTaskComplete);
            rw.AddTask();
        }

        for(int i = 0; i < savedTiles.Count; ++i)
        {
            savedTiles[i].StartFlyToBottle(Vector3.zero, rw.OnTaskComplete);
            rw.AddTask();
        }

        yield return Yielders.Get(1.0f);

        yield return StartCoroutine(WaitForAllFinish(rw));

        rw = new RoutineWaiter();

        for (int i = 0; i < shuffleList.Count; ++i)
        {
            shuffleList[i].m_Tile.StartFlyToBottle(shuffleList[i].transform.position + new Vector3(0, 0, -0.5f), rw.OnTaskComplete);
            rw.AddTask();
        }

        for (int i = 0; i < savedTiles.Count; ++i)
        {
            savedTiles[i].StartFlyToBottle(savedTiles[i].m_CellOwner.transform.position + new Vector3(0, 0, -0.5f), rw.OnTaskComplete);
            rw.AddTask();
        }

        yield return StartCoroutine(WaitForAllFinish(rw));
        // The scrambler's End trigger gets 0.5 s, or one frame in playtest, before the scrambler
        // is hidden.
        m_Scrambler.GetComponent<Animator>().SetTrigger("End");

        if(!IsPlaytest)
        {
            yield return Yielders.Get(0.5f);
        }
        else
        {
            yield return Yielders.EndOfFrame;
        }

        m_Scrambler.SetActive(false);
        yield return Yielders.EndOfFrame;
    }
}
