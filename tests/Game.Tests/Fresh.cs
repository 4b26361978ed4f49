using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test: a fixed random seed and its own PlayerPrefs, analytics,
/// notification, Facebook and game server files in a new folder, logged in to no account.
/// </summary>
public abstract class Fresh : IDisposable
{
	protected readonly string m_Dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
	readonly string m_Resources = Engine.ResourcesRoot;

	protected Fresh()
	{
		Directory.CreateDirectory(m_Dir);
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(m_Dir, "prefs.json"));
		Environment.SetEnvironmentVariable("VELSAZO_ANALYTICS", Path.Combine(m_Dir, "analytics.csv"));
		Environment.SetEnvironmentVariable("VELSAZO_NOTIFICATIONS", Path.Combine(m_Dir, "notifications.json"));
		Environment.SetEnvironmentVariable("FACEBOOK_DATA", Path.Combine(m_Dir, "facebook"));
		Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
		Environment.SetEnvironmentVariable("GAMESERVER_DATA", Path.Combine(m_Dir, "gameserver"));
		Engine.Echo = false;
		Engine.Reset(7);
		Refrigerator.Instance = null;
	}

	public void Dispose()
	{
		Engine.Reset(7);
		Engine.ResourcesRoot = m_Resources;
		Directory.Delete(m_Dir, true);
	}
}
