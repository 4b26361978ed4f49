/// <summary>
/// A Facebook friend who does not play yet; id is the token an invite is sent to.
/// </summary>
public class InviteAbleFriend
{
	public string id;
	public string name;
}
