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
