using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small builders for the scenes and prefabs, as the editor would lay them out: objects, texts,
/// buttons, popups and blank art.
/// </summary>
public static class Make
{
	/// <summary>An object under the parent (or a root) at a local position.</summary>
	public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		Place(go, parent, x, y, active);
		return go;
	}

	/// <summary>A UI object (RectTransform) under the parent.</summary>
	public static GameObject Ui(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		Place(go, parent, 0, 0, active);
		return go;
	}

	public static RectTransform Rect(string name, Transform parent) => (RectTransform)Ui(name, parent).transform;

	static void Place(GameObject go, Transform parent, float x, float y, bool active)
	{
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
	}

	/// <summary>Adds a component and gives its empty art fields (sprites, materials, fonts, audio clips) blank placeholders.</summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		for (System.Type t = typeof(T); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(Sprite) || f.FieldType == typeof(Material) || f.FieldType == typeof(Font) || f.FieldType == typeof(AudioClip))
				{
					Object blank = (Object)System.Activator.CreateInstance(f.FieldType);
					blank.name = f.Name;
					f.SetValue(c, blank);
				}
				else if (f.FieldType == typeof(AudioClip[])) f.SetValue(c, new[] { new AudioClip() });
			}
		}
		return c;
	}

	/// <summary>A UI object under the parent holding a new component.</summary>
	public static T Ui<T>(string name, Transform parent, bool active = true) where T : Component => Add<T>(Ui(name, parent, active));

	/// <summary>An object under the parent holding a new component.</summary>
	public static T Go<T>(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) where T : Component
		=> Add<T>(Go(name, parent, x, y, active));

	public static Text Text(Transform parent, string name, string text = "", bool active = true)
	{
		Text t = Ui<Text>(name, parent, active);
		t.text = text;
		return t;
	}

	/// <summary>A styled text: a StyleText over its "TextContent" and "TextShadow" texts.</summary>
	public static StyleText Style(Transform parent, string name, string text = "", bool active = true)
	{
		GameObject go = Ui(name, parent, active);
		Text(go.transform, "TextContent", text);
		Text(go.transform, "TextShadow", text);
		StyleText s = Add<StyleText>(go);
		s.m_Text = text;
		s.m_Size = 40;
		s.m_TextColor = Color.white;
		s.m_ShadowColor = Color.black;
		return s;
	}

	public static Image Image(Transform parent, string name, bool active = true) => Ui<Image>(name, parent, active);

	/// <summary>A button whose click calls the method on the target (persistent, so copies rebind).</summary>
	public static Button Button(Transform parent, string name, Object target, string method, object argument = null, bool active = true)
	{
		GameObject go = Ui(name, parent, active);
		Add<Image>(go);
		Button b = Add<Button>(go);
		Engine.Bind(b, target, method, argument);
		return b;
	}

	/// <summary>A button that first calls a sound method, then the action.</summary>
	public static Button Button(Transform parent, string name, Object soundTarget, string sound, Object target, string method)
	{
		Button b = Button(parent, name, soundTarget, sound);
		Engine.Bind(b, target, method);
		return b;
	}

	/// <summary>A button holding a new script whose method its click calls.</summary>
	public static T Button<T>(Transform parent, string name, string method, bool active = true) where T : Component
	{
		GameObject go = Ui(name, parent, active);
		Add<Image>(go);
		Button b = Add<Button>(go);
		T c = Add<T>(go);
		Engine.Bind(b, c, method);
		return c;
	}

	public static Animator Animator(GameObject go, params Engine.State[] states)
	{
		Animator a = Add<Animator>(go);
		if (states.Length > 0) Engine.SetController(a, states);
		return a;
	}

	public static Transform Canvas(Transform parent = null)
	{
		GameObject go = Ui("Canvas", parent);
		Add<Canvas>(go);
		return go.transform;
	}

	/// <summary>A closed popup under the canvas: its animator leads "Hide" to "PanelDisappear".</summary>
	public static GameObject Popup(Transform canvas, string name)
	{
		GameObject go = Ui(name, canvas, false);
		Animator(go, new Engine.State("PanelAppear", 0.3f), new Engine.State("PanelDisappear", 0.3f, "Hide"));
		Add<UIPopup>(go);
		return go;
	}

	/// <summary>A closed popup holding its panel script.</summary>
	public static T Popup<T>(Transform canvas, string name) where T : Component => Add<T>(Popup(canvas, name));

	/// <summary>The popup's close button: the panel's close sound (when it has one), then Hide.</summary>
	public static Button Close(GameObject popup, string sound = "PlayCloseSound", Component panel = null)
	{
		UIPopup p = popup.GetComponent<UIPopup>();
		return panel != null ? Button(popup.transform, "ButtonClose", panel, sound, p, "Hide") : Button(popup.transform, "ButtonClose", p, "Hide");
	}

	public static Sprite[] Sprites(int count)
	{
		Sprite[] list = new Sprite[count];
		for (int i = 0; i < count; i++) list[i] = new Sprite { name = "sprite" + i };
		return list;
	}

	public static GameObject[] Children(Transform parent, string prefix, int count, bool active = true)
	{
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++) list[i] = Ui(prefix + (i + 1), parent, active);
		return list;
	}
}
