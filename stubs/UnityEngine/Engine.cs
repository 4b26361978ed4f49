// Stand-in for the Unity player loop. Engine is the one class Unity does not have: it lets the host
// and the tests register scenes and prefabs, step frames, set input and read what is on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>One animator state of a small controller, as the Unity asset would hold it.</summary>
		public sealed class State
		{
			public string Name;
			public float Length = 1f;
			/// <summary>A trigger that leads to this state from any other.</summary>
			public string Trigger;
			/// <summary>A method called on the object's scripts when the state ends.</summary>
			public string Event;
			/// <summary>The state that follows when this one ends; null stays.</summary>
			public string Next;

			public State(string name, float length = 1f, string trigger = null, string evt = null, string next = null)
			{
				Name = name; Length = length; Trigger = trigger; Event = evt; Next = next;
			}
		}

		internal sealed class SceneData
		{
			public int Handle;
			public string Name;
			public bool Loaded;
		}

		sealed class SceneOp
		{
			public string Name;
			public bool Additive;
			public bool Unload;
			public AsyncOperation Op;
		}

		sealed class Messages
		{
			/// <summary>
			/// Only these seven messages are ever sent; FixedUpdate, OnGUI, OnApplicationQuit, the
			/// collision and trigger callbacks and the other Unity messages are never called here.
			/// </summary>
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
		}

		public const float FrameTime = 1f / 60f;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_TimedDestroy = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static readonly List<SceneData> s_Scenes = new List<SceneData>();
		static readonly List<SceneOp> s_SceneOps = new List<SceneOp>();
		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
		static readonly List<Button> s_Clicks = new List<Button>();
		static readonly HashSet<KeyCode> s_KeysToPress = new HashSet<KeyCode>();
		static List<Behaviour> s_Deferred;
		static SceneData s_Building;
		static SceneData s_Active;
		static SceneData s_DontDestroy;
		static int s_NextHandle = 1;
		static int s_Frame;
		static long s_WaitSeq;
		static long s_EndOfFrameSeq;

		/// <summary>Every line the game logged, in order.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Every exception the game threw in a message or coroutine, as Unity logs them.</summary>
		public static readonly List<string> Errors = new List<string>();
		/// <summary>Whether the log is also printed to standard output.</summary>
		public static bool Echo = true;
		/// <summary>Set when the game asks to quit.</summary>
		public static bool QuitRequested;
		/// <summary>The folder the Resources files are read from.</summary>
		public static string ResourcesRoot = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static bool BuildingAsset;
		internal static float s_Time;
		internal static int FrameCount => s_Frame;

		/// <summary>Clears every object, scene, prefab, timer and input, and seeds Random.</summary>
		public static void Reset(int seed = 0)
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_TimedDestroy.Clear();
			s_SceneBuilders.Clear();
			s_PrefabBuilders.Clear();
			s_Prefabs.Clear();
			s_Scenes.Clear();
			s_SceneOps.Clear();
			s_Clicks.Clear();
			s_KeysToPress.Clear();
			s_Deferred = null;
			s_Building = null;
			s_Frame = 0;
			s_Time = 0;
			Time.timeScale = 1f;
			Log.Clear();
			Errors.Clear();
			QuitRequested = false;
			Input.Clear();
			EventSystem.s_PointerOver = false;
			EventSystem.current = null;
			Camera.s_Main = null;
			PlayerPrefs.Reload();
			UnityEngine.Purchasing.UnityPurchasing.s_ApproveNext = false;
			Random.InitState(seed);
			s_DontDestroy = new SceneData { Handle = -1, Name = "DontDestroyOnLoad", Loaded = true };
			s_Active = null;
		}

		static Engine()
		{
			s_DontDestroy = new SceneData { Handle = -1, Name = "DontDestroyOnLoad", Loaded = true };
		}

		// ---------------------------------------------------------------- registration

		public static void RegisterScene(string name, Action build) => s_SceneBuilders[name] = build;

		/// <summary>Registers a prefab served by Resources.Load under this path; it is built once, on first use.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			s_PrefabBuilders[path] = build;
			s_Prefabs.Remove(path);
		}

		/// <summary>Builds an asset: an object tree that belongs to no scene and never wakes or updates.</summary>
		public static GameObject MakePrefab(Func<GameObject> build)
		{
			bool was = BuildingAsset;
			BuildingAsset = true;
			try { return build(); }
			finally { BuildingAsset = was; }
		}

		internal static GameObject LoadPrefab(string path)
		{
			if (s_Prefabs.TryGetValue(path, out GameObject go)) return go;
			if (!s_PrefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
			go = MakePrefab(build);
			s_Prefabs[path] = go;
			return go;
		}

		/// <summary>Sets up an animator's controller: the first state is the entry state.</summary>
		public static void SetController(Animator animator, params State[] states)
		{
			animator.m_States = states;
			animator.ResetToEntry();
		}

		/// <summary>Binds a button or event to a method of a component, as a persistent listener that copies follow.</summary>
		public static void Bind(UnityEventBase evt, Object target, string method, object argument = null)
		{
			evt.m_Persistent.Add(new UnityEventBase.PersistentCall { Target = target, Method = method, Argument = argument });
		}

		public static void Bind(Button button, Object target, string method, object argument = null) => Bind(button.onClick, target, method, argument);

		// ---------------------------------------------------------------- input and stepping

		/// <summary>The mouse (or touch) position in screen pixels for the coming frames.</summary>
		public static Vector3 MousePosition { set { Input.s_MousePosition = value; } }

		/// <summary>Whether the mouse button (or finger) is held in the coming frames.</summary>
		public static bool MouseButton { set { Input.s_ButtonHeld = value; } }

		/// <summary>Presses a key for the next frame and releases it the frame after.</summary>
		public static void PressKey(KeyCode key) => s_KeysToPress.Add(key);

		/// <summary>Presses a UI button: it is clicked at the start of the next frame.</summary>
		public static void Click(Button button) => s_Clicks.Add(button);

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		/// <summary>Runs one frame, as the Unity player does.</summary>
		public static void Step()
		{
			s_Frame++;
			s_Time += Time.deltaTime;
			Input.BeginFrame(s_KeysToPress);
			s_KeysToPress.Clear();

			ProcessSceneOps();

			EventSystem.s_PointerOver = false;
			// Clicks reach their buttons before any Start or Update of the frame, whereas in Unity
			// the EventSystem delivers them from its own Update, among the other scripts.
			if (s_Clicks.Count > 0)
			{
				Button[] clicks = s_Clicks.ToArray();
				s_Clicks.Clear();
				foreach (Button b in clicks)
				{
					if (!b || !b.isActiveAndEnabled || !b.interactable) continue;
					EventSystem.s_PointerOver = true;
					if (EventSystem.current) EventSystem.current.currentSelectedGameObject = b.gameObject;
					b.onClick.Invoke();
				}
			}

			CallStarts();
			foreach (Behaviour b in s_Behaviours.ToArray())
				if (b is MonoBehaviour && Runs(b)) Call(b, Msg(b).Update);
			ResumeCoroutines(false);
			foreach (Behaviour b in s_Behaviours.ToArray())
				if (b is Animator a && Runs(b)) a.Tick(Time.deltaTime);
			foreach (Behaviour b in s_Behaviours.ToArray())
				if (b is MonoBehaviour && Runs(b)) Call(b, Msg(b).LateUpdate);
			ResumeCoroutines(true);

			for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
			{
				if (s_TimedDestroy[i].Key <= s_Time)
				{
					s_DestroyQueue.Add(s_TimedDestroy[i].Value);
					s_TimedDestroy.RemoveAt(i);
				}
			}
			while (s_DestroyQueue.Count > 0)
			{
				Object[] list = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in list) if (!o.m_Destroyed) DestroyNow(o);
			}
		}

		static bool Runs(Behaviour b) => !b.m_Destroyed && b.m_Started && b.m_Enabled && b.m_GameObject.activeInHierarchy;

		static void CallStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<Behaviour> pending = s_Behaviours.Where(b => !b.m_Started && b.m_Awoken && !b.m_Destroyed && b.m_Enabled && b.m_GameObject.activeInHierarchy).ToList();
				if (pending.Count == 0) return;
				foreach (Behaviour b in pending)
				{
					if (b.m_Started || b.m_Destroyed || !b.isActiveAndEnabled) continue;
					b.m_Started = true;
					object r = Call(b, Msg(b).Start);
					if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
				}
			}
		}

		// ---------------------------------------------------------------- what is on screen

		/// <summary>The live objects of the loaded scenes (not the assets), in creation order.</summary>
		public static IEnumerable<GameObject> Objects => LiveObjects();

		public static IEnumerable<T> FindAll<T>() where T : Component
		{
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.m_Components)
					if (c is T t && !c.m_Destroyed) yield return t;
		}

		/// <summary>The saved PlayerPrefs, by key.</summary>
		public static IEnumerable<KeyValuePair<string, string>> Prefs => PlayerPrefs.All.Select(kv => new KeyValuePair<string, string>(kv.Key, kv.Value.ToString()));

		/// <summary>Names of the loaded scenes, the active one first.</summary>
		public static IEnumerable<string> LoadedScenes
		{
			get
			{
				if (s_Active != null && s_Active.Loaded) yield return s_Active.Name;
				foreach (SceneData s in s_Scenes)
					if (s.Loaded && s != s_Active) yield return s.Name;
			}
		}

		/// <summary>Finds an active object by name, or by a path of names from a root or any object.</summary>
		public static GameObject Find(string nameOrPath)
		{
			string[] parts = nameOrPath.Split('/');
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[0]) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		/// <summary>The path of names from the root down to this object.</summary>
		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
			return path;
		}

		// ---------------------------------------------------------------- objects

		internal static void Register(GameObject go)
		{
			if (!go.m_IsAsset) s_Objects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			GameObject[] list = s_Objects.ToArray();
			foreach (GameObject go in list)
				if (!go.m_Destroyed) yield return go;
		}

		internal static Scene DontDestroyScene => new Scene(s_DontDestroy);

		internal static Scene SceneForNewObjects => s_Building != null ? new Scene(s_Building) : (s_Active != null ? new Scene(s_Active) : default(Scene));

		internal static void ComponentAdded(Component c)
		{
			if (c.m_GameObject.m_IsAsset || !(c is Behaviour b)) return;
			s_Behaviours.Add(b);
			if (!c.m_GameObject.activeInHierarchy) return;
			if (s_Deferred != null) s_Deferred.Add(b);
			else Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, Msg(b).Awake);
			}
			if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
			{
				b.m_OnEnableCalled = true;
				if (b is Animator a) a.ResetToEntry();
				if (b is AudioSource au && au.playOnAwake && au.clip != null) au.Play();
				Call(b, Msg(b).OnEnable);
			}
		}

		static void Sleep(Behaviour b)
		{
			if (b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = false;
				Call(b, Msg(b).OnDisable);
			}
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (go.m_IsAsset) return;
			List<GameObject> tree = new List<GameObject>();
			go.CollectTree(tree);
			foreach (GameObject g in tree)
			{
				if (g.activeInHierarchy != active) continue;
				foreach (Component c in g.m_Components.ToArray())
				{
					if (!(c is Behaviour b) || b.m_Destroyed) continue;
					if (active)
					{
						if (s_Deferred != null) { if (!s_Deferred.Contains(b)) s_Deferred.Add(b); }
						else Wake(b);
					}
					else
					{
						Sleep(b);
						if (b is MonoBehaviour mb) foreach (Coroutine co in mb.m_Coroutines.ToArray()) StopCoroutine(co);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_GameObject.m_IsAsset || !b.m_GameObject.activeInHierarchy) return;
			if (b.m_Enabled)
			{
				if (s_Deferred != null) s_Deferred.Add(b);
				else Wake(b);
			}
			else Sleep(b);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (t > 0) s_TimedDestroy.Add(new KeyValuePair<float, Object>(s_Time + t, obj));
			else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				go.CollectTree(tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (c is Behaviour b && !b.m_Destroyed) Sleep(b);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						if (c.m_Destroyed) continue;
						if (c is Behaviour b && b.m_Awoken && b is MonoBehaviour) Call(b, Msg(b).OnDestroy);
						KillComponent(c);
					}
					g.m_Destroyed = true;
				}
				Transform parent = go.transform.m_Parent;
				if (parent != null) parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				s_Objects.RemoveAll(o => o.m_Destroyed);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform silently does nothing here; Unity refuses it too but logs
				// an error telling the caller to destroy the game object instead.
				if (c is Transform) return;
				if (c is Behaviour b)
				{
					Sleep(b);
					if (b.m_Awoken && b is MonoBehaviour) Call(b, Msg(b).OnDestroy);
				}
				KillComponent(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void KillComponent(Component c)
		{
			c.m_Destroyed = true;
			if (c is MonoBehaviour mb) foreach (Coroutine co in mb.m_Coroutines.ToArray()) StopCoroutine(co);
			if (c is Behaviour b) s_Behaviours.Remove(b);
		}

		// ---------------------------------------------------------------- messages

		static Messages Msg(Behaviour b)
		{
			Type t = b.GetType();
			if (!s_Messages.TryGetValue(t, out Messages m))
			{
				m = new Messages
				{
					Awake = FindMethod(t, "Awake", 0),
					OnEnable = FindMethod(t, "OnEnable", 0),
					Start = FindMethod(t, "Start", 0),
					Update = FindMethod(t, "Update", 0),
					LateUpdate = FindMethod(t, "LateUpdate", 0),
					OnDisable = FindMethod(t, "OnDisable", 0),
					OnDestroy = FindMethod(t, "OnDestroy", 0),
				};
				if (!(b is MonoBehaviour)) m = new Messages();
				s_Messages[t] = m;
			}
			return m;
		}

		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args) return m;
			}
			return null;
		}

		static object Call(Behaviour b, MethodInfo m) => m == null ? null : Invoke(b, m, null);

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			return null;
		}

		internal static void LogException(Exception e)
		{
			string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			Errors.Add(text);
			WriteLog(text);
		}

		internal static void WriteLog(string line)
		{
			Log.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null || owner.m_Destroyed) return null;
			if (!owner.m_GameObject.activeInHierarchy)
			{
				WriteLog("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			owner.m_Coroutines.Add(co);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			if (co.m_Done) return;
			co.m_Done = true;
			co.m_Owner.m_Coroutines.Remove(co);
			s_Coroutines.Remove(co);
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				bool more;
				try { more = co.m_Routine.MoveNext(); }
				catch (Exception e)
				{
					LogException(e);
					StopCoroutine(co);
					return;
				}
				if (co.m_Done) return;
				if (!more)
				{
					StopCoroutine(co);
					foreach (Coroutine w in co.m_Waiters.ToArray())
					{
						if (w.m_Done) continue;
						w.m_Wait = null;
						Advance(w);
					}
					return;
				}
				object y = co.m_Routine.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					y = StartCoroutine(co.m_Owner, nested);
					if (y == null || co.m_Done) continue;
				}
				if (y is Coroutine child)
				{
					if (child.m_Done) continue;
					co.m_Wait = child;
					child.m_Waiters.Add(co);
					return;
				}
				co.m_Wait = y;
				co.m_WaitFrame = s_Frame;
				co.m_WaitSeq = ++s_WaitSeq;
				if (y is WaitForSeconds ws) co.m_WaitUntil = s_Time + ws.m_Seconds;
				return;
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			if (endOfFrame) s_EndOfFrameSeq = s_WaitSeq;
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Wait is Coroutine) continue;
				object w = co.m_Wait;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame && co.m_WaitSeq <= s_EndOfFrameSeq;
				else if (endOfFrame) ready = false;
				else if (co.m_WaitFrame >= s_Frame) ready = false;
				else if (w is WaitForSeconds) ready = s_Time >= co.m_WaitUntil - 1e-5f;
				else if (w is AsyncOperation op) ready = op.isDone;
				else if (w is CustomYieldInstruction cy) ready = !cy.keepWaiting;
				else ready = true;
				if (ready)
				{
					co.m_Wait = null;
					Advance(co);
				}
			}
		}

		// ---------------------------------------------------------------- scenes

		internal static bool IsLoaded(int handle) => handle == -1 || s_Scenes.Any(s => s.Handle == handle && s.Loaded);

		internal static Scene ActiveScene => s_Active != null ? new Scene(s_Active) : default(Scene);

		internal static bool SetActive(Scene scene)
		{
			SceneData sd = s_Scenes.FirstOrDefault(s => s.Handle == scene.handle && s.Loaded);
			if (sd == null) return false;
			s_Active = sd;
			return true;
		}

		internal static Scene GetSceneByName(string name)
		{
			SceneData sd = s_Scenes.LastOrDefault(s => s.Name == name && s.Loaded);
			return sd != null ? new Scene(sd) : new Scene(name);
		}

		internal static AsyncOperation QueueSceneOp(string name, bool additive, bool unload, bool async)
		{
			if (!unload && !s_SceneBuilders.ContainsKey(name))
			{
				// Unity logs this as an error; here it goes to Log only, so Errors stays empty and
				// a test that checks Errors will not see it.
				WriteLog("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			SceneOp op = new SceneOp { Name = name, Additive = additive, Unload = unload, Op = new AsyncOperation() };
			if (!async) op.Op.m_Progress = 0.9f;
			s_SceneOps.Add(op);
			return op.Op;
		}

		/// <summary>Loads a scene at once, as the player loads the first scene.</summary>
		public static void LoadFirstScene(string name)
		{
			foreach (SceneData s in s_Scenes.Where(s => s.Loaded).ToList()) UnloadNow(s);
			s_Active = BuildScene(name);
		}

		static void ProcessSceneOps()
		{
			foreach (SceneOp op in s_SceneOps.ToArray())
			{
				if (op.Unload)
				{
					SceneData sd = s_Scenes.LastOrDefault(s => s.Name == op.Name && s.Loaded);
					if (sd != null) UnloadNow(sd);
					op.Op.Complete();
					s_SceneOps.Remove(op);
					continue;
				}
				if (op.Op.m_Progress < 0.9f)
				{
					// Async loads climb by a fixed 0.45 a frame, so progress goes 0, 0.45, 0.9 and
					// reaches the hold point on the second frame whatever the scene holds; in
					// Unity the pace follows the real loading work.
					op.Op.m_Progress = Math.Min(0.9f, op.Op.m_Progress + 0.45f);
					if (op.Op.m_Progress < 0.9f) continue;
				}
				if (!op.Op.allowSceneActivation) continue;
				s_SceneOps.Remove(op);
				if (!op.Additive)
					foreach (SceneData s in s_Scenes.Where(s => s.Loaded).ToList()) UnloadNow(s);
				SceneData built = BuildScene(op.Name);
				if (!op.Additive || s_Active == null || !s_Active.Loaded) s_Active = built;
				op.Op.Complete();
			}
		}

		static SceneData BuildScene(string name)
		{
			SceneData sd = new SceneData { Handle = s_NextHandle++, Name = name };
			s_Scenes.Add(sd);
			SceneData outer = s_Building;
			List<Behaviour> outerDeferred = s_Deferred;
			s_Building = sd;
			s_Deferred = new List<Behaviour>();
			try { s_SceneBuilders[name](); }
			finally
			{
				List<Behaviour> deferred = s_Deferred;
				s_Building = outer;
				s_Deferred = outerDeferred;
				sd.Loaded = true;
				foreach (Behaviour b in deferred) Wake(b);
			}
			return sd;
		}

		static void UnloadNow(SceneData sd)
		{
			foreach (GameObject go in LiveObjects().ToList())
				if (go.transform.parent == null && go.m_Scene.handle == sd.Handle && !go.m_Destroyed) DestroyNow(go);
			sd.Loaded = false;
			s_Scenes.Remove(sd);
			if (s_Active == sd) s_Active = s_Scenes.FirstOrDefault(s => s.Loaded);
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				// A copy of an Object outside any game object takes every field that is neither
				// readonly nor NonSerialized, private fields without SerializeField included,
				// whereas Unity's Instantiate copies only serialized fields.
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			List<GameObject> tree = new List<GameObject>();
			srcRoot.CollectTree(tree);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Behaviour> outerDeferred = s_Deferred;
			s_Deferred = new List<Behaviour>();
			List<Component> added = new List<Component>();
			bool wasAsset = BuildingAsset;
			BuildingAsset = false;
			try
			{
				foreach (GameObject src in tree)
				{
					Type[] kind = src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
					GameObject dst = new GameObject(src.name, kind);
					dst.m_ActiveSelf = src.m_ActiveSelf;
					map[src] = dst;
					map[src.transform] = dst.transform;
					Transform st = src.transform, dt = dst.transform;
					dt.m_LocalPosition = st.m_LocalPosition;
					dt.m_LocalRotation = st.m_LocalRotation;
					dt.m_LocalScale = st.m_LocalScale;
					if (st is RectTransform srt) ((RectTransform)dt).m_SizeDelta = srt.m_SizeDelta;
					if (src != srcRoot)
					{
						Transform p = (Transform)map[st.m_Parent];
						dt.m_Parent = p;
						p.m_Children.Add(dt);
					}
					foreach (Component c in src.m_Components)
					{
						if (c is Transform || c.m_Destroyed) continue;
						Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
						nc.m_GameObject = dst;
						dst.m_Components.Add(nc);
						map[c] = nc;
						added.Add(nc);
					}
				}
				foreach (KeyValuePair<Object, Object> kv in map)
					if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, c.GetType().Assembly == typeof(Object).Assembly);
				GameObject root = (GameObject)map[srcRoot];
				root.name = srcRoot.name + "(Clone)";
				if (parent != null) root.transform.SetParent(parent, false);
				if (position.HasValue) root.transform.position = position.Value;
				if (rotation.HasValue) root.transform.rotation = rotation.Value;
				foreach (Component c in added) ComponentAdded(c);
			}
			finally
			{
				BuildingAsset = wasAsset;
				List<Behaviour> deferred = s_Deferred;
				s_Deferred = outerDeferred;
				foreach (Behaviour b in deferred)
				{
					if (s_Deferred != null) s_Deferred.Add(b);
					else Wake(b);
				}
			}
			return map[original];
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool allFields)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
				if (t == typeof(Behaviour))
				{
					((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
					continue;
				}
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					bool copy = stub || allFields
						? true
						: (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && IsSerializable(f.FieldType);
					if (copy) f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			// Jagged arrays pass this test, and so do lists of lists below, so a clone copies
			// them; Unity does not serialize nested collections, so its clones do not copy them.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case UnityEventBase e: return e.CopyFor(map);
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					IList nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object item in l) nl.Add(CopyValue(item, map));
					return nl;
			}
			Type t = v.GetType();
			if (t.IsValueType || t.Assembly == typeof(Object).Assembly || !t.IsSerializable) return v;
			// A serializable class value is rebuilt with allFields set, so its private fields
			// without SerializeField are copied too; Unity copies only the serialized fields of
			// such a value.
			object copy = Activator.CreateInstance(t, true);
			CopyFields(v, copy, map, true);
			return copy;
		}
	}
}
