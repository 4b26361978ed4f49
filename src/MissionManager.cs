using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The level's mission. It registers itself on GameManager in Awake. The level's target picks one
/// of the mode components the scene wires here; that mode gets the target and the calls that
/// concern it. Moves, score and stars are kept here. A Cheshire cat whose countdown runs out puts
/// the Cheshire mode over the level's own mode until its order is fed.
/// </summary>
public class MissionManager : MonoBehaviour {
	public GuestMode m_GuestMode;
	public FishMode m_FishMode;
	public CookieMode m_CookieMode;
	public BossMode m_BossMode;
	public ChickenMode m_ChickenMode;
	public CheshireMode m_CheshireMode;
	/// <summary>The boss mode's bar between the green and the red jelly left.</summary>
	public UIBossBar m_BossBar;

	/// <summary>The result panel: a UIPopup with UIPanelResult.</summary>
	public UIPopup m_PanelResult;
	public Text m_MovesText;
	public Text m_ScoreText;

	/// <summary>Moves a continue adds.</summary>
	public int m_ContinueMoves = 5;
	/// <summary>How many candies of the Cheshire cat's two colours it asks for.</summary>
	public int m_CheshireQuantity = 10;

	private LevelTargetType m_Mode;
	private int[] m_StarScore;
	private int m_MovesLeft;
	private int m_Score;
	private bool m_CheshireOn;
	private UIScoreBar m_ScoreBar;

	void Awake() {
		GameManager.Instance.MissionMgrInstance = this;
	}

	void OnDestroy() {
		if (GameManager.Instance)
			GameManager.Instance.MissionMgrInstance = null;
	}

	public void SetMissionFromLevelInfo(LevelInfo li) {
		LevelTarget target = li.m_LevelTarget;
		m_Mode = target.m_TargetType;
		m_StarScore = target.m_StarScore;
		m_MovesLeft = target.m_Moves;
		m_Score = 0;
		m_CheshireOn = false;
		m_CheshireMode.Disable ();

		m_ScoreBar = GameManager.Instance.UIIngameInstance.transform.Find ("ScoreBar").GetComponent<UIScoreBar> ();
		m_ScoreBar.SetStarScore (m_StarScore [0], m_StarScore [1], m_StarScore [2]);
		AddScore (0);
		RefreshMoves ();

		switch (m_Mode) {
		case LevelTargetType.ORDER:
			// Off and on again: a level loaded again in place stops the guests' routines of the run before.
			m_GuestMode.gameObject.SetActive (false);
			m_GuestMode.Enable ();
			// Copies, because SetTarget empties the lists it is given.
			m_GuestMode.StartCoroutine (m_GuestMode.SetTarget (new List<int> (target.m_TypeNeed), new List<int> (target.m_TypeQuantity)));
			break;
		case LevelTargetType.ICE_CREAM:
			m_FishMode.gameObject.SetActive (true);
			m_FishMode.SetTarget (target.m_IceCream);
			break;
		case LevelTargetType.COOKIE:
			m_CookieMode.Enable ();
			m_CookieMode.SetTarget (target.m_Cookie);
			break;
		case LevelTargetType.BOSS:
			m_BossMode.Enable ();
			m_BossMode.SetTarget (CountTiles (li, TileType.FAIRY));
			for (int i = 0; i < li.m_CellType.Count; i++) {
				if (li.m_CellType [i] == CellType.CELL_GREEN_JELLY)
					m_BossMode.AddGreenJelly ();
				else if (li.m_CellType [i] == CellType.CELL_RED_JELLY)
					m_BossMode.AddRedJelly ();
			}
			break;
		case LevelTargetType.CHICKEN_RUN:
			// ChickenMode finds its UI in Start, which its Enable would need first.
			m_ChickenMode.gameObject.SetActive (true);
			m_ChickenMode.SetTarget (CountTiles (li, TileType.CHICKEN));
			break;
		}
	}

	int CountTiles(LevelInfo li, TileType type) {
		int count = 0;
		for (int i = 0; i < li.m_TileType.Count; i++) {
			if (li.m_TileType [i] == type)
				count++;
		}
		return count;
	}

	/// <summary>0 to 4 in LevelTargetType order.</summary>
	public int GetMode() {
		return (int)m_Mode;
	}

	public int GetCurrentGameMode() {
		return GetMode ();
	}

	public bool IsBossMode() {
		return m_Mode == LevelTargetType.BOSS;
	}

