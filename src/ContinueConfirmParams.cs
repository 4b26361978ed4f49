/// <summary>
/// Parameters of one analytics event, serialized by LitJson with these field names as keys.
/// </summary>
public class ContinueConfirmParams
{
	public int level;
	public int tryCount;
	public bool result;
}
