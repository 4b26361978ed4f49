/// <summary>
/// Parameters of one analytics event, serialized by LitJson with these field names as keys.
/// </summary>
public class UsePreboosterParams
{
	public int level;
	public int tryCount;
	public int preBoostID;
}
