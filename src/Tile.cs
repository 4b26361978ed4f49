using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A piece on the board: a candy (colour 0 to 5, plain or special) or another piece. Pieces without
/// a colour keep m_Color -1, except the candy bag (the colour it spills) and the Cheshire cat (its
/// turns left). m_Level is the layers left (ice cube 1-4, cream cake 1-3, gift box HP), else 0.
/// Needs an Animator (triggers and the ints "Type" and "Color" show the piece) and the child pieces
/// wired to m_GiftBox, m_Chicken, m_Fairy, m_Spider, m_JellySplash and m_Label; each is shown only
/// for its own type.
/// </summary>
public class Tile : MonoBehaviour
{
	// Staggers the flights of the tiles of one match to their orders; Board resets it per match.
	public static float DelayFly;

	const float MOVE_TIME = 0.1f;
	const float FLY_TIME = 0.6f;
	const float EXPLODE_TIME = 0.3f;

	public Cell m_CellOwner;
	public int m_Color;
	public TileType m_Type;
	public int m_Level;

	public GiftBox m_GiftBox;
	public Chicken m_Chicken;
	public Fairy m_Fairy;
	public Spider m_Spider;
	public JellySplash m_JellySplash;
	public ChesireLabel m_Label;

	public bool m_IsInComboList;

	Animator m_Animator;
	bool m_IsFlying;
	bool m_IsToBeExplode;
	bool m_Exploding;
	Board m_FlyBoard;
	List<Vector3> m_Route = new List<Vector3>();
	List<bool> m_Jump = new List<bool>();
	Action m_OnMoved;
	Coroutine m_MoveRoutine;

	public bool IsFlying { get { return m_IsFlying; } }
	public bool IsMoving { get; set; }
	public bool IsInComboList { get { return m_IsInComboList; } set { m_IsInComboList = value; } }
	public bool IsToBeExplode { get { return m_IsToBeExplode; } }
	public bool IsStunning { get; private set; }

	static Board TheBoard { get { return GameManager.Instance.BoardInstance; } }

	void Awake()
	{
		m_Animator = GetComponent<Animator>();
	}

	void OnEnable()
	{
		// A pooled tile starts fresh.
		m_Exploding = false;
		m_IsToBeExplode = false;
		m_IsInComboList = false;
		IsMoving = false;
		IsStunning = false;
		m_Route.Clear();
		m_Jump.Clear();
		transform.localScale = Vector3.one;
		transform.rotation = Quaternion.identity;
	}

	void OnDisable()
	{
		// A tile put away in the middle of a move or flight still reports, so nothing waits on it.
		EndFlight();
		StopMove();
	}

	public void SetTile(TileType type, int color)
	{
		m_Type = type;
		bool colored = IsCandy() || type == TileType.BUTTERFLY || type == TileType.RANDOM || IsCandyBag() || IsChesire();
		m_Color = colored ? color : -1;
		if (IsIceCube())
			m_Level = type - TileType.ICE_CUBE1 + 1;
		else if (IsCreamCake())
			m_Level = type - TileType.CREAMCAKE_1 + 1;
		else
			m_Level = IsGiftBox() ? 3 : 0;
		IsStunning = false;

		m_GiftBox.gameObject.SetActive(IsGiftBox());
		m_Chicken.gameObject.SetActive(IsChicken() || type == TileType.CHICKEN_FLY);
		m_Fairy.gameObject.SetActive(IsFairy());
		m_Spider.gameObject.SetActive(IsSpider());
		m_JellySplash.gameObject.SetActive(IsJellySplash() || type == TileType.GREEN_JELLY);
		m_Label.gameObject.SetActive(IsChesire());
		if (IsGiftBox())
		{
			m_GiftBox.SetHP(m_Level);
			m_GiftBox.SetStun(false);
		}
		if (IsChesire())
		{
			m_Label.SetTurnLeft(m_Color);
		}
		if (IsFairy())
		{
			// A trapped friend takes the identity of the next friend the rescue mode shows.
			BossMode boss = FindObjectOfType<BossMode>();
			if (boss)
				boss.SetFairyType(m_Fairy);
		}
		m_Animator.SetInteger("Type", (int)type);
		m_Animator.SetInteger("Color", m_Color);
	}

