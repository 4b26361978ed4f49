/// <summary>
/// Parameters of one analytics event, serialized by LitJson with these field names as keys.
/// </summary>
public class UseBoostParams
{
	public int level;
	public int tryCount;
	public int boostID;
}
