/// <summary>
/// One conveyor cell. prev and next are directions: 1 col-1, 2 row-1, 3 col+1, 4 row+1.
/// </summary>
public class ConvayorInfo
{
	public int row;
	public int col;
	public int prev;
	public int next;
}
