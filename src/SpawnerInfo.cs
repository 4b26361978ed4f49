/// <summary>
/// A cell where new tiles enter; id picks the drop rule of the spawner (see DropRule).
/// </summary>
public class SpawnerInfo
{
	public int row;
	public int col;
	public int id;
}
