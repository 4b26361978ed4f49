/// <summary>
/// One end of a way: tiles leave the exit (isout) of an id into the entry of the same id.
/// </summary>
public class WayInfo
{
	public int row;
	public int col;
	public int id;
	public bool isout;
	public bool visible;
}
