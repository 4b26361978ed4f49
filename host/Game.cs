using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start, as the Unity player does it: the scenes and prefabs of the build, then "Boot".
/// Tests call the same entry.
/// </summary>
public static class Game
{
	/// <summary>Registers the scenes and the Resources prefabs with the engine; "PlayScene" may be the level editor's.</summary>
	public static void Register(bool editor = false)
	{
		Engine.RegisterScene("Boot", BootScene.Build);
		Engine.RegisterScene("LoadingScene", LoadingScene.Build);
		Engine.RegisterScene("ProgMap", () => MapScene.Build(false));
		Engine.RegisterScene("ProgMapEvent1", () => MapScene.Build(true));
		Engine.RegisterScene("PlayScene", () => PlayScene.Build(editor));
		Prefabs.Register();
	}

	/// <summary>
	/// A fresh engine with the random seed, then "Boot", which goes on to the map. The tools: the play
	/// test's flag is set before "Boot", as the editor's play test did; the stress test starts from
	/// "Boot"; a level to edit opens it in the level editor's "PlayScene", on its own, instead of the map.
	/// </summary>
	public static void Boot(int seed = 0, bool playtest = false, bool stress = false, int editLevel = 0)
	{
		Engine.Reset(seed);
		Refrigerator.Instance = null;
		Refrigerator.Instance.PlaytestEnabled = playtest;
		Register(editLevel > 0);
		Engine.LoadFirstScene("Boot");
		if (stress)
		{
			GameManager.Instance.StressTest();
			return;
		}
		if (editLevel > 0)
		{
			// The editor's scene is opened on its own: its board loads its textures itself.
			Refrigerator.Instance.LevelToPlay = editLevel;
			SceneManager.LoadScene("PlayScene");
			return;
		}
		// What the Boot scene's own script does: to the map through the loading screen.
		Refrigerator.Instance.PreviousScene = "Boot";
		Refrigerator.Instance.NextScene = "ProgMap";
		SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive);
	}
}