	#region Kinds

	public bool IsColor() { return m_Type == TileType.COLOR; }
	public bool IsStripped() { return m_Type == TileType.VERTICAL || m_Type == TileType.HORIZONAL; }
	public bool IsWrapped() { return m_Type == TileType.WRAPPED; }
	public bool IsBomb() { return m_Type == TileType.BOMB; }
	public bool IsCandy() { return IsColor() || IsStripped() || IsWrapped(); }
	public bool IsMatchable() { return IsCandy(); }
	public bool IsRandom() { return m_Type == TileType.RANDOM; }
	public bool IsButterFly() { return m_Type == TileType.BUTTERFLY; }
	public bool IsNutella() { return m_Type == TileType.NUTELLA; }
	public bool IsJellySplash() { return m_Type == TileType.JELLY_SPLASH; }
	public bool IsIceCube() { return m_Type >= TileType.ICE_CUBE1 && m_Type <= TileType.ICE_CUBE4; }
	public bool IsJam() { return m_Type == TileType.JAM; }
	public bool IsCreamCake() { return m_Type >= TileType.CREAMCAKE_1 && m_Type <= TileType.CREAMCAKE_3; }
	public bool IsCandyBag() { return m_Type == TileType.CANDYBAG; }
	public bool IsChesire() { return m_Type == TileType.CHESIRE; }
	public bool IsSpider() { return m_Type == TileType.SPIDER; }
	public bool IsFairy() { return m_Type == TileType.FAIRY; }
	public bool IsChicken() { return m_Type == TileType.CHICKEN; }
	public bool IsChickenTarget() { return m_Type == TileType.CHICKEN_TARGET; }
	public bool IsGiftBox() { return m_Type == TileType.GIFT_BOX; }

	/// <summary>
	/// Fixed pieces stay where they are: they neither fall nor swap. A chicken falls and swaps as a
	/// friend does, down to the path that leads to its target.
	/// </summary>
	public bool IsMoveable()
	{
		return !(IsIceCube() || IsJam() || IsCreamCake() || IsNutella() || IsCandyBag() || IsSpider()
			|| IsJellySplash() || IsChickenTarget() || IsGiftBox());
	}

	/// <summary>
	/// Friends, the cat and the chickens are never blown up; every other piece is.
	/// </summary>
	public bool IsExplodeInCombo()
	{
		return !(IsFairy() || IsChesire() || IsChicken() || IsChickenTarget() || m_Type == TileType.CHICKEN_FLY || m_Type == TileType.GREEN_JELLY);
	}

	public bool IsAffectedByBoost() { return IsExplodeInCombo(); }
	public bool IsAffectedBySpider() { return IsColor(); }
	public bool IsReplaceAbleByCandyBag() { return IsCandy(); }

	public GiftBox GetGiftBox() { return m_GiftBox; }
	public Chicken GetChicken() { return m_Chicken; }

	#endregion

	#region Explosion

