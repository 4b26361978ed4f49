/// <summary>
/// The ground of a board square. Values are stored in the level files, so members are only ever
/// added at the end.
/// </summary>
public enum CellType
{
    CELL_INVALID,
    CELL_NORMAL,
    CELL_ICE,
    CELL_GREEN_JELLY,
    CELL_RED_JELLY,
    CELL_COOKIE,
    CELL_COOKIE1,
    CELL_NUTELLA,
    CELL_RANDOM,
    CELL_CHICKEN_PATH,
    BLOCK
}
