/// <summary>
/// A horizontal run: count squares from (row, col) to the right.
/// </summary>
public class Row
{
	public int row;
	public int col;
	public int count;
}
