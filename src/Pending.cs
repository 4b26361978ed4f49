// Declarations, members only, of the game types not yet written, so that the whole of src/ builds.
// Whoever writes a type removes it from here; nothing here counts as done.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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
