/*
 * Creates, finds and removes the board's extra pieces (save zones, ways, spawners, start boosts,
 * fish, conveyors) and runs board-wide effects on the cell matrix m_CellMat: jelly counts, jam
 * spread by spiders, fish freeing, neighbour explosions, candy bag fills, move hints and the
 * end-of-level check. Each piece keeps its BoardPosition and sits in its own list, so every lookup
 * or removal is a linear scan that compares Position with a cell's m_Pos. World positions come
 * from GetTopLeftTilePosition, stepping right by column and down by row in units of m_CellSize.
 * CreateCellMapping reads m_WayList, so ways added after it runs get no link. Several routines are
 * coroutines that wait for pooled spider animations, so they must be started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using BelsaVio;

public partial class Board : MonoBehaviour
{

    /// <summary>
    /// Instantiates the SaveZone prefab at a cell and records it in m_SaveZoneList so that
    /// GetSaveZoneByCell and RemoveSaveZoneByCell can find it later.
    /// </summary>
    public void AddSaveZone(int row, int col)
    {
        // The prefab is loaded by path "Prefab/SaveZone" from a Resources folder, so it must exist
        // there under that exact name.
        GameObject prefab = Resources.Load<GameObject>("Prefab/" + "SaveZone");
        GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity);

        SaveZone saveZone = go.GetComponent<SaveZone>();
        saveZone.Position = BoardPosition.GetBoardPosition(row, col);

        // Worked example: for row 2, col 3 the piece lands at topLeft.x + 3 * m_CellSize and
        // topLeft.y - 2 * m_CellSize, because rows grow downward on screen.
        Vector3 pos = GetTopLeftTilePosition();
        pos.x += col * m_CellSize;
        pos.y -= row * m_CellSize;
        // Every piece in this file uses the same fixed depth of -0.1, so all of them share one
        // layer relative to the cells at z 0.
        pos.z = 0 - 0.1f;

        go.transform.position = pos;

        m_SaveZoneList.Add(saveZone);
    }


    /// <summary>
    /// Places one end of a way. Ways that share an id are paired later by CreateCellMapping, with
    /// the out end linked down to the in end, so id and isout must be set before that call.
    /// </summary>
    public void AddWay(int row, int col, int id, bool isout, bool visible)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefab/" + "Way");
        GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity);

        Way way = go.GetComponent<Way>();
        way.SetID(id, isout, visible);

        way.Position = BoardPosition.GetBoardPosition(row, col);

        Vector3 pos = GetTopLeftTilePosition();
        pos.x += col * m_CellSize;
        pos.y -= row * m_CellSize;
        pos.z = 0 - 0.1f;

        // The out end is nudged a third of a cell down and the in end a third of a cell up. For
        // m_CellSize 1.2 that is 0.4 units either way.
        if (isout)
            pos += new Vector3(0, 0 - m_CellSize / 3.0f, 0);
        else
            pos += new Vector3(0, m_CellSize / 3.0f, 0);

        // Outside editor mode the Score and Image children are hidden and invisible ways are
        // deactivated. The Way component still enters m_WayList either way, so it keeps taking
        // part in the cell links.
        if (!m_EditorMode)
        {
            go.transform.Find("Score").gameObject.SetActive(false);
            go.transform.Find("Image").gameObject.SetActive(false);

            if (!visible)
                go.SetActive(false);
        }



        go.transform.position = pos;
        m_WayList.Add(way);
    }

    /// <summary>
    /// Places a spawner and returns it so the caller can configure it further. SetID runs after the
    /// object may already have been deactivated.
    /// </summary>
    public Spawner AddSpawner(int row, int col, int id)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefab/" + "Spawner");
        GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity);

        Spawner spawner = go.GetComponent<Spawner>();
        spawner.Position = BoardPosition.GetBoardPosition(row, col);

        Vector3 pos = GetTopLeftTilePosition();
        pos.x += col * m_CellSize;
        pos.y -= row * m_CellSize;
        pos.z = 0 - 0.1f;
        // A spawner sits one full cell above its grid cell. On row 0 that places it just above the
        // top row.
        pos += new Vector3(0, m_CellSize, 0);

        go.transform.position = pos;
        m_SpawnerList.Add(spawner);

        // In play mode the spawner object is hidden but stays in m_SpawnerList, so
        // GetSpawnerByCell still finds it.
        if(!m_EditorMode)
            go.SetActive(false);

        spawner.SetID(id);

        return spawner;
    }

    /// <summary>
    /// Works like AddSpawner but with no vertical offset. type and direction go to SetType after
    /// placement, and the object is hidden outside editor mode.
    /// </summary>
    public StartBoost AddStartBoost(int row, int col, int type, int direction)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefab/" + "StartBoost");
        GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity);

        StartBoost startBoost = go.GetComponent<StartBoost>();
        startBoost.Position = BoardPosition.GetBoardPosition(row, col);

        Vector3 pos = GetTopLeftTilePosition();
        pos.x += col * m_CellSize;
        pos.y -= row * m_CellSize;
        pos.z = 0 - 0.1f;

        go.transform.position = pos;
        m_StartBoostList.Add(startBoost);

        if (!m_EditorMode)
            go.SetActive(false);

        startBoost.SetType(type, direction);

        return startBoost;
    }

    /// <summary>
    /// The getters below scan their list from the start and return the first piece whose Position
    /// equals the cell's m_Pos, or null when none does. If two pieces share a cell, only the
    /// earlier one is ever returned.
    /// </summary>
    public Fish GetFishByCell(Cell c)
    {
        for (int i = 0; i < m_FishList.Count; i++)
        {
            if (m_FishList[i].Position == c.m_Pos)
                return m_FishList[i];
        }

        return null;
    }

    public Convayor GetConvayorByCell(Cell c)
    {
        for (int i = 0; i < m_ConvayorList.Count; i++)
        {
            if (m_ConvayorList[i].Position == c.m_Pos)
                return m_ConvayorList[i];
        }

        return null;
    }

    public SaveZone GetSaveZoneByCell(Cell c)
    {
        for (int i = 0; i < m_SaveZoneList.Count; i++)
        {
            if (m_SaveZoneList[i].Position == c.m_Pos)
                return m_SaveZoneList[i];
        }

        return null;
    }



    public Way GetWayByCell(Cell c)
    {
        for (int i = 0; i < m_WayList.Count; i++)
        {
            if (m_WayList[i].Position == c.m_Pos)
                return m_WayList[i];
        }

        return null;
    }

    public Spawner GetSpawnerByCell(Cell c)
    {
        for (int i = 0; i < m_SpawnerList.Count; i++)
        {
            if (m_SpawnerList[i].Position == c.m_Pos)
                return m_SpawnerList[i];
        }

        return null;
    }

    public StartBoost GetStartBoostByCell(Cell c)
    {
        for (int i = 0; i < m_StartBoostList.Count; i++)
        {
            if (m_StartBoostList[i].Position == c.m_Pos)
                return m_StartBoostList[i];
        }

        return null;
    }

    /// <summary>
    /// The removers below destroy the GameObject of the first matching piece and drop it from its
    /// list, then return at once. Only one piece is removed per call, and a cell with no match is
    /// left unchanged.
    /// </summary>
    public void RemoveFishByCell (Cell c)
    {
        for (int i = 0; i < m_FishList.Count; i++)
        {
            if (m_FishList[i].Position == c.m_Pos)
            {
                Destroy(m_FishList[i].gameObject);
                m_FishList.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveSaveZoneByCell(Cell c)
    {
        for (int i = 0; i < m_SaveZoneList.Count; i++)
        {
            if (m_SaveZoneList[i].Position == c.m_Pos)
            {
                Destroy(m_SaveZoneList[i].gameObject);
                m_SaveZoneList.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveConvayorByCell(Cell c)
    {
        for (int i = 0; i < m_ConvayorList.Count; i++)
        {
            if (m_ConvayorList[i].Position == c.m_Pos)
            {
                Destroy(m_ConvayorList[i].gameObject);
                m_ConvayorList.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveWayByCell(Cell c)
    {
        for (int i = 0; i < m_WayList.Count; i++)
        {
            if (m_WayList[i].Position == c.m_Pos)
            {
                Destroy(m_WayList[i].gameObject);
                m_WayList.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveSpawnerByCell(Cell c)
    {
        for (int i = 0; i < m_SpawnerList.Count; i++)
        {
            if (m_SpawnerList[i].Position == c.m_Pos)
            {
                Destroy(m_SpawnerList[i].gameObject);
                m_SpawnerList.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveStartBoostByCell(Cell c)
    {
        for (int i = 0; i < m_StartBoostList.Count; i++)
        {
            if (m_StartBoostList[i].Position == c.m_Pos)
            {
                Destroy(m_StartBoostList[i].gameObject);
                m_StartBoostList.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Resizes the fish anchored at this cell and recentres it over its new footprint. Position
    /// stays the top-left cell of the fish.
    /// </summary>
    public void ChangeFishSizeByCell(Cell c, int width, int height)
    {
        for (int i = 0; i < m_FishList.Count; i++)
        {
            if (m_FishList[i].Position == c.m_Pos)
            {
                m_FishList[i].SetSize(width, height);

                Vector3 pos = GetTopLeftTilePosition();
                // Centring example: width 2 and height 3 at row 1, col 4 give x = topLeft.x + 4.5
                // * m_CellSize and y = topLeft.y - 2 * m_CellSize. A 1x1 fish gets no extra
                // offset.
                pos.x += c.m_Pos.col * m_CellSize + ((width - 1) / 2.0f) * m_CellSize;
                pos.y -= c.m_Pos.row * m_CellSize + ((height - 1) / 2.0f) * m_CellSize;
                pos.z = 0 - 0.1f;
                m_FishList[i].transform.position = pos;
                return;
            }
        }
    }

    /// <summary>
    /// A fish covering Width x Height cells from its top-left Position is free once none of those
    /// cells reports IsIce. Free fish are taken out of m_FishList and handed to the mission
    /// manager. Their GameObjects are not destroyed here.
    /// </summary>
    public void CheckFishFree()
    {
        // The loop runs backwards so that RemoveAt(i) does not shift a fish that has not been
        // checked yet into the current index.
        for (int i = m_FishList.Count - 1; i >= 0; i--)
        {
            bool isFree = true;
            int r = m_FishList[i].Position.row;
            int c = m_FishList[i].Position.col;

            for (int row = 0; row < m_FishList[i].Height; row++)
            {
                for (int col = 0; col < m_FishList[i].Width; col++)
                {
                    // Indexes m_CellMat with r + row and c + col directly, so a fish's footprint
                    // is assumed to lie inside the board.
                    if (m_CellMat[r + row, c + col].IsIce())
                        isFree = false;
                }
            }

            if (isFree)
            {
                Fish f = m_FishList[i];
                m_FishList.RemoveAt(i);

                GameManager.Instance.MissionMgrInstance.HandleFishFree(f);
                SoundManager.Instance.PlayCollectFish();
            }
        }
    }

    /// <summary>
    /// Counts green jelly over every cell of the m_Height x m_Width grid. GetRedJellyLeft does the
    /// same for red.
    /// </summary>
    public int GetGreenJellyLeft()
    {
        int count = 0;

        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (m_CellMat[i, j].IsGreenJelly())
                    count++;
            }
        }

        return count;
    }

    public int GetRedJellyLeft()
    {
        int count = 0;

        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (m_CellMat[i, j].IsRedJelly())
                    count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Only spawns a flying green jelly when the mission manager says one will be earned. That call
    /// fills targetPos, orderID and cheshireMode through ref, and the tile flies there from start.
    /// In every case the coroutine ends after one end-of-frame wait.
    /// </summary>
    public IEnumerator SpawnRandomJelly(Vector3 start)
    {
        Vector3 targetPos = Vector3.zero;
        int orderID = 0;
        bool cheshireMode = false;

        if (GameManager.Instance.MissionMgrInstance.WillBeEarn(TileType.GREEN_JELLY, -1, ref targetPos, ref orderID, ref cheshireMode))
        {
            // The tile comes from the "Tile" pool and is placed at start before SetTile, so it
            // appears at the source point and not at the origin.
            GameObject go = SimplePool.Spawn("Tile", Vector3.zero, Quaternion.identity);
            go.transform.position = start;
            go.GetComponent<Tile>().SetTile(TileType.GREEN_JELLY, 0);
            go.name = "Jelly";

            StartCoroutine(go.GetComponent<Tile>().FlyToTarget(targetPos, 0, orderID, cheshireMode, true));
        }

        yield return Yielders.EndOfFrame;
    }

    /// <summary>
    /// Picks a random cell next to a spider and turns it into jam. A cell qualifies when it is
    /// valid, has no net lock, and is either empty or holds a non-jam tile that IsAffectedBySpider
    /// reports true for.
    /// </summary>
    public IEnumerator SpawnRandomJam()
    {
        List<Cell> CellList = new List<Cell>();

        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (!m_CellMat[i, j].IsInvalid() && !m_CellMat[i, j].HasNetLock())
                {
                    if (m_CellMat[i, j].IsEmpty() || (!m_CellMat[i, j].m_Tile.IsJam() && m_CellMat[i, j].m_Tile.IsAffectedBySpider()))
                    {
                        // The four checks test the cells above, below, left and right in that
                        // order. Each one ends with continue, so a cell touching several spiders
                        // is added only once.
                        if (IsBoardPositionValid(new BoardPosition(i - 1, j)) && !m_CellMat[i - 1, j].IsEmpty() && m_CellMat[i - 1, j].m_Tile.IsSpider())
                        {
                            CellList.Add(m_CellMat[i, j]);
                            continue;
                        }

                        if (IsBoardPositionValid(new BoardPosition(i + 1, j)) && !m_CellMat[i + 1, j].IsEmpty() && m_CellMat[i + 1, j].m_Tile.IsSpider())
                        {
                            CellList.Add(m_CellMat[i, j]);
                            continue;
                        }

                        if (IsBoardPositionValid(new BoardPosition(i, j - 1)) && !m_CellMat[i, j - 1].IsEmpty() && m_CellMat[i, j - 1].m_Tile.IsSpider())
                        {
                            CellList.Add(m_CellMat[i, j]);
                            continue;
                        }

                        if (IsBoardPositionValid(new BoardPosition(i, j + 1)) && !m_CellMat[i, j + 1].IsEmpty() && m_CellMat[i, j + 1].m_Tile.IsSpider())
                        {
                            CellList.Add(m_CellMat[i, j]);
                            continue;
                        }
                    }
                }
            }
        }

        if (CellList.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so the index always falls
            // inside CellList.
            Cell c = CellList[UnityEngine.Random.Range(0, CellList.Count)];
            // The spider appears 0.5 units in front of the cell, at the same depth used for tiles.
            // The jam only replaces the tile after the one-second wait, once the animation has
            // played.
            GameObject spider = SimplePool.Spawn("Spider", c.transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity);
            spider.GetComponent<Spider>().PlayAppearAnimation();

            yield return Yielders.Get(1);

            SimplePool.Despawn(spider);


            // An existing tile is reused and retyped as jam. An empty cell gets a new pooled tile,
            // and the tile and the cell are linked both ways through m_CellOwner and m_Tile.
            if (c.m_Tile)
            {
                c.m_Tile.SetTile(TileType.JAM, 0);
            }
            else
            {
                GameObject go = SimplePool.Spawn("Tile", Vector3.zero, Quaternion.identity);
                go.transform.position = c.transform.position + new Vector3(0, 0, -0.5f);
                go.GetComponent<Tile>().m_CellOwner = c;
                go.GetComponent<Tile>().SetTile(TileType.JAM, 0);
                c.m_Tile = go.GetComponent<Tile>();
            }

            SoundManager.Instance.PlaySpawnJam();
        }
    }

    /// <summary>
    /// Scores a formation for the boss: +1 for each red jelly cell, -1 for each green one, 0 for
    /// others. Example: 3 red, 1 green and 1 plain cell give 2.
    /// </summary>
    public int GetFormationScoreForBoss(Fomation fm)
    {
        int score = 0;
        for (int i = 0; i < fm.m_CellList.Count; i++)
        {
            Cell c = m_CellMat[fm.m_CellList[i].row, fm.m_CellList[i].col];

            if (c.IsRedJelly())
                score++;
            else if (c.IsGreenJelly())
                score--;
        }

        return score;
    }

    /// <summary>
    /// Spreads jam: candidates use the same test as SpawnRandomJam but must touch existing jam, not
    /// a spider. When no cell qualifies, a random spider plays its spawn animation and
    /// SpawnRandomJam runs to completion. If there is no spider either, nothing happens.
    /// </summary>
    IEnumerator SpawnJamIfNeeded()
    {
        List<Cell> CellList = new List<Cell>();

        bool jamfound = false;
        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (!m_CellMat[i, j].IsInvalid() && !m_CellMat[i, j].HasNetLock())
                {
                    if (m_CellMat[i, j].IsEmpty() || (!m_CellMat[i, j].m_Tile.IsJam() && m_CellMat[i, j].m_Tile.IsAffectedBySpider()))
                    {
                        if (IsBoardPositionValid(new BoardPosition(i - 1, j)) && !m_CellMat[i - 1, j].IsEmpty() && m_CellMat[i - 1, j].m_Tile.IsJam())
                        {
                            CellList.Add(m_CellMat[i, j]);
                            continue;
                        }

                        if (IsBoardPositionValid(new BoardPosition(i + 1, j)) && !m_CellMat[i + 1, j].IsEmpty() && m_CellMat[i + 1, j].m_Tile.IsJam())
                        {
                            CellList.Add(m_CellMat[i, j]);
                            continue;
                        }

                        if (IsBoardPositionValid(new BoardPosition(i, j - 1)) && !m_CellMat[i, j - 1].IsEmpty() && m_CellMat[i, j - 1].m_Tile.IsJam())
                        {
                            CellList.Add(m_CellMat[i, j]);
                            continue;
                        }

                        if (IsBoardPositionValid(new BoardPosition(i, j + 1)) && !m_CellMat[i, j + 1].IsEmpty() && m_CellMat[i, j + 1].m_Tile.IsJam())
                        {
                            CellList.Add(m_CellMat[i, j]);
                            continue;
                        }
                    }
                }
            }
        }

        if (CellList.Count > 0)
        {
            Cell c = CellList[UnityEngine.Random.Range(0, CellList.Count)];


            // Both branches play the same one-second spider animation first. They differ only in
            // reusing the cell's tile or creating a new jam tile and linking it to the cell.
            if (c.m_Tile)
            {
                GameObject spider = SimplePool.Spawn("Spider", c.transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity);
                spider.GetComponent<Spider>().PlayAppearAnimation();

                yield return Yielders.Get(1);

                SimplePool.Despawn(spider);

                c.m_Tile.SetTile(TileType.JAM, 0);
                SoundManager.Instance.PlaySpawnJam();
            }
            else
            {
                GameObject spider = SimplePool.Spawn("Spider", c.transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity);
                spider.GetComponent<Spider>().PlayAppearAnimation();

                yield return Yielders.Get(1);

                SimplePool.Despawn(spider);

                GameObject go = SimplePool.Spawn("Tile", Vector3.zero, Quaternion.identity);
                go.transform.position = c.transform.position + new Vector3(0, 0, -0.5f);
                go.GetComponent<Tile>().m_CellOwner = c;
                go.GetComponent<Tile>().SetTile(TileType.JAM, 0);
                c.m_Tile = go.GetComponent<Tile>();

                SoundManager.Instance.PlaySpawnJam();
            }
        }
        else
        {
            // This is the fallback when no jam can spread. GetRandomSpider may return null, and in
            // that case no jam is created this turn.
            Tile tile = GetRandomSpider();

            if (tile != null)
            {
                tile.PlaySpiderSpawn();
                yield return StartCoroutine(SpawnRandomJam());
            }
        }
    }

    /// <summary>
    /// Builds the falling links between cells. Each valid cell points Down, DownLeft and DownRight
    /// to the valid cells in the next row, and then each out way overrides Down to point at its
    /// matching in way.
    /// </summary>
    public void CreateCellMapping()
    {
        // Stops one row short of the bottom because the last row has no row below it. Bottom cells
        // keep whatever links they already had.
        for (int i = 0; i < m_Height - 1; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                Cell c = m_CellMat[i, j];

                if (c.IsInvalid())
                    continue;

                Cell down = m_CellMat[i + 1, j];

                if (!down.IsInvalid())
                {
                    c.Down = down;
                }

                // The diagonal links are set only when the column exists, so column 0 gets no
                // DownLeft and the last column gets no DownRight.
                if (j > 0) //Left
                {
                    Cell downLeft = m_CellMat[i + 1, j - 1];

                    if (!downLeft.IsInvalid())
                        c.DownLeft = downLeft;
                }


                if (j < m_Width - 1) //Right
                {
                    Cell downRight = m_CellMat[i + 1, j + 1];

                    if (!downRight.IsInvalid())
                        c.DownRight = downRight;
                }
            }
        }

        // Compares every pair of ways, O(n squared). When an out way and an in way share an ID,
        // the cell under the out way gets its Down set to the in way's cell, so tiles fall across
        // the gap. If several in ways share an ID, the last one in list order wins.
        for (int i = 0; i < m_WayList.Count; i++)
        {

            for (int j = 0; j < m_WayList.Count; j++)
            {
                if (i != j)
                {
                    if (m_WayList[i].ID == m_WayList[j].ID)
                    {
                        if (m_WayList[i].IsOut && !m_WayList[j].IsOut)
                        {
                            m_CellMat[m_WayList[i].Position.row, m_WayList[i].Position.col].Down = m_CellMat[m_WayList[j].Position.row, m_WayList[j].Position.col];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets off blocker-type tiles (Nutella, jelly splash, ice cube, cream cake, jam, gift box,
    /// spider) that sit next to a cell selected in the current formation. Cells that are part of
    /// the formation are skipped.
    /// </summary>
    public void ExplodeNearby()
    {
        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (!IsBoardPositionValidAndContainTile(i, j))
                    continue;

                if (m_CellMat[i, j].IsSelectedInFomation)
                    continue;

                if (m_CellMat[i, j].m_Tile.IsNutella() || m_CellMat[i, j].m_Tile.IsJellySplash()
                || m_CellMat[i, j].m_Tile.IsIceCube() || m_CellMat[i, j].m_Tile.IsCreamCake()
                || m_CellMat[i, j].m_Tile.IsJam() || m_CellMat[i, j].m_Tile.IsGiftBox()
                || m_CellMat[i, j].m_Tile.IsSpider())
                {
                    // The else-if chain tests the neighbours above, right, below and left in that
                    // order. The first selected neighbour starts one explosion, so each tile
                    // explodes at most once per pass.
                    if (IsBoardPositionValid(new BoardPosition(i - 1, j)) && m_CellMat[i - 1, j].IsSelectedInFomation
                        && m_CellMat[i - 1, j] != null && m_CellMat[i - 1, j] != null)
                    {
                        if (m_CellMat[i, j].m_Tile.IsGiftBox())
                            m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);

                        else
                            m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);
                    }
                    else if (IsBoardPositionValid(new BoardPosition(i, j + 1)) && IsBoardPositionValidAndContainTile(i, j)
                        && m_CellMat[i, j + 1].IsSelectedInFomation && m_CellMat[i, j + 1] != null && m_CellMat[i, j + 1] != null)
                    {
                        if (m_CellMat[i, j].m_Tile.IsGiftBox())
                            m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);

                        else
                            m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);
                    }
                    else if (IsBoardPositionValid(new BoardPosition(i + 1, j)) && IsBoardPositionValidAndContainTile(i, j)
                        && m_CellMat[i + 1, j].IsSelectedInFomation && m_CellMat[i + 1, j] != null && m_CellMat[i + 1, j] != null)
                    {
                        if (m_CellMat[i, j].m_Tile.IsGiftBox())
                            m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);

                        else
                            m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);
                    }
                    else if (IsBoardPositionValid(new BoardPosition(i, j - 1)) && IsBoardPositionValidAndContainTile(i, j)
                        && m_CellMat[i, j - 1].IsSelectedInFomation && m_CellMat[i, j - 1] != null && m_CellMat[i, j - 1] != null)
                    {
                        if (m_CellMat[i, j].m_Tile.IsGiftBox())
                            m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);

                        else
                            m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the four diagonal neighbours of the bag with tiles of the given colour. The pairs from
    /// rowOffsets/colOffsets are (-1,-1), (-1,1), (1,-1) and (1,1). Off-board positions and tiles
    /// the bag may not replace are left alone.
    /// </summary>
    public void BagSpawn(BoardPosition pos, int color)
    {
        // The paired offsets give the four diagonals. For a bag at (3,3) the targets are (2,2),
        // (2,4), (4,2) and (4,4).
        int[] rowOffsets = new int[] { -1, -1, 1, 1 };
        int[] colOffsets = new int[] { -1, 1, -1, 1 };

        for (int i = 0; i < 4; i++)
        {
            BoardPosition target = pos + new BoardPosition(rowOffsets[i], colOffsets[i]);

            if (IsBoardPositionValid(target))
            {
                Tile oldTile = m_CellMat[target.row, target.col].m_Tile;

                if(oldTile == null || oldTile.IsReplaceAbleByCandyBag())
                {
                    // The replaced tile returns to the pool after 0.1 s, which leaves the new tile
                    // a moment to start moving before the old one disappears.
                    if (oldTile != null)
                        StartCoroutine(DeSpawnAfterSeconds(oldTile.gameObject, 0.1f));

                    GameObject go = SimplePool.Spawn("Tile", Vector3.zero, Quaternion.identity);
                    // The new tile starts at the bag's own cell and gets a route to its target
                    // cell, so it visibly flies out of the bag.
                    go.transform.position = m_CellMat[pos.row, pos.col].transform.position + new Vector3(0, 0, -0.5f);
                    go.GetComponent<Tile>().m_CellOwner = m_CellMat[target.row, target.col];
                    go.GetComponent<Tile>().SetTile(TileType.COLOR, color);
                    m_CellMat[target.row, target.col].GetComponent<Cell>().m_Tile = go.GetComponent<Tile>();

                    go.GetComponent<Tile>().AddRoute(m_CellMat[target.row, target.col].transform.position + new Vector3(0, 0, -0.5f));
                    go.GetComponent<Tile>().StartMoveToOwner(0);
                }
            }
        }
    }

    /// <summary>
    /// Explodes every Cheshire tile whose m_Color is 0, sending each toward (0, 7, 0). If any
    /// exploded, it then refills and checks matches until m_Match turns false. This method only
    /// sets m_Match to true, so the loop relies on CheckMatchAndFill to clear it.
    /// </summary>
    IEnumerator CheckCheshireExplode()
    {
        bool found = false;

        for (int row = 0; row < m_Height; row++)
        {
            for (int col = 0; col < m_Width; col++)
            {
                if (!m_CellMat[row, col].IsEmpty() && m_CellMat[row, col].m_Tile.IsChesire() && m_CellMat[row, col].m_Tile.m_Color == 0)
                {
                    found = true;
                    m_CellMat[row, col].m_Tile.StartExplode(false, Vector3.zero + new Vector3(0, 7, 0), true);
                }
            }
        }

        if (found)
        {
            m_Match = true;

            while (m_Match)
            {
                yield return StartCoroutine(RefillBoard());
                yield return StartCoroutine(CheckMatchAndFill());
            }
        }

        yield return Yielders.EndOfFrame;
    }

    /// <summary>
    /// Called each frame. Once the timer drops below zero a hint is shown and the timer restarts at
    /// m_TimeToRepeatSuggest, so hints repeat at that interval while this keeps running.
    /// </summary>
    void UpdateSuggestMove()
    {
        m_SuggestMoveTimer -= Time.deltaTime;

        if(m_SuggestMoveTimer < 0)
        {
            SuggestMove();
            m_SuggestMoveTimer = m_TimeToRepeatSuggest;
        }
    }

    /// <summary>
    /// Looks for a swap to hint. Cells are scanned from the bottom row upward and left to right,
    /// and each is tried against its left, upper, right and lower neighbour. The first combo pair
    /// found ends the search at once.
    /// </summary>
    void SuggestMove()
    {
        int[] rowOffsets = new int[] { -0, -1, 0, 1 };
        int[] colOffsets = new int[] { -1, 0, 1, 0 };

        int moveScore = -1;

        Cell bestCell1 = null;
        Cell bestCell2 = null;

        bool found = false;

        for (int row = m_Height - 1; row >= 0; row--)
        {
            for (int col = 0; col < m_Width; col++)
            {
                if (m_CellMat[row, col].m_Tile && !m_CellMat[row, col].IsBlock())
                {
                    Cell startCell = m_CellMat[row, col];

                    for (int a = 0; a < 4; a++)
                    {
                        int tempMoveScore = 0;
                        BoardPosition targetPos = BoardPosition.GetBoardPosition(startCell.m_Pos.row + rowOffsets[a], startCell.m_Pos.col + colOffsets[a]);

                        if (IsBoardPositionValidAndContainTile(targetPos) && !m_CellMat[targetPos.row, targetPos.col].IsBlock())
                        {
                            Cell targetCell = m_CellMat[targetPos.row, targetPos.col];

                            // A combo pair is taken as soon as it is found, before any formation
                            // test, so it beats every scored swap and no later cell is examined.
                            if(IsCombo(startCell.m_Tile, targetCell.m_Tile))
                            {
                                bestCell1 = startCell;
                                bestCell2 = targetCell;
                                found = true;

                                break;
                            }

                            bool valid = false;

                            // Formation marks are cleared before each trial so that they play no
                            // part in it.
                            ClearFormationMarks();
                            // The swap is only in the logical board state and is undone by the
                            // second SwapCellLogic below, so the board is unchanged after each
                            // trial.
                            SwapCellLogic(startCell, targetCell);

                            Fomation fm = new Fomation();

                            GetNoneSquareFormationFromCell(startCell.m_Pos.row, startCell.m_Pos.col, ref fm);
                            if (fm.m_Valid)
                            {
                                // The score is the sum of the cell counts of the valid formations
                                // at both swapped cells. Example: a 3-cell line at one end and a
                                // 4-cell line at the other score 7.
                                tempMoveScore += fm.m_CellList.Count;
                                valid = true;
                            }

                            GetNoneSquareFormationFromCell(targetCell.m_Pos.row, targetCell.m_Pos.col, ref fm);
                            if (fm.m_Valid)
                            {
                                tempMoveScore += fm.m_CellList.Count;
                                valid = true;
                            }

                            // The comparison is strict, so ties keep the earlier swap in scan
                            // order, which favours lower rows.
                            if(tempMoveScore > moveScore && valid)
                            {
                                moveScore = tempMoveScore;
                                bestCell1 = startCell;
                                bestCell2 = targetCell;
                            }

                            SwapCellLogic(startCell, targetCell);
                        }

                        if (found)
                            break;
                    }
                }

                if (found)
                    break;
            }

            if (found)
                break;
        }

        if(bestCell1 && bestCell2)
        {
            PlaySuggestMoveAnimation(bestCell1, bestCell2);
        }
    }

    /// <summary>
    /// Snaps both tiles back onto their cells before animating, so the hint starts from rest. Each
    /// tile then plays a motion toward the other. Row numbers grow downward, so the tile with the
    /// larger row moves up.
    /// </summary>
    void PlaySuggestMoveAnimation(Cell a, Cell b)
    {
        lastTimeSuggest = Time.time;

        a.m_Tile.transform.position = a.transform.position + new Vector3(0, 0, -0.5f);
        b.m_Tile.transform.position = b.transform.position + new Vector3(0, 0, -0.5f);

        if (a.m_Pos.row == b.m_Pos.row)
        {
            if (a.m_Pos.col > b.m_Pos.col)
            {
                a.m_Tile.PlayMissLeft();
                b.m_Tile.PlayMissRight();
            }
            else
            {
                a.m_Tile.PlayMissRight();
                b.m_Tile.PlayMissLeft();
            }
        }
        else
        {
            if (a.m_Pos.row > b.m_Pos.row)
            {
                a.m_Tile.PlayMissUp();
                b.m_Tile.PlayMissDown();
            }
            else
            {
                a.m_Tile.PlayMissDown();
                b.m_Tile.PlayMissUp();
            }
        }
    }

    /// <summary>
    /// Collects the cells that hold a tile and are not blocked, in the same bottom-up,
    /// left-to-right order that SuggestMove scans.
    /// </summary>
    List<Cell> GetCellListWithTile()
    {
        List<Cell> ret = new List<Cell>();

        for (int row = m_Height - 1; row >= 0; row--)
        {
            for (int col = 0; col < m_Width; col++)
            {
                if (m_CellMat[row, col].m_Tile && !m_CellMat[row, col].IsBlock())
                {
                    ret.Add(m_CellMat[row, col]);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Makes every tile matching both type and colour play its selfie animation. Colours above 5 do
    /// nothing.
    /// </summary>
    public void PlaySelfie(TileType type, int color)
    {
        if(color <= 5)
            for (int i = 0; i < m_Height; i++)
            {
                for (int j = 0; j < m_Width; j++)
                {
                    if (!m_CellMat[i, j].IsEmpty() && m_CellMat[i, j].m_Tile.m_Type == type && m_CellMat[i, j].m_Tile.m_Color == color)
                    {
                        m_CellMat[i, j].m_Tile.PlaySelfie();
                    }
                }
            }
    }

    /// <summary>
    /// Runs only while the level is still going, a mission manager exists, no fish is in flight and
    /// no rebuy prompt is open. A win always ends the level. A loss ends it only after a rebuy has
    /// been used, and otherwise opens the rebuy prompt.
    /// </summary>
    void CheckEndGame()
    {
        if (!m_LevelEnded && GameManager.Instance.MissionMgrInstance != null && m_FishFlying == 0 && !m_WaitingRebuy)
        {
            bool levelEnd = false;
            bool win = false;

            GameManager.Instance.MissionMgrInstance.CheckEndGame(ref levelEnd, ref win);

            if(levelEnd)
            {
                if (m_ReBuy)
                    OnLevelEnded(win);
                else
                {
                    if (win)
                        OnLevelEnded(win);
                    else
                    {
                        // The flag is set before the prompt opens, which keeps later calls from
                        // asking again while the player decides.
                        m_WaitingRebuy = true;
                        GameManager.Instance.UIIngameInstance.AskForRebuy();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Autoplays the level 100 times, resetting between runs, and shows the move count minimum,
    /// maximum and average on the testing dashboard. Score figures are gathered too but are not
    /// displayed.
    /// </summary>
    IEnumerator PlayTesting()
    {
        m_TestingDashboard.gameObject.SetActive(true);

        yield return Yielders.EndOfFrame;

        int run = 0;
        int moveMin = 100;
        int moveMax = 0;

        int scoreMin = 100000000;
        int scoreMax = 0;

        int moveAverage = 0;
        int socreAverage = 0;

        int moveSum = 0;
        int scoreSum = 0;

        while (run < 100)
        {
            TestResult tr = new TestResult();
            // Each run starts once the level is set up: the tiles' 0.5 s intro has ended and the
            // orders, filled after 0.3 s, are the new run's.
            yield return Yielders.Get(1f);

            yield return StartCoroutine(AutoplayUntilWin(tr));

            // Two frames pass between the end of a run and ResetLevel.
            yield return Yielders.EndOfFrame;
            yield return Yielders.EndOfFrame;

            ResetLevel();
            run++;

            moveMin = Mathf.Min(moveMin, tr.moves);
            moveMax = Mathf.Max(moveMax, tr.moves);

            scoreMin = Mathf.Min(scoreMin, tr.score);
            scoreMax = Mathf.Max(scoreMax, tr.score);

            moveSum += tr.moves;
            scoreSum += tr.score;

            // The average uses integer division, so a moveSum of 250 after 3 runs shows as 83.
            string s = "RUN: " + run + "\r\nMoves min: " + moveMin + "\r\nMoves max: " + moveMax + "\r\nMoves average: " + moveSum / run + "\r\n";
            m_TestingDashboard.SetText(s);
        }
    }

    /// <summary>
    /// Reloads the level that Refrigerator.Instance currently selects, passing along whether it is
    /// an event level.
    /// </summary>
    public void ResetLevel()
    {
        LoadLevel(Refrigerator.Instance.LevelToPlay, Refrigerator.Instance.IsEvent);
    }

}
