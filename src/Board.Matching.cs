/*
 * Finds matches on the board, resolves the special-candy combos set off by swapping two cells, and
 * supplies row and column scanning helpers. CheckMatchAndFill clears every cell's
 * IsSelectedInFomation flag. It then gathers formations in three passes (special-creating
 * non-square, square, then any remaining non-square), sets off obstacle tiles next to matched
 * cells, and starts one FomationExplode coroutine per formation. ComboMove picks one combo
 * coroutine from the two swapped tiles' types. The strip-bomb and wrapped-bomb combos repeatedly
 * call RefillBoard and CheckMatchAndFill until no tile is left flagged for the combo. The row and
 * column helpers write their result into the shared r and c members and return them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Board : MonoBehaviour
{
    /// <summary>
    /// Finds and fires all matches for the current board in one synchronous sweep, then yields a
    /// single frame. When a and b (the swapped cells) are given, they are passed to the formation
    /// getters. When both are null, as in a cascade after a refill, cells flagged IsToBeExplode are
    /// also processed. m_Match ends true if anything was matched or exploded.
    /// </summary>
    private IEnumerator CheckMatchAndFill(Cell a = null, Cell b = null)
    {
        // Reset here and set by every pass below that finds a formation or explodes a tile; it
        // decides whether the blast sound plays at the end.
        m_Match = false;
        List<Fomation> formations = new List<Fomation>();

        // Clears every selection mark first, because the passes below use IsSelectedInFomation to
        // stop one cell from joining two formations.
        for (int i = 0; i < m_Height; ++i)
        {
            for (int j = 0; j < m_Width; ++j)
            {
                m_CellMat[i, j].IsSelectedInFomation = false;
            }
        }

        // First pass keeps only formations that create a special tile, so those claim their cells
        // before squares or plain runs can take them.
        for (int i = 0; i < m_Height; ++i)
        {
            for (int j = 0; j < m_Width; ++j)
            {
                if (!m_CellMat[i, j].IsSelectedInFomation && m_CellMat[i, j].m_Tile)
                {
                    Fomation fm = new Fomation();
                    GetNoneSquareFormationFromCell(i, j, ref fm, a, b);
                    if (fm.m_Valid)
                    {
                        // A formation that would create nothing is rejected in this pass, and its
                        // cells are unmarked so the later passes can still use them.
                        if (fm.m_CreateType != TileType.NONE)
                        {
                            formations.Add(fm);
                            m_Match = true;
                        }
                        else
                        {
                            // Releases each cell the getter marked while building the rejected
                            // formation.
                            for (int k = 0; k < fm.m_CellList.Count; k++)
                            {
                                BoardPosition bp = fm.m_CellList[k];
                                m_CellMat[bp.row, bp.col].IsSelectedInFomation = false;
                            }
                        }
                    }
                }
            }
        }

        // Second pass looks for square formations, but only starting from cells the
        // special-creating formations did not claim.
        for (int i = 0; i < m_Height; ++i)
        {
            for (int j = 0; j < m_Width; ++j)
            {
                if (!m_CellMat[i, j].IsSelectedInFomation && m_CellMat[i, j].m_Tile)
                {
                    Fomation fm = new Fomation();
                    GetSquareFormationFromCell(i, j, ref fm, a, b);
                    if (fm.m_Valid)
                    {
                        formations.Add(fm);
                        m_Match = true;
                    }
                }
            }
        }

        // Third pass accepts the leftover non-square formations even when they create no special
        // tile, such as a plain run of three.
        for (int i = 0; i < m_Height; ++i)
        {
            for (int j = 0; j < m_Width; ++j)
            {
                if (!m_CellMat[i, j].IsSelectedInFomation && m_CellMat[i, j].m_Tile)
                {
                    Fomation fm = new Fomation();
                    GetNoneSquareFormationFromCell(i, j, ref fm, a, b);
                    if (fm.m_Valid)
                    {
                        formations.Add(fm);
                        m_Match = true;
                    }
                }
            }
        }


        //////////////////////////////////////////////////////////
        for (int i = 0; i < m_Height; ++i)
        {
            for (int j = 0; j < m_Width; ++j)
            {
                // Obstacle tiles of the listed kinds that are not themselves in a formation
                // explode when a neighbour is part of one. Neighbours are checked up, right, down,
                // then left, and the else-if chain stops at the first hit, so each obstacle gets
                // StartExplode at most once per call. The bounds check comes first so the
                // neighbour index is never read outside the matrix.
                if (IsBoardPositionValidAndContainTile(i, j) && !m_CellMat[i, j].IsSelectedInFomation)
                {
                    if (m_CellMat[i, j].m_Tile.IsNutella() || m_CellMat[i, j].m_Tile.IsJellySplash()
                        || m_CellMat[i, j].m_Tile.IsIceCube() || m_CellMat[i, j].m_Tile.IsJam()
                        || m_CellMat[i, j].m_Tile.IsCreamCake() || m_CellMat[i, j].m_Tile.IsCandyBag()
                        || m_CellMat[i, j].m_Tile.IsGiftBox() || m_CellMat[i, j].m_Tile.IsSpider())
                    {
                        //nếu ô trên k rỗng match vs ĐK
                        if(IsBoardPositionValid(new BoardPosition(i - 1, j)) && m_CellMat[i - 1, j].IsSelectedInFomation && m_CellMat[i - 1, j])
                        {
                            if (m_CellMat[i, j].m_Tile.IsGiftBox())
                            {
                                m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                            }
                            else {
                                m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                            }
                        }
                        //nếu ô phải khác rỗng match vs ĐK
                        else if (IsBoardPositionValid(new BoardPosition(i, j + 1)) && IsBoardPositionValidAndContainTile(i, j) && m_CellMat[i, j + 1].IsSelectedInFomation && m_CellMat[i, j + 1])
                        {
                            if (m_CellMat[i, j].m_Tile.IsGiftBox())
                            {
                                m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                            }
                            else
                            {
                                m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                            }
                        }
                        //nếu ô dưới khác rỗng match vs ĐK
                        else if(IsBoardPositionValid(new BoardPosition(i + 1, j)) && IsBoardPositionValidAndContainTile(i, j) && m_CellMat[i + 1, j].IsSelectedInFomation && m_CellMat[i + 1, j])
                        {
                            if (m_CellMat[i, j].m_Tile.IsGiftBox())
                            {
                                m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                            }
                            else
                            {
                                m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                            }
                        }
                        //nếu ô trái khác rỗng và match vs ĐK
                        else if(IsBoardPositionValid(new BoardPosition(i, j - 1)) && IsBoardPositionValidAndContainTile(i, j) && m_CellMat[i, j - 1].IsSelectedInFomation && m_CellMat[i, j - 1])
                        {
                            if (m_CellMat[i, j].m_Tile.IsGiftBox())
                            {
                                m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                            }
                            else
                            {
                                m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                            }
                        }
                    }
                }
            }
        }


        //////////////////////////////////////////////////////////

        for (int i = 0; i < formations.Count; ++i)
        {
            // Each formation explodes in its own coroutine, started without waiting, so this
            // method returns while explosion animations are still running.
            StartCoroutine(FomationExplode(formations[i]));
        }

        // Only cascade checks (no swapped cells) handle the cells flagged for a second explosion;
        // clearing the flag right after ensures each one fires once.
        if (a == null && b == null)
        {
            for (int i = 0; i < m_Height; i++)
            {
                for (int j = 0; j < m_Width; j++)
                {
                    if (m_CellMat[i, j].IsToBeExplode)
                    {
                        m_Match = true;
                        ExplodeCellSecondTime(m_CellMat[i, j]);
                        m_CellMat[i, j].IsToBeExplode = false;
                    }
                }
            }
        }


        // Tiles flagged IsToBeExplode that no formation claimed are exploded here, and this also
        // counts as a match for the sound.
        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (!m_CellMat[i, j].IsSelectedInFomation && m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsToBeExplode)
                {
                    m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                    m_Match = true;
                }
            }
        }
        if (m_Match)
        {
            SoundManager.Instance.PlayCandyBlast();
        }
        // The single yield means a caller that waits on this coroutine resumes the next frame, not
        // after the formation explosions finish.
        yield return Yielders.EndOfFrame;

    }


    #region Combo Handler

    /// <summary>
    /// Adds BOMB_TILE score once for each bomb among the two tiles, so a bomb-bomb swap scores
    /// twice. It then runs only the first combo whose pairing fits. The order matters: strip-strip
    /// is tested before strip-wrap, and bomb-bomb is tested last. A pairing with no branch, such as
    /// two plain colours, only scores and yields a frame.
    /// </summary>
    private IEnumerator ComboMove(Cell a, Cell b)
    {
        Tile tileA = a.m_Tile;
        Tile tileB = b.m_Tile;

        if (tileA.IsBomb())
        {
            GameManager.Instance.MissionMgrInstance.AddScore(ScoreConfig.BOMB_TILE);
        }

        if (tileB.IsBomb())
        {
            GameManager.Instance.MissionMgrInstance.AddScore(ScoreConfig.BOMB_TILE);
        }

        if (tileA.IsStripped() && tileB.IsStripped())
        {
            yield return StartCoroutine(ComboStripStrip(a, b));
        }
        else if ((tileA.IsStripped() && tileB.IsWrapped()) || (tileB.IsStripped() && tileA.IsWrapped()))
        {
            yield return StartCoroutine(ComboStripWrap(a, b));
        }
        else if (tileB.IsWrapped() && tileA.IsWrapped())
        {
            yield return StartCoroutine(ComboWrapWrap(a, b));
        }
        else if ((tileA.IsStripped() && tileB.IsBomb()) || (tileA.IsBomb() && tileB.IsStripped()))
        {
            yield return StartCoroutine(ComboStripBomb(a, b));
        }
        else if ((tileA.IsColor() && tileB.IsBomb()) || (tileB.IsColor() && tileA.IsBomb()))
        {
            yield return StartCoroutine(ComboColorBomb(a, b));
        }
        else if ((tileA.IsBomb() && tileB.IsWrapped()) || (tileB.IsBomb() && tileA.IsWrapped()))
        {
            yield return StartCoroutine(ComboWrappedBomb(a, b));
        }
        else if ((tileA.IsBomb() && tileB.IsBomb()) || (tileB.IsBomb() && tileA.IsBomb()))
        {
            yield return StartCoroutine(ComboBombBomb(a, b));

        }

        yield return Yielders.EndOfFrame;
    }

    /// <summary>
    /// Turns both tiles into COLOR by setting m_Type directly, explodes the full row and full
    /// column through b, and plays two long explosion effects at b's tile. The second effect is
    /// rotated 90 degrees so together they cover the row and the column.
    /// </summary>
    private IEnumerator ComboStripStrip(Cell a, Cell b)
    {
        Tile tileA = a.m_Tile;
        Tile tileB = b.m_Tile;
        tileA.m_Type = TileType.COLOR;
        tileB.m_Type = TileType.COLOR;

        ExplodeRow(b.m_Pos, false, 0);
        ExplodeColumn(b.m_Pos, false, 0);

        Vector3 pos = tileB.transform.position;
        // The z values in this method set the effects' depth relative to the tiles: the ring at
        // -5.3 and the explosions at -0.2.
        pos.z = -5.3f;
        GameObject go = SimplePool.Spawn("RingEffect", pos, Quaternion.Euler(0f, 0f, 0f));

        go = SimplePool.Spawn("SingleExplosion", Vector3.zero, Quaternion.identity);
        pos = tileB.transform.position;
        pos.z = -0.2f;
        go.transform.position = pos;
        go.GetComponent<Explosion>().PlayLongExplosion(tileB.m_Color);
        Despawn(go, 1f);

        go = SimplePool.Spawn("SingleExplosion", Vector3.zero, Quaternion.identity);
        pos = tileB.transform.position;
        pos.z = -0.2f;
        go.transform.position = pos;
        go.transform.localRotation = Quaternion.Euler(0, 0, 90);
        go.GetComponent<Explosion>().PlayLongExplosion(tileB.m_Color);
        Despawn(go, 1f);

        yield return Yielders.EndOfFrame;

    }

    /// <summary>
    /// Clears a band three rows tall and three columns wide centred on b, clipped at the board
    /// edges. The colour comes from whichever tile is wrapped, and both tiles become COLOR of that
    /// colour before the rows and columns explode.
    /// </summary>
    private IEnumerator ComboStripWrap(Cell a, Cell b)
    {
        int color = 0;
        Tile tileA = a.m_Tile;
        Tile tileB = b.m_Tile;

        if (tileA.IsWrapped()) color = tileA.m_Color;
        if (tileB.IsWrapped()) color = tileB.m_Color;

        tileA.SetTile(TileType.COLOR, color);
        tileB.SetTile(TileType.COLOR, color);

        BoardPosition bp = b.m_Pos;
        ExplodeRow(bp, true, color);
        // bp is moved to the neighbour row and then back, so the following edge check still tests
        // b's own row. For example, with b in row 0 the upper row is skipped and only rows 0 and 1
        // explode.
        if (bp.row > 0)
        {
            bp = BoardPosition.GetBoardPosition(bp.row - 1, bp.col);
            ExplodeRow(bp, true, color);
            bp = BoardPosition.GetBoardPosition(bp.row + 1, bp.col);
        }
        if (bp.row < m_Height - 1)
        {
            bp = BoardPosition.GetBoardPosition(bp.row + 1, bp.col);
            ExplodeRow(bp, true, color);
            bp = BoardPosition.GetBoardPosition(bp.row - 1, bp.col);
        }

        bp = b.m_Pos;
        ExplodeColumn(bp, true, color);
        // The columns use the same move-and-restore pattern: with b in the last column, only that
        // column and the one to its left explode.
        if (bp.col > 0)
        {
            bp = BoardPosition.GetBoardPosition(bp.row, bp.col - 1);
            ExplodeColumn(bp, true, color);
            bp = BoardPosition.GetBoardPosition(bp.row, bp.col + 1);

        }
        if (bp.col < m_Width - 1)
        {
            bp = BoardPosition.GetBoardPosition(bp.row, bp.col + 1);
            ExplodeColumn(bp, true, color);
            bp = BoardPosition.GetBoardPosition(bp.row, bp.col - 1);
        }

        yield return Yielders.EndOfFrame;
    }

    /// <summary>
    /// The stripe tile's colour selects the targets, and the other tile is the bomb. ComboMove
    /// tests strip-strip first, so exactly one tile here is stripped. The bomb sends a trail to
    /// every candy of that colour and waits until every trail reports completion. It then turns
    /// VERTICAL and plays its waiting animation. Finally the marked candies explode in batches,
    /// with a refill and match check between batches.
    /// </summary>
    private IEnumerator ComboStripBomb(Cell a, Cell b)
    {
        int color = 0;
        Tile tileA = a.m_Tile;
        Tile tileB = b.m_Tile;
        Tile bomb = null;

        if (tileA.IsStripped())
        {
            color = tileA.m_Color;
            bomb = tileB;
        }

        if (tileB.IsStripped())
        {
            color = tileB.m_Color;
            bomb = tileA;
        }

        SoundManager.Instance.PlayRainbowBomb();



        // The waiter counts one task per trail, and OnTaskComplete is handed to each trail as its
        // finish callback; WaitForAllFinish polls it.
        RoutineWaiter rw = new RoutineWaiter();

        List<GameObject> trails = new List<GameObject>();
        bomb.SetTile(TileType.COLOR, color);
        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsCandy()
                    && m_CellMat[i, j].m_Tile.m_Color == color)
                {
                    Vector3 pos = bomb.transform.position;
                    pos.z = -6f;
                    GameObject go = SimplePool.Spawn("Trail", pos, Quaternion.identity);
                    go.GetComponent<MyTrail>().SetTarget(m_CellMat[i, j].m_Tile
                    , m_CellMat[i, j].m_Tile.m_Type, 1, rw.OnTaskComplete);
                    rw.AddTask();
                    trails.Add(go);
                }
            }
        }

        yield return StartCoroutine(WaitForAllFinish(rw));

        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < trails.Count; i++)
        {
            Destroy(trails[i]);
        }

        // Short pause after the trails are removed and before the bomb changes to VERTICAL.
        yield return Yielders.Get(0.1f);

        bomb.SetTile(TileType.VERTICAL, color);
        bomb.PlayWaitingExplode();
        yield return Yielders.Get(1f);

        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsCandy()
                    && m_CellMat[i, j].m_Tile.m_Color == color)
                {
                    // Marks the targets now, after the one-second wait, so the loop below handles
                    // them a few at a time instead of all at once.
                    m_CellMat[i, j].m_Tile.m_IsInComboList = true;
                }
            }
        }

        // count starts at 1 only so the loop body runs. Each pass explodes at most three marked
        // tiles (it breaks on the third), then refills and re-checks matches. The loop ends after
        // a pass that explodes nothing. For example, 7 marked tiles give passes of 3, 3, 1 and 0,
        // which means four refill-and-check rounds.
        int count = 1;
        while(count > 0)
        {
            count = 0;
            for (int i = 0; i < m_Height; i++)
            {
                for (int j = 0; j < m_Width; j++)
                {
                    // The m_Tile check skips cells emptied since marking. A tile is unmarked
                    // before it explodes, so no pass handles it twice.
                    if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsInComboList)
                    {
                        m_CellMat[i, j].m_Tile.IsInComboList = false;
                        m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                        count++;
                        //nếu nổ một lúc nhiều hơn 2 viên kẹo thì sẽ pause refill
                        if(count > 2)
                            break;
                    }
                }
                if (count > 2)
                    break;
            }
            yield return StartCoroutine(RefillBoard(true));
            yield return StartCoroutine(CheckMatchAndFill(null, null));
        }

        yield return Yielders.EndOfFrame;
    }

    /// <summary>
    /// Sends a trail from tileB to every candy on the board. After all trails finish, it explodes
    /// both swapped tiles and then every remaining candy. Trail spawning and explosions are both
    /// spread over frames four at a time.
    /// </summary>
    private IEnumerator ComboBombBomb(Cell a, Cell b)
    {
        int color = 0;
        Tile tileA = a.m_Tile;
        Tile tileB = b.m_Tile;

        if (tileA.IsStripped())
        {
            color = tileA.m_Color;
        }

        if (tileB.IsStripped())
        {
            color = tileB.m_Color;
        }

        RoutineWaiter rw = new RoutineWaiter();
        List<GameObject> trails = new List<GameObject>();
        SoundManager.Instance.PlayRainbowBomb();
        int count = 0;
        for (int i = 0; i < m_Height; i++)
        {

            for (int j = 0; j < m_Width; j++)
            {

                if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsCandy())
                {
                    Vector3 pos = tileB.transform.position;
                    pos.z = -6f;
                    GameObject trail = SimplePool.Spawn("Trail", pos, Quaternion.identity);
                    trail.GetComponent<MyTrail>().SetTarget(m_CellMat[i, j].m_Tile
                    , m_CellMat[i, j].m_Tile.m_Type, 0, rw.OnTaskComplete);
                    rw.AddTask();
                    trails.Add(trail);

                    count++;
                    // Yields a frame after every fourth trail, so 20 candies take five frames to
                    // spawn their trails.
                    if (count >= 4)
                    {
                        count = 0;
                        yield return Yielders.EndOfFrame;
                    }
                }
            }
        }
        yield return StartCoroutine(WaitForAllFinish(rw));
        for (int i = 0; i < trails.Count; i++)
        {
            Destroy(trails[i]);
        }

        // Half-second pause after the trails are destroyed and before anything explodes.
        yield return Yielders.Get(0.5f);

        a.m_Tile.StartExplode(false, Vector3.zero);
        b.m_Tile.StartExplode(false, Vector3.zero);

        count = 0;
        for (int i = 0; i < m_Height; i++)
        {

            for (int j = 0; j < m_Width; j++)
            {

                if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsCandy())
                {
                    m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                    count++;
                    if (count >= 4)
                    {
                        count = 0;
                        yield return Yielders.EndOfFrame;
                    }
                }
            }

            // An extra frame after each row, so the sweep takes at least one frame per board row
            // even when the row holds no candy.
            yield return Yielders.EndOfFrame;
        }


    }

    /// <summary>
    /// Polls the waiter once per frame until every task it counted has reported completion.
    /// </summary>
    private IEnumerator WaitForAllFinish(RoutineWaiter rw)
    {
        while (!rw.IsCompleted())
        {
            yield return Yielders.EndOfFrame;
        }
    }

    /// <summary>
    /// The colour comes from the COLOR tile, and the other tile is the bomb; tileBomb starts as
    /// tileA so it is set even if neither check matches. Every candy of that colour receives a
    /// trail, and after the trails finish each one explodes and is marked selected. ExplodeNearby
    /// runs after the marking, so it sees those cells as part of a formation.
    /// </summary>
    private IEnumerator ComboColorBomb(Cell a, Cell b)
    {
        int color = 0;
        Tile tileA = a.m_Tile;
        Tile tileB = b.m_Tile;
        Tile tileBomb = tileA;

        if (tileA.IsColor())
        {
            color = tileA.m_Color;
            tileBomb = tileB;
        }


        if (tileB.IsColor())
        {
            color = tileB.m_Color;
            tileBomb = tileA;
        }

        SoundManager.Instance.PlayRainbowBomb();

        RoutineWaiter rw = new RoutineWaiter();
        List<GameObject> trails = new List<GameObject>();
        tileBomb.SetTile(TileType.COLOR, color);
        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsCandy()
                    && m_CellMat[i, j].m_Tile.m_Color == color)
                {
                    Vector3 pos = tileBomb.transform.position;
                    pos.z = -6f;
                    GameObject go = SimplePool.Spawn("Trail", pos, Quaternion.identity);
                    go.GetComponent<MyTrail>().SetTarget(m_CellMat[i, j].m_Tile
                    , m_CellMat[i, j].m_Tile.m_Type, 0, rw.OnTaskComplete);
                    rw.AddTask();
                    trails.Add(go);
                }
            }
        }

        yield return StartCoroutine(WaitForAllFinish(rw));

        // A short pause after all trails arrive, before they are destroyed.
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < trails.Count; i++)
        {
            Destroy(trails[i]);
        }

        yield return Yielders.Get(0.5f);

        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsCandy()
                    && m_CellMat[i, j].m_Tile.m_Color == color)
                {
                    m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                    // Marks the exploded cell as selected in a formation before ExplodeNearby
                    // runs.
                    m_CellMat[i, j].IsSelectedInFomation = true;
                }
            }

        }
        SoundManager.Instance.PlayCandyBlast();
        ExplodeNearby();
        yield return Yielders.EndOfFrame;
    }
    /// <summary>
    /// Follows the same flow as ComboStripBomb, with two differences: the wrapped tile supplies the
    /// colour, and the bomb becomes WRAPPED before the marked candies explode in batches of three
    /// with a refill and match check between batches.
    /// </summary>
    private IEnumerator ComboWrappedBomb(Cell a, Cell b)
    {
        int color = 0;
        Tile tileA = a.m_Tile;
        Tile tileB = b.m_Tile;
        Tile bomb = null;

        if (tileA.IsWrapped())
        {
            color = tileA.m_Color;
            bomb = tileB;
        }

        if (tileB.IsWrapped())
        {
            color = tileB.m_Color;
            bomb = tileA;
        }

        SoundManager.Instance.PlayRainbowBomb();

        RoutineWaiter rw = new RoutineWaiter();
        List<GameObject> trails = new List<GameObject>();
        bomb.SetTile(TileType.COLOR, color);
        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsCandy()
                    && m_CellMat[i, j].m_Tile.m_Color == color)
                {
                    Vector3 pos = bomb.transform.position;
                    pos.z = -6f;
                    GameObject go = SimplePool.Spawn("Trail", pos, Quaternion.identity);
                    // The trail here is given 2, where the strip-bomb combo gives 1 and the
                    // colour-bomb and bomb-bomb combos give 0.
                    go.GetComponent<MyTrail>().SetTarget(m_CellMat[i, j].m_Tile
                    , m_CellMat[i, j].m_Tile.m_Type, 2, rw.OnTaskComplete);
                    rw.AddTask();
                    trails.Add(go);
                }
            }
        }

        yield return StartCoroutine(WaitForAllFinish(rw));

        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < trails.Count; i++)
        {
            Destroy(trails[i]);
        }
        bomb.SetTile(TileType.WRAPPED, color);
        bomb.PlayWaitingExplode();
        yield return Yielders.Get(1.0f);



        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                if (m_CellMat[i, j].m_Tile && m_CellMat[i, j].m_Tile.IsCandy()
                    && m_CellMat[i, j].m_Tile.m_Color == color)
                {
                    m_CellMat[i, j].m_Tile.m_IsInComboList = true;
                }
            }
        }

        // Same batching as in ComboStripBomb: at most three tiles per pass, with a refill and
        // match check after each pass, until a pass finds no marked tile.
        int count = 1;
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
                        m_CellMat[i, j].m_Tile.StartExplode(false, Vector3.zero);
                        count++;
                        //nếu nổ một lúc nhiều hơn 2 viên kẹo thì sẽ pause refill
                        if (count > 2)
                            break;
                    }
                }
                if (count > 2)
                    break;
            }
            yield return StartCoroutine(RefillBoard(true));
            yield return StartCoroutine(CheckMatchAndFill(null, null));
        }

        yield return Yielders.EndOfFrame;
    }

    /// <summary>
    /// Explodes a 5x5 area centred on b, since i and j each run from -2 to 2. It skips bombs, tiles
    /// for which IsExplodeInCombo is false, and positions off the board. The centre tile receives
    /// an extra false argument to StartExplode. After 0.2 s a big explosion effect plays where b's
    /// tile stood.
    /// </summary>
    private IEnumerator ComboWrapWrap(Cell a, Cell b)
    {
        a.m_Tile.m_Type = TileType.COLOR;
        b.m_Tile.m_Type = TileType.WRAPPED;

        BoardPosition bp = b.m_Pos;

        // Takes the position before the explosions, so the effect can be placed at b's spot later
        // even though b's tile has exploded by then.
        Vector3 hitPos = b.m_Tile.transform.position;

        for (int i = -2; i < 3; i++)
        {
            for (int j = -2; j < 3; j++)
            {
                BoardPosition newPos = BoardPosition.GetBoardPosition(bp.row + i, bp.col + j);
                if (IsBoardPositionValid(newPos) && m_CellMat[newPos.row, newPos.col].m_Tile && !m_CellMat[newPos.row, newPos.col].m_Tile.IsBomb() && m_CellMat[newPos.row, newPos.col].m_Tile.IsExplodeInCombo())
                {
                    if (i != 0 || j != 0)
                    {
                        m_CellMat[newPos.row, newPos.col].m_Tile.StartExplode(false, Vector3.zero);
                    }
                    else
                    {
                        m_CellMat[newPos.row, newPos.col].m_Tile.StartExplode(false, Vector3.zero, false);
                    }
                }
            }
        }

        yield return Yielders.Get(0.2f);
        GameObject go = SimplePool.Spawn("SingleExplosion", Vector3.zero, Quaternion.identity);

        hitPos.z = -0.2f;
        go.transform.position = hitPos;
        go.transform.localRotation = Quaternion.Euler(0, 0, 90);
        go.GetComponent<Explosion>().PlayBigExplosion();
        Despawn(go, 1f);

        yield return Yielders.EndOfFrame;
    }

    #endregion
    #region Common Utility

    /// <summary>
    /// Counts how many tiles, starting at (_i, _j) and moving right, share the start tile's colour;
    /// IsMatchable is not checked. For example, colours 2,2,2,5 from column 0 give count 3. An
    /// empty start cell gives count 0. The result is written into the member r and returned.
    /// </summary>
    private Row GetRowStartFrom(int _i, int _j)
    {
        r.row = _i;
        r.col = _j;

        if (m_CellMat[_i, _j].m_Tile == null)
        {
            r.count = 0;
            return r;
        }
        int color = m_CellMat[_i, _j].m_Tile.m_Color;

        int count = 1;

        for (int i = _j + 1; i < m_Width; i++)
        {
            if (m_CellMat[_i, i].m_Tile != null && m_CellMat[_i, i].m_Tile.m_Color == color)
            {
                count++;
            }
            else
            {
                break;
            }

        }
        r.count = count;
        return r;
    }

    /// <summary>
    /// Measures the whole same-colour run through (_i, _j) in both directions, counting only
    /// matchable tiles. r.col ends at the leftmost cell of the run. For example, colours 1,3,3,3,2
    /// queried at column 2 give count 3 and r.col 1. With needNotSelected, the scan stops at a cell
    /// already in a formation.
    /// </summary>
    private Row GetRowContain(int _i, int _j, bool needNotSelected = false)
    {
        // On this early return r.row and r.col keep whatever the previous call left, so callers
        // must check count before using the position.
        if (m_CellMat[_i, _j].m_Tile == null || !m_CellMat[_i, _j].m_Tile.IsMatchable())
        {
            r.count = 0;
            return r;
        }

        int color = m_CellMat[_i, _j].m_Tile.m_Color;

        int count = 1;

        r.row = _i;
        r.col = _j;

        for (int i = _j + 1; i < m_Width; i++)
        {
            if (m_CellMat[_i, i].m_Tile != null && m_CellMat[_i, i].m_Tile.m_Color == color && m_CellMat[_i, i].m_Tile.IsMatchable())
            {
                if (!needNotSelected)
                    count++;
                else if (!m_CellMat[_i, i].IsSelectedInFomation)
                    count++;
                else
                    break;
            }
            else
            {
                break;
            }
        }


        for (int i = _j - 1; i >= 0; i--)
        {
            if (m_CellMat[_i, i].m_Tile != null && m_CellMat[_i, i].m_Tile.m_Color == color && m_CellMat[_i, i].m_Tile.IsMatchable())
            {
                if (!needNotSelected)
                {
                    count++;
                    r.col = i;
                }
                else if (!m_CellMat[_i, i].IsSelectedInFomation)
                {
                    count++;
                    r.col = i;
                }
                else
                    break;
            }
            else
            {
                break;
            }
        }


        r.count = count;

        return r;
    }

    /// <summary>
    /// Counts how many tiles, starting at (_i, _j) and moving down (increasing row), share the
    /// start tile's colour, without checking IsMatchable; the result is written into the member c.
    /// </summary>
    private Column GetColumnStartFrom(int _i, int _j)
    {
        c.row = _i;
        c.col = _j;

        if (m_CellMat[_i, _j].m_Tile == null)
        {
            c.count = 0;
            return c;
        }

        int color = m_CellMat[_i, _j].m_Tile.m_Color;

        int count = 1;

        for (int i = _i + 1; i < m_Height; i++)
        {
            if (m_CellMat[i, _j].m_Tile != null && m_CellMat[i, _j].m_Tile.m_Color == color)
            {
                count++;
            }
            else
            {
                break;
            }

        }

        c.count = count;

        return c;
    }

    public bool IsBoardLockedDuringMove { get { return m_BoardLockedDuringMove; } }
    public bool IsBoardLockedDuringBoost { get { return m_BoardLockedDuringBoost; } }
    /// <summary>
    /// Column counterpart of GetRowContain: it scans down and then up, so c.row ends at the topmost
    /// (lowest-index) cell of the run. needNotSelected stops the run at cells already in a
    /// formation. An empty or unmatchable start cell returns count 0 with the old position left in
    /// c.
    /// </summary>
    private Column GetColumnContain(int _i, int _j, bool needNotSelected = false)
    {
        if (m_CellMat[_i, _j].m_Tile == null || !m_CellMat[_i, _j].m_Tile.IsMatchable())
        {
            c.count = 0;
            return c;
        }

        int color = m_CellMat[_i, _j].m_Tile.m_Color;

        int count = 1;

        c.row = _i;
        c.col = _j;

        for (int i = _i + 1; i < m_Height; i++)
        {
            if (m_CellMat[i, _j].m_Tile != null && m_CellMat[i, _j].m_Tile.m_Color == color && m_CellMat[i, _j].m_Tile.IsMatchable())
            {
                if (!needNotSelected)
                    count++;
                else if (!m_CellMat[i, _j].IsSelectedInFomation)
                    count++;
                else
                    break;
            }
            else
            {
                break;
            }
        }


        for (int i = _i - 1; i >= 0; i--)
        {
            if (m_CellMat[i, _j].m_Tile != null && m_CellMat[i, _j].m_Tile.m_Color == color && m_CellMat[i, _j].m_Tile.IsMatchable())
            {
                if (!needNotSelected)
                {
                    count++;
                    c.row = i;
                }
                else if (!m_CellMat[i, _j].IsSelectedInFomation)
                {
                    count++;
                    c.row = i;
                }
                else
                    break;
            }
            else
            {
                break;
            }
        }


        c.count = count;

        return c;
    }

    /// <summary>
    /// Quét dòng match 3 khi kíck hoạt combo stripped-candy
    /// </summary>
    private void ExpandRow(Row row)
    {
        // Explodes each cell of the row. For each one, it also explodes the whole vertical run of
        // three or more through that cell. A cell in both runs receives StartExplode from each.
        for (int i = 0; i < row.count; i++)
        {
            m_CellMat[row.row, row.col + i].m_Tile.StartExplode(false, Vector3.zero);

            Column c = GetColumnContain(row.row, row.col + i);

            if (c.count >= 3)
            {
                for (int j = 0; j < c.count; j++)
                {
                    m_CellMat[c.row + j, c.col].m_Tile.StartExplode(false, Vector3.zero);
                }
            }
        }
    }

    /// <summary>
    /// Quét cột match 3 khi kích hoạt combo stripped
    /// </summary>
    private void ExpandColumn(Column col)
    {
        // Column version of ExpandRow: it explodes each cell and any horizontal run of three or
        // more through it. A row can be read at once because r.col is the leftmost cell of the
        // run.
        for (int i = 0; i < col.count; i++)
        {
            m_CellMat[col.row + i, col.col].m_Tile.StartExplode(false, Vector3.zero);

            Row r = GetRowContain(col.row + i, col.col);

            if (r.count >= 3)
            {
                for (int j = 0; j < r.count; j++)
                {
                    m_CellMat[r.row, r.col + j].m_Tile.StartExplode(false, Vector3.zero);
                }
            }
        }
    }

    /// <summary>
    /// Tests whether swapping a and b would create a run of three. It swaps the tiles, checks every
    /// cell as the start of a rightward run and, if that fails, a downward run, and then swaps
    /// back. Any run starting anywhere counts, not only runs that include a or b. Both cells must
    /// hold tiles, because SwapTile dereferences them.
    /// </summary>
    private bool IsRightMove(Cell a, Cell b)
    {
        bool ret = false;

        SwapTile(a, b);

        for (int i = 0; i < m_Height; i++)
        {
            for (int j = 0; j < m_Width; j++)
            {
                Row r = GetRowStartFrom(i, j);
                if (r.count >= 3)
                {
                    ret = true;
                }
                else
                {
                    Column c = GetColumnStartFrom(i, j);
                    if (c.count >= 3)
                    {
                        ret = true;
                    }
                }
            }
        }

        // Undoes the trial swap so the check leaves cell ownership unchanged; returning before
        // this line would leave the board swapped.
        SwapTile(a, b);

        return ret;

    }

    /// <summary>
    /// Exchanges the two cells' tiles and updates each tile's m_CellOwner, so the cell-to-tile and
    /// tile-to-cell links stay consistent. Only references change, not transforms. Both cells must
    /// hold a tile.
    /// </summary>
    private void SwapTile(Cell a, Cell b)
    {
        Tile ta = a.m_Tile;
        Tile tb = b.m_Tile;

        a.m_Tile = tb;
        tb.m_CellOwner = a;

        b.m_Tile = ta;
        ta.m_CellOwner = b;
    }

    /// <summary>
    /// Linear search comparing row and column values, so it finds a position equal in value to b
    /// even when it is a different object; it returns false for an empty list.
    /// </summary>
    private bool IsBoardPointInList(List<BoardPosition> l, BoardPosition b)
    {
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].col == b.col)
            {
                if (l[i].row == b.row)
                {
                    return true;
                }
            }
        }
        return false;
    }

    #endregion
}
