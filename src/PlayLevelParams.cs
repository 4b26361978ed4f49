/// <summary>
/// Parameters of one analytics event, serialized by LitJson with these field names as keys.
/// </summary>
public class PlayLevelParams
{
	public int level;
	public int tryCount;
}
