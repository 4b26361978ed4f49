using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's commands, one a line: run SECONDS, click NAME, touch NAME, drag NAME DIRECTION,
/// key KEY, show, prefs; the tools' analysis [FILE], and in the level editor edit ACTION [VALUE [VALUE]]
/// and save FILE. NAME is an object's name or the end of its path ("PanelLevelInfo/ButtonPlay").
/// </summary>
public class Commands
{
	static readonly Dictionary<TileType, string> Codes = new Dictionary<TileType, string>
	{
		{ TileType.COLOR, "c" }, { TileType.VERTICAL, "v" }, { TileType.HORIZONAL, "h" }, { TileType.WRAPPED, "w" },
		{ TileType.BUTTERFLY, "b" }, { TileType.COLOR_RUN, "r" }, { TileType.BOMB, "**" }, { TileType.RANDOM, "??" },
		{ TileType.NUTELLA, "NU" }, { TileType.JELLY_SPLASH, "JS" }, { TileType.ICE_CUBE1, "I1" }, { TileType.ICE_CUBE2, "I2" },
		{ TileType.ICE_CUBE3, "I3" }, { TileType.ICE_CUBE4, "I4" }, { TileType.JAM, "JM" }, { TileType.CREAMCAKE_1, "K1" },
		{ TileType.CREAMCAKE_2, "K2" }, { TileType.CREAMCAKE_3, "K3" }, { TileType.CANDYBAG, "CB" }, { TileType.CHESIRE, "CH" },
		{ TileType.CHOCOLATE, "CO" }, { TileType.SPIDER, "SP" }, { TileType.CHOCOLATE_BALL, "CL" }, { TileType.FAIRY, "FA" },
		{ TileType.GREEN_JELLY, "GJ" }, { TileType.CHICKEN, "CK" }, { TileType.CHICKEN_TARGET, "CT" }, { TileType.CHICKEN_FLY, "CF" },
		{ TileType.GIFT_BOX, "GB" },
	};

	/// <summary>A cell's ground by CellType and its lock by UpperTileType, in the enums' order.</summary>
	const string Grounds = " .igrkKn?px", Locks = ".WN";

	readonly TextWriter m_Out;

	public Commands(TextWriter output)
	{
		m_Out = output;
	}

