/*
 * Sets up, tears down and saves the state of a level on the board, and runs the flow after a level
 * ends. LoadLevel calls ReleaseLevel first, which empties the cell grid and every feature list. It
 * then loads a JSON level from Resources, or builds a random 9×9 board if none is found, preloads
 * the pools, sets missions, builds the borders and animates the tiles in. GetLevelInfo walks the
 * same m_CellMat grid and feature lists to write the board back into a LevelInfo. The rebuy and
 * give-up handlers go through OnLevelEnded, which starts either EndGameBonus or the delayed end
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the border pieces of every cell. Each cell's old pieces under its "Border" child
    /// are removed first. Then each side of a non-invalid cell whose neighbour IsBoardPositionValid
    /// rejects gets one piece. SetSprite gets two end codes: 1 if the diagonal cell past that end
    /// is valid, otherwise 2 if the side cell at that end is valid, otherwise 0.
    /// </summary>
    public void RefreshBoardBorder()
    {
        for (int row = 0; row < m_Height; row++)
        {
            for (int col = 0; col < m_Width; col++)
            {
                // Remove all previous borders
                Transform borderHolder = m_CellMat[row, col].transform.Find("Border");
                int numBorder = borderHolder.childCount;
                // Counts down from the last child. Removing the old pieces first keeps repeated
                // calls from stacking borders on the same cell.
                for (int i = numBorder - 1; i >= 0; i--)
                {
                    Destroy(borderHolder.GetChild(i).gameObject);
                }
                
                // check top-left
                if (!m_CellMat[row, col].IsInvalid())
                {
                    // Example for the top side: top invalid, top-left invalid, left valid gives s1
                    // = 2; top-right valid gives s2 = 1, so SetSprite(2, 1).
                    bool topleft = IsBoardPositionValid(row - 1, col - 1);
                    bool left = IsBoardPositionValid(row, col - 1);
                    bool top = IsBoardPositionValid(row - 1, col);
                    bool topright = IsBoardPositionValid(row - 1, col + 1);
                    bool right = IsBoardPositionValid(row, col + 1);
                    if (!top)
                    { // add border top
                        GameObject cellBorder = Instantiate(m_CellBorderPrefab,
                            m_CellMat[row, col].transform.position, Quaternion.identity);
                        // Setting parent keeps the world position from Instantiate, so the piece
                        // sits at the cell's position inside its Border holder.
                        cellBorder.transform.parent = m_CellMat[row, col].transform.Find("Border"); ;

                        int s1 = 0;
                        int s2 = 0;

                        if (topleft)
                        {
                            s1 = 1;                            
                        }
                        else if (left)
                        {
                            s1 = 2;
                        }

                        if (topright)
                        {
                            s2 = 1;
                        }
                        else if (right)
                        {
                            s2 = 2;
                        }
                        cellBorder.GetComponent<CellBorder>().SetSprite(s1, s2);
                    }
                }
                
                // check top-right
                if (!m_CellMat[row, col].IsInvalid())
                {
                    bool bottomleft = IsBoardPositionValid(row + 1, col - 1);
                    bool bottom = IsBoardPositionValid(row + 1, col);
                    bool left = IsBoardPositionValid(row, col - 1);
                    bool topleft = IsBoardPositionValid(row - 1, col - 1);
                    bool top = IsBoardPositionValid(row - 1, col);
                    // The left piece is the top piece rotated 90°. Its s1 end is read from the
                    // bottom side and its s2 end from the top side, which are where the top
                    // piece's left and right ends land after that rotation.
                    if (!left)
                    { // add border left
                        GameObject cellBorder = Instantiate(m_CellBorderPrefab,
                            m_CellMat[row, col].transform.position, Quaternion.identity);
                        cellBorder.transform.parent = m_CellMat[row, col].transform.Find("Border"); ;
                        
                        int s1 = 0;
                        int s2 = 0;

                        if (bottomleft)
                        {
                            s1 = 1;                            
                        }
                        else if (bottom)
                        {
                            s1 = 2;
                        }

                        if (topleft)
                        {
                            s2 = 1;
                        }
                        else if (top)
                        {
                            s2 = 2;
                        }

                        cellBorder.GetComponent<CellBorder>().SetSprite(s1, s2);
                        // Rotation is applied after SetSprite and is what turns the shared
                        // top-edge piece into a left edge.
                        cellBorder.transform.localRotation = Quaternion.Euler(0, 0, 90);
                    }
                }

                // check right-bottom
                if (!m_CellMat[row, col].IsInvalid())
                {
                    bool topright = IsBoardPositionValid(row - 1, col + 1);
                    bool top = IsBoardPositionValid(row - 1, col);
                    bool right = IsBoardPositionValid(row, col + 1);
                    bool bottomright = IsBoardPositionValid(row + 1, col + 1);
                    bool bottom = IsBoardPositionValid(row + 1, col);

                    // The right piece is rotated 270°, so the top piece's left end lands at the
                    // top (s1 from top-right/top) and its right end at the bottom (s2 from
                    // bottom-right/bottom).
                    if (!right)
                    { // add border right
                        GameObject cellBorder = Instantiate(m_CellBorderPrefab,
                            m_CellMat[row, col].transform.position, Quaternion.identity);
                        cellBorder.transform.parent = m_CellMat[row, col].transform.Find("Border"); ;

                        int s1 = 0;
                        int s2 = 0;

                        if (topright)
                        {
                            s1 = 1;                            
                        }
                        else if (top)
                        {
                            s1 = 2;
                        }

                        if (bottomright)
                        {
                            s2 = 1;
                        }
                        else if (bottom)
                        {
                            s2 = 2;
                        }
                        cellBorder.GetComponent<CellBorder>().SetSprite(s1, s2);
                        cellBorder.transform.localRotation = Quaternion.Euler(0, 0, 270);
                    }
                }

                // check bottom-right
                if (!m_CellMat[row, col].IsInvalid())
                {
                    bool bottomright = IsBoardPositionValid(row + 1, col + 1);
                    bool bottom = IsBoardPositionValid(row + 1, col);
                    bool right = IsBoardPositionValid(row, col + 1);

                    bool bottomleft = IsBoardPositionValid(row + 1, col - 1);
                    bool left = IsBoardPositionValid(row, col - 1);

                    // The bottom piece is rotated 180°, which swaps the ends: s1 comes from the
                    // right side and s2 from the left side.
                    if (!bottom)
                    { // add border bottom
                        GameObject cellBorder = Instantiate(m_CellBorderPrefab,
                            m_CellMat[row, col].transform.position, Quaternion.identity);
                        cellBorder.transform.parent = m_CellMat[row, col].transform.Find("Border"); ;

                        int s1 = 0;
                        int s2 = 0;

                        if (bottomright)
                        {
                            s1 = 1;                            
                        }
                        else if (right)
                        {
                            s1 = 2;
                        }

                        if (bottomleft)
                        {
                            s2 = 1;
                        }
                        else if (left)
                        {
                            s2 = 2;
                        }

                        cellBorder.GetComponent<CellBorder>().SetSprite(s1, s2);                        
                        cellBorder.transform.localRotation = Quaternion.Euler(0, 0, 180);
                    }
                }
            }
        }
    }    

    /// <summary>
    /// Empties the board so the next load starts clean. Cells and their tiles go back to
    /// SimplePool; upper tiles and every feature object are destroyed; each feature list is
    /// cleared. It reads the current m_Height and m_Width, so it must run before a new board
    /// changes them.
    /// </summary>
    public void ReleaseLevel() 
    {
        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                // Unity's bool conversion is false for a null reference or an already destroyed
                // object, so empty cells are skipped.
                if (m_CellMat[i, j].m_Tile)
                {
                    SimplePool.Despawn(m_CellMat[i, j].m_Tile.gameObject);
                }

                if (m_CellMat[i, j].m_UpperTile)
                {
                    Destroy(m_CellMat[i, j].m_UpperTile.gameObject);
                }

                SimplePool.Despawn(m_CellMat[i, j].gameObject);
                // Clears the tile reference so a cell object handed out again by the pool does not
                // still point at the despawned tile.
                m_CellMat[i, j].m_Tile = null;
            }            
        }                

        // Destroy Spawner
        for (int i = 0; i < m_SpawnerList.Count; i++)
        {
            Destroy(m_SpawnerList[i].gameObject);
        }
        // Destroy does not change the list, so the loop can index it, and Clear afterwards drops
        // the stale references.
        m_SpawnerList.Clear();

        // Destroy Fish
        for (int i = 0; i < m_FishList.Count; i++)
        { 
            Destroy(m_FishList[i].gameObject);
        }
        m_FishList.Clear();

        // Destroy Way
        for (int i = 0; i < m_WayList.Count; i++)
        {
            Destroy(m_WayList[i].gameObject);
        }
        m_WayList.Clear();

        // destroy convayor
        for (int i = 0; i< m_ConvayorList.Count; i ++)
        {
            Destroy(m_ConvayorList[i].gameObject);
        }
        m_ConvayorList.Clear();
        
        // destroy save zone
        for (int i = 0; i < m_SaveZoneList.Count; i++)
        {
            Destroy(m_SaveZoneList[i].gameObject);
        }
        m_SaveZoneList.Clear();
        
        // destroy start boost
        for (int i = 0;  i < m_StartBoostList.Count; i ++)
        {
            Destroy(m_StartBoostList[i].gameObject);
        }
        m_StartBoostList.Clear();
    }
    
    /// <summary>
    /// Counts cells of either cookie type in the level's flat cell list. Example: [CELL_COOKIE,
    /// other, CELL_COOKIE1, other] gives 2.
    /// </summary>
    int CountCookie(LevelInfo li)
    {
        int count = 0;
        for (int i = 0; i < li.m_CellType.Count; i++)
        {
            if (li.m_CellType[i] == CellType.CELL_COOKIE || li.m_CellType[i] == CellType.CELL_COOKIE1)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Loads a level in a fixed order: release the old board, set the drop rules, read the data,
    /// preload pools, set missions, build the board, then borders, move count, background and the
    /// tile intro tween. Missions are set from the LevelInfo before the board is built from it.
    /// </summary>
    public void LoadLevel(int level, bool isEvent)
    {        
        Refrigerator.Instance.HaveNewLevel = false;
        ReleaseLevel();
        m_DropRule = new DropRule();
        m_DropRule.LoadLevelRule(level);

        // Example: level 12 as an event gives "level/ev_12"; as a normal level it gives
        // "level/12". Resources.Load takes the path without a file extension.
        string strLevelPath = "level/" + (isEvent? "ev_" : string.Empty) + level;

        TextAsset jsonFile = Resources.Load(strLevelPath, typeof(TextAsset)) as TextAsset;
        if (jsonFile != null)
        {
            LevelInfo li = LevelInfo.LoadFromJson(jsonFile.text);
            
            // These two targets are overwritten from the level's content: the ice cream count is
            // the number of fish entries, and the cookie count is the number of cookie cells.
            li.m_LevelTarget.m_IceCream = li.m_FishLish.Count;
            li.m_LevelTarget.m_Cookie = CountCookie(li);

            InitPooling(li);
            GameManager.Instance.MissionMgrInstance.SetMissionFromLevelInfo(li);
            CreateBoardFromLevelInfo(li);
        }
        else
        {
            // With no level asset, InitPooling(null) skips the order and cookie pools, and
            // missions come from a default LevelInfo.
            InitPooling(null);
            CreateRandomBoard(9, 9);
            LevelInfo li = new LevelInfo();
            GameManager.Instance.MissionMgrInstance.SetMissionFromLevelInfo(li);        
        }

        // Borders are built after the board exists because they read each cell's validity and its
        // Border child.
        RefreshBoardBorder();
        m_Move = 0;

        // Set Background Image
        int index = (level - 1)/ 15 + 1;

        // The background path and tint depend on Refrigerator.Instance.IsEvent, not on the isEvent
        // argument.
        if (Refrigerator.Instance.IsEvent)
        {
            m_Background.GetComponent<MyImageLoader>().m_Path = "update1";
            m_Background.GetComponent<SpriteRenderer>().color = new Color(60.0f / 255.0f, 60.0f / 255.0f, 90.0f / 255.0f);
        }
        else
        {
            // Pads the index to two digits: 3 gives "map03" and 11 gives "map11".
            m_Background.GetComponent<MyImageLoader>().m_Path = "map" + (index < 10 ? "0" + index.ToString() : index.ToString());
        }        
        m_Background.gameObject.SetActive(true);
        // The mini map is only updated, and its loader refreshed, for non-event levels.
        if (!Refrigerator.Instance.IsEvent)
        {
            m_MiniMap.GetComponent<MyImageLoader>().m_Path = "miniMap" + (index < 10 ? "0" + index.ToString() : index.ToString()); ;
            m_MiniMap.GetComponent<MyImageLoader>().Refresh();
        }

        if (GameManager.Instance.MissionMgrInstance.IsChickenRunMode())
        {
            SetChickenMode();
        }
     
        // Intro animation for every occupied cell. The tile's Animator is turned off, the tile is
        // shrunk to zero with a -90° roll, and then it is tweened back to full size and upright
        // over 0.5 s.
        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (!m_CellMat[i, j].IsEmpty())
                {
                    m_CellMat[i, j].m_Tile.GetComponent<Animator>().enabled = false;
                    
                    m_CellMat[i, j].m_Tile.transform.localScale = new Vector3(0, 0, 0.1f);
                    m_CellMat[i, j].m_Tile.transform.rotation = Quaternion.Euler(0, 0, -90);

                    LeanTween.rotate(m_CellMat[i, j].m_Tile.gameObject, new Vector3(0, 0, 0), 0.5f);
                    // The cell's BoardPosition is passed as the completion argument so OnComplete
                    // can find the same tile again and turn its Animator back on.
                    LeanTween.scale(m_CellMat[i, j].m_Tile.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(OnComplete, BoardPosition.GetBoardPosition(i, j));
                }
            }
        }

        if (isEvent)
        {
            // The current event level is stored before it is overwritten with 1.
            Refrigerator.Instance.SaveLevelEvent = GameManager.Instance.GetCurrentLevelEvent();
            GameManager.Instance.SetCurrentLevelEvent(1);
        }
    }

    public void OnComplete(object o)
    {
        // Unboxes the BoardPosition given to setOnComplete in LoadLevel; that tween is the only
        // caller shown here.
        BoardPosition p = (BoardPosition)o;
        m_CellMat[p.row, p.col].m_Tile.GetComponent<Animator>().enabled = true;
    }
    /// <summary>
    /// Writes the live board back into li. Each per-cell list is cleared and refilled in row-major
    /// order, so a cell's index is row * m_Width + col. For example, width 9 with row 2 and col 3
    /// gives 21.
    /// </summary>
    public void GetLevelInfo(LevelInfo li)
    {
        li.m_TileColor.Clear();
        li.m_CellType.Clear();
        li.m_TileType.Clear();
        li.m_UpperTileType.Clear();
        li.m_TileLevel.Clear();

        // Save cell and tiled
        for (int i = 0; i < m_Height; ++i)
        {
            for (int j = 0; j < m_Width; ++j)
            {
                li.m_CellType.Add(m_CellMat[i, j].cellType);
                if (m_CellMat[i, j].m_Tile)
                {
                    li.m_TileType.Add(m_CellMat[i, j].m_Tile.m_Type);
                    li.m_TileColor.Add(m_CellMat[i, j].m_Tile.m_Color);
                    li.m_TileLevel.Add(m_CellMat[i, j].m_Tile.m_Level);
                }
                else
                {
                    // Empty cells still add NONE/0/0, so the tile lists stay the same length as
                    // m_CellType, which is m_Height * m_Width.
                    li.m_TileType.Add(TileType.NONE);
                    li.m_TileColor.Add(0);
                    li.m_TileLevel.Add(0);
                }

                if (m_CellMat[i, j].m_UpperTile)
                {                    
                    li.m_UpperTileType.Add(m_CellMat[i, j].m_UpperTile.m_Type);
                }
                else
                {
                    li.m_UpperTileType.Add(UpperTileType.NONE);
                }
            }
        }

        // fish
        li.m_FishLish.Clear();        
        // The feature lists are rebuilt from the live objects in list order, copying only position
        // and each feature's own settings.
        for (int i = 0; i < m_FishList.Count; ++i)
        {
            FishInfo fshInfo = new FishInfo();
            fshInfo.row = m_FishList[i].Position.row;
            fshInfo.col = m_FishList[i].Position.col;
            fshInfo.width = m_FishList[i].Width;
            fshInfo.height = m_FishList[i].Height;            
            li.m_FishLish.Add(fshInfo);            
        }

        // way
        li.m_WayList.Clear();
        for (int i = 0; i < m_WayList.Count; ++i)
        {
            WayInfo wInfo = new WayInfo();
            wInfo.row = m_WayList[i].Position.row;
            wInfo.col = m_WayList[i].Position.col;
            wInfo.id = m_WayList[i].ID;
            wInfo.isout = m_WayList[i].IsOut;
            wInfo.visible = m_WayList[i].Visible;
            li.m_WayList.Add(wInfo);
        }

        // spawner
        li.m_SpawnerList.Clear();
        for (int i = 0; i < m_SpawnerList.Count; ++i)
        {
            SpawnerInfo spwInfo = new SpawnerInfo();
            spwInfo.row = m_SpawnerList[i].Position.row;
            spwInfo.col = m_SpawnerList[i].Position.col;
            li.m_SpawnerList.Add(spwInfo);
            spwInfo.id = m_SpawnerList[i].ID;
        }

        // Convayor      
        li.m_ConvayorLIst.Clear();
        for (int i = 0; i < m_ConvayorList.Count; ++i)
        {
            ConvayorInfo cInfo = new ConvayorInfo();
            cInfo.row = m_ConvayorList[i].Position.row;
            cInfo.col = m_ConvayorList[i].Position.col;
            cInfo.prev = m_ConvayorList[i].m_Prev;
            cInfo.next = m_ConvayorList[i].m_Next;

            li.m_ConvayorLIst.Add(cInfo);
        }

        // SaveZone
        li.m_SaveZoneList.Clear();        
        for (int i = 0; i < m_SaveZoneList.Count; ++i)
        {
            SaveZoneInfo szInfo = new SaveZoneInfo();
            szInfo.row = m_SaveZoneList[i].Position.row;
            szInfo.col = m_SaveZoneList[i].Position.col;

            li.m_SaveZoneList.Add(szInfo);
        }
       
        // Start Boost
        li.m_StartBoostList.Clear();
        for (int i = 0; i < m_StartBoostList.Count; ++i)
        {
            StartBoostInfo sbInfo = new StartBoostInfo();
            sbInfo.row = m_StartBoostList[i].Position.row;
            sbInfo.col = m_StartBoostList[i].Position.col;
            sbInfo.type = m_StartBoostList[i].Type;
            sbInfo.direction = m_StartBoostList[i].Direction;

            li.m_StartBoostList.Add(sbInfo);
        }       
    }
    
    /// <summary>
    /// Handles the answer to the extra-moves offer. The choice is logged first and the waiting flag
    /// is cleared. Yes adds moves and checks that a playable move exists; no ends the level as a
    /// tracked loss.
    /// </summary>
    public void OnRebuyConfirmed(bool yes)
    {
        EventTracker.Instance.ContinueConfirm(m_CurrentLevel, GameManager.Instance.GetLevelTryCount(m_CurrentLevel), yes);        
        m_WaitingRebuy = false;
        if (yes)
        {
            m_ReBuy = true;
            GameManager.Instance.MissionMgrInstance.AddMoves();            
            StartCoroutine(coCheckShuffleAfterAddMoves());            
        }
        else
        {
            OnLevelEnded(false);
        }
    }

    /// <summary>
    /// Shuffles, then refills and resolves matches, until IsThereGoodMove succeeds or no moves are
    /// left. Each ShuffleBoard and MatchEndFill is awaited before the check is run again.
    /// </summary>
    IEnumerator coCheckShuffleAfterAddMoves()
    {
        while (!IsThereGoodMove() && GameManager.Instance.MissionMgrInstance.IsMovesLeft())
        {                        
            yield return StartCoroutine(ShuffleBoard());
            yield return StartCoroutine(MatchEndFill());
        }
    }

    /// <summary>
    /// Giving up is logged as OnGiveUp. track is false so OnLevelEnded does not also send OnLose.
    /// </summary>
    public void OnHomeConfirmed()
    {
        EventTracker.Instance.OnGiveUp(m_CurrentLevel, GameManager.Instance.MissionMgrInstance.GetMovesLeft(), m_ReBuy, m_PreBoostUsed, m_BoostUsed);
        OnLevelEnded(false, false);
    }

    /// <summary>
    /// Marks the level ended and branches. A win adds lives, optionally logs OnWin, plays the win
    /// effect in boss or chicken-run mode, and starts EndGameBonus. A loss optionally logs OnLose,
    /// plays the lost effect in boss mode only, calls RunOutOfMoves, and opens the end panel after
    /// 2 s. Both paths return false.
    /// </summary>
    bool OnLevelEnded(bool win, bool track = true)
    {
        m_LevelEnded = true;
        if (win)
        {
            GameManager.Instance.AddLives();
        }

        if (win)
        {
            if (track)
            {
                EventTracker.Instance.OnWin(m_CurrentLevel, GameManager.Instance.MissionMgrInstance.GetMovesLeft(), m_ReBuy, m_PreBoostUsed, m_BoostUsed);
            }

            if (GameManager.Instance.MissionMgrInstance.IsBossMode() || GameManager.Instance.MissionMgrInstance.IsChickenRunMode())
            {
                // Play coin shooting
                GameManager.Instance.MissionMgrInstance.PlayWinEffect();
            }
            StartCoroutine(EndGameBonus());
        }
        else
        {
            if (track)
            {
                EventTracker.Instance.OnLose(m_CurrentLevel, GameManager.Instance.MissionMgrInstance.GetMovesLeft(), m_ReBuy, m_PreBoostUsed, m_BoostUsed);
            }

            if (GameManager.Instance.MissionMgrInstance.IsBossMode())
            {
                GameManager.Instance.MissionMgrInstance.PlayLostEffect();
            }

            GameManager.Instance.MissionMgrInstance.RunOutOfMoves();
            StartCoroutine(DisplayEndGamePanelAfterSeconds(2.0f));
        }
        
        return false;
    }
    
    /// <summary>
    /// Plays the pooled effect, which returns to the pool after 0.5 s. It then sets every cell in
    /// the 3×3 block around p to that cell type, skipping positions IsBoardPositionValid rejects.
    /// For example, p = (4,4) covers rows 3–5 and cols 3–5.
    /// </summary>
    public void MakeNutellaSquare(BoardPosition p)
    {
        GameObject eff = SimplePool.Spawn("FxNutella", m_CellMat[p.row,p.col].transform.position, Quaternion.identity);
        StartCoroutine(DeSpawnAfterSeconds(eff, 0.5f));

        for (int i = -1;i <= 1;i ++)
        {
            for (int j = -1;j <= 1;j ++)
            {
                BoardPosition pos = BoardPosition.GetBoardPosition(p.row + i, p.col + j);
                if (IsBoardPositionValid(pos))
                {
                    m_CellMat[pos.row, pos.col].SetCell(CellType.CELL_NUTELLA);
                }
            }
        }      
    }

    /// <summary>
    /// Same effect as MakeNutellaSquare, but only p itself is changed.
    /// </summary>
    public void MakeNutellaSquareSmall(BoardPosition p)
    {
        GameObject eff = SimplePool.Spawn("FxNutella", m_CellMat[p.row, p.col].transform.position, Quaternion.identity);
        StartCoroutine(DeSpawnAfterSeconds(eff, 0.5f));

        BoardPosition pos = BoardPosition.GetBoardPosition(p.row, p.col);
        if (IsBoardPositionValid(pos))
        {
            m_CellMat[pos.row, pos.col].SetCell(CellType.CELL_NUTELLA);
        }
    }

    /// <summary>
    /// Walks up the column from the row above. The first non-empty, non-block cell gives false and
    /// the first block gives true. An empty cell with a spawner on it gives false, and reaching the
    /// top gives false. Example: checking row 5 with row 4 empty and no spawner there, and a block
    /// at row 3, gives true.
    /// </summary>
    bool IsBlockAbove(int row, int col)
    {        
        for (int i = row - 1; i >= 0; i -- )
        {
            if (!m_CellMat[i, col].IsEmpty() && !m_CellMat[i, col].IsBlock())
            {                                
                return false;
            }
            else if (m_CellMat[i, col].IsBlock())
            {
                return true;
            }

            // Check Spawner
            for (int j = 0; j < m_SpawnerList.Count; j++)
            {
                if (m_SpawnerList[j].Position.row == i)
                {
                    if (m_SpawnerList[j].Position.col == col)
                    {
                        return false;
                    }
                }
            }
        }
       
        return false;
    }

    /// <summary>
    /// Runs as a coroutine so the score is added only after delay, together with the floating text.
    /// </summary>
    public void ShowScoreText(int score, Vector3 position, float delay = 0.0f)
    {
        StartCoroutine(ShowScoreTextRoutine(score, position, delay));
    }

    IEnumerator ShowScoreTextRoutine(int score, Vector3 position, float delay)
    {
        yield return Yielders.Get(delay);
        GameManager.Instance.MissionMgrInstance.AddScore(score);
        
        Vector3 pos = Vector3.zero;
        pos.x = position.x;
        pos.y = position.y;
        // Keeps the given x and y but forces z to -1.
        pos.z = -1.0f;

        GameObject gs = SimplePool.Spawn("Score", pos, Quaternion.identity);

        gs.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        gs.GetComponent<ScoreText>().SetScore(score);
        // The text goes back to the pool after 4 s.
        StartCoroutine(DeSpawnAfterSeconds(gs, 4.0f));
    }


    /// <summary>
    /// Preloads named SimplePool pools before the board is built. The pools include score text,
    /// tiles, cells and effects. The guest pools depend on an ORDER target and the cookie pool on a
    /// COOKIE target; with li null, both are skipped.
    /// </summary>
    void InitPooling(LevelInfo li)
    {
        GameObject go = Resources.Load<GameObject>("Prefab/Score");        
        SimplePool.Preload(go, 10, "Score");
        
        SimplePool.Preload(m_TilePrefab, 80, "Tile");
        SimplePool.Preload(m_CellPrefab, 80, "Cell");

        go = Resources.Load<GameObject>("Effect/Explosion");
        SimplePool.Preload(go, 80, "SingleExplosion");

        go = Resources.Load<GameObject>("Effect/RingEffect");
        SimplePool.Preload(go, 5, "RingEffect");

        go = Resources.Load<GameObject>("Effect/Trail2");
        SimplePool.Preload(go, 81, "Trail");

        go = Resources.Load<GameObject>("Effect/FxNutella");
        SimplePool.Preload(go, 10, "FxNutella");

        go = Resources.Load<GameObject>("Prefab/BonusStar");
        SimplePool.Preload(go, 20, "BonusStar");

        // The flags remove duplicate types, so each needed guest type is preloaded once. A type
        // outside 0–9 throws IndexOutOfRangeException.
        int[] guestNeeded = new int[10];
        for (int i = 0; i < 10; i++)
        {
            guestNeeded[i] = 0;
        }

        // Only ORDER levels mark guest types; other target types preload no guests.
        if (li != null && li.m_LevelTarget.m_TargetType == LevelTargetType.ORDER)
        {
            for (int i = 0; i < li.m_LevelTarget.m_TypeNeed.Count; i++)
            {
                int type = li.m_LevelTarget.m_TypeNeed[i];
                guestNeeded[type] = 1;
            }
        }

        for (int i = 0; i < 10; i++)
        {
            if (guestNeeded[i] == 1)
            {
                switch (i)
                {
                    case 0:
                        go = Resources.Load<GameObject>("Prefab/BlueAbsolem");
                        SimplePool.Preload(go, 3, "BlueAbsolem");                        
                        break;
                    case 1:
                        go = Resources.Load<GameObject>("Prefab/OrangeFlower");
                        SimplePool.Preload(go, 3, "OrangeFlower");                    
                        break;
                    case 2:
                        go = Resources.Load<GameObject>("Prefab/PurpleDodo");
                        SimplePool.Preload(go, 3, "PurpleDodo");
                        break;
                    case 3:
                        go = Resources.Load<GameObject>("Prefab/GreenHatMaker");
                        SimplePool.Preload(go, 3, "GreenHatMaker");
                        break;
                    case 4:
                        go = Resources.Load<GameObject>("Prefab/RedRabbit");
                        SimplePool.Preload(go, 3, "RedRabbit");
                        break;
                    case 5:
                        go = Resources.Load<GameObject>("Prefab/YellowMouse");
                        SimplePool.Preload(go, 3, "YellowMouse");
                        break;
                        
                    // Types 6, 7 and 9 all load the same prefab under the same pool name.
                    case 6:
                    case 7:
                        go = Resources.Load<GameObject>("Prefab/UglyFrog");
                        SimplePool.Preload(go, 3, "UglyFrog");
                        break;
                    case 8:
                        go = Resources.Load<GameObject>("Prefab/MrPumpkin");
                        SimplePool.Preload(go, 3, "MrPumpkin");
                        break;
                    case 9:
                        go = Resources.Load<GameObject>("Prefab/UglyFrog");
                        SimplePool.Preload(go, 3, "UglyFrog");
                        break;
                    default:
                        break;

                }
            }
        }
    
        go = Resources.Load<GameObject>("Effect/ButterFly");
        SimplePool.Preload(go, 5, "ButterFly");

        // The cookie pool is preloaded only when the level target is COOKIE.
        if (li != null && li.m_LevelTarget.m_TargetType == LevelTargetType.COOKIE)
        {
            go = Resources.Load<GameObject>("Prefab/Cookie");
            SimplePool.Preload(go, 5, "Cookie");
        }
        
        go = Resources.Load<GameObject>("Prefab/CheeringText");
        SimplePool.Preload(go, 1, "CheeringText");

        go = Resources.Load<GameObject>("Prefab/BoostFX");
        SimplePool.Preload(go, 5, "BoostFX");
        
        go = Resources.Load<GameObject>("Prefab/FxIceBreak");
        SimplePool.Preload(go, 5, "FxIceBreak");

        go = Resources.Load<GameObject>("Prefab/FxGroundIce");
        SimplePool.Preload(go, 5, "FxGroundIce");
        
        go = Resources.Load<GameObject>("Prefab/FxCookie");
        SimplePool.Preload(go, 5, "FxCookie");

        go = Resources.Load<GameObject>("Prefab/Spider");
        SimplePool.Preload(go, 5, "Spider");
    }

    /// <summary>
    /// Lets other code return an object to the pool after a delay, using this component to run the
    /// coroutine.
    /// </summary>
    public void Despawn(GameObject go, float delay)
    {
        StartCoroutine(DeSpawnAfterSeconds(go, delay));
    }

    IEnumerator DeSpawnAfterSeconds(GameObject go, float delay)
    {
        yield return Yielders.Get(delay);
        SimplePool.Despawn(go);
    }

    /// <summary>
    /// Turns the moves left into bonus specials after a win. It waits for the cheering text and the
    /// board lock to clear. Then it sends one star per move left at a random colour tile, which
    /// becomes WRAPPED. Next it explodes the marked tiles, then any striped, wrapped or bomb tiles,
    /// and finally shows the end screen.
    /// </summary>
    IEnumerator EndGameBonus()
    {
        Debug.Log("END GAME BONUS");

        while (m_CheeringTextOn || IsBoardLockedDuringMove)
        {
            yield return Yielders.EndOfFrame;
        }

        Debug.Log("END GAME BONUS 1");

        SoundManager.Instance.PlayWinEffect();
        m_EndGaneText.gameObject.SetActive(true);
        SoundManager.Instance.PlayJuicy();
        
        // Only colour tiles are candidates, and positions are taken now; the tiles may change
        // before the stars reach them.
        List<BoardPosition> blist = new List<BoardPosition>();
        
        // Get all tiles
        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (!m_CellMat[i, j].IsEmpty())
                {
                    if (m_CellMat[i, j].m_Tile.IsColor())
                    {
                        blist.Add(m_CellMat[i, j].m_Pos);
                    }
                }
            }
        }

        RoutineWaiter rw = new RoutineWaiter();

        int moveLeft = GameManager.Instance.MissionMgrInstance.GetMovesLeft();        
        // Stars start just below and right of the score bar.
        Vector3 topleft = GameManager.Instance.UIIngameInstance.transform.Find("ScoreBar").transform.position + new Vector3(0.5f, -0.5f, 0.0f);

        for (int i = 0; i < moveLeft; i++)
        {   
            GameManager.Instance.MissionMgrInstance.AddScore(ScoreConfig.MOVE_LEFT);

            GameObject star = SimplePool.Spawn("BonusStar", topleft, Quaternion.identity);
            star.transform.localScale = new Vector3(2.0f,2.0f,2.0f);

            // Each chosen position is removed below, so no tile gets two stars. The tile may have
            // been cleared since the list was built, or every listed tile already has its star.
            // In that case no task is added, but the move is still spent.
            int idx = UnityEngine.Random.Range(0, blist.Count);
            // Random.Range with ints excludes the upper bound, so idx lies in 0..Count-1 when the
            // list is not empty and is 0 when it is empty. Example: 3 moves left and 2 candidates
            // gives two targeted stars, while the third star gets no task.
            if (blist.Count > 0 && m_CellMat[blist[idx].row,blist[idx].col].m_Tile != null)
            {
                // Each targeted star adds a task to rw, and its completion callback is what
                // WaitForAllFinish waits on.
                star.GetComponent<BonusStar>().SetTarget(m_CellMat[blist[idx].row, blist[idx].col].m_Tile, TileType.WRAPPED, rw.OnTaskComplete);
                rw.AddTask();
                m_CellMat[blist[idx].row, blist[idx].col].m_Tile.IsInComboList = true;
            }

            if (blist.Count > 0)
                blist.RemoveAt(idx);
            GameManager.Instance.MissionMgrInstance.DecreseMove();

            yield return Yielders.Get(0.2f);
        }

        yield return StartCoroutine(WaitForAllFinish(rw));


        // Starting at 1 makes the combo loop run at least once. It ends after a pass that finds no
        // marked tile.
        int count = 1;
        // Combo
        while (count > 0)
        {
            count = 0;
            for (int i = 0; i < m_Height; i++)
            {
                for (int j = 0; j < m_Width; j++)
                {
                    if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsInComboList)
                    {
                        m_CellMat[i, j].m_Tile.IsInComboList = false;
                        m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);
                        count++;
                        // Caps a pass at three explosions; this break leaves the column loop and
                        // the one after the row loop leaves the row loop. Example: five marked
                        // tiles take passes of 3, 2 and then 0.
                        if (count > 2)
                        {
                            break;
                        }
                    }
                }
                if (count > 2)
                {
                    break;
                }
            }
            // The board is refilled after every pass, including the final one that exploded
            // nothing.
            yield return StartCoroutine(RefillBoard(true));
        }
        
        // Strip Wrapped
        m_Match = true;

        // m_Match is forced true just above so this loop runs at least once, and it goes on only
        // while a pass leaves it true. Each pass explodes up to three special tiles.
        while (m_Match)
        {
            count = 0;
            // Matches are resolved before the scan, so the scan sees the settled board.
            yield return StartCoroutine(CheckMatchAndFill(null, null));
            for (int i = 0; i < m_Height; i++)
            {
                for (int j = 0; j < m_Width; j++)
                {
                    if (m_CellMat[i, j].m_Tile)
                    {
                        if (m_CellMat[i, j].m_Tile.IsStripped() || m_CellMat[i, j].m_Tile.IsWrapped() || m_CellMat[i, j].m_Tile.IsBomb())
                        {
                            // Any special tile found keeps the loop going. Otherwise the loop ends
                            // unless m_Match was left true by the calls above.
                            m_Match = true;
                            m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero, true);
                            count++;
                            if (count > 2)
                            {
                                break;
                            }
                        }
                    }
                }
                if (count > 2)
                {
                    break;
                }
            }
            yield return StartCoroutine(RefillBoard(true));
        }

        float waitTime = 0.0f;
        // Waits for m_CanShowEndGame, but for no more than about 3 s of frame time.
        while (!m_CanShowEndGame && waitTime < 3.0f)
        {
            waitTime += Time.deltaTime;
            yield return Yielders.EndOfFrame;
        }

        GameManager.Instance.SessionWinCount++;

        // Only a gain is reported. Example: 1 star stored and 3 earned gives OnStarCollected(2).
        // Nothing is reported when the quest manager's owner is missing.
        int currentStars = GameManager.Instance.GetLevelResult(m_CurrentLevel);
        if(ProfileManager.Instance && currentStars < GameManager.Instance.MissionMgrInstance.GetStar())
        {
            ProfileManager.Instance.questManager.OnStarCollected(GameManager.Instance.MissionMgrInstance.GetStar() - currentStars);
        }

        GameManager.Instance.MissionMgrInstance.ShowEndGame(true );
        yield return Yielders.EndOfFrame;
    }

    

    /// <summary>
    /// Creates a fish object directly, not from a pool, and centres it over its width × height
    /// block of cells. Example: col 2, width 2 and cell size 1 gives x = left + 2 + 0.5.
    /// </summary>
    public void AddFish(int row, int col, int width, int height)
    {
        var fshPref = Resources.Load<GameObject>("Prefab/Fish");
        var fshObj = Instantiate(fshPref, Vector3.zero, Quaternion.identity);

        Fish fsh = fshObj.GetComponent<Fish>();
        fsh.SetSize(width, height);
        fsh.Position = BoardPosition.GetBoardPosition(row, col);

        Vector3 tlp = GetTopLeftTilePosition();
        tlp.x = tlp.x + col * m_CellSize + ((width - 1) / 2.0f) * m_CellSize;
        // y goes down as row grows, and (height - 1) / 2 centres the fish vertically in the same
        // way as x.
        tlp.y = tlp.y - row * m_CellSize - ((height - 1) / 2.0f) * m_CellSize;
        tlp.z = -0.1f;

        fshObj.transform.position = tlp;
        m_FishList.Add(fsh);
    }

    /// <summary>
    /// Places one conveyor piece on its cell with its prev and next settings. It is added to the
    /// list that GetLevelInfo saves and ReleaseLevel destroys.
    /// </summary>
    public void AddConvayor(int row, int col, int prev, int next)
    {
        var convayorPref = Resources.Load<GameObject>("Prefab/Convayor");
        var convayorObj = Instantiate(convayorPref, Vector3.zero, Quaternion.identity);

        Convayor convayor = convayorObj.GetComponent<Convayor>();

        convayor.SetConvayor(prev, next);

        convayor.Position = BoardPosition.GetBoardPosition(row, col);

        Vector3 tlp = GetTopLeftTilePosition();
        tlp.x = tlp.x + col * m_CellSize;
        tlp.y = tlp.y - row * m_CellSize;
        tlp.z = -0.1f;

        convayorObj.transform.position = tlp;
        m_ConvayorList.Add(convayor);
    }   
}
