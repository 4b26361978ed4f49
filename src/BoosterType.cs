/// <summary>
/// The in-game boosters, numbered as UIIngame's booster ids: 1 one candy, 2 a row, 3 a column, 4 a
/// colour.
/// </summary>
public enum BoosterType
{
	BOOSTER_NONE = 0,
	BOOSTER_SINGLE = 1,
	BOOSTER_ROW = 2,
	BOOSTER_COLUMN = 3,
	BOOSTER_COLOR = 4
}
