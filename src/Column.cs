/// <summary>
/// A vertical run: count squares from (row, col) downwards.
/// </summary>
public class Column
{
	public int row;
	public int col;
	public int count;
}
