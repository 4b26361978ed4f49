/// <summary>
/// Parameters of one analytics event, serialized by LitJson with these field names as keys.
/// </summary>
public class BuyGoldParams
{
	public int amount;
	public int total;
}
