using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start, as the Unity player does it: the scenes and prefabs of the build, then "Boot".
/// Tests call the same entry.
/// </summary>
public static class Game
{
	/// <summary>Registers the scenes and the Resources prefabs with the engine.</summary>
	public static void Register()
	{
		Engine.RegisterScene("Boot", BootScene.Build);
		Engine.RegisterScene("LoadingScene", LoadingScene.Build);
		Engine.RegisterScene("ProgMap", () => MapScene.Build(false));
		Engine.RegisterScene("ProgMapEvent1", () => MapScene.Build(true));
		Engine.RegisterScene("PlayScene", PlayScene.Build);
		Prefabs.Register();
	}

	/// <summary>A fresh engine with the random seed, then "Boot", which goes on to the map.</summary>
	public static void Boot(int seed = 0)
	{
		Engine.Reset(seed);
		Refrigerator.Instance = null;
		Register();
		Engine.LoadFirstScene("Boot");
		// What the Boot scene's own script does: to the map through the loading screen.
		Refrigerator.Instance.PreviousScene = "Boot";
		Refrigerator.Instance.NextScene = "ProgMap";
		SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive);
	}
}
