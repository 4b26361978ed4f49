/// <summary>
/// A start-boost cell: type 1 to 3 as StartBoost.SetType takes it, direction 0 to 3 toward the
/// second cell (0 col-1, 1 row-1, 2 col+1, 3 row+1).
/// </summary>
public class StartBoostInfo
{
	public int row;
	public int col;
	public int type;
	public int direction;
}
