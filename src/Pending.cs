// Declarations, members only, of the game types not yet written, so that the whole of src/ builds.
// Whoever writes a type removes it from here; nothing here counts as done.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cell : MonoBehaviour
{
	public BoardPosition m_Pos;
	public Tile m_Tile;
	public UpperTile m_UpperTile;
	public CellType cellType;
	public Cell Down, DownLeft, DownRight;
	public bool IsSelectedInFomation;
	public bool IsToBeExplode;
	public void SetCell(CellType type) { }
	public void SetUpperTile(UpperTileType type) { }
	public bool IsEmpty() { return false; }
	public bool IsInvalid() { return false; }
	public bool IsBlock() { return false; }
	public bool IsCookie() { return false; }
	public bool IsIce() { return false; }
	public bool IsGreenJelly() { return false; }
	public bool IsRedJelly() { return false; }
	public bool HasNetLock() { return false; }
	public bool IsAbleToShuffle() { return false; }
}

public class UpperTile : MonoBehaviour { public UpperTileType m_Type; }

public class Tile : MonoBehaviour
{
	public static float DelayFly;
	public Cell m_CellOwner;
	public int m_Color;
	public TileType m_Type;
	public int m_Level;
	public Fairy m_Fairy;
	public bool m_IsInComboList;
	public bool IsFlying { get { return false; } }
	public bool IsMoving { get; set; }
	public bool IsInComboList { get; set; }
	public bool IsToBeExplode { get { return false; } }
	public bool IsStunning { get { return false; } }
	public void SetTile(TileType type, int color) { }
	public bool IsBomb() { return false; }
	public bool IsColor() { return false; }
	public bool IsStripped() { return false; }
	public bool IsWrapped() { return false; }
	public bool IsExplodeInCombo() { return false; }
	public bool IsReplaceAbleByCandyBag() { return false; }
	public void AddRoute(Vector3 pos, bool b = false) { }
	public void RemoveStun() { }
	public GiftBox GetGiftBox() { return null; }
	public void CheshireCountdown() { }
	public bool IsAffectedByBoost() { return false; }
	public bool IsAffectedBySpider() { return false; }
	public bool IsButterFly() { return false; }
	public bool IsCandy() { return false; }
	public bool IsCandyBag() { return false; }
	public bool IsChesire() { return false; }
	public bool IsChicken() { return false; }
	public bool IsChickenTarget() { return false; }
	public bool IsCreamCake() { return false; }
	public bool IsFairy() { return false; }
	public bool IsGiftBox() { return false; }
	public bool IsIceCube() { return false; }
	public bool IsJam() { return false; }
	public bool IsJellySplash() { return false; }
	public bool IsMatchable() { return false; }
	public bool IsMoveable() { return false; }
	public bool IsNutella() { return false; }
	public bool IsRandom() { return false; }
	public bool IsSpider() { return false; }
	public void PlaySelfie() { }
	public void PutItDown() { }
	public Vector3 GetLastRoute() { return Vector3.zero; }
	public Chicken GetChicken() { return null; }
	public IEnumerator FlyToTarget(Vector3 target, float delay, int orderID, bool cheshireMode, bool b) { yield break; }
	public void StartFlyToTarget(Vector3 target, float delay = 0f, int orderID = -1, bool b = false) { }
	public void StartFlyToBottle(Vector3 target, Action onComplete) { }
	public void StartMoveToOwner(float delay, Action onComplete = null) { }
	public void StartExplode(bool b, Vector3 target, bool b2 = false) { }
	public IEnumerator coChangeColor() { yield break; }
	public void PlayComboApper() { }
	public void PlayComboNote() { }
	public void PlayMissDown() { }
	public void PlayMissLeft() { }
	public void PlayMissRight() { }
	public void PlayMissUp() { }
	public void PlaySelfieLoop() { }
	public void StopSelfieLoop() { }
	public void PlaySpiderSpawn() { }
	public void PlayWaitingExplode() { }
}

public class BoardPosition
{
	public int row, col;
	public BoardPosition(int row, int col) { }
	public static BoardPosition GetBoardPosition(int row, int col) { return null; }
	public static BoardPosition operator +(BoardPosition a, BoardPosition b) { return null; }
}