	/// <summary>
	/// The tile is hit. A lock over it breaks instead, and a layered piece loses a layer. Otherwise
	/// the tile leaves its cell (the piece under it takes the hit): a special candy fires through the
	/// Board when effect is set, a piece wanted by the mission flies to its order, one flying to a
	/// new special (fly) or off the board (target) goes there, any other explodes in place.
	/// </summary>
	public void StartExplode(bool fly, Vector3 target, bool effect = true)
	{
		if (m_Exploding)
			return;
		m_IsToBeExplode = false;
		Cell cell = m_CellOwner;
		if (cell && cell.m_UpperTile)
		{
			cell.BreakUpperTile();
			return;
		}
		if (IsIceCube())
			PlayFx("FxIceBreak", transform.position);
		if (m_Level > 1)
		{
			HitLayer();
			return;
		}

		m_Exploding = true;
		Board board = TheBoard;
		if (effect && cell && (IsStripped() || IsWrapped() || IsBomb()))
		{
			if (IsWrapped())
				cell.IsToBeExplode = true;
			board.ExplodeTile(this);
		}

		BoardPosition pos = cell ? cell.m_Pos : null;
		if (cell)
		{
			if (cell.m_Tile == this)
				cell.m_Tile = null;
			m_CellOwner = null;
			cell.OnTileExplode();
		}
		m_IsInComboList = false;

		switch (m_Type)
		{
			case TileType.JAM:
				board.IsJamExploded = true;
				break;
			case TileType.SPIDER:
				board.SpiderHit = true;
				m_Spider.PlayHitAnimation();
				break;
			case TileType.NUTELLA:
				board.MakeNutellaSquare(pos);
				break;
			case TileType.CHOCOLATE_BALL:
				board.MakeNutellaSquareSmall(pos);
				break;
			case TileType.CANDYBAG:
				board.BagSpawn(pos, m_Color);
				break;
			case TileType.JELLY_SPLASH:
				m_JellySplash.PlayExplosion(1);
				break;
			case TileType.CHESIRE:
				// A cat whose countdown ran out puts its own order over the level's.
				if (m_Color == 0)
					GameManager.Instance.MissionMgrInstance.EnterCheshireMode();
				break;
		}

		if (TryEarn())
			return;
		float time = board.IsPlaytest ? 0f : EXPLODE_TIME;
		if (fly || target != Vector3.zero)
		{
			LeanTween.move(gameObject, target, time).setOnComplete(o => SimplePool.Despawn(gameObject), null);
		}
		else
		{
			Play("Explode");
			StartCoroutine(coDespawn(time));
		}
	}

	void HitLayer()
	{
		Play("Hit");
		if (IsGiftBox())
		{
			// A hit box loses HP and is stunned: it stays put on the next turn.
			m_Level--;
			IsStunning = true;
			m_GiftBox.Hit();
			m_GiftBox.SetHP(m_Level);
			m_GiftBox.SetStun(true);
		}
		else
		{
			SetTile(m_Type - 1, m_Color);
		}
	}

	public void RemoveStun()
	{
		IsStunning = false;
		m_GiftBox.SetStun(false);
	}

	/// <summary>
	/// What the mission counts when this tile is earned: candies by colour, a cake as a whole cake,
	/// a jelly splash as green jelly, any other piece as itself.
	/// </summary>
	TileType EarnType()
	{
		if (IsCandy())
			return TileType.COLOR;
		if (IsCreamCake())
			return TileType.CREAMCAKE_3;
		return IsJellySplash() ? TileType.GREEN_JELLY : m_Type;
	}

	int EarnColor()
	{
		return IsCandy() ? m_Color : -1;
	}

	/// <summary>
	/// Asks the mission whether it wants this tile; if so the tile flies to its order.
	/// </summary>
	public bool TryEarn()
	{
		Vector3 target = Vector3.zero;
		int orderID = -1;
		bool cheshireMode = false;
		if (!GameManager.Instance.MissionMgrInstance.WillBeEarn(EarnType(), EarnColor(), ref target, ref orderID, ref cheshireMode))
			return false;
		StartCoroutine(FlyToTarget(target, DelayFly, orderID, cheshireMode, false));
		DelayFly += 0.05f;
		return true;
	}

	/// <summary>
	/// Cheshire cats count down once per move; at 0 the cat leaves the board (Board.CheckCheshireExplode)
	/// and its order comes.
	/// </summary>
	public void CheshireCountdown()
	{
		if (m_Color <= 0)
			return;
		SetTile(m_Type, m_Color - 1);
		if (m_Color == 0)
			SoundManager.Instance.PlayCheshireAppear();
	}

	/// <summary>
	/// Turns a candy into the given special, keeping its colour (butterflies, trails, bonus stars).
	/// </summary>
	public void TurnInto(TileType type)
	{
		if (gameObject.activeSelf && IsCandy())
		{
			SetTile(type, m_Color);
			PlayComboApper();
		}
	}

