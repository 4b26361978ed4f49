/// <summary>
/// A Facebook friend who plays: id is the Facebook id, profile the friend's progress from the game
/// server (null until it is loaded).
/// </summary>
public class Friend
{
	public string id;
	public string name;
	public PlayerProfile profile;
}
