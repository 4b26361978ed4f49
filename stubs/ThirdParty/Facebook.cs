// Stand-in for the Facebook SDK for Unity (Facebook.Unity), sign-in part: it logs in as the local
// account of Data/facebook.json next to the build output (the user FACEBOOK_USER names, else the
// file's "me") and grants the permissions asked; the Graph API answers the account, its friends who
// play, its invitable friends and its app requests; app requests are kept in per-player inboxes on
// disk; each user's picture is written there as a blank placeholder PNG whose file URL the answers
// give; shares are logged. Files go to the folder FACEBOOK_DATA names, else "facebook" in the working
// folder. Answers come a frame later, as from the network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, DELETE }

	public interface ILoginResult : IResult { }

	public interface IAppRequestResult : IResult { }

	public interface IShareResult : IResult { }

	public interface IGraphResult : IResult
	{
		string RawResult { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; set; }
		public List<string> Permissions { get; set; }
	}

	public static class FB
	{
		sealed class Result : ILoginResult, IAppRequestResult, IShareResult, IGraphResult
		{
			public string RawResult { get; set; }
		}

		sealed class User
		{
			public string id { get; set; }
			public string name { get; set; }
			public List<string> friends { get; set; } = new List<string>();
			public List<User> invitable { get; set; } = new List<User>();
		}

		sealed class Accounts
		{
			public string me { get; set; }
			public List<User> users { get; set; }
		}

		sealed class Runner : MonoBehaviour { }

		static Runner s_Runner;

		const string PlaceholderPng = "iVBORw0KGgoAAAANSUhEUgAAADIAAAAyCAAAAAA7VNdtAAAAGUlEQVR42u3BAQ0AAADCoPdPbQ8HFAAA/wYJ9gABXNX+6AAAAABJRU5ErkJggg==";

		static string DataDir
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("FACEBOOK_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "facebook");
				Directory.CreateDirectory(Path.Combine(dir, "inbox"));
				Directory.CreateDirectory(Path.Combine(dir, "pictures"));
				return dir;
			}
		}

		static string SessionPath => Path.Combine(DataDir, "session.json");

		static Accounts Data => JsonSerializer.Deserialize<Accounts>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "facebook.json")));

		static User Find(string id) => Data.users.FirstOrDefault(u => u.id == id);

		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		/// <summary>Restores the session a previous login left on disk.</summary>
		public static void Init(InitDelegate onInitComplete = null)
		{
			AccessToken.CurrentAccessToken = File.Exists(SessionPath) ? JsonSerializer.Deserialize<AccessToken>(File.ReadAllText(SessionPath)) : null;
			Later(() => onInitComplete?.Invoke());
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);

		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Later(() =>
			{
				AccessToken token = AccessToken.CurrentAccessToken ?? new AccessToken
				{
					UserId = Environment.GetEnvironmentVariable("FACEBOOK_USER") ?? Data.me,
					Permissions = new List<string>(),
				};
				token.Permissions = token.Permissions.Union(permissions ?? new string[0]).ToList();
				AccessToken.CurrentAccessToken = token;
				File.WriteAllText(SessionPath, JsonSerializer.Serialize(token));
				Debug.Log("Facebook: logged in as " + token.UserId + " with " + string.Join(", ", token.Permissions));
				callback?.Invoke(new Result());
			});
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			File.Delete(SessionPath);
		}

		/// <summary>Answers "me", "me/friends", "me/invitable_friends" and "me/apprequests"; DELETE of a request id removes it from the inbox.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			string me = AccessToken.CurrentAccessToken?.UserId;
			string path = query.Split('?')[0].Trim('/');
			JsonNode answer;
			if (me == null) answer = Error("no user is logged in");
			else if (method == HttpMethod.DELETE)
			{
				JsonArray inbox = Inbox(me);
				JsonNode rq = inbox.FirstOrDefault(r => (string)r["id"] == path);
				inbox.Remove(rq);
				File.WriteAllText(InboxPath(me), inbox.ToJsonString());
				answer = new JsonObject { ["success"] = rq != null };
			}
			else if (path == "me") answer = Person(Find(me));
			else if (path == "me/friends") answer = List(Find(me).friends.Select(Find).Where(u => u != null));
			else if (path == "me/invitable_friends") answer = List(Find(me).invitable);
			else if (path == "me/apprequests") answer = new JsonObject { ["data"] = Inbox(me) };
			else answer = Error("unsupported query " + query);
			Later(() => callback?.Invoke(new Result { RawResult = answer.ToJsonString() }));
		}

		/// <summary>Puts one request for each recipient in that recipient's inbox.</summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			User me = Find(AccessToken.CurrentAccessToken.UserId);
			foreach (string id in to ?? new string[0])
			{
				JsonArray inbox = Inbox(id);
				inbox.Add(new JsonObject
				{
					["id"] = Guid.NewGuid().ToString("N"),
					["from"] = new JsonObject { ["id"] = me.id, ["name"] = me.name },
					["message"] = message,
					["data"] = data,
				});
				File.WriteAllText(InboxPath(id), inbox.ToJsonString());
				Debug.Log("Facebook: request \"" + data + "\" sent to " + id);
			}
			Later(() => callback?.Invoke(new Result()));
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			Debug.Log("Facebook: shared " + contentURL + " \"" + contentTitle + "\" " + contentDescription);
			Later(() => callback?.Invoke(new Result()));
		}

		static string InboxPath(string id) => Path.Combine(DataDir, "inbox", id + ".json");

		static JsonArray Inbox(string id) => File.Exists(InboxPath(id)) ? JsonNode.Parse(File.ReadAllText(InboxPath(id))).AsArray() : new JsonArray();

		static JsonNode Error(string message) => new JsonObject { ["error"] = new JsonObject { ["message"] = message } };

		static JsonNode List(IEnumerable<User> users) => new JsonObject { ["data"] = new JsonArray(users.Select(Person).ToArray()) };

		/// <summary>A user with the URL of a picture file on this machine, written as a blank placeholder.</summary>
		static JsonNode Person(User user)
		{
			string picture = Path.Combine(DataDir, "pictures", user.id + ".png");
			if (!File.Exists(picture)) File.WriteAllBytes(picture, Convert.FromBase64String(PlaceholderPng));
			return new JsonObject
			{
				["id"] = user.id,
				["name"] = user.name,
				["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = new Uri(picture).AbsoluteUri, ["width"] = 50, ["height"] = 50 } },
			};
		}

		static void Later(Action answer)
		{
			if (!s_Runner)
			{
				GameObject go = new GameObject("~Facebook");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<Runner>();
			}
			s_Runner.StartCoroutine(Answer(answer));
		}

		static IEnumerator Answer(Action answer)
		{
			yield return null;
			answer();
		}
	}
}
