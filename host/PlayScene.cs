/*
 * Builds the play scene in code, for play or, with editor set, for the level editor. Build makes
 * the canvas and the in-game UI with its HUD first, then the popups, each given the popups it
 * opens, then the board with its prefabs and pictures. Last come the MissionManager and its six
 * inactive mode objects. The mission manager finds its score text and boss bar by name under the
 * UI, so Hud must have built ScoreBar and Boss/BossBar before that lookup. Dish, Alice and Queen
 * are helpers shared by the HUD and the modes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "PlayScene": the in-game UI (created first: the mode scripts find its parts in their Awake),
/// the board with its prefabs, the mission manager and the six mode objects, closed until their
/// level's mode enables one. The level editor's "PlayScene" has its board in editor mode, with the
/// LevelEditor beside it.
/// </summary>
public static class PlayScene
{
	/// <summary>
	/// editor sets the board's editor mode and adds a LevelEditor to the board object. The rest of
	/// the scene is built the same either way.
	/// </summary>
	public static void Build(bool editor)
	{
		Transform canvas = Make.Canvas();
		UIIngame ui = Make.Ui<UIIngame>("UIIngame", canvas);
		Hud(ui);

		UIMessageBox box = ui.m_MessageBox = Popups.MessageBox(canvas);
		UIPopup shop = ui.m_UIShopPopup = Popups.Shop(canvas);
		// This credits popup is made inline and is reached only through the settings panel. true
		// adds the home button and the quit confirmation.
		ui.m_UIPanelSetting = Popups.Setting(canvas, Popups.Plain(canvas, "UICredits"), true);
		UIPopup invite = Popups.Invite(canvas);
		// This ask-for-lives popup and its OzPopup are not kept in a UI field. They are reached
		// through the level info, which receives the popup as buyLife.
		UIAskForLives lives = Popups.AskForLives(canvas, shop, invite, box, Popups.Plain(canvas, "OzPopup"));
		// Each id becomes a child named Tutorial plus the id, for example Tutorial11 or
		// TutorialEvent1.
		ui.m_Tutorial = Popups.Tutorial(canvas, "11", "21", "32", "41", "43", "71", "75", "211", "Event1");
		UIPanelBooster booster = Popups.Booster(canvas, shop);
		// The same booster panel serves as the in-game buy-booster popup and as the level info's
		// start-boost panel.
		ui.m_UIBuyBooster = Popups.Of(booster);
		// true for ingame makes the level info's close button target OnCancelReplay instead of
		// OnClose.
		ui.m_UILevelInfo = Popups.Of(Popups.LevelInfo(canvas, true, booster, shop, Popups.Of(lives), invite, ui.m_Tutorial));
		// All three buttons of the continue popup target the in-game UI, not the popup's own
		// script. The watch button is also kept so the popup can reach it.
		UIContinue rebuy = Make.Popup<UIContinue>(canvas, "PanelContinue");
		rebuy.m_Text = Make.Text(rebuy.transform, "Text");
		Make.Button(rebuy.transform, "ButtonContinue", ui, "OnRebuy");
		rebuy.m_WatchButton = Make.Button(rebuy.transform, "ButtonWatch", ui, "OnWatchToContinue").gameObject;
		Make.Button(rebuy.transform, "ButtonClose", ui, "OnDontRebuy");
		ui.m_UIRebuy = Popups.Of(rebuy);
		UIPopup result = Result(canvas, invite);

		Board board = Make.Go<Board>("Board");
		board.m_EditorMode = editor;
		// The LevelEditor sits on the board object itself, beside the Board component.
		if (editor) Make.Add<LevelEditor>(board.gameObject);
		Make.Animator(Make.Go("Scrambler", board.transform, active: false), new Engine.State("Scramble"), new Engine.State("ScrambleEnd", 0.5f, "End"));
		// Cell, tile and border prefabs come from Prefabs and are built once here, then held by
		// the board.
		board.m_CellPrefab = Prefabs.Cell();
		board.m_TilePrefab = Prefabs.Tile();
		board.m_CellBorderPrefab = Prefabs.CellBorder();
		board.m_FxStarPrefab = Engine.MakePrefab(() => Prefabs.Effect("FxStar"));
		board.m_Table = Make.Go<SpriteRenderer>("Table", board.transform).gameObject;
		// The background and mini map start inactive and carry MyImageLoader through Picture.
		board.m_Background = Picture("Background");
		board.m_MiniMap = Picture("MiniMap");
		board.m_FXSelect = Make.Animator(Make.Go("FXSelect", active: false), new Engine.State("Select"), new Engine.State("Target", 1f, "Target")).gameObject;
		// The end-game text is an inactive canvas child, though only the board holds it.
		board.m_EndGaneText = Make.Style(canvas, "EndGameText", "Well done!", false).gameObject;
		board.m_TestingDashboard = Make.Ui<TestingDashboard>("TestingDashboard", canvas, false);
		board.m_TestingDashboard.m_Text = Make.Text(board.m_TestingDashboard.transform, "Text");

		MissionManager mission = Make.Go<MissionManager>("MissionManager");
		mission.m_PanelResult = result;
		// Find looks the name up under the UI, so ScoreBar must match the name Hud gives it.
		mission.m_ScoreText = Make.Text(ui.transform.Find("ScoreBar"), "Score");
		mission.m_MovesText = Make.Text(ui.transform, "Moves");
		// GetComponent on the result of Find throws NullReferenceException if Boss/BossBar is
		// missing, so this path must follow the names in Hud.
		mission.m_BossBar = ui.transform.Find("Boss/BossBar").GetComponent<UIBossBar>();
		Modes(mission);
	}

	/// <summary>A board picture that loads its image when its path is set.</summary>
	static SpriteRenderer Picture(string name)
	{
		SpriteRenderer r = Make.Go<SpriteRenderer>(name, active: false);
		Make.Add<MyImageLoader>(r.gameObject);
		return r;
	}

	/// <summary>The bars, order dishes, boosters and level banner that the board and the modes find by name.</summary>
	static void Hud(UIIngame ui)
	{
		Transform t = ui.transform;
		UIScoreBar score = Make.Ui<UIScoreBar>("ScoreBar", t);
		// Four angles, 0 to -180 in steps of 60, one more than the three star images made below.
		score.m_StarRot = new float[] { 0, -60, -120, -180 };
		score.m_RotImage = Make.Image(score.transform, "Rot");
		score.m_StartList = new Image[3];
		// The three star images start inactive.
		for (int i = 0; i < 3; i++) score.m_StartList[i] = Make.Image(score.transform, "Star" + (i + 1), false);
		Make.Animator(Make.Style(Make.Ui("OrderBar", t).transform, "StyleText").gameObject);
		// Orders, Boss, ChickenOrder, CookieDish and LevelDescription all start inactive. Each of
		// the three orders gets its image under its Foo child.
		Transform orders = Make.Ui("Orders", t, false).transform;
		for (int i = 1; i <= 3; i++)
		{
			Order order = Make.Ui<Order>("Order" + i, orders);
			Dish(order, Make.Image(Make.Ui("Foo", order.transform).transform, "Image"));
		}
		Transform boss = Make.Ui("Boss", t, false).transform;
		Make.Text(boss, "GreenLeft");
		Make.Text(boss, "RedLeft");
		UIBossBar bar = Make.Ui<UIBossBar>("BossBar", boss);
		bar.m_Green = Make.Rect("Green", bar.transform);
		bar.m_Red = Make.Rect("Red", bar.transform);
		bar.m_Delta = 0.002f;
		bar.m_Bound = 0.02f;
		// The chicken order is an animated Order object under ChickenOrder, with a text under its
		// Foo child and no Order script or quantity.
		GameObject chicken = Make.Animator(Make.Ui("Order", Make.Ui("ChickenOrder", t, false).transform)).gameObject;
		Make.Text(Make.Ui("Foo", chicken.transform).transform, "Text");
		GameObject dish = Make.Animator(Make.Ui("CookieDish", t, false)).gameObject;
		// The cookie's image is its direct child, unlike the three orders, whose image sits under
		// Foo.
		Order cookie = Make.Ui<Order>("Cookie", dish.transform);
		Dish(cookie, Make.Image(cookie.transform, "Image"));

		ui.m_Boosters = new UIBooster[4];
		for (int i = 0; i < 4; i++)
		{
			// Each booster button passes its number, 1 to 4, with OnBoosterSelect, while
			// m_Boosters is indexed from 0, so booster k is m_Boosters[k - 1].
			Button b = Make.Button(t, "Booster" + (i + 1), ui, "OnBoosterSelect", i + 1);
			Make.Animator(b.gameObject, new Engine.State("btnBoostIdle"), new Engine.State("btnBoostSelfi"));
			Transform image = Make.Image(b.transform, "Image1").transform;
			Make.Text(image, "Text");
			Make.Text(image, "TextPlus", "+");
			ui.m_Boosters[i] = Make.Add<UIBooster>(b.gameObject);
		}
		ui.m_LevelDescriptionText = Make.Text(Make.Ui("LevelDescription", t, false).transform, "Text");
		Make.Button(t, "ButtonSetting", ui, "OnSetting");
	}

	/// <summary>An order's dish: the wanted tile's picture (one of ten), the count left and its animator.</summary>
	static void Dish(Order order, Image image)
	{
		// The image is passed in so each caller chooses where the picture sits: under Foo,
		// directly under the order, or in the cheshire order.
		order.m_Image = image;
		order.m_Sprites = Make.Sprites(10);
		order.m_QuantityText = Make.Text(order.transform, "Quantity");
		Make.Animator(order.gameObject);
	}

	/// <summary>The level's result: win or lose view, stars, score, lives and the friends' scores.</summary>
	static UIPopup Result(Transform canvas, UIPopup invite)
	{
		UIPanelResult r = Make.Popup<UIPanelResult>(canvas, "PanelResult");
		Transform t = r.transform;
		r.m_LevelText = Make.Style(t, "LevelText");
		r.m_ScoreText = Make.Text(t, "Score");
		r.m_BestScoreText = Make.Text(t, "BestScore");
		r.m_WinObject = Make.Ui("Win", t);
		// Next lives under Win and Replay under Lose, so the panel shows one outcome by switching
		// these two objects.
		Make.Button(r.m_WinObject.transform, "ButtonNext", r, "OnNext");
		r.m_LoseObject = Make.Ui("Lose", t);
		Make.Style(Make.Button(r.m_LoseObject.transform, "ButtonReplay", r, "OnReplay").transform, "StyleText", "Replay");
		r.m_LostLiveText = Make.Text(r.m_LoseObject.transform, "LostLive");
		r.m_LivesSlot = new GameObject[5];
		// There are five life slots, each animated with LiveIdle and LiveBreak states and holding
		// both pictures.
		for (int i = 0; i < 5; i++)
		{
			GameObject slot = Make.Ui("Live" + (i + 1), r.m_LoseObject.transform);
			Make.Animator(slot, new Engine.State("LiveIdle"), new Engine.State("LiveBreak"));
			Make.Image(slot.transform, "LiveImage");
			Make.Image(slot.transform, "LiveBreak");
			r.m_LivesSlot[i] = slot;
		}
		r.m_WinSprite = Make.Sprites(5);
		r.m_LoseSprite = Make.Sprites(5);
		r.m_ModeImage = Make.Image(t, "ModeImage");
		r.m_PlayerBar = Popups.PlayerBar(t);
		r.m_MiniMap = Popups.MiniMap(t);
		r.m_StarBar = Popups.StarBar(t);
		r.m_FacebookText = Make.Style(Make.Button(t, "ButtonFacebook", r, "OnFacebook").transform, "StyleText");
		// The invite popup is the one made in Build, shared with the level info and the
		// ask-for-lives popup.
		r.m_InvitePopup = invite;
		Make.Button(t, "ButtonInvite", r, "OnInviteFriend");
		Make.Button(t, "ButtonHome", r, "OnHome");
		return Popups.Of(r);
	}

	/// <summary>The six modes, each closed until the level's mode enables it.</summary>
	static void Modes(MissionManager mission)
	{
		GuestMode guest = mission.m_GuestMode = Make.Go<GuestMode>("GuestMode", active: false);
		// Guests get IDs 0 to 2 and flamingos 0 to 6, matching their order of creation.
		for (int i = 0; i < 3; i++)
		{
			Guest g = Make.Go<Guest>("Guest" + (i + 1), guest.transform);
			g.m_ID = i;
		}
		// Each of the three Alice-based modes gets its own Alice instance.
		guest.m_Alice = Alice(guest.transform);

		FishMode fish = mission.m_FishMode = Make.Go<FishMode>("FishMode", active: false);
		fish.m_FlamingoList = new Flamingo[7];
		for (int i = 0; i < 7; i++)
		{
			Flamingo f = Make.Add<Flamingo>(Prefabs.Spine("Flamingo" + (i + 1)));
			// SetParent with false keeps the flamingo's local transform as made, so it is placed
			// relative to the mode object.
			f.transform.SetParent(fish.transform, false);
			f.m_ID = i;
			fish.m_FlamingoList[i] = f;
		}
		fish.m_Alice = Alice(fish.transform);

		CookieMode cookie = mission.m_CookieMode = Make.Go<CookieMode>("CookieMode", active: false);
		cookie.m_Twin1 = Make.Add<Twin>(Prefabs.Spine("Twin"));
		cookie.m_Twin1.transform.SetParent(cookie.transform, false);
		// The first twin's renderer is the MeshRenderer that Prefabs.Spine added. The second twin
		// is a bare child with only a MeshRenderer.
		cookie.m_TwinRenderer = cookie.m_Twin1.GetComponent<MeshRenderer>();
		cookie.m_Twin2Renderer = Make.Add<MeshRenderer>(Make.Go("Twin2", cookie.transform));
		cookie.m_Twin1Mat = new Material { name = "TWIN1" };
		cookie.m_Twin2Mat = new Material { name = "TWIN2" };
		cookie.m_Alice = Alice(cookie.transform);

		BossMode boss = mission.m_BossMode = Make.Go<BossMode>("BossMode", active: false);
		boss.m_Queen = Queen(boss.transform);
		// Boss and chicken modes each get their own queen and their own fairy prefab, built
		// separately.
		boss.m_FairyPrefab = Prefabs.Fairy();

		ChickenMode chicken = mission.m_ChickenMode = Make.Go<ChickenMode>("ChickenMode", active: false);
		chicken.m_Queen = Queen(chicken.transform);
		chicken.m_FairyPrefab = Prefabs.Fairy();
		chicken.m_Chicken = Make.Animator(Make.Go("Chicken", chicken.transform));

		CheshireMode cheshire = mission.m_CheshireMode = Make.Go<CheshireMode>("CheshireMode", active: false);
		cheshire.m_Cheshire = Make.Add<Cheshire>(Prefabs.Spine("Cheshire"));
		cheshire.m_Cheshire.transform.SetParent(cheshire.transform, false);
		// Dishes and the order under it both start inactive.
		cheshire.m_Dishes = Make.Go("Dishes", cheshire.transform, active: false);
		cheshire.m_Order = Make.Ui<CheshireOrder>("Order", cheshire.m_Dishes.transform, false);
		Image target = Make.Image(cheshire.m_Order.transform, "Image");
		// The order's image transform is also kept as the mode's orders target.
		cheshire.m_OrdersTaget = target.transform;
		Dish(cheshire.m_Order, target);
	}

	static GameObject Alice(Transform parent)
	{
		GameObject alice = Prefabs.Spine("Alice");
		alice.transform.SetParent(parent, false);
		return alice;
	}

	static Queen Queen(Transform parent)
	{
		// A fresh Spine object named Queen with the Queen script added, so every call gives a
		// separate queen.
		Queen queen = Make.Add<Queen>(Prefabs.Spine("Queen"));
		queen.transform.SetParent(parent, false);
		queen.m_Magic = Prefabs.Effect("Magic");
		queen.m_Magic.transform.SetParent(queen.transform, false);
		// The magic effect is a child of the queen and starts inactive.
		queen.m_Magic.SetActive(false);
		return queen;
	}
}
