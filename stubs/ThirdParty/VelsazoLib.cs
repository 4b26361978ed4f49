// Stand-in for the publisher's native library VelsazoLib (global namespace): analytics events
// appended to a CSV file in the export layout UIAnalysis reads, local notifications kept in a JSON
// file, purchases handed to the game's IAPManager and granted on success, shares, exit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;

public class VelsazoLib
{
	public const int RESPONSE_CODE_SHARE_FACEBOOK_SUCCESS = 1;
	public const int RESPONSE_CODE_SHARE_FACEBOOK_ERROR = 2;

	const string CsvHeader = "Timestamp,Session Index,Event,Description,Version,Platform,Device,User ID,Params";

	sealed class Notification
	{
		public int id { get; set; }
		public string title { get; set; }
		public string message { get; set; }
		public string fireTime { get; set; }
	}

	static VelsazoLib s_Instance;

	public static VelsazoLib Instance => s_Instance ?? (s_Instance = new VelsazoLib());

	/// <summary>The analytics file: the path in VELSAZO_ANALYTICS, else analytics.csv in the working folder.</summary>
	static string AnalyticsPath => Environment.GetEnvironmentVariable("VELSAZO_ANALYTICS") ?? Path.Combine(Directory.GetCurrentDirectory(), "analytics.csv");

	/// <summary>The notification list: the path in VELSAZO_NOTIFICATIONS, else notifications.json in the working folder.</summary>
	static string NotificationsPath => Environment.GetEnvironmentVariable("VELSAZO_NOTIFICATIONS") ?? Path.Combine(Directory.GetCurrentDirectory(), "notifications.json");

	/// <summary>Appends one row: the event name in column 2, "{_params:json}" in column 8.</summary>
	public void PushFlurryEvent(string eventName, string paramsJson)
	{
		string[] cells =
		{
			DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), "1", eventName, "-", "1.0",
			Application.platform.ToString(), "-", "local", "{_params:" + paramsJson + "}",
		};
		string path = AnalyticsPath;
		string header = File.Exists(path) ? "" : CsvHeader + "\n";
		File.AppendAllText(path, header + string.Join(",", cells.Select(CsvCell)) + "\n");
	}

	static string CsvCell(string value)
	{
		if (string.IsNullOrEmpty(value)) return "-";
		return value.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
	}

	public void BuyIAPItem(string productId) => CallGame("IAPManager", "BuyProductID", productId);

	/// <summary>Grants the coins of a bought "...coinpackN" (GlobalConfig.IAP_PackN) and raises "IAPBuySucess".</summary>
	public void OnBuySuccessfull(string productId)
	{
		Match m = Regex.Match(productId ?? "", @"coinpack(\d+)$");
		object pack = m.Success ? GameType("GlobalConfig")?.GetField("IAP_Pack" + m.Groups[1].Value)?.GetValue(null) : null;
		if (!(pack is int amount))
		{
			Debug.Log("VelsazoLib: unknown product " + productId);
			return;
		}
		CallGame("GameManager", "AddCoin", amount);
		if (CallGame("GameManager", "GetCoin") is int total) CallGame("EventTracker", "BuyGold", amount, total);
		Debug.Log("VelsazoLib: bought " + productId + ", " + amount + " coins");
		CallGame("EventManager", "TriggerEvent", "IAPBuySucess");
	}

	/// <summary>Schedules a local notification, replacing any with the same id.</summary>
	public void PushNotification(int id, string title, string message, int seconds)
	{
		List<Notification> list = LoadNotifications();
		list.RemoveAll(n => n.id == id);
		DateTime fire = DateTime.Now.AddSeconds(seconds);
		list.Add(new Notification { id = id, title = title, message = message, fireTime = fire.ToString("s", CultureInfo.InvariantCulture) });
		SaveNotifications(list);
		Debug.Log("Notification " + id + " scheduled for " + fire.ToString("s", CultureInfo.InvariantCulture) + ": " + title + " - " + message);
	}

	public void RemoveNotificationByID(int id)
	{
		List<Notification> list = LoadNotifications();
		int removed = list.RemoveAll(n => n.id == id);
		SaveNotifications(list);
		Debug.Log("Notification " + id + (removed > 0 ? " removed" : " not scheduled"));
	}

	static List<Notification> LoadNotifications()
	{
		string path = NotificationsPath;
		return File.Exists(path) ? JsonSerializer.Deserialize<List<Notification>>(File.ReadAllText(path)) : new List<Notification>();
	}

	static void SaveNotifications(List<Notification> list)
		=> File.WriteAllText(NotificationsPath, JsonSerializer.Serialize(list.OrderBy(n => n.id), new JsonSerializerOptions { WriteIndented = true }));

	public void Share(string url, string hashtag, Action<int, string> callback)
	{
		Debug.Log("Shared " + url + " " + hashtag);
		callback?.Invoke(RESPONSE_CODE_SHARE_FACEBOOK_SUCCESS, "success");
	}

	public void ReadyToExitGame() => Application.Quit();

	// The game's assembly is not referenced here: its types are found by name among the loaded ones.

	static Type GameType(string name) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

	/// <summary>Calls a static method of a game type, or an instance method on its static Instance.</summary>
	static object CallGame(string typeName, string method, params object[] args)
	{
		Type type = GameType(typeName);
		MethodInfo m = type?.GetMethod(method, args.Select(a => a.GetType()).ToArray());
		object target = m == null || m.IsStatic ? null : type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
		if (m == null || (!m.IsStatic && (target == null || (target is UnityEngine.Object o && !o))))
		{
			Debug.Log("VelsazoLib: " + typeName + "." + method + " is not available");
			return null;
		}
		return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
	}
}
