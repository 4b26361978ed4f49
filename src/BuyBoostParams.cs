/// <summary>
/// Parameters of one analytics event, serialized by LitJson with these field names as keys.
/// </summary>
public class BuyBoostParams
{
	public int boostID;
}
