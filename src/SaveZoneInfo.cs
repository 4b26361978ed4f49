/// <summary>
/// A cell where a fairy leaves the board.
/// </summary>
public class SaveZoneInfo
{
	public int row;
	public int col;
}