	public bool IsChickenRunMode() {
		return m_Mode == LevelTargetType.CHICKEN_RUN;
	}

	public bool IsMissionComplete() {
		switch (m_Mode) {
		case LevelTargetType.ORDER:
			return m_GuestMode.IsCompleted ();
		case LevelTargetType.ICE_CREAM:
			return m_FishMode.IsCompleted ();
		case LevelTargetType.COOKIE:
			return m_CookieMode.IsCompleted ();
		case LevelTargetType.BOSS:
			return m_BossMode.IsCompleted (IsMovesLeft ());
		default:
			return m_ChickenMode.IsCompleted (IsMovesLeft ());
		}
	}

	/// <summary>
	/// Won once the target is met; for orders also once the guests have finished their animations,
	/// and an order mode whose orders are met is not lost while they finish. Lost with no moves
	/// left. The continue offer is the board's: it asks UIIngame.AskForRebuy on the first loss.
	/// </summary>
	public void CheckEndGame(ref bool levelEnd, ref bool win) {
		bool ordersMet = m_Mode == LevelTargetType.ORDER && m_GuestMode.IsCompleted ();
		if (m_Mode == LevelTargetType.ORDER ? m_GuestMode.IsCompletedBothLogicAndAnimation () : IsMissionComplete ()) {
			levelEnd = true;
			win = true;
		} else if (!IsMovesLeft () && !ordersMet) {
			levelEnd = true;
			win = false;
		}
	}

	public void ShowEndGame(bool win) {
		m_PanelResult.Show ();
		m_PanelResult.GetComponent<UIPanelResult> ().SetResult (GetMode (), win, m_Score, GetStar ());
	}

	/// <summary>
	/// The level is lost for good (the continue was declined or already used): the mode shows its
	/// disappointment.
	/// </summary>
	public void RunOutOfMoves() {
		switch (m_Mode) {
		case LevelTargetType.ORDER:
			m_GuestMode.RunOutOfMoves ();
			break;
		case LevelTargetType.ICE_CREAM:
			m_FishMode.RunOutOfMoves ();
			break;
		case LevelTargetType.COOKIE:
			m_CookieMode.RunOutOfMoves ();
			break;
		case LevelTargetType.BOSS:
			m_BossMode.RunOutOfMoves ();
			break;
		case LevelTargetType.CHICKEN_RUN:
			m_ChickenMode.RunOutOfMoves ();
			break;
		}
		if (m_CheshireOn)
			m_CheshireMode.RunOutOfMoves ();
	}

	public void PlayWinEffect() {
		switch (m_Mode) {
		case LevelTargetType.ORDER:
			m_GuestMode.PlayWinAnimation ();
			break;
		case LevelTargetType.ICE_CREAM:
			m_FishMode.PlayWinAnimation ();
			break;
		case LevelTargetType.COOKIE:
			m_CookieMode.PlayWinAnimation ();
			break;
		case LevelTargetType.BOSS:
			m_BossMode.PlayWinAnimation ();
			break;
		case LevelTargetType.CHICKEN_RUN:
			m_ChickenMode.PlayWinAnimation ();
			break;
		}
	}

	public void PlayLostEffect() {
		if (m_Mode == LevelTargetType.BOSS)
			m_BossMode.PlayLoseAnimation ();
		else if (m_Mode == LevelTargetType.CHICKEN_RUN)
			m_ChickenMode.PlayLoseAnimation ();
	}

	// ---------------------------------------------------------------- moves, score, stars

	public bool IsMovesLeft() {
		return m_MovesLeft > 0;
	}

	public int GetMovesLeft() {
		return m_MovesLeft;
	}

	public void AddMoves() {
		m_MovesLeft += m_ContinueMoves;
		RefreshMoves ();
	}

	public void DecreseMove() {
		m_MovesLeft--;
		RefreshMoves ();
	}

	/// <summary>The board calls this when a swap starts: the move is spent.</summary>
	public void OnTileMoved() {
		DecreseMove ();
	}

	void RefreshMoves() {
		m_MovesText.text = m_MovesLeft.ToString ();
	}

	public void AddScore(int score) {
		m_Score += score;
		m_ScoreText.text = m_Score.ToString ();
		m_ScoreBar.SetScore (m_Score);
	}

	public int GetScore() {
		return m_Score;
	}

