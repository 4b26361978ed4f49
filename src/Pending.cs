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

public class MissionManager : MonoBehaviour
{
	public void SetMissionFromLevelInfo(LevelInfo li) { }
	public int GetMode() { return 0; }
	public int GetCurrentGameMode() { return 0; }
	public bool IsBossMode() { return false; }
	public bool IsChickenRunMode() { return false; }
	public bool IsInChesireMode() { return false; }
	public void ExitCheshrieMode() { }
	public bool IsMissionComplete() { return false; }
	public bool IsMovesLeft() { return false; }
	public int GetMovesLeft() { return 0; }
	public void AddMoves() { }
	public void DecreseMove() { }
	public void AddScore(int score) { }
	public int GetScore() { return 0; }
	public int GetStar() { return 0; }
	public int GetFomationScore(Fomation fm) { return 0; }
	public void CheckEndGame(ref bool levelEnd, ref bool win) { }
	public void ShowEndGame(bool win) { }
	public void RunOutOfMoves() { }
	public void PlayWinEffect() { }
	public void PlayLostEffect() { }
	public void OnTileMoved() { }
	public void BossMove(Cell a, Cell b) { }
	public void OnChickenRelease(Tile tile) { }
	public void HandleFishFree(Fish f) { }
	public void GetCurrentDemand(ref List<int> demand, ref List<int> value) { }
	public bool WillBeEarn(TileType type, int color, ref Vector3 targetPos, ref int orderID, ref bool cheshireMode) { return false; }
}

public class Fairy : MonoBehaviour
{
	public bool m_IsFacebookFriend;
	public string m_Uid;
	public int m_Type;
	public bool IsAvaiable { get; set; }
	public bool IsMatch(Fairy other) { return false; }
	public void SetFacebookFriend(string uid) { }
	public void SetVirtualFriend(int type) { }
	public void SetAsAvatar() { }
	public void BreakAvatar() { }
}

public class Queen : MonoBehaviour
{
	public void MakeAMove(Vector3 position, int direction) { }
	public void SetWinTrigger() { }
	public void SetLoseTrigger() { }
}

public class Flamingo : MonoBehaviour
{
	public int m_ID;
	public bool IsWating() { return false; }
	public void SetWaiting() { }
	public void EatFish(Fish fish) { }
	public void Reset() { }
	public void SetFailTrigger() { }
}

public class Order : MonoBehaviour
{
	public bool Disabled { get; set; }
	public void SetOrder(TileType type, int color, int quantity, bool b = false) { }
	public new TileType GetType() { return TileType.NONE; }
	public bool IsCompleted() { return false; }
	public bool Take(TileType type, int color) { return false; }
	public bool WillTake(TileType type, int color) { return false; }
	public int GetColor() { return 0; }
	public int GetQuantity() { return 0; }
	public void Appear() { }
	public void Disappear() { }
	public void Hightlight() { }
}

public class Guest : MonoBehaviour
{
	public bool finishedAnim;
	public void SetCharacter(Character c) { }
	public void Feed() { }
	public void FinishOrder() { }
	public void Reset() { }
	public void SetAppearTrigger() { }
	public void SetFailTrigger() { }
	public void SetSleepTrigger() { }
}

public class Twin : MonoBehaviour
{
	public void Feed() { }
	public void SetFinishTrigger() { }
	public void SetFailTrigger() { }
}

public class Cheshire : MonoBehaviour
{
	public void Feed() { }
	public void FinishOrder() { }
	public void Reset() { }
}

public class CheshireOrder : MonoBehaviour
{
	public void SetOrder(TileType type, int[] colors, int quantity) { }
	public bool IsCompleted() { return false; }
	public bool Take(TileType type, int color) { return false; }
	public bool WillTake(TileType type, int color) { return false; }
	public void Disappear() { }
}

public class ProfileManager : MonoBehaviour
{
	public static ProfileManager Instance { get { return null; } }
	public QuestManager questManager;
	public DailyGift dailyGift;
	public bool IsFacebookLogined() { return false; }
	public void LoginFacebook(Action callback) { }
	public void Disconnect() { }
	public bool HasSharePermission() { return false; }
	public void RequestPublishAction() { }
	public void ShareStory(int level, int gamemode) { }
	public int GetFriendCount() { return 0; }
	public Friend GetFriendByIndex(int index) { return null; }
	public List<string> GetFriendOnLevel(int level) { return null; }
	public int GetInviteAbleFriendCount() { return 0; }
	public InviteAbleFriend GetInviteAbleFriendByIndex(int index) { return null; }
	public string GetAvatarFilePathFromFacebookID(string id) { return null; }
	public PlayerProfile GetLocalProfile() { return null; }
	public void SendLives(List<string> ids) { }
	public void AskLives(List<string> ids) { }
	public void SendInvites(List<string> ids) { }
	public int GetRequestCount() { return 0; }
	public Request GetRequestByIndex(int index) { return null; }
	public void FinishRequest(Request rq) { }
	public void CheckRequest() { }
	public void SaveData() { }
	public void UpdateDailyQuest() { }
}

public class QuestManager
{
	public List<Quest> m_QuestList;
	public void Save() { }
	public bool AnyToClaim() { return false; }
	public void OnStarCollected(int count) { }
	public void OnButterFlyCollected() { }
	public void OnLevelCollected() { }
}

public class DailyGift
{
	public int GetDayCount() { return 0; }
	public bool HasNewGift() { return false; }
	public void Showed() { }
}

public class Friend { public string id, name; public PlayerProfile profile; }
public class InviteAbleFriend { public string id, name; }

public class PlayerProfile
{
	public string m_FacebookID;
	public int GetCurrentLevel() { return 0; }
	public int GetLevelScore(int level) { return 0; }
}

public class Quest
{
	public string title;
	public int collected, targetNumber, reward;
	public bool claimed;
	public string GetDescription() { return null; }
	public bool IsCompleted() { return false; }
}

public class Request { public string data, from, fromName; }

public class TimeRefillUnit
{
	public TimeRefillUnit(int secondsPerUnit, int maxValue, int amountPerRefill, string key) { }
	public void Load() { }
	public void Update() { }
	public int GetCurrentValue() { return 0; }
	public void Consume() { }
	public string GetTimeToNextAdd(int n) { return null; }
}

public class UITutorial : MonoBehaviour
{
	public bool IsOn() { return false; }
	public void ShowTutorial(int id) { }
	public void ShowTutorial(string id) { }
}

public class FlyCoin : MonoBehaviour { public void SetAmount(int amount) { } }

public class PlayerAvatar : MonoBehaviour
{
	public IEnumerator SetLevel(int level, bool move) { yield break; }
	public IEnumerator MoveToPrize(int level) { yield break; }
	public IEnumerator coResetLevel() { yield break; }
}

public class ChesireLabel : MonoBehaviour { public void SetTurnLeft(int n) { } }

public class MyImageLoader : MonoBehaviour
{
	public string m_Path;
	public void Refresh() { }
}

public class UIContinue : MonoBehaviour { public void Show() { } }
public class UIAskForReview : MonoBehaviour { public void Show(int level) { } }
public class UIPanelPrize : MonoBehaviour { public IEnumerator coShowPrize() { yield break; } }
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
