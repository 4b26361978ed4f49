/// <summary>
/// An app request in the player's Facebook inbox: data is "SendLive" or "AskLive", from and fromName
/// are the sender's id and name, id is the request's own, by which it is deleted once answered.
/// </summary>
public class Request
{
	public string id;
	public string data;
	public string from;
	public string fromName;
}