	/// <summary>The number of star scores reached, 0 to 3.</summary>
	public int GetStar() {
		int star = 0;
		for (int i = 0; i < 3; i++) {
			if (m_Score >= m_StarScore [i])
				star = i + 1;
		}
		return star;
	}

	public int GetFomationScore(Fomation fm) {
		switch (m_Mode) {
		case LevelTargetType.ORDER:
			return m_GuestMode.GetFomationScore (fm);
		case LevelTargetType.ICE_CREAM:
			return m_FishMode.GetFomationScore (fm);
		case LevelTargetType.COOKIE:
			return m_CookieMode.GetFomationScore (fm);
		default:
			return fm.m_CellList.Count;
		}
	}

	// ---------------------------------------------------------------- Cheshire mode

	public bool IsInChesireMode() {
		return m_CheshireOn;
	}

	/// <summary>
	/// A Cheshire cat's countdown ran out: the level's dishes go away (the guests sleep) and the
	/// cat asks for candies of two random colours until it is fed.
	/// </summary>
	public void EnterCheshireMode() {
		if (m_CheshireOn)
			return;
		m_CheshireOn = true;
		if (m_Mode == LevelTargetType.ORDER) {
			m_GuestMode.HideDishes ();
			m_GuestMode.SleepGuests ();
		} else if (m_Mode == LevelTargetType.ICE_CREAM) {
			m_FishMode.HideDishes ();
		} else if (m_Mode == LevelTargetType.COOKIE) {
			m_CookieMode.HideDishes ();
		}
		int first = Random.Range (0, 6);
		m_CheshireMode.Enable ();
		m_CheshireMode.SetTarget (new int[] { first, (first + Random.Range (1, 6)) % 6 }, m_CheshireQuantity);
	}

	public void ExitCheshrieMode() {
		m_CheshireOn = false;
		m_CheshireMode.Disable ();
		if (m_Mode == LevelTargetType.ORDER) {
			m_GuestMode.ShowDished ();
		} else if (m_Mode == LevelTargetType.ICE_CREAM) {
			m_FishMode.ShowDished ();
		} else if (m_Mode == LevelTargetType.COOKIE) {
			m_CookieMode.ShowDished ();
		}
	}

	// ---------------------------------------------------------------- earned tiles, freed pieces, the queen

	/// <summary>
	/// Whether an exploding tile goes to an order, and where: the Cheshire order while the cat is
	/// there, otherwise a guest's order.
	/// </summary>
	public bool WillBeEarn(TileType type, int color, ref Vector3 targetPos, ref int orderID, ref bool cheshireMode) {
		cheshireMode = m_CheshireOn;
		if (m_CheshireOn)
			return m_CheshireMode.WillBeEarn (type, color, ref targetPos);
		return m_Mode == LevelTargetType.ORDER && m_GuestMode.WillBeEarn (type, color, ref targetPos, ref orderID);
	}

	public void GetCurrentDemand(ref List<int> demand, ref List<int> value) {
		if (m_Mode == LevelTargetType.ORDER)
			m_GuestMode.GetCurrentDemand (ref demand, ref value);
	}

	/// <summary>A cell's green or red jelly was cleared: the boss mode counts it and its bar moves.</summary>
	public void OnJellyRemoved(bool red) {
		if (m_Mode != LevelTargetType.BOSS)
			return;
		if (red)
			m_BossMode.OnRedRemoved ();
		else
			m_BossMode.OnGreenRemoved ();
		m_BossBar.SetScore (m_BossMode.GetGreenLeft (), m_BossMode.GetRedLeft ());
	}

	public void HandleFishFree(Fish f) {
		m_FishMode.FeedFlamingo (f);
	}

	public void OnChickenRelease(Tile tile) {
		m_ChickenMode.OnChickenRelease (tile);
	}

	/// <summary>The queen takes her turn: she points at the swap of a and b.</summary>
	public void BossMove(Cell a, Cell b) {
		Vector3 position = (a.transform.position + b.transform.position) / 2f;
		// Direction codes as the chicken's: 3 toward a higher column, 1 lower, 4 toward a higher
		// row, 2 lower.
		int direction;
		if (a.m_Pos.row == b.m_Pos.row)
			direction = a.m_Pos.col < b.m_Pos.col ? 3 : 1;
		else
			direction = a.m_Pos.row < b.m_Pos.row ? 4 : 2;
		m_BossMode.MakeAMove (position, direction);
	}
}
