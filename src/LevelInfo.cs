using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// One level as stored in "level/&lt;n&gt;" (or "level/ev_&lt;n&gt;"): the LitJson mapping of these public
/// fields. The per-cell lists are row-major, entry row * m_Width + col. Every list exists from the
/// start, so Board.GetLevelInfo can clear and refill them and ToJson writes a file that loads back.
/// </summary>
public class LevelInfo
{
	// Boards are 9 x 9 (Board.GetCellByPosition and the refill stop at 9), so a level taken from
	// the board, which does not write its size, keeps this one.
	public int m_Width = 9;
	public int m_Height = 9;

	public LevelTarget m_LevelTarget = new LevelTarget();

	public List<CellType> m_CellType = new List<CellType>();
	public List<TileType> m_TileType = new List<TileType>();
	public List<int> m_TileColor = new List<int>();
	public List<int> m_TileLevel = new List<int>();
	public List<UpperTileType> m_UpperTileType = new List<UpperTileType>();

	public List<FishInfo> m_FishLish = new List<FishInfo>();
	public List<WayInfo> m_WayList = new List<WayInfo>();
	public List<SpawnerInfo> m_SpawnerList = new List<SpawnerInfo>();
	public List<ConvayorInfo> m_ConvayorLIst = new List<ConvayorInfo>();
	public List<SaveZoneInfo> m_SaveZoneList = new List<SaveZoneInfo>();
	public List<StartBoostInfo> m_StartBoostList = new List<StartBoostInfo>();

	public static LevelInfo LoadFromJson(string json)
	{
		return JsonMapper.ToObject<LevelInfo>(json);
	}

	/// <summary>
	/// The level "level/&lt;level&gt;"; a level without a file gives a new LevelInfo with empty lists
	/// and the default target.
	/// </summary>
	public static LevelInfo GetLevelInfo(int level)
	{
		TextAsset jsonFile = Resources.Load<TextAsset>("level/" + level);
		if (jsonFile == null)
		{
			return new LevelInfo();
		}
		return LoadFromJson(jsonFile.text);
	}

	/// <summary>
	/// The level file's text, read back by LoadFromJson.
	/// </summary>
	public string ToJson()
	{
		return JsonMapper.ToJson(this);
	}
}
