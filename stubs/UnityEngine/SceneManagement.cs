// Stand-in for UnityEngine.SceneManagement: scenes are built by functions the host registers by name
// (Engine.RegisterScene). Loads complete on the next frame; async loads hold at 0.9 until activation.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly int m_Handle;
		readonly string m_Name;

		internal Scene(Engine.SceneData data) { m_Handle = data.Handle; m_Name = data.Name; }
		internal Scene(string name) { m_Handle = 0; m_Name = name; }

		internal int handle => m_Handle;
		public string name => m_Name ?? "";
		public bool isLoaded => m_Handle != 0 && Engine.IsLoaded(m_Handle);
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => Engine.ActiveScene;
		public static Scene GetSceneByName(string name) => Engine.GetSceneByName(name);
		public static bool SetActiveScene(Scene scene) => Engine.SetActive(scene);
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueSceneOp(sceneName, mode == LoadSceneMode.Additive, false, false);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.QueueSceneOp(sceneName, mode == LoadSceneMode.Additive, false, true);

		/// <summary>Destroys that scene's objects on the next frame; a scene that is not loaded gives a finished operation.</summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.QueueSceneOp(sceneName, false, true, true);
	}
}
