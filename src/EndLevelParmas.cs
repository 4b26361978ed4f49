/// <summary>
/// Parameters of one analytics event, serialized by LitJson with these field names as keys.
/// </summary>
public class EndLevelParmas
{
	public int level;
	public int tryCount;
	public int result;
	public int moveLeft;
	public bool continued;
	public int[] preBoostUsed;
	public int[] boostUsed;
}
