/// <summary>
/// A fish of width x height cells whose top-left cell is (row, col).
/// </summary>
public class FishInfo
{
	public int row;
	public int col;
	public int width;
	public int height;
}