	/// <summary>
	/// A random cell gives its candy another colour.
	/// </summary>
	public IEnumerator coChangeColor()
	{
		int color = m_Color;
		TileType type = TileType.COLOR;
		// Another of the colours that the level's drop rule gives the board.
		while (color == m_Color)
			TheBoard.GetDropTileByRule(ref type, ref color, -1, false);
		Play("ChangeColor");
		if (!TheBoard.IsPlaytest)
			yield return Yielders.Get(0.2f);
		SetTile(TileType.COLOR, color);
	}

	IEnumerator coDespawn(float delay)
	{
		yield return Yielders.Get(delay);
		SimplePool.Despawn(gameObject);
	}

	/// <summary>
	/// Plays a pooled effect at pos; it goes back to its pool a second later.
	/// </summary>
	public static void PlayFx(string name, Vector3 pos)
	{
		TheBoard.Despawn(SimplePool.Spawn(name, pos, Quaternion.identity), 1f);
	}

	#endregion

	#region Moves

	/// <summary>
	/// Adds a waypoint; Board gives every moving tile one per refill round so they move in step. A
	/// jump waypoint (through a way into another column) is entered from one cell above it.
	/// </summary>
	public void AddRoute(Vector3 pos, bool jump = false)
	{
		m_Route.Add(pos);
		m_Jump.Add(jump);
	}

	public Vector3 GetLastRoute()
	{
		return m_Route.Count > 0 ? m_Route[m_Route.Count - 1] : transform.position;
	}

	/// <summary>
	/// Follows the route (or goes straight to the owner cell) after delay, one waypoint each
	/// MOVE_TIME, then calls onComplete. A tile left without a cell at the end (a fairy on a save
	/// zone, a cat leaving the board) is freed.
	/// </summary>
	public void StartMoveToOwner(float delay, Action onComplete = null)
	{
		StopMove();
		if (m_Route.Count == 0 && m_CellOwner)
			AddRoute(m_CellOwner.transform.position + new Vector3(0, 0, -0.5f));
		m_OnMoved = onComplete;
		IsMoving = true;
		if (TheBoard.IsPlaytest)
		{
			transform.position = GetLastRoute();
			Arrive();
		}
		else
		{
			m_MoveRoutine = StartCoroutine(coMoveToOwner(delay));
		}
	}

	IEnumerator coMoveToOwner(float delay)
	{
		yield return Yielders.Get(delay);
		while (m_Route.Count > 0)
		{
			Vector3 from = m_Jump[0] ? m_Route[0] + new Vector3(0, Board.m_CellSize, 0) : transform.position;
			for (float t = 0; t < 1f; )
			{
				t += Time.deltaTime / MOVE_TIME;
				transform.position = Vector3.Lerp(from, m_Route[0], t);
				yield return null;
			}
			m_Route.RemoveAt(0);
			m_Jump.RemoveAt(0);
		}
		SoundManager.Instance.PlayCandyDropDown();
		Arrive();
	}

	void Arrive()
	{
		m_MoveRoutine = null;
		m_Route.Clear();
		m_Jump.Clear();
		bool freed = m_CellOwner == null;
		StopMove();
		if (freed)
			Freed();
	}

	/// <summary>
	/// Ends a running move where the tile is; whoever waits on it is told.
	/// </summary>
	void StopMove()
	{
		if (m_MoveRoutine != null)
			StopCoroutine(m_MoveRoutine);
		m_MoveRoutine = null;
		IsMoving = false;
		Action done = m_OnMoved;
		m_OnMoved = null;
		if (done != null)
			done();
	}

	/// <summary>
	/// A freed friend flies to its avatar in the rescue mode; any other freed piece goes as if
	/// exploded (to the mission if it wants it).
	/// </summary>
	void Freed()
	{
		if (IsFairy())
		{
			BossMode boss = FindObjectOfType<BossMode>();
			if (boss)
				boss.OnFairyRelease(this);
			if (m_IsFlying)
				return;
		}
		StartExplode(false, Vector3.zero);
	}

