// Stand-in for the rest of the Unity engine module the game uses: time, input, logging, the
// application, the screen and camera, PlayerPrefs, Resources, assets (textures, sprites,
// materials, fonts, audio), renderers, the Animator, yield instructions and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, Space = 32 }

	public enum RuntimePlatform { OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum TextureWrapMode { Clamp = 1 }

	public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

	public static class Time
	{
		static float s_TimeScale = 1f;
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
		/// <summary>A fixed step of 1/60 s of game time, scaled by timeScale.</summary>
		public static float deltaTime => Engine.FrameTime * s_TimeScale;
		public static float time => Engine.s_Time;
	}

	/// <summary>Mouse, touch and keys as the host sets them for each frame.</summary>
	public static class Input
	{
		internal static Vector3 s_MousePosition;
		internal static bool s_ButtonHeld;
		static bool s_ButtonPrev, s_ButtonNow;
		static readonly HashSet<KeyCode> s_KeysPrev = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysNow = new HashSet<KeyCode>();

		internal static void Clear()
		{
			s_MousePosition = Vector3.zero;
			s_ButtonHeld = s_ButtonPrev = s_ButtonNow = false;
			s_KeysPrev.Clear();
			s_KeysNow.Clear();
		}

		internal static void BeginFrame(HashSet<KeyCode> pressed)
		{
			s_ButtonPrev = s_ButtonNow;
			s_ButtonNow = s_ButtonHeld;
			s_KeysPrev.Clear();
			s_KeysPrev.UnionWith(s_KeysNow);
			s_KeysNow.Clear();
			s_KeysNow.UnionWith(pressed);
		}

		public static Vector3 mousePosition => s_MousePosition;
		/// <summary>
		/// Only button 0 is tracked, so other buttons never report down or up, while Unity reports
		/// the right and middle buttons as well.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && s_ButtonNow && !s_ButtonPrev;
		public static bool GetMouseButtonUp(int button) => button == 0 && !s_ButtonNow && s_ButtonPrev;
		public static bool GetKeyDown(KeyCode key) => s_KeysNow.Contains(key) && !s_KeysPrev.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !s_KeysNow.Contains(key) && s_KeysPrev.Contains(key);
		public static bool GetKey(KeyCode key) => s_KeysNow.Contains(key);
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.WriteLog(message?.ToString() ?? "Null");
		/// <summary>
		/// Errors go to the same log as Log with no mark of their level, whereas Unity logs them as
		/// errors.
		/// </summary>
		public static void LogError(object message) => Engine.WriteLog(message?.ToString() ?? "Null");
	}

	public static class Application
	{
		/// <summary>A player platform, never an editor.</summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		/// <summary>
		/// The URL is only written to the log; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Engine.WriteLog("OpenURL: " + url);
		public static void Quit() => Engine.QuitRequested = true;
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 720 by 1280, while Unity reports the size of the running window or
		/// screen.
		/// </summary>
		public static int width => 720;
		public static int height => 1280;
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	/// <summary>Saved values in a JSON file: the path in UNITY_PLAYERPREFS, else playerprefs.json in the working folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Values;

		static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.json");

		internal static void Reload() => s_Values = null;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return s_Values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			// Each change is written to the file at once, where Unity keeps changes in memory
			// until Save or quit.
			Save();
		}

		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);

		public static int GetInt(string key, int defaultValue = 0)
			=> Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;

		public static string GetString(string key, string defaultValue = "")
			=> Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		/// <summary>The saved values, for the host's listing.</summary>
		internal static IEnumerable<KeyValuePair<string, JsonElement>> All => Values.OrderBy(kv => kv.Key, StringComparer.Ordinal);
	}

	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text); }
		public string text => System.Text.Encoding.UTF8.GetString(m_Bytes);
		public byte[] bytes => m_Bytes;
	}

	public static class Resources
	{
		/// <summary>A GameObject from a prefab the host registered, else a TextAsset from a file under Resources.</summary>
		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				GameObject go = Engine.LoadPrefab(path);
				if (go != null || type == typeof(GameObject)) return go;
			}
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				string file = FindFile(path);
				if (file == null) return null;
				return new TextAsset { m_Bytes = File.ReadAllBytes(file), name = Path.GetFileNameWithoutExtension(file) };
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		static string FindFile(string path)
		{
			string dir = Path.Combine(Engine.ResourcesRoot, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(path);
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem || Path.GetFileName(f) == stem);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			// The operation is already complete when returned, while Unity's unloading finishes
			// over later frames.
			op.Complete();
			return op;
		}
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public int width => m_Width;
		public int height => m_Height;
		public TextureWrapMode wrapMode { get; set; }
	}

	/// <summary>A texture whose pixels are blank; only its size is read from image data.</summary>
	public class Texture2D : Texture
	{
		Color[] m_Pixels = new Color[0];

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			Resize(width, height);
		}

		internal void Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[width * height];
		}

		public Color[] GetPixels() => (Color[])m_Pixels.Clone();

		public void SetPixels(Color[] colors)
		{
			if (colors.Length == m_Pixels.Length) m_Pixels = (Color[])colors.Clone();
		}

		/// <summary>
		/// Nothing is uploaded here; in Unity, Apply sends the pixels to the GPU.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
	}

	public static class ImageConversion
	{
		/// <summary>Reads the size of a PNG; the pixels stay blank. Other data is refused.</summary>
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			// Unity also decodes JPG data, which is refused here.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			tex.Resize(w, h);
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
			=> new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader; Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
	}

	public class Font : Object { }

	public class AudioClip : Object { }

	/// <summary>Plays nothing; it only records what it would play.</summary>
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public AudioClip clip;
		public bool playOnAwake = true;
		bool m_Playing;
		public bool isPlaying => m_Playing;
		/// <summary>
		/// isPlaying stays true until Stop, while in Unity it turns false when a clip that does not
		/// loop ends.
		/// </summary>
		public void Play() => m_Playing = true;
		public void Stop() => m_Playing = false;
		/// <summary>
		/// Nothing is played, where Unity creates a temporary object that plays the clip.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		readonly Vector3[] m_Positions = new Vector3[2];
		/// <summary>
		/// Colors and widths are ignored; Unity applies them to the drawn line.
		/// </summary>
		public void SetColors(Color start, Color end) { }
		public void SetWidth(float start, float end) { }
		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
	}

	public class Camera : Behaviour
	{
		internal static Camera s_Main;
		public float orthographicSize = 6.4f;

		/// <summary>The first enabled camera of the loaded scenes.</summary>
		public static Camera main
		{
			get
			{
				// The MainCamera tag is not checked, while Unity's main is the first enabled
				// camera tagged MainCamera.
				if (s_Main && s_Main.isActiveAndEnabled) return s_Main;
				s_Main = Engine.FindAll<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);
				return s_Main;
			}
		}

		/// <summary>
		/// The camera is treated as orthographic and unrotated, whereas Unity's conversions use its
		/// projection and rotation.
		/// </summary>
		float PixelsPerUnit => Screen.height / (2f * orthographicSize);

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), Vector3.forward);
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_Normalized;
		public bool IsName(string name) => m_Name == name;
		public float normalizedTime => m_Normalized;
	}

	/// <summary>
	/// Parameters and states; with a controller from Engine.SetController, triggers lead to states,
	/// states end after their length, and a state's event is called on the object's scripts.
	/// </summary>
	public class Animator : Behaviour
	{
		internal Engine.State[] m_States;
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();
		string m_State = "";
		float m_StateTime;
		bool m_EventFired;

		Engine.State Current => m_States?.FirstOrDefault(s => s.Name == m_State);

		internal void ResetToEntry()
		{
			m_Triggers.Clear();
			EnterState(m_States != null && m_States.Length > 0 ? m_States[0].Name : "", 0f);
		}

		void EnterState(string name, float normalized)
		{
			m_State = name;
			Engine.State s = Current;
			m_StateTime = normalized * (s?.Length ?? 1f);
			m_EventFired = false;
		}

		internal void Tick(float dt)
		{
			if (m_States != null)
			{
				foreach (string t in m_Triggers.ToArray())
				{
					Engine.State target = m_States.FirstOrDefault(s => s.Trigger == t);
					if (target != null)
					{
						m_Triggers.Remove(t);
						EnterState(target.Name, 0f);
						break;
					}
				}
			}
			m_StateTime += dt;
			Engine.State cur = Current;
			if (cur != null && !m_EventFired && m_StateTime >= cur.Length)
			{
				m_EventFired = true;
				string evt = cur.Event;
				if (cur.Next != null) EnterState(cur.Next, 0f);
				if (evt != null) gameObject.SendMessage(evt);
			}
		}

		public void Play(string stateName) => Play(stateName, 0, 0f);
		public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
		public void Play(string stateName, int layer, float normalizedTime) => EnterState(stateName, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			float length = Current?.Length ?? 1f;
			return new AnimatorStateInfo { m_Name = m_State, m_Normalized = length > 0 ? m_StateTime / length : 1f };
		}

		public void SetTrigger(string name)
		{
			m_Params[name] = true;
			m_Triggers.Add(name);
		}

		public void SetBool(string name, bool value) => m_Params[name] = value;
		public void SetFloat(string name, float value) => m_Params[name] = value;
		public void SetInteger(string name, int value) => m_Params[name] = value;
		public bool GetBool(string name) => m_Params.TryGetValue(name, out object v) && v is bool b && b;
		/// <summary>Whether the trigger was set and not yet used by a transition.</summary>
		internal bool HasTrigger(string name) => m_Triggers.Contains(name);
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		bool m_Done;
		public bool isDone => m_Done;
		public float progress => m_Done ? 1f : m_Progress;
		public bool allowSceneActivation { get; set; } = true;
		internal void Complete() { m_Done = true; m_Progress = 1f; }
	}

	/// <summary>
	/// Fetches http://host/path from the replacement folder www/host/path beside the program; it is
	/// done one frame later, with an error when there is no such file.
	/// </summary>
	public class WWW : CustomYieldInstruction
	{
		readonly int m_ReadyFrame;
		readonly string m_Text;
		readonly string m_Error;

		public WWW(string url)
		{
			this.url = url;
			m_ReadyFrame = Engine.FrameCount + 1;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { m_Error = "Malformed URL"; return; }
			string root = Environment.GetEnvironmentVariable("UNITY_WWW_ROOT") ?? Path.Combine(AppContext.BaseDirectory, "www");
			string file = Path.Combine(root, uri.Host, uri.AbsolutePath.TrimStart('/'));
			if (File.Exists(file)) m_Text = File.ReadAllText(file);
			else m_Error = "404 Not Found";
		}

		public string url { get; }
		public bool isDone => Engine.FrameCount >= m_ReadyFrame;
		public override bool keepWaiting => !isDone;
		public string error => isDone ? m_Error : null;
		public string text => isDone && m_Error == null ? m_Text : "";
	}
}
