using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelInfoTests : Fresh
{
	static string Count<T>(IEnumerable<T> items, System.Func<T, string> name)
	{
		return string.Join(", ", items.GroupBy(x => x).OrderBy(g => g.Key).Select(g => name(g.Key) + " " + g.Count()));
	}

	/// <summary>
	/// Each level file, read through LevelInfo, holds its size and target, then per type the
	/// cells, the tiles (":colour", "/level" when set), the upper tiles and the board pieces. What
	/// ToJson writes loads back the same. A level without a file is an empty order level.
	/// </summary>
	[Theory]
	[InlineData("1", "9x9 ORDER, 20 moves, need 0,1 of 8,8, fish 0, cookies 0, stars 2000,5000,8000", "CELL_NORMAL 81", "RANDOM 78, COLOR 3", "", "spawners 9")]
	[InlineData("2", "9x9 ORDER, 22 moves, need 2,3,4 of 10,10,10, fish 0, cookies 0, stars 2200,5500,8800", "CELL_NORMAL 81", "RANDOM 77, COLOR:1 4", "", "spawners 9")]
	[InlineData("3", "9x9 ORDER, 22 moves, need 0,5 of 12,12, fish 0, cookies 0, stars 2200,5500,8800", "CELL_NORMAL 81", "RANDOM 74, ICE_CUBE1/1 2, ICE_CUBE2/2 2, ICE_CUBE3/3 2, ICE_CUBE4/4 1", "", "spawners 9")]
	[InlineData("4", "9x9 ORDER, 25 moves, need 6,0,1 of 6,10,10, fish 0, cookies 0, stars 2500,6250,10000", "CELL_NORMAL 72, CELL_NUTELLA 9", "RANDOM 79, CHOCOLATE 2", "", "spawners 9")]
	[InlineData("5", "9x9 ORDER, 25 moves, need 1,2,3 of 10,10,10, fish 0, cookies 0, stars 2500,6250,10000", "CELL_NORMAL 81", "RANDOM 74, JAM 6, SPIDER 1", "", "spawners 9")]
	[InlineData("6", "9x9 ORDER, 30 moves, need 7,4 of 4,12, fish 0, cookies 0, stars 3000,7500,12000", "CELL_NORMAL 81", "RANDOM 76, CREAMCAKE_3/3 5", "", "spawners 9")]
	[InlineData("7", "9x9 ORDER, 22 moves, need 0,2,4 of 10,10,10, fish 0, cookies 0, stars 2200,5500,8800", "CELL_NORMAL 81", "RANDOM 81", "", "spawners 9")]
	[InlineData("8", "9x9 ICE_CREAM, 25 moves, need  of , fish 3, cookies 0, stars 2500,6250,10000", "CELL_NORMAL 74, CELL_ICE 7", "RANDOM 81", "", "fish 3, spawners 9")]
	[InlineData("9", "9x9 ORDER, 25 moves, need 6,3,5 of 12,12,12, fish 0, cookies 0, stars 2500,6250,10000", "CELL_NORMAL 73, CELL_NUTELLA 8", "RANDOM 79, NUTELLA 2", "NUTELLA_LOCK 3", "spawners 9")]
	[InlineData("10", "9x9 COOKIE, 30 moves, need  of , fish 0, cookies 15, stars 3000,7500,12000", "CELL_NORMAL 66, CELL_COOKIE 3, CELL_COOKIE1 12", "RANDOM 81", "", "spawners 9")]
	[InlineData("11", "9x9 ORDER, 25 moves, need 1,4,5 of 12,12,12, fish 0, cookies 0, stars 2500,6250,10000", "CELL_NORMAL 81", "RANDOM 81", "WIRE_LOCK 4", "spawners 9, start boosts 3")]
	[InlineData("12", "9x9 ORDER, 22 moves, need 2,0 of 15,15, fish 0, cookies 0, stars 2200,5500,8800", "CELL_NORMAL 81", "RANDOM 79, CANDYBAG 1, CANDYBAG:2 1", "", "spawners 9")]
	[InlineData("13", "9x9 ORDER, 25 moves, need 8,1 of 8,12, fish 0, cookies 0, stars 2500,6250,10000", "CELL_NORMAL 69, CELL_GREEN_JELLY 12", "RANDOM 81", "", "spawners 9")]
	[InlineData("14", "9x9 ORDER, 25 moves, need 9,3 of 3,12, fish 0, cookies 0, stars 2500,6250,10000", "CELL_NORMAL 81", "RANDOM 78, GIFT_BOX/3 3", "", "spawners 9")]
	[InlineData("15", "9x9 BOSS, 28 moves, need  of , fish 0, cookies 0, stars 2800,7000,11200", "CELL_NORMAL 68, CELL_GREEN_JELLY 5, CELL_RED_JELLY 8", "RANDOM 78, FAIRY 3", "", "spawners 9, save zones 18")]
	[InlineData("16", "9x9 ORDER, 22 moves, need 0,3 of 12,12, fish 0, cookies 0, stars 2200,5500,8800", "CELL_NORMAL 81", "RANDOM 81", "", "spawners 9, conveyors 8")]
	[InlineData("17", "9x9 ORDER, 22 moves, need 2,5 of 10,10, fish 0, cookies 0, stars 2200,5500,8800", "CELL_INVALID 1, CELL_NORMAL 80", "RANDOM 80", "", "ways 2, spawners 9")]
	[InlineData("18", "9x9 ORDER, 27 moves, need 0,1,2 of 9,9,9, fish 0, cookies 0, stars 2700,6750,10800", "CELL_NORMAL 81", "RANDOM 80, CHESIRE:6 1", "", "spawners 9")]
	[InlineData("19", "9x9 ORDER, 28 moves, need 0,1,2,3 of 10,10,10,10, fish 0, cookies 0, stars 2800,7000,11200", "CELL_NORMAL 81", "RANDOM 70, ICE_CUBE1/1 2, ICE_CUBE2/2 2, JAM 6, SPIDER 1", "", "spawners 9")]
	[InlineData("20", "9x9 ICE_CREAM, 28 moves, need  of , fish 2, cookies 0, stars 2800,7000,11200", "CELL_NORMAL 74, CELL_ICE 7", "RANDOM 81", "", "fish 2, spawners 9")]
	[InlineData("21", "9x9 ORDER, 24 moves, need 4,5 of 14,14, fish 0, cookies 0, stars 2400,6000,9600", "CELL_NORMAL 81", "RANDOM 81", "WIRE_LOCK 4", "spawners 9")]
	[InlineData("ev_1", "9x9 CHICKEN_RUN, 20 moves, need  of , fish 0, cookies 0, stars 2000,5000,8000", "CELL_NORMAL 55, CELL_CHICKEN_PATH 26", "RANDOM 78, CHICKEN 2, CHICKEN_TARGET 1", "", "spawners 9")]
	[InlineData("99", "9x9 ORDER, 20 moves, need  of , fish 0, cookies 0, stars 2000,5000,8000", "", "", "", "")]
	public void LevelFileLoadsWhatItHolds(string file, string target, string cells, string tiles, string upper, string pieces)
	{
		LevelInfo li = file.StartsWith("ev_")
			? LevelInfo.LoadFromJson(Resources.Load<TextAsset>("level/" + file).text)
			: LevelInfo.GetLevelInfo(int.Parse(file));
		LevelTarget t = li.m_LevelTarget;

		Assert.Equal(target, $"{li.m_Width}x{li.m_Height} {t.m_TargetType}, {t.m_Moves} moves, need {string.Join(",", t.m_TypeNeed)} of {string.Join(",", t.m_TypeQuantity)}, fish {t.m_IceCream}, cookies {t.m_Cookie}, stars {string.Join(",", t.m_StarScore)}");
		Assert.Equal(cells, Count(li.m_CellType, c => c.ToString()));
		Assert.All(new[] { li.m_TileType.Count, li.m_TileColor.Count, li.m_TileLevel.Count, li.m_UpperTileType.Count }, n => Assert.Equal(li.m_CellType.Count, n));
		Assert.Equal(tiles, Count(Enumerable.Range(0, li.m_TileType.Count).Where(i => li.m_TileType[i] != TileType.NONE).Select(i => (li.m_TileType[i], li.m_TileColor[i], li.m_TileLevel[i])),
			k => k.Item1 + (k.Item2 != 0 ? ":" + k.Item2 : "") + (k.Item3 != 0 ? "/" + k.Item3 : "")));
		Assert.Equal(upper, Count(li.m_UpperTileType.Where(u => u != UpperTileType.NONE), u => u.ToString()));
		var counts = new (string, int)[] { ("fish", li.m_FishLish.Count), ("ways", li.m_WayList.Count), ("spawners", li.m_SpawnerList.Count),
			("conveyors", li.m_ConvayorLIst.Count), ("save zones", li.m_SaveZoneList.Count), ("start boosts", li.m_StartBoostList.Count) };
		Assert.Equal(pieces, string.Join(", ", counts.Where(c => c.Item2 > 0).Select(c => c.Item1 + " " + c.Item2)));
		Assert.Equal(li.ToJson(), LevelInfo.LoadFromJson(li.ToJson()).ToJson());
	}
}