	#endregion

	#region Flights

	public void StartFlyToTarget(Vector3 target, float delay = 0f, int orderID = -1, bool playFly = false)
	{
		StartCoroutine(FlyToTarget(target, delay, orderID, false, playFly));
	}

	/// <summary>
	/// Flies to target after delay and goes back to the pool. While it flies the Board holds its end
	/// check (FishFlying). Arriving at an order (orderID 0-2) or at the Cheshire order, the tile is
	/// handed to that mode.
	/// </summary>
	public IEnumerator FlyToTarget(Vector3 target, float delay, int orderID, bool cheshireMode, bool playFly)
	{
		m_IsFlying = true;
		m_FlyBoard = TheBoard;
		m_FlyBoard.FishFlying++;
		if (playFly)
			Play("Fly");
		bool playtest = m_FlyBoard.IsPlaytest;
		if (!playtest)
			yield return Yielders.Get(delay);
		Vector3 start = transform.position;
		for (float t = 0; t < 1f; )
		{
			t = playtest ? 1f : t + Time.deltaTime / FLY_TIME;
			transform.position = Vector3.Lerp(start, target, t);
			if (!playtest)
				yield return null;
		}
		if (!m_IsFlying)
			yield break;
		EndFlight();
		if (cheshireMode)
		{
			// The Cheshire mode may have ended (and gone inactive) during the flight.
			CheshireMode cheshire = FindObjectOfType<CheshireMode>();
			if (cheshire)
				cheshire.OnTileEarn(EarnType(), EarnColor());
		}
		else if (orderID >= 0)
			FindObjectOfType<GuestMode>().OnTileEarn(EarnType(), EarnColor(), orderID);
		SimplePool.Despawn(gameObject);
	}

	void EndFlight()
	{
		if (!m_IsFlying)
			return;
		m_IsFlying = false;
		if (m_FlyBoard)
			m_FlyBoard.FishFlying--;
	}

	/// <summary>
	/// The shuffle: the tile flies to target (the shaker, then its new cell).
	/// </summary>
	public void StartFlyToBottle(Vector3 target, Action onComplete)
	{
		float time = TheBoard.IsPlaytest ? 0f : 0.5f;
		LeanTween.move(gameObject, target, time).setEase(LeanTweenType.easeInOutQuad).setOnComplete(o => onComplete(), null);
	}

	#endregion

	#region Animations

	void Play(string trigger)
	{
		m_Animator.SetTrigger(trigger);
	}

	public void PlayComboApper()
	{
		Play("ComboAppear");
		if (IsStripped())
			SoundManager.Instance.PlayStrip();
		else if (IsWrapped())
			SoundManager.Instance.PlayWrapped();
		else if (IsBomb())
			SoundManager.Instance.PlayFiveMatch();
	}

	public void PlayComboNote() { Play("ComboNote"); }
	public void PlayMissUp() { Play("MissUp"); }
	public void PlayMissDown() { Play("MissDown"); }
	public void PlayMissLeft() { Play("MissLeft"); }
	public void PlayMissRight() { Play("MissRight"); }
	public void PlaySelfie() { Play("Selfie"); }
	public void PlaySelfieLoop() { m_Animator.SetBool("SelfieLoop", true); }
	public void StopSelfieLoop() { m_Animator.SetBool("SelfieLoop", false); }
	public void PlaySpiderSpawn() { m_Spider.PlayShotAnimation(); }

	/// <summary>
	/// The tile is primed: the next match check explodes it if nothing else did.
	/// </summary>
	public void PlayWaitingExplode()
	{
		m_IsToBeExplode = true;
		Play("WaitingExplode");
	}

	/// <summary>
	/// Back to the board's depth, under anything shown in front of it.
	/// </summary>
	public void PutItDown()
	{
		Vector3 pos = transform.position;
		pos.z = -0.5f;
		transform.position = pos;
	}

	#endregion
}
