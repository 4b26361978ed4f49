// Stand-in for the game's own server, reached with the requests the game's RequestID enum names (by
// their number): player profiles (level reached, scores per level) are kept on disk, one JSON file
// per player id in the folder GAMESERVER_DATA names (else "gameserver" in the working folder), over
// the friends' profiles described in Data/gameserver.json next to the build output. It answers at once.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class GameServer
{
	// The numbers of RequestID.RQ_SAVEPROFILE, RQ_GETPROFILE and RQ_GETFRIEND_PROFILE.
	const int SaveProfile = 2, GetProfile = 3, GetFriendProfile = 5;

	/// <summary>
	/// Save: stores data as the profile of id. Get: answers the profile of id, or "" when there is
	/// none. Friend profiles: data is a JSON list of ids; answers the list of their profiles.
	/// </summary>
	public static void Send(int request, string id, string data, Action<string> onResponse)
	{
		string answer = "";
		if (request == SaveProfile) File.WriteAllText(ProfilePath(id), data);
		else if (request == GetProfile) answer = Profile(id) ?? "";
		else if (request == GetFriendProfile) answer = "[" + string.Join(",", JsonSerializer.Deserialize<string[]>(data).Select(Profile).Where(p => p != null)) + "]";
		else Debug.Log("GameServer: request " + request + " is not served");
		onResponse?.Invoke(answer);
	}

	static string ProfilePath(string id)
	{
		string dir = Environment.GetEnvironmentVariable("GAMESERVER_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "gameserver");
		Directory.CreateDirectory(dir);
		return Path.Combine(dir, id + ".json");
	}

	static string Profile(string id)
	{
		if (File.Exists(ProfilePath(id))) return File.ReadAllText(ProfilePath(id));
		JsonNode seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "gameserver.json")))[id];
		return seed?.ToJsonString();
	}
}