public class Fomation
{
	public List<BoardPosition> m_CellList;
	public BoardPosition m_CreatePos;
	public TileType m_CreateType;
	public int m_Color;
	public bool m_Valid;
}

public class Row { public int row, col, count; }
public class Column { public int row, col, count; }

public class DropRule
{
	public BoardRule m_BoardRule;
	public void LoadLevelRule(int level) { }
	public void GetDropTileByRule(ref TileType type, ref int color, int spawnerID, bool fairyExclude) { }
}

public class BoardRule { public List<int> m_ID; }

public class Fish : MonoBehaviour
{
	public int m_Width, m_Height;
	public int Width { get { return 0; } }
	public int Height { get { return 0; } }
	public BoardPosition Position { get; set; }
	public void SetSize(int width, int height) { }
}

public class Way : MonoBehaviour
{
	public int ID { get { return 0; } }
	public bool IsOut { get { return false; } }
	public bool Visible { get { return false; } }
	public BoardPosition Position { get; set; }
	public void SetID(int id, bool isout, bool visible) { }
}

public class Convayor : MonoBehaviour
{
	public int m_Prev, m_Next;
	public BoardPosition Position { get; set; }
	public void SetConvayor(int prev, int next) { }
}

public class Cookie : MonoBehaviour { }

public class Chicken : MonoBehaviour
{
	public void StartRun() { }
	public void SetDirection(int direction) { }
	public void PlayFinish() { }
}

public class ScoreText : MonoBehaviour { public void SetScore(int score) { } }

public class TestResult { public int moves; public int score; }

public enum BoosterType { BOOSTER_NONE, BOOSTER_SINGLE, BOOSTER_ROW, BOOSTER_COLUMN, BOOSTER_COLOR }

public static class ScoreConfig
{
	public static int FORMATION_BASE, FORMATION_INCREMENT, BOMB_TILE, MOVE_LEFT;
}

public class LevelInfo
{
	public int m_Width, m_Height;
	public LevelTarget m_LevelTarget;
	public List<CellType> m_CellType;
	public List<TileType> m_TileType;
	public List<int> m_TileColor;
	public List<int> m_TileLevel;
	public List<UpperTileType> m_UpperTileType;
	public List<FishInfo> m_FishLish;
	public List<WayInfo> m_WayList;
	public List<SpawnerInfo> m_SpawnerList;
	public List<ConvayorInfo> m_ConvayorLIst;
	public List<SaveZoneInfo> m_SaveZoneList;
	public List<StartBoostInfo> m_StartBoostList;
	public static LevelInfo GetLevelInfo(int level) { return null; }
	public static LevelInfo LoadFromJson(string json) { return null; }
}

public class LevelTarget
{
	public LevelTargetType m_TargetType;
	public int m_IceCream, m_Cookie;
	public List<int> m_TypeNeed;
	public List<int> m_TypeQuantity;
	public int m_Moves;
	public int[] m_StarScore;
}

public class FishInfo { public int row, col, width, height; }
public class WayInfo { public int row, col, id; public bool isout, visible; }
public class SpawnerInfo { public int row, col, id; }
public class ConvayorInfo { public int row, col, prev, next; }
public class SaveZoneInfo { public int row, col; }
public class StartBoostInfo { public int row, col, type, direction; }

public class CheeringText : MonoBehaviour { public void SetScore(int score) { } }

public class Explosion : MonoBehaviour
{
	public void PlayLongExplosion(int type) { }
	public void PlayBigExplosion() { }
}

public class BoostFX : MonoBehaviour
{
	public void Play(Vector3 target, int type) { }
	public Vector3 GetRealPosition() { return Vector3.zero; }
}

public class MyTrail : MonoBehaviour { public void SetTarget(Tile tile, TileType type, int kind, Action onComplete) { } }

public class ButterFly : MonoBehaviour
{
	public void SetTarget(Tile tile, Vector3 target, TileType type, Action onComplete) { }
	public void StartFly() { }
}

public class BonusStar : MonoBehaviour { public void SetTarget(Tile tile, TileType type, Action onComplete) { } }

public class Flyer : MonoBehaviour { public IEnumerator FlyToTargetOneSide(Vector3 target) { yield break; } }
