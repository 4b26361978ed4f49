/*
 * Builds the world map scene in code, either the main map or the event map, and wires the
 * UIProgMap component to everything it drives. Build first makes the canvas with the lives and
 * coin bars, then the map's scroll panel, then the world objects: World1 with one LevelButton per
 * level on a winding path, the player avatar, and either the event prize box or further worlds
 * from AddNewWorld. It then builds the popups, passing each one the popups it opens, and ends with
 * the map's side buttons, each given a target and a handler name. Level places and fills one
 * button, while Message, DailyQuest, Achievements and DailyGift each build one popup with its row
 * prefab or fixed slots.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "ProgMap" and the event map "ProgMapEvent1": the world map of level buttons on the spline with
/// the player's avatar, and the map's bars, buttons and popups under "Canvas".
/// </summary>
public static class MapScene
{
	/// <summary>
	/// eventMode picks the event map: EVENT_MAX_LEVEL levels instead of 15, the other background
	/// path, a prize box above the last level and a back button instead of the event button.
	/// </summary>
	public static void Build(bool eventMode)
	{
		Transform canvas = Make.Canvas();
		GameObject mapObject = Make.Ui("UIProgMap", canvas);
		Transform t = mapObject.transform;
		// The bars listen for changes from their Start, which runs before the map's Start pays the day's gift.
		UILivesBar lives = Make.Ui<UILivesBar>("LivesBar", t);
		lives.m_UITextLives = Make.Text(lives.transform, "Lives");
		lives.m_UITextTimer = Make.Text(lives.transform, "Timer");
		UICoinBar coins = Make.Ui<UICoinBar>("CoinBar", t);
		coins.m_CoinText = Make.Text(coins.transform, "Coin");
		UIProgMap map = Make.Add<UIProgMap>(mapObject);
		map.m_IsEventMode = eventMode;
		// Two objects are named WorldMap. This one is a UI child of the map and only holds the
		// scroll panel. The one made next sits at the scene root and parents the worlds, the
		// clouds and the avatar.
		map.m_ScrollPanel = Make.Rect("Panel", Make.Ui("WorldMap", t).transform);

		Transform worlds = Make.Go("WorldMap").transform;
		map.m_WorldMapTransform = worlds;
		map.m_SPLine = Make.Go<Spline>("Spline");
		// World1 as the scene holds it; the map's editor made each further world from it with AddNewWorld.
		int levels = eventMode ? GlobalConfig.EVENT_MAX_LEVEL : 15;
		Transform world = Make.Go("World1", worlds).transform;
		Make.Add<MyImageLoader>(Make.Go<SpriteRenderer>("Background", world).gameObject).m_Path = eventMode ? "update1" : "map01";
		Make.Go<SpriteRenderer>("Cloud", world);
		// Levels are numbered from 1, so Level1 sits at Position(1), the foot of the path.
		for (int n = 1; n <= levels; n++) Level(world, n, eventMode);
		// This second cloud hangs from the worlds root at y 21.52, above the top of a 15-level
		// world, whose last level sits at -5.5 + 14 × 1.435 = 14.59.
		Make.Go<SpriteRenderer>("Cloud", worlds, 0, 21.52f);
		map.m_PlayerAvatar = Make.Go<PlayerAvatar>("PlayerAvatar", worlds);
		// The prize box takes the height of a level one past the last, so it sits one step further
		// up the path, but it stays at x 0. Otherwise AddNewWorld runs once for each further block
		// of 15 levels. With MAX_LEVEL 45, w takes the values 1 and 2 and two worlds are added.
		// With MAX_LEVEL 15 none are added.
		if (eventMode) map.m_PrizeBox = Make.Animator(Make.Go("PrizeBox", worlds, 0, Position(levels + 1).y));
		else for (int w = 1; w * 15 < GlobalConfig.MAX_LEVEL; w++) map.AddNewWorld();

		// The add-lives button is made only now because it targets the map component, which did
		// not exist when the bar was built.
		lives.m_ButtonAdd = Make.Button(lives.transform, "ButtonAdd", map, "OnAddLives");
		map.m_UILivesBar = lives;

		// The message box, shop, credits and invite popups come first because the popups after
		// them take these as built objects.
		UIMessageBox box = Popups.MessageBox(canvas);
		UIPopup shop = map.m_PanelShop = Popups.Shop(canvas);
		// Two target and handler pairs are passed: the map's OnAddCoin and the shop's Show.
		Make.Button(coins.transform, "ButtonAddCoin", map, "OnAddCoin", shop, "Show");
		UIPopup credits = map.m_UICredits = Popups.Plain(canvas, "UICredits");
		map.m_PanelSetting = Popups.Setting(canvas, credits, false);
		UIPopup invite = Popups.Invite(canvas);
		map.m_PanelInvite = invite.gameObject;
		map.m_OzPopup = Popups.Plain(canvas, "OzPopup");
		Make.Button(map.m_OzPopup.transform, "ButtonGo", map, "OnOpenBubble");
		// Ask-for-lives needs the shop, invite, message box and OzPopup to exist already. The
		// level info then reaches it through Popups.Of.
		map.m_UIAskForLives = Popups.AskForLives(canvas, shop, invite, box, map.m_OzPopup);
		map.m_Tutorial = Popups.Tutorial(canvas, "111");
		UIPanelBooster booster = Popups.Booster(canvas, shop);
		// false for ingame makes the level info's close button target OnClose. LevelInfo also
		// points the booster panel back at this level info.
		map.m_PanelLevelInfo = Popups.LevelInfo(canvas, false, booster, shop, Popups.Of(map.m_UIAskForLives), invite, map.m_Tutorial).gameObject;
		map.m_PanelMessage = Message(canvas, box);
		map.m_PanelDailyQuest = DailyQuest(canvas);
		map.m_PanelAchievements = Achievements(canvas);
		map.m_PanelDailyGift = DailyGift(canvas);
		UIFreeStuff free = Make.Popup<UIFreeStuff>(canvas, "PanelFreeStuff");
		Make.Button(free.transform, "ButtonLike", free, "OnLikeFB");
		Make.Button(free.transform, "ButtonShare", free, "OnShare");
		Make.Close(free.gameObject, panel: free);
		map.m_PanelFreeStuff = Popups.Of(free);
		map.m_UISpinner = Popups.Plain(canvas, "UISpinner");
		UIAskForReview review = Make.Popup<UIAskForReview>(canvas, "PanelAskReview");
		review.m_StoreURL = "http://store.example/review";
		Make.Button(review.transform, "ButtonRate", review, "OnRate");
		Make.Button(review.transform, "ButtonLater", review, "OnLater");
		map.m_PanelAskReview = Popups.Of(review);
		map.m_PanelEventPopup = Popups.Plain(canvas, "PanelEventPopup");
		Make.Button(map.m_PanelEventPopup.transform, "ButtonGo", map, "OnEventScene");
		UIPanelPrize prize = Make.Popup<UIPanelPrize>(canvas, "PrizePopup");
		prize.m_Prize = Make.Image(prize.transform, "Prize", false).gameObject;
		Make.Button(prize.transform, "ButtonClose", prize, "OnClose");
		map.m_PrizePopup = Popups.Of(prize);

		Make.Button(t, "ButtonSetting", map, "OnSetting");
		// Each notification icon is an inactive image child of its button, with a text child. The
		// map keeps the image, not the button.
		map.m_NotifIconMessage = Make.Image(Make.Button(t, "ButtonMessage", map, "OnMessage").transform, "NotifIcon", false);
		Make.Text(map.m_NotifIconMessage.transform, "Text", "new message");
		map.m_NotifIcon = Make.Image(Make.Button(t, "ButtonDailyQuest", map, "OnDailyQuest").transform, "NotifIcon", false);
		Make.Text(map.m_NotifIcon.transform, "Mark", "!");
		Make.Button(t, "ButtonDailyGift", map, "OnDailyGift");
		Make.Button(t, "ButtonAchievements", map, "OnAchievements");
		Make.Button(t, "ButtonShop", map, "ShowShop");
		Make.Button(t, "ButtonFreeStuff", map, "OnFreeStuff");
		Make.Button(t, "ButtonSpin", map, "OnSpin");
		// The map gets exactly one of these two buttons: the way back from the event map, or the
		// way into the event.
		if (eventMode) Make.Button(t, "ButtonBack", map, "OnBackToProgMap");
		else Make.Button(t, "ButtonEvent", map, "OnEventButtonClick");
	}

	/// <summary>Where level n sits in World1: up a winding path from the screen's foot.</summary>
	static Vector3 Position(int n) => new Vector3(2f * Mathf.Sin(n - 1), -5.5f + (n - 1) * 1.435f);

	/// <summary>A level's button: its animator, mode skeleton, number label and four friend avatars.</summary>
	static void Level(Transform world, int n, bool isEvent)
	{
		// Worked example: n = 1 gives (0, -5.5), and n = 2 gives (2·sin 1 ≈ 1.68, -4.065). x
		// swings within ±2 with the sine of the index in radians, and y rises 1.435 per level.
		Vector3 p = Position(n);
		LevelButton b = Make.Go<LevelButton>("Level" + n, world, p.x, p.y);
		Make.Add<SplineNode>(b.gameObject);
		b.m_LevelNumber = n;
		b.m_IsEvent = isEvent;
		// Event levels are all chicken runs. A map level reads its target type from
		// LevelInfo.GetLevelInfo(n), so level data must exist for every n up to the level count.
		b.m_Type = isEvent ? LevelTargetType.CHICKEN_RUN : LevelInfo.GetLevelInfo(n).m_LevelTarget.m_TargetType;
		b.m_Animator = Make.Animator(b.gameObject);
		b.m_SkeletonAnimator = Make.Go<SkeletonAnimator>("Skeleton", b.transform);
		Make.Add<MeshRenderer>(b.m_SkeletonAnimator.gameObject);
		b.m_LevelText = Make.Add<ChesireLabel>(Make.Text(b.transform, "LevelText").gameObject);
		b.m_FriendAvatarList = new FriendAvatar[4];
		// The four avatars sit in a row above the button at x -0.75, -0.25, 0.25 and 0.75, all at
		// y 0.9. They start inactive through MapAvatar's default.
		for (int i = 0; i < 4; i++) b.m_FriendAvatarList[i] = Popups.MapAvatar(b.transform, "Avatar" + (i + 1), 0.5f * i - 0.75f, 0.9f);
	}

	/// <summary>
	/// Builds the message list: a ScrollView whose Content rect is the list root, a no-message
	/// text, the shared message box and a request row prefab.
	/// </summary>
	static UIPopup Message(Transform canvas, UIMessageBox box)
	{
		UIPanelMessage panel = Make.Popup<UIPanelMessage>(canvas, "PanelMessage");
		panel.m_Root = Make.Rect("Content", Make.Ui("ScrollView", panel.transform).transform);
		panel.m_NoMessageText = Make.Text(panel.transform, "NoMessage", "No message").gameObject;
		panel.m_MessageBox = box;
		// The row is built by a lambda handed to Engine.MakePrefab, with a null parent. Each row
		// holds its text, a friend avatar and a styled button text.
		panel.m_RequestPrefab = Engine.MakePrefab(() =>
		{
			UIRequest r = Make.Button<UIRequest>(null, "Request", "OnClick");
			r.m_Text = Make.Text(r.transform, "Text");
			r.m_FriendAvatar = Popups.Avatar(r.transform);
			r.m_ButtonText = Make.Style(r.transform, "StyleText");
			return r.gameObject;
		});
		Make.Close(panel.gameObject, panel: panel);
		return Popups.Of(panel);
	}

	/// <summary>
	/// Builds the daily quest list: a Content root and a quest row prefab with description,
	/// progress text and progress rect.
	/// </summary>
	static UIPopup DailyQuest(Transform canvas)
	{
		UIPanelDailyQuest panel = Make.Popup<UIPanelDailyQuest>(canvas, "PanelDailyQuest");
		panel.m_Root = Make.Rect("Content", panel.transform);
		panel.m_QuestPrefab = Engine.MakePrefab(() =>
		{
			UIQuest q = Make.Ui<UIQuest>("Quest", null);
			q.m_TextDescription = Make.Text(q.transform, "Description");
			q.m_TextProgress = Make.Text(q.transform, "Progress");
			q.m_ImageProgress = Make.Rect("ProgressImage", q.transform);
			return q.gameObject;
		});
		// Unlike the other panels in this file, Close is called here without the panel argument.
		Make.Close(panel.gameObject);
		return Popups.Of(panel);
	}

	static UIPopup Achievements(Transform canvas)
	{
		UIPanelAchievement panel = Make.Popup<UIPanelAchievement>(canvas, "PanelAchievements");
		panel.m_Root = Make.Rect("Content", panel.transform);
		// Each achievement row is built by this lambda, with a null parent, and becomes the
		// panel's row prefab.
		panel.m_AchievementPrefab = Engine.MakePrefab(() =>
		{
			UIAchievement a = Make.Ui<UIAchievement>("Achievement", null);
			Transform t = a.transform;
			a.m_TextTitle = Make.Text(t, "Title");
			a.m_TextDescription = Make.Text(t, "Description");
			a.m_ProgressBar = Make.Ui("ProgressBar", t);
			// The progress image and progress text are children of ProgressBar, not of the row, so
			// the bar object holds both.
			a.m_ImageProgress = Make.Rect("ProgressImage", a.m_ProgressBar.transform);
			a.m_TextProgress = Make.Text(a.m_ProgressBar.transform, "Progress");
			a.m_TextCoin = Make.Text(t, "Coin");
			// The claim button targets the row's own OnClaim. The row keeps the button's object,
			// along with the Completed text and the trophy image.
			a.m_ClaimButton = Make.Button(t, "ButtonClaim", a, "OnClaim").gameObject;
			a.m_TextCompleted = Make.Text(t, "Completed", "Completed").gameObject;
			a.m_TropyImage = Make.Image(t, "Trophy");
			return a.gameObject;
		});
		Make.Close(panel.gameObject, panel: panel);
		return Popups.Of(panel);
	}

	/// <summary>The seven days of the daily gift.</summary>
	static UIPopup DailyGift(Transform canvas)
	{
		UIDailyGifts panel = Make.Popup<UIDailyGifts>(canvas, "PanelDailyGift");
		// There are seven boxes, one per day. Box i gets day i + 1 and its amount from
		// DailyGift.m_Reward[i], so that array needs at least seven entries or building throws
		// IndexOutOfRangeException.
		panel.m_UIGiftBox = new UIGiftBox[7];
		for (int i = 0; i < 7; i++)
		{
			UIGiftBox box = Make.Ui<UIGiftBox>("Day" + (i + 1), panel.transform);
			Transform t = box.transform;
			box.m_Day = i + 1;
			box.m_BackgroundImage = Make.Image(t, "Background");
			box.m_StyleTextOn = Make.Style(t, "DayOn").gameObject;
			box.m_StyleTextOff = Make.Style(t, "DayOff").gameObject;
			// global:: is needed because this class has its own method named DailyGift, which
			// would otherwise hide the DailyGift type.
			box.m_TextAmount = Make.Style(t, "TextAmount", global::DailyGift.m_Reward[i].ToString()).gameObject;
			box.m_CheckIcon = Make.Image(t, "Check").gameObject;
			Make.Image(t, "Prize");
			// Prize1 starts inactive while Prize shows, so each box holds two prize pictures.
			Make.Image(t, "Prize1", false);
			panel.m_UIGiftBox[i] = box;
		}
		Make.Close(panel.gameObject, panel: panel);
		return Popups.Of(panel);
	}
}