	/// <summary>Runs one command line; false when the command is unknown or its object is not there.</summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		m_Out.WriteLine("> " + string.Join(" ", words));
		string name = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "run":
				Engine.Run(float.Parse(name, CultureInfo.InvariantCulture));
				return true;
			case "click":
				Button button = Find(name).Select(go => go.GetComponent<Button>()).LastOrDefault(b => b != null && b.isActiveAndEnabled && b.interactable);
				if (button == null) return Fail("No active button " + name);
				Engine.Click(button);
				Engine.Step();
				return true;
			case "touch":
				return Touch(name, Vector3.zero);
			case "drag":
				Vector3 dir = words.Length < 3 ? Vector3.zero : words[2] == "up" ? Vector3.up : words[2] == "down" ? Vector3.down
					: words[2] == "left" ? Vector3.left : words[2] == "right" ? Vector3.right : Vector3.zero;
				return dir == Vector3.zero ? Fail("drag NAME up|down|left|right") : Touch(name, dir * Board.m_CellSize);
			case "key":
				if (!Enum.TryParse(name, out KeyCode key)) return Fail("Unknown key " + name);
				Engine.PressKey(key);
				Engine.Step();
				Engine.Step();
				return true;
			case "show":
				Show();
				return true;
			case "prefs":
				foreach (var kv in Engine.Prefs) m_Out.WriteLine(kv.Key + " = " + kv.Value);
				return true;
			case "analysis":
				string csv = name != "" ? name : Environment.GetEnvironmentVariable("VELSAZO_ANALYTICS") ?? "analytics.csv";
				if (!File.Exists(csv)) return Fail("No file " + csv);
				UIAnalysis analysis = new GameObject("UIAnalysis").AddComponent<UIAnalysis>();
				analysis.csvFile = new TextAsset(File.ReadAllText(csv));
				analysis.OnAnalysis();
				UnityEngine.Object.Destroy(analysis.gameObject);
				return true;
			case "edit":
			case "save":
				LevelEditor editor = Engine.FindAll<LevelEditor>().FirstOrDefault();
				if (editor == null) return Fail("No level editor: start with --editor LEVEL");
				if (words[0] == "save")
				{
					if (name == "") return Fail("save FILE");
					editor.Save(name);
					return true;
				}
				if (!Enum.TryParse(name, out editor.m_Action)) return Fail("Unknown editor action " + name);
				// The first value of TILE, CELL and UPPER_TILE is a name or number of its type.
				Type kind = editor.m_Action == EditorAction.TILE ? typeof(TileType) : editor.m_Action == EditorAction.CELL ? typeof(CellType)
					: editor.m_Action == EditorAction.UPPER_TILE ? typeof(UpperTileType) : null;
				editor.m_Value1 = words.Length < 3 ? 0 : kind == null ? int.Parse(words[2]) : Convert.ToInt32(Enum.Parse(kind, words[2]));
				editor.m_Value2 = words.Length < 4 ? 0 : int.Parse(words[3]);
				return true;
		}
		return Fail("Unknown command: " + line.Trim());
	}

	bool Fail(string message)
	{
		m_Out.WriteLine(message);
		return false;
	}

	/// <summary>The active objects of that name, or whose path ends with that path; "NAME#N" is the Nth of them.</summary>
	static IEnumerable<GameObject> Find(string path)
	{
		int mark = path.LastIndexOf('#');
		if (mark > 0 && int.TryParse(path.Substring(mark + 1), out int n)) return Find(path.Substring(0, mark)).Skip(n - 1).Take(1);
		return Engine.Objects.Where(go => go.activeInHierarchy && (go.name == path || Engine.PathOf(go).EndsWith("/" + path)));
	}

	/// <summary>Presses the screen where the object is for a frame (moving by the world offset while held), then lets go.</summary>
	bool Touch(string name, Vector3 move)
	{
		GameObject go = Find(name).FirstOrDefault();
		if (go == null) return Fail("No active object " + name);
		Vector3 p = go.transform.position;
		Engine.MousePosition = Camera.main.WorldToScreenPoint(p);
		Engine.MouseButton = true;
		Engine.Step();
		if (move != Vector3.zero)
		{
			Engine.MousePosition = Camera.main.WorldToScreenPoint(p + move);
			Engine.Step();
		}
		Engine.MouseButton = false;
		Engine.Step();
		return true;
	}

	/// <summary>The loaded scenes, open popups, visible texts, the map's levels and the board.</summary>
	public void Show()
	{
		m_Out.WriteLine("scenes: " + string.Join(", ", Engine.LoadedScenes));
		IEnumerable<string> tutorials = Engine.FindAll<UITutorial>().Where(t => t.IsOn())
			.SelectMany(t => t.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.name));
		m_Out.WriteLine("popups: " + string.Join(", ", Engine.FindAll<UIPopup>().Where(p => p.gameObject.activeInHierarchy).Select(p => p.name).Concat(tutorials)));
		foreach (Text t in Engine.FindAll<Text>())
		{
			// A level's number is part of the map's levels line below; a Cheshire cat's turns left show.
			if (!t.isActiveAndEnabled || string.IsNullOrEmpty(t.text) || t.GetComponent<ChesireLabel>() != null && t.transform.parent.GetComponent<Tile>() == null) continue;
			bool styled = t.transform.parent != null && t.transform.parent.GetComponent<StyleText>() != null;
			if (styled && t.name == "TextShadow") continue;
			m_Out.WriteLine("  " + Engine.PathOf(styled ? t.transform.parent.gameObject : t.gameObject) + ": " + t.text);
		}
		foreach (MyImageLoader picture in Engine.FindAll<MyImageLoader>())
			if (picture.isActiveAndEnabled && picture.GetComponent<Image>() != null) m_Out.WriteLine("  " + Engine.PathOf(picture.gameObject) + ": picture " + picture.m_Path);
		foreach (UILoadingBar bar in Engine.FindAll<UILoadingBar>())
			if (bar.isActiveAndEnabled) m_Out.WriteLine("  " + Engine.PathOf(bar.gameObject) + ": " + Mathf.RoundToInt((bar.m_ProgressImage.anchoredPosition.x - bar.m_StartPos) * 100 / (bar.m_EndPos - bar.m_StartPos)) + "%");
		foreach (UIPanelSetting s in Engine.FindAll<UIPanelSetting>())
			if (s.isActiveAndEnabled) m_Out.WriteLine("settings: sound " + OnOff(s.m_SoundImage.sprite == s.m_SoundSprite[1]) + ", music " + OnOff(s.m_MusicImage.sprite == s.m_MusicSprite[1])
				+ ", notifications " + OnOff(s.m_PushCheckIcon.activeSelf) + ", " + (s.m_FacebookLogoutButton.activeSelf ? "logged in" : "logged out"));
		List<LevelButton> levels = Engine.FindAll<LevelButton>().OrderBy(b => b.m_LevelNumber).ToList();
		if (levels.Count > 0)
		{
			// Runs of buttons that look alike.
			List<string> looks = new List<string>();
			for (int i = 0, j; i < levels.Count; i = j + 1)
			{
				string look = Look(levels[i]);
				for (j = i; j + 1 < levels.Count && Look(levels[j + 1]) == look; j++) { }
				looks.Add(levels[i].name + (j > i ? "-" + levels[j].name : "") + " " + look);
			}
			m_Out.WriteLine("levels: " + string.Join(", ", looks));
			PlayerAvatar avatar = Engine.FindAll<PlayerAvatar>().First();
			m_Out.WriteLine("avatar: at " + levels.OrderBy(b => (b.transform.position - avatar.transform.position).magnitude).First().name);
			m_Out.WriteLine("clouds over: " + string.Join(", ", Engine.Objects.Where(go => go.name == "Cloud" && go.activeInHierarchy).Select(go => go.transform.parent.name)));
		}
		SoundManager sound = SoundManager.Instance;
		SpineTextureManager textures = SpineTextureManager.Instance;
		if (sound != null) m_Out.WriteLine("music: " + string.Join(", ", new[] { sound.m_ProgmapBG, sound.m_PlaySceneBG }.Where(a => a.isPlaying && a.volume > 0).Select(a => a.name)));
		if (textures != null) m_Out.WriteLine("textures: " + string.Join(", ", textures.m_ProgMapMatList.Concat(textures.m_IngameMatList).Where(m => m.mainTexture != null).Select(m => m.name)));
		// The pictures on the map and the board (those in the UI have their names beside them).
		foreach (FriendAvatar a in Engine.FindAll<FriendAvatar>().Where(a => a.gameObject.activeInHierarchy && a.GetComponent<SpriteRenderer>() != null))
		{
			string id = (string)typeof(FriendAvatar).GetField("m_FacebookID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(a);
			if (id != null) m_Out.WriteLine("  " + Engine.PathOf(a.gameObject) + ": picture of " + FriendName(id));
		}
		GameManager gm = GameManager.Instance;
		Board board = gm != null ? gm.BoardInstance : null;
		if (board != null && gm.MissionMgrInstance != null && Engine.Find("Cell(0,0)") != null)
		{
			m_Out.WriteLine("board: level " + board.CurrentLevel + ", score " + gm.MissionMgrInstance.GetScore() + ", moves left " + gm.MissionMgrInstance.GetMovesLeft());
			List<string> grounds = new List<string>();
			for (int row = 0; row < board.m_Height; row++)
			{
				string[] cells = new string[board.m_Width], ground = new string[board.m_Width];
				for (int col = 0; col < board.m_Width; col++)
				{
					Cell cell = Engine.Find("Cell(" + row + "," + col + ")")?.GetComponent<Cell>();
					cells[col] = Code(cell);
					ground[col] = cell == null || cell.IsInvalid() ? "  " : Grounds[(int)cell.cellType] + "" + (cell.m_UpperTile ? Locks[(int)cell.m_UpperTile.m_Type] : '.');
				}
				m_Out.WriteLine("  " + string.Join(" ", cells));
				grounds.Add("  " + string.Join(" ", ground));
			}
			// Under the candies, where any cell has a ground or a lock: see the README's ground codes.
			if (grounds.Any(g => g.Replace("..", "").Trim().Length > 0))
			{
				m_Out.WriteLine("ground:");
				foreach (string g in grounds) m_Out.WriteLine(g);
			}
		}
	}

	static string OnOff(bool on) => on ? "on" : "off";

	/// <summary>A level button's look, from its animator state: "lock", "unlock" or "NIdle" (current), "N" or "0-N" (won with N stars).</summary>
	static string Look(LevelButton b)
	{
		AnimatorStateInfo state = b.m_Animator.GetCurrentAnimatorStateInfo(0);
		if (state.IsName("lock")) return "locked";
		for (int n = 0; n <= 3; n++)
		{
			if (state.IsName("unlock") || state.IsName(n + "Idle")) return "current";
			if (state.IsName(n.ToString()) || state.IsName("0-" + n)) return "won " + n + " stars";
		}
		return "";
	}

	static string FriendName(string id)
	{
		ProfileManager pm = ProfileManager.Instance;
		for (int i = 0; pm != null && i < pm.GetFriendCount(); i++) if (pm.GetFriendByIndex(i).id == id) return pm.GetFriendByIndex(i).name;
		return id;
	}

	/// <summary>Two letters a cell: see the README's tile codes.</summary>
	static string Code(Cell cell)
	{
		if (cell == null || cell.IsInvalid()) return "  ";
		Tile tile = cell.m_Tile;
		if (tile == null) return "..";
		string code = Codes.TryGetValue(tile.m_Type, out string c) ? c : "?" + (int)tile.m_Type;
		return code.Length == 1 ? code + tile.m_Color : code;
	}
}
