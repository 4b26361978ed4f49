/*
 * Board is the Unity component that owns the grid of Cell objects for a match-three level. It
 * builds the grid from level data or at random, maps world positions to cells, and turns taps and
 * drags into tile swaps. Awake creates the entity lists and registers the board with GameManager,
 * and Start loads the level. Update reads the mouse, picks a cell with GetCellByPosition, and
 * calls one of the MoveCell methods. Each of those asks IsGoodMove whether to start SwapCell or a
 * bounce-back coroutine. m_CellMat, m_BoardCenter and m_CanMove are shared by all of these, and
 * the bounce-back coroutines clear m_CanMove for half a second to hold off further input.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public partial class Board : MonoBehaviour
{
	public GameObject m_CellPrefab;

	public GameObject m_TilePrefab;

	public int m_Width;

	public int m_Height;

	/// <summary>
	/// Indexed [row, col] with row 0 at the top. CreateBoardFromLevelInfo fills every slot, invalid
	/// positions included, so in-range lookups find a Cell object.
	/// </summary>
	private Cell[, ] m_CellMat;

	/// <summary>
	/// Drag state: set on the first tap of a cell and cleared once a swap is triggered or the
	/// button is released.
	/// </summary>
	bool m_IsTouching;
	Vector3 m_TouchStartPos;
	Cell m_SelectedCell;

	bool m_IsRefilling;

	Cell m_MoveCellA;
	Cell m_MoveCellB;

	public GameObject m_CellBorderPrefab;

	public bool m_EditorMode;

	public GameObject m_Table;

	public bool m_AutoPlay;

	private bool m_Match;

	Vector3 m_BoardRoot = new Vector3(0, 0, 0);

	private bool m_CanMove = true;

	private int m_CurrentLevel;

	private List<Fish> m_FishList;

	private List<Way> m_WayList;

	private List<Spawner> m_SpawnerList;

	private List<StartBoost> m_StartBoostList;

	private List<Convayor> m_ConvayorList;

	private List<SaveZone> m_SaveZoneList;

	private int m_Turn;

	private bool m_BossMoving;

	private bool m_IsJamExploded;

	public int CurrentLevel {
		get {
			return m_CurrentLevel;
		}
	}

	public bool IsJamExploded {
		get { return m_IsJamExploded; }
		set { m_IsJamExploded = value; }
	}

	private bool m_IsPlaytest;

	public bool IsPlaytest {
		get { return m_IsPlaytest; }
		set { m_IsPlaytest = value; }
	}

	private Vector3 m_BoardCenter;
	private float m_SuggestMoveTimer;
	private bool m_LevelStarted;
	private bool m_LevelEnded;

	/// <summary>
	/// Seconds before the first move suggestion; Awake copies it into m_SuggestMoveTimer.
	/// </summary>
	private float m_TimeToSuggest = 10f;
	private float m_TimeToRepeatSuggest = 5f;

	private List<int> m_LastSpawn = new List<int> ();

	public TestingDashboard m_TestingDashboard;

	private int m_FishFlying;

	public int FishFlying
	{
		get {return m_FishFlying;}
		set { m_FishFlying = value; }
	}

	bool m_IsBoostSelected;
	BoosterType m_CurrentBoost;

	public GameObject m_FXSelect;

	int m_MoveScore;

	GameObject m_Scrambler;

	bool m_CanShowEndGame;

	DropRule m_DropRule;

	private bool m_ReBuy;

	private bool m_WaitingRebuy;

	private int m_Move;

	public float fixedDT { get; set; }

	public SpriteRenderer m_Background;

	public SpriteRenderer m_MiniMap;

	private int m_CheatCount;

	public GameObject m_EndGaneText;

	private bool m_CheeringTextOn;

	public GameObject m_FxStarPrefab;

	private bool m_bSpiderHit;

	public bool SpiderHit {
		get { return m_bSpiderHit; }
		set { m_bSpiderHit = value; }
	}

	private bool m_BoardLockedDuringMove;

	private bool m_BoardLockedDuringBoost;

	private float lastTimeSuggest;

	/// <summary>
	/// Per-type usage counts for start boosts. ChangeStartBoost indexes it with Type - 1, so types
	/// 1 to 3 map to slots 0 to 2.
	/// </summary>
	private int[] m_PreBoostUsed = new int[3];

	private int[] m_BoostUsed = new int[4];

	/// <summary>
	/// Registers the board with GameManager when one exists and sets fixedDT to 1/35, about 0.0286
	/// s. It also creates the empty entity lists that the Add methods fill. Outside editor mode it
	/// requires a child named "Scrambler": transform.Find returns null when no such child exists,
	/// and reading .gameObject then throws.
	/// </summary>
	private void Awake()
	{
		if (GameManager.Instance) {
			GameManager.Instance.BoardInstance = this;
		}
		fixedDT = 1f / 35f;
		m_FishList = new List<Fish> ();
		m_WayList = new List<Way> ();
		m_SpawnerList = new List<Spawner> ();
		m_StartBoostList = new List<StartBoost> ();
		m_ConvayorList = new List<Convayor> ();
		m_SaveZoneList = new List<SaveZone> ();

		m_SuggestMoveTimer = m_TimeToSuggest;

		if (!m_EditorMode) {
			m_Scrambler = transform.Find ("Scrambler").gameObject;
		}

		GameManager.SelfCreate ();
	}

	// Use this for initialization
	void Start()
	{
		// In play mode the PlayScene is made active; in editor mode only the in-game textures are
		// loaded.
		if (!m_EditorMode) {
			SceneManager.SetActiveScene(SceneManager.GetSceneByName("PlayScene"));
		}
		else
		{		
			SpineTextureManager.Instance.LoadIngameTexture(null);
		}

		Debug.Log ("Level To Play: " + Refrigerator.Instance.LevelToPlay);

		if (Refrigerator.Instance.PlaytestEnabled) {
			m_IsPlaytest = true;
		}

		// Play mode deducts a life, loads the level, draws the border and reports the level start.
		// Editor mode only initialises pooling, so it gets no level and no life cost.
		if (!m_EditorMode)
		{
			GameManager.Instance.DeduceLives();

			LoadLevel (Refrigerator.Instance.LevelToPlay, Refrigerator.Instance.IsEvent);

			RefreshBoardBorder ();

			m_CurrentLevel = Refrigerator.Instance.LevelToPlay;
			GameManager.Instance.OnLevelPlay (m_CurrentLevel);
			EventTracker.Instance.PlayLevel (m_CurrentLevel, GameManager.Instance.GetLevelTryCount (m_CurrentLevel));
		}
		else
		{
			InitPooling (null);
		}

		GameManager.SelfCreate ();
        
        if (Refrigerator.Instance.PlaytestEnabled) {
			StartCoroutine (PlayTesting ());
		}

		if (GameManager.Instance && GameManager.Instance.IsStressTest) {
			StartCoroutine (StressTest ());
		}
	}

	/// <summary>
	/// Shows the level for 3 seconds, then routes through LoadingScene back to ProgMap, so each
	/// stress run is one short level visit.
	/// </summary>
	IEnumerator StressTest() {
		
		Debug.Log ("Level: " + Refrigerator.Instance.LevelToPlay);
		yield return Yielders.Get (3f);
		Refrigerator.Instance.PreviousScene = SceneManager.GetActiveScene().name;
		Refrigerator.Instance.NextScene = "ProgMap";

		SceneManager.LoadScene ("LoadingScene");
	}

	// Update is called once per frame
	void Update()
	{
		// A new press is only handled when the board is idle and accepting moves. That means it is
		// this side's turn, the level is running, moves are left, no tutorial is open and the
		// pointer is not over UI.
		if (Input.GetMouseButtonDown (0) && m_CanMove && !m_EditorMode && m_Turn == 0 && !m_LevelEnded && m_LevelStarted && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject () && !GameManager.Instance.UIIngameInstance.IsTutorialOn () && !IsBoardLockedDuringBoost && GameManager.Instance.MissionMgrInstance.IsMovesLeft ()) {
			Vector3 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);

			Cell c = GetCellByPosition (touchPos);

			// Without a booster, the first tap selects a cell and starts a drag. A second tap on a
			// direct neighbour swaps, and a tap anywhere else re-selects.
			if (!m_IsBoostSelected) {
				if (c != null && !c.IsBlock () && !c.IsEmpty ()) {
					if (m_SelectedCell == null) {
						m_IsTouching = true;
						m_SelectedCell = c;
						m_TouchStartPos = touchPos;
						SetFXSelect (true, c);

					} else {
						// Manhattan distance 1 means a direct neighbour. For example, with (3,4)
						// selected, a tap on (3,5) gives 0 + 1 = 1; it is in the same row with a
						// larger column, so the cell moves Right.
						if (Mathf.Abs (c.m_Pos.row - m_SelectedCell.m_Pos.row) + Mathf.Abs (c.m_Pos.col - m_SelectedCell.m_Pos.col) == 1) {
							if (c.m_Pos.row == m_SelectedCell.m_Pos.row) {
								if (m_SelectedCell.m_Pos.col < c.m_Pos.col) {
									//Right
									MoveCellRight (m_SelectedCell);
									SetFXSelect (false, null);
									m_SelectedCell = null;
								} else {
									//Left
									MoveCellLeft (m_SelectedCell);
									SetFXSelect (false, null);
									m_SelectedCell = null;
								}
							} else {
								if (m_SelectedCell.m_Pos.row < c.m_Pos.row) {
									//Down
									MoveCellDown (m_SelectedCell);
									SetFXSelect (false, null);
									m_SelectedCell = null;
								} else {
									//Up
									MoveCellUp (m_SelectedCell);
									SetFXSelect (false, null);
									m_SelectedCell = null;
								}
							}

							m_IsTouching = false;
						} else {
							m_IsTouching = true;
							m_SelectedCell = c;
							m_TouchStartPos = touchPos;
							SetFXSelect (true, c);
						}
					}
				}
			} else {
				// The booster is cleared before its coroutine starts so the next tap is not taken
				// as a second use. The colour booster only accepts tiles that can be replaced by a
				// candy bag, while other boosters accept any valid cell.
				if (c != null && !c.IsInvalid() && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject ()) {
					if (m_CurrentBoost == BoosterType.BOOSTER_COLOR) {
						if (c.m_Tile && c.m_Tile.IsReplaceAbleByCandyBag ()) {
							m_IsBoostSelected = false;
							StartCoroutine (OnUseBoost (c));
							SetFXSelect (true, c, true);
						}
					} else {
						m_IsBoostSelected = false;
						StartCoroutine (OnUseBoost (c));
						SetFXSelect (true, c, true);
					}
				}
			}
		}

		// If the button is released before the drag passes the threshold, m_SelectedCell stays
		// set, so the next tap counts as the second tap of a tap-to-swap.
		if (m_IsTouching) {
			Vector3 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Vector3 delta = touchPos - m_TouchStartPos;

			if (Input.GetMouseButtonUp (0)) {
				m_IsTouching = false;
			} else if (delta.magnitude > m_CellSize / 2) {
				if (Mathf.Abs (delta.x) > Mathf.Abs (delta.y)) {
					if (delta.x > 0) {
						//Right
						MoveCellRight (m_SelectedCell);
						SetFXSelect (false, null);
					} else {
						//Left
						MoveCellLeft (m_SelectedCell);
						SetFXSelect (false, null);
					}
				} else {
					if (delta.y > 0) {
						//Up
						MoveCellUp (m_SelectedCell);
						SetFXSelect (false, null);
					} else {
						//Down
						MoveCellDown (m_SelectedCell);
						SetFXSelect (false, null);
					}
				}

				m_IsTouching = false;
				m_SelectedCell = null;
			}
		}

		if (m_CanMove && m_AutoPlay) {
			AutoMove ();
		}

		// Move suggestions and the end-of-game check only run while nothing is animating or
		// locked: no fish in flight, no boost or move lock, and the level started but not ended.
		if (!IsPlaytest && m_CanMove && m_FishFlying == 0 && !m_EditorMode && m_LevelStarted && !IsBoardLockedDuringBoost && !IsBoardLockedDuringMove && !m_LevelEnded) {
			UpdateSuggestMove ();

			CheckEndGame ();
		}

		// The Space key starts the star effect and a shuffle regardless of the flags above.
		if (Input.GetKeyDown (KeyCode.Space)) {
			StartCoroutine (PlayFxStarEffect());
			StartCoroutine (ShuffleBoard ());
		}
	}

	/// <summary>
	/// Fills every position with a normal cell holding a COLOR tile. Random.Range with int
	/// arguments excludes the upper bound, so colours run from 0 to 5. The centre is reset to zero
	/// before GetTopLeftTilePosition is read, so the board is laid out around the origin.
	/// </summary>
	public void CreateRandomBoard(int width, int height)
	{
		m_Width = width;
		m_Height = height;

		if (m_CellMat == null) {
			m_CellMat = new Cell[height, width];
		}

		m_BoardCenter = Vector3.zero;
		Vector3 tLPos = GetTopLeftTilePosition ();
		for (int i = 0; i < height; i++) {
			for (int j = 0; j < width; j++) {
				int rand = Random.Range (0, 2);

				if (rand == 0 || rand == 1) {
					Vector3 spawnPos = tLPos + new Vector3 (j * m_CellSize, -i * m_CellSize, 0);

					GameObject obj = SimplePool.Spawn ("Cell", spawnPos, Quaternion.identity);
					m_CellMat [i, j] = obj.GetComponent<Cell>();
					m_CellMat [i, j].m_Pos = BoardPosition.GetBoardPosition (i, j);
					m_CellMat [i, j].SetCell (CellType.CELL_NORMAL);

					int rn = Random.Range (0, 6);
					GameObject objTile = SimplePool.Spawn ("Tile", Vector3.zero, Quaternion.identity);
					// The tile sits 0.5 units nearer the camera than its cell so it draws in
					// front.
					objTile.transform.position = obj.transform.position + new Vector3(0, 0, -0.5f);
					objTile.GetComponent<Tile> ().m_CellOwner = m_CellMat [i, j];
					objTile.GetComponent<Tile>().SetTile(TileType.COLOR, rn);
					obj.GetComponent<Cell>().m_Tile = objTile.GetComponent<Tile>();

					obj.gameObject.name = "Cell(" + i + "," + j + ")";
				}

				else {
					GameObject obj = SimplePool.Spawn ("Cell", Vector3.zero, Quaternion.identity);
					m_CellMat [i, j] = obj.GetComponent<Cell>();
					Vector3 spawnPos = tLPos + new Vector3 (j * m_CellSize, -i * m_CellSize, 0);
					obj.transform.position = spawnPos;
					obj.GetComponent<Cell>().m_Pos = BoardPosition.GetBoardPosition (i, j);
					obj.GetComponent<Cell>().SetCell(CellType.CELL_INVALID);
					obj.gameObject.name = "Cell(" + i + "," + j + ")";
				}
			}
		}
	}

	/// <summary>
	/// For each tile marked random, tries colours in random order until one forms no square or
	/// non-square formation at that cell. If every colour forms one, the tile keeps the last colour
	/// tried. All work happens before the single yield, so StartCoroutine finishes the recolouring
	/// before returning to CreateBoardFromLevelInfo.
	/// </summary>
	private IEnumerator ChangeRandom()
	{
		for (int i = 0; i < m_Height; i++) {
			for (int j = 0; j < m_Width; j++) {
				if (!m_CellMat [i, j].IsEmpty () && m_CellMat [i, j].m_Tile.IsRandom ()) {
					List<int> lstColor = new List<int> ();

					// With a drop rule for the board, only its IDs below 6 are candidates,
					// shuffled by repeated random removal. Without one, all six colours are
					// candidates.
					if(m_DropRule.m_BoardRule != null)
					{
						List<int> lstColorId = new List<int>();

						for (int s = 0; s < m_DropRule.m_BoardRule.m_ID.Count; s++) 
						{
							if(m_DropRule.m_BoardRule.m_ID[s] < 6)
								lstColorId.Add(m_DropRule.m_BoardRule.m_ID[s]);
						}

						while(lstColorId.Count > 0)
						{
							int r2 = Random.Range (0, lstColorId.Count);

							if(lstColorId[r2] < 6)
								lstColor.Add(lstColorId[r2]);

							lstColorId.RemoveAt(r2);
						}
					}
					else
					{
						for (int k = 0; k < 6; k++) {
							lstColor.Add (k);
						}
					}

					while(lstColor.Count > 0)
					{
						// The formation searches mark cells as selected, so the marks are cleared
						// before each test to keep them from affecting the next one.
						for (int k = 0; k < m_Height; k++) {
							for (int s = 0; s < m_Width; s++) {
								m_CellMat [k, s].IsSelectedInFomation = false;
							}
						}

						int r = Random.Range (0, lstColor.Count);
						int color = lstColor [r];
						lstColor.RemoveAt (r);

						m_CellMat [i, j].m_Tile.SetTile(TileType.COLOR, color);

						Fomation f = new Fomation ();
						Fomation f2 = new Fomation ();

						GetNoneSquareFormationFromCell (i, j, ref f, null, null);
						GetSquareFormationFromCell (i, j, ref f2, null, null);

						if (!f2.m_Valid && !f.m_Valid)
						{
							break;
						}
					}
				}
			}
		}

		yield return Yielders.EndOfFrame;
	}

	/// <summary>
	/// For each start boost whose type was selected before the level, this converts tiles with a
	/// 0.3 s pause after each change. Type 1 makes Position vertical and Position2 horizontal,
	/// keeping their colours. Type 2 puts a bomb with colour 0 at Position. Type 3 makes Position
	/// wrapped and Position2 horizontal. Each applied boost is counted and reported; other types
	/// match no branch and are skipped before PreboostSelect is indexed.
	/// </summary>
	IEnumerator ChangeStartBoost()
	{
		for (int i = 0; i < m_StartBoostList.Count; i++) {

			if (m_StartBoostList [i].Type == 1 &&
				Refrigerator.Instance.PreboostSelect [m_StartBoostList [i].Type - 1]) {
				Tile tile = m_CellMat [m_StartBoostList [i].Position.row, m_StartBoostList [i].Position.col].m_Tile;
				tile.SetTile(TileType.VERTICAL, tile.m_Color);
				tile.PlayComboNote ();

				yield return Yielders.Get (0.3f);

				tile = m_CellMat [m_StartBoostList [i].Position2.row, m_StartBoostList [i].Position2.col].m_Tile;
				tile.SetTile(TileType.HORIZONAL, tile.m_Color);
				tile.PlayComboNote ();

				yield return Yielders.Get (0.3f);

				m_PreBoostUsed [m_StartBoostList [i].Type - 1] += 1;
				EventTracker.Instance.UsePrebooster (m_CurrentLevel, GameManager.Instance.GetLevelTryCount (m_CurrentLevel), m_StartBoostList [i].Type);
				GameManager.Instance.UseStartBoost (m_StartBoostList [i].Type);

			} else if (m_StartBoostList [i].Type == 2 &&
				Refrigerator.Instance.PreboostSelect [m_StartBoostList [i].Type - 1]) {

				Tile tile = m_CellMat [m_StartBoostList [i].Position.row, m_StartBoostList [i].Position.col].m_Tile;
				tile.SetTile(TileType.BOMB, 0);
				tile.PlayComboNote ();

				yield return Yielders.Get (0.3f);

				m_PreBoostUsed [m_StartBoostList [i].Type - 1] += 1;
				EventTracker.Instance.UsePrebooster (m_CurrentLevel, GameManager.Instance.GetLevelTryCount (m_CurrentLevel), m_StartBoostList [i].Type);
				GameManager.Instance.UseStartBoost (m_StartBoostList [i].Type);

			} else if (m_StartBoostList [i].Type == 3 &&
				Refrigerator.Instance.PreboostSelect [m_StartBoostList [i].Type - 1]) {

				Tile tile = m_CellMat [m_StartBoostList [i].Position.row, m_StartBoostList [i].Position.col].m_Tile;
				tile.SetTile(TileType.WRAPPED, tile.m_Color);
				tile.PlayComboNote ();

				yield return Yielders.Get (0.3f);

				tile = m_CellMat [m_StartBoostList [i].Position2.row, m_StartBoostList [i].Position2.col].m_Tile;
				tile.SetTile(TileType.HORIZONAL, tile.m_Color);
				tile.PlayComboApper ();

				yield return Yielders.Get (0.3f);

				m_PreBoostUsed [m_StartBoostList [i].Type - 1] += 1;
				EventTracker.Instance.UsePrebooster (m_CurrentLevel, GameManager.Instance.GetLevelTryCount (m_CurrentLevel), m_StartBoostList [i].Type);
				GameManager.Instance.UseStartBoost (m_StartBoostList [i].Type);
			}
		}

		yield return Yielders.EndOfFrame;

	}

	/// <summary>
	/// Returns the previous cells to the pool using the old m_Width and m_Height, which is why that
	/// loop runs before the new sizes are copied in. Level arrays are row-major: with width 9, row
	/// 2 col 3 is entry 2 * 9 + 3 = 21.
	/// </summary>
	public void CreateBoardFromLevelInfo(LevelInfo li)
	{
		if(m_CellMat != null)
		{
			for (int i = 0; i < m_Height; i++) {
				for (int j = 0; j < m_Width; j++) {
					SimplePool.Despawn(m_CellMat[i, j].gameObject);
				}
			}
		}

		m_Width = li.m_Width;
		m_Height = li.m_Height;

		m_CellMat = new Cell[m_Height, m_Width];

		// These track the largest and smallest occupied column and row. Only
		// non-invalid cells count, so empty margins in the level data are ignored when centring.
		int maxCol = 0;
		// With no valid cells, the minimums stay at 9 and the maximums at 0.
		int minCol = 9;
		int minRow = 9;
		int maxRow = 0;
		for (int i = 0; i < m_Height; i++) {
			for (int j = 0; j < m_Width; j++) {
				CellType type = li.m_CellType [i * m_Width + j];
				if (type != CellType.CELL_INVALID) {

					if (maxCol < j) {
						maxCol = j;
					} 

					if (minCol > j) {
						minCol = j;
					}

					if (minRow > i) {
						minRow = i;
					}

					if (maxRow < i) {
						maxRow = i;
					}
				}
			}
		}

		// Editor mode keeps the board at the origin.
		if (m_EditorMode) {
			m_BoardCenter = Vector3.zero;
		} else {

			// Shifts the occupied area toward a fixed screen spot. For example, if valid cells
			// span columns 1 to 7 and rows 0 to 8, x = 4 - 4 = 0 and y = 4 - 4.35 = -0.35.
			m_BoardCenter = new Vector3 (4 - (minCol + maxCol) / 2f, (minRow + maxRow) / 2f - 4.35f, 0);
		}


		Vector3 tLPos = GetTopLeftTilePosition ();
		for (int i = 0; i < m_Height; i++) {
			for (int j = 0; j < m_Width; j++) {
				CellType type = li.m_CellType [i * m_Width + j];
				if (type != CellType.CELL_INVALID) {

					GameObject obj = SimplePool.Spawn ("Cell", Vector3.zero, Quaternion.identity);
					m_CellMat [i, j] = obj.GetComponent<Cell> ();
					// SimplePool reuses objects, so the neighbour links and tile reference are
					// reset before this cell is set up; CreateCellMapping runs at the end.
					m_CellMat [i, j].Down = null;
					m_CellMat [i, j].DownLeft = null;
					m_CellMat [i, j].DownRight = null;
					Vector3 spawnPos = tLPos + new Vector3 (j * m_CellSize, -i * m_CellSize, 0);
					obj.transform.position = spawnPos;
					obj.GetComponent<Cell>().m_Pos = BoardPosition.GetBoardPosition (i, j);
					obj.GetComponent<Cell>().SetCell(type);
					// Cleared so that a cell whose tile type is NONE holds no tile from an earlier
					// use.
					obj.GetComponent<Cell>().m_Tile = null;

					int color = li.m_TileColor[i * m_Width + j];
					TileType tileType = li.m_TileType[i * m_Width + j];
					if (tileType != TileType.NONE) {
						 
						GameObject objTile = SimplePool.Spawn ("Tile", Vector3.zero, Quaternion.identity);
						objTile.transform.position = obj.transform.position + new Vector3(0, 0, -0.5f);
						objTile.GetComponent<Tile> ().m_CellOwner = m_CellMat [i, j];
						objTile.GetComponent<Tile>().SetTile(tileType, color);
						obj.GetComponent<Cell>().m_Tile = objTile.GetComponent<Tile>();
					}

					UpperTileType upperType = li.m_UpperTileType[i * m_Width + j];
					if (upperType != UpperTileType.NONE) {
						obj.GetComponent<Cell>().SetUpperTile(upperType);
					}

					obj.gameObject.name = "Cell(" + i + "," + j + ")";

				}

				else {
					// Invalid positions still get a pooled Cell, so loops over the whole matrix
					// can dereference every slot.
					GameObject obj = SimplePool.Spawn ("Cell", Vector3.zero, Quaternion.identity);
					m_CellMat [i, j] = obj.GetComponent<Cell>();
					Vector3 spawnPos = tLPos + new Vector3 (j * m_CellSize, -i * m_CellSize, 0);
					obj.transform.position = spawnPos;
					obj.GetComponent<Cell>().m_Pos = BoardPosition.GetBoardPosition (i, j);
					obj.GetComponent<Cell>().SetCell(CellType.CELL_INVALID);
					obj.gameObject.name = "Cell(" + i + "," + j + ")";
					obj.GetComponent<Cell>().m_Tile = null;
				}

			}
		}


		// Random tiles are recoloured first so that start boosts, applied later, read their final
		// colours.
		if (!m_EditorMode) {
			
			StartCoroutine (ChangeRandom ());
		}

		// Fish, ways, spawners, save zones, conveyors and start boosts are added after the grid
		// exists because they are placed by row and column.
		for (int i = 0; i < li.m_FishLish.Count; i++) {
			AddFish (li.m_FishLish[i].row, li.m_FishLish[i].col, li.m_FishLish[i].width, li.m_FishLish[i].height);
		}

		for (int i = 0; i < li.m_WayList.Count; i++) {
			AddWay (li.m_WayList[i].row, li.m_WayList[i].col, li.m_WayList[i].id, li.m_WayList[i].isout, li.m_WayList[i].visible);
		}

		for (int i = 0; i < li.m_SpawnerList.Count; i++) {
			AddSpawner (li.m_SpawnerList[i].row, li.m_SpawnerList[i].col, li.m_SpawnerList[i].id);
		}

		for (int i = 0; i < li.m_SaveZoneList.Count; i++) {
			AddSaveZone (li.m_SaveZoneList[i].row, li.m_SaveZoneList[i].col);
		}

		for (int i = 0; i < li.m_ConvayorLIst.Count; i++) {
			AddConvayor (li.m_ConvayorLIst[i].row, li.m_ConvayorLIst[i].col, li.m_ConvayorLIst[i].prev, li.m_ConvayorLIst[i].next);
		}

		for (int i = 0; i < li.m_StartBoostList.Count; i++) {
			AddStartBoost (li.m_StartBoostList[i].row, li.m_StartBoostList[i].col, li.m_StartBoostList[i].type, li.m_StartBoostList[i].direction);
		}

		if (!m_EditorMode) {

			StartCoroutine (ChangeStartBoost ());
		}

		CreateCellMapping ();
	}

	/// <summary>
	/// Returns the centre of cell (0,0): half the board's extent to the left and up, moved back
	/// half a cell to land on a cell centre, lowered by 2.07 and shifted by m_BoardCenter. For a
	/// 9x9 board with cell size 1 and a zero centre, x = -4.5 + 0.5 = -4 and y = 4.5 - 0.5 - 2.07 =
	/// 1.93.
	/// </summary>
	private Vector3 GetTopLeftTilePosition()
	{
		Vector3 result = new Vector3 ();

		result.x = -m_Width * m_CellSize / 2 + m_CellSize / 2;
		result.y = m_Height * m_CellSize / 2 - m_CellSize / 2;
		result.z = 0;

		result -= new Vector3 (0, 2.07f, 0);
		result += m_BoardCenter;

		return result;
	}

	/// <summary>
	/// No bounds check: row must be in [0, m_Height) and col in [0, m_Width).
	/// </summary>
	public Cell GetCellByRowAndColumn(int row, int col)
	{
		return m_CellMat [row, col];
	}

	/// <summary>
	/// Moves the origin to the board's top-left corner, with x growing right and y going negative
	/// downward, then floors to column and row. On the 9x9 example, the point (-4, 1.93) gives x =
	/// 0.5 and y = -0.5, so it maps to row 0, col 0. Points left of or above the board, and any row
	/// or column of 9 or more, return null.
	/// </summary>
	public Cell GetCellByPosition(Vector3 pos)
	{
		Vector3 touchPosFromCorner = pos - GetTopLeftTilePosition();
		float x = touchPosFromCorner.x + m_CellSize / 2;
		float y = touchPosFromCorner.y - m_CellSize / 2;


		if (x > 0 && y < 0) {
			x = x / m_CellSize;
			y = Mathf.Abs(y / m_CellSize);
			int column = (int) Mathf.Floor (x);
			int row = (int) Mathf.Floor (y);

			if (column < 9 && row < 9) {
				return m_CellMat [row, column];
			} else {
				return null;
			}


		} else {
			return null;
		}
	}

	/// <summary>
	/// The target must be in bounds, not empty and not a block. IsGoodMove then decides between a
	/// real swap and a bounce-back animation. Every path returns false, so the result gives callers
	/// no success signal; the same holds for the other three directions.
	/// </summary>
	public bool MoveCellUp(Cell cell)
	{
		int row = cell.m_Pos.row;
		int col = cell.m_Pos.col;

		if (row - 1 >= 0)
		{
			if (!m_CellMat[row - 1, col].IsEmpty () && !m_CellMat[row - 1, col].IsBlock()) {
				if (IsGoodMove(cell, m_CellMat[row - 1, col])) {
					StartCoroutine (SwapCell (cell, m_CellMat [row - 1, col]));
				} else {
					StartCoroutine (BounceBackUp (cell, m_CellMat [row - 1, col]));
				}

				return false;
			} else {
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Same as MoveCellUp, but checks the row below against m_Height.
	/// </summary>
	public bool MoveCellDown(Cell cell)
	{
		int row = cell.m_Pos.row;
		int col = cell.m_Pos.col;

		if (row + 1 < m_Height)
		{
			if (!m_CellMat[row + 1, col].IsEmpty ()  && !m_CellMat[row + 1, col].IsBlock()) {
				if (IsGoodMove(cell, m_CellMat[row + 1, col])) {
					StartCoroutine (SwapCell (cell, m_CellMat [row + 1, col]));
				} else {
					StartCoroutine (BounceBackDown (cell, m_CellMat [row + 1, col]));
				}

				return false;
			} else {
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Same as MoveCellUp, but checks the column to the left against 0.
	/// </summary>
	public bool MoveCellLeft(Cell cell)
	{
		int row = cell.m_Pos.row;
		int col = cell.m_Pos.col;

		if (col - 1 >= 0)
		{
			if (!m_CellMat[row, col - 1].IsEmpty ()  && !m_CellMat[row, col - 1].IsBlock()) {
				if (IsGoodMove(cell, m_CellMat[row, col - 1])) {
					StartCoroutine (SwapCell (cell, m_CellMat [row, col - 1]));
				} else {
					StartCoroutine (BounceBackLeft (cell, m_CellMat [row, col - 1]));
				}

				return false;
			} else {
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Same as MoveCellUp, but checks the column to the right against m_Width.
	/// </summary>
	public bool MoveCellRight(Cell cell)
	{
		int row = cell.m_Pos.row;
		int col = cell.m_Pos.col;

		if (col + 1 < m_Width)
		{
			if (!m_CellMat[row, col + 1].IsEmpty () && !m_CellMat[row, col + 1].IsBlock()) {
				if (IsGoodMove(cell, m_CellMat[row, col + 1])) {
					StartCoroutine (SwapCell (cell, m_CellMat [row, col + 1]));
				} else {
					StartCoroutine (BounceBackRight (cell, m_CellMat [row, col + 1]));
				}

				return false;
			} else {
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Two tiles that form a combo are always accepted. Otherwise the tiles are swapped in data
	/// only, and each of the two cells is tested for a non-square and then a square formation. The
	/// move is good if either test finds one.
	/// </summary>
	private bool IsGoodMove(Cell a, Cell b)
	{
		for (int i = 0; i < m_Height; i++) {
			for (int j = 0; j < m_Width; j++) {
				m_CellMat [i, j].IsSelectedInFomation = false;
			}
		}

		bool ret = false;
		Tile tempTileA = a.m_Tile;
		Tile tempTileB = b.m_Tile;


		if (!IsCombo (a.m_Tile, b.m_Tile)) {

			SwapCellLogic(a, b);

			Fomation f = new Fomation ();
			GetNoneSquareFormationFromCell (a.m_Pos.row, a.m_Pos.col, ref f, null, null);
			if (f.m_Valid) {
				ret = true;
			} else {

				GetSquareFormationFromCell (a.m_Pos.row, a.m_Pos.col, ref f, null, null);
				if (f.m_Valid) {
					ret = true;
				} 
			}

			GetNoneSquareFormationFromCell (b.m_Pos.row, b.m_Pos.col, ref f, null, null);
			if (f.m_Valid) {
				ret = true;
			} else {

				GetSquareFormationFromCell (b.m_Pos.row, b.m_Pos.col, ref f, null, null);
				if (f.m_Valid) {
					ret = true;
				} 
			}


			// The second swap puts the tiles back, so the board is unchanged when SwapCell starts
			// its own animated swap. Without it, the tiles would already be exchanged.
			SwapCellLogic(a, b);
		} else {
			ret = true;
		}


		return ret;
	}
		
	/// <summary>
	/// Blocks input through m_CanMove for 0.5 s while both tiles play opposite-facing miss
	/// animations. The other three bounce-backs use the same pattern with their own directions.
	/// </summary>
	IEnumerator BounceBackUp(Cell a, Cell b)
	{
		m_CanMove = false;

		Tile tileA = a.m_Tile;
		Tile tileB = b.m_Tile;
		tileA.PlayMissUp ();
		tileB.PlayMissDown ();

		yield return Yielders.Get (0.5f);

		m_CanMove = true;
	}

	IEnumerator BounceBackDown(Cell a, Cell b)
	{
		m_CanMove = false;

		Tile tileA = a.m_Tile;
		Tile tileB = b.m_Tile;
		tileA.PlayMissDown ();
		tileB.PlayMissUp ();
		yield return Yielders.Get (0.5f);

		m_CanMove = true;
	}

	IEnumerator BounceBackLeft(Cell a, Cell b)
	{
		m_CanMove = false;

		Tile tileA = a.m_Tile;
		Tile tileB = b.m_Tile;
		tileA.PlayMissLeft ();
		tileB.PlayMissRight ();
		yield return Yielders.Get (0.5f);

		m_CanMove = true;
	}

	IEnumerator BounceBackRight(Cell a, Cell b)
	{
		m_CanMove = false;

		Tile tileA = a.m_Tile;
		Tile tileB = b.m_Tile;
		tileA.PlayMissRight ();
		tileB.PlayMissLeft ();
		yield return Yielders.Get (0.5f);

		m_CanMove = true;
	}
}
