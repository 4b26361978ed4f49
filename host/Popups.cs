/*
 * Builds the popups shared by the map and play scenes, and the friend and score widgets inside
 * them. Each builder makes its popup under the given canvas, fills the popup script's fields with
 * the children it creates, and returns either the script or its UIPopup through Of. Popups that
 * open others take them as parameters, so callers must build the message box, shop, invite and
 * booster first. LevelInfo also writes itself back into the booster panel. List rows come from
 * lambdas passed to Engine.MakePrefab.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popups and list prefabs the map and the board share: level info, lives, shop, settings,
/// boosters, friends and messages. Each popup sits closed under the scene's "Canvas".
/// </summary>
public static class Popups
{
	/// <summary>
	/// These are the virtual friends' names. PlayerBar sizes its avatar sprites from this array, so
	/// the names and sprites stay the same length.
	/// </summary>
	static readonly string[] FriendNames = { "Anna", "Ben", "Clara", "Dan", "Eva", "Finn" };

	/// <summary>
	/// Of returns the UIPopup on the same object as c, or null when that object has none.
	/// </summary>
	public static UIPopup Of(Component c) => c.GetComponent<UIPopup>();

	/// <summary>A popup with nothing but its close button.</summary>
	public static UIPopup Plain(Transform canvas, string name)
	{
		GameObject go = Make.Popup(canvas, name);
		Make.Close(go);
		return go.GetComponent<UIPopup>();
	}

	public static UIMessageBox MessageBox(Transform canvas)
	{
		UIMessageBox box = Make.Popup<UIMessageBox>(canvas, "MessageBox");
		box.m_MessageText = Make.Text(box.transform, "Text");
		// The OK button targets the box itself with Hide.
		Make.Button(box.transform, "ButtonOK", box, "Hide");
		return box;
	}

	public static UIPopup Shop(Transform canvas)
	{
		UIShop shop = Make.Popup<UIShop>(canvas, "PanelShop");
		shop.m_RemoveAdsGameObject = Make.Ui("RemoveAds", shop.transform);
		// Each pack name gives both the button's name and its handler, so Pack1 yields ButtonPack1
		// and OnBuyPack1, and the two names stay paired.
		foreach (string pack in new[] { "Pack1", "Pack2", "Pack3", "PopularPack", "BestValuePack" })
			Make.Button(shop.transform, "Button" + pack, shop, "OnBuy" + pack);
		Make.Close(shop.gameObject, panel: shop);
		return Of(shop);
	}

	public static UIPopup Setting(Transform canvas, UIPopup credits, bool ingame)
	{
		UIPanelSetting s = Make.Popup<UIPanelSetting>(canvas, "PanelSetting");
		Transform t = s.transform;
		s.m_FacebookLoginButton = Make.Button(t, "ButtonLogin", s, "OnFacebookLogin").gameObject;
		Make.Text(s.m_FacebookLoginButton.transform, "Text", "Connect");
		s.m_FacebookLogoutButton = Make.Button(t, "ButtonLogout", s, "OnFacebookLogout").gameObject;
		Make.Text(s.m_FacebookLogoutButton.transform, "Text", "Log out");
		// The sound and music images are the buttons' own Image components, read back with
		// GetComponent. Each has two sprites to swap between.
		s.m_SoundImage = Make.Button(t, "ButtonSound", s, "OnSound").GetComponent<Image>();
		s.m_MusicImage = Make.Button(t, "ButtonMusic", s, "OnMusic").GetComponent<Image>();
		s.m_SoundSprite = Make.Sprites(2);
		s.m_MusicSprite = Make.Sprites(2);
		s.m_PushCheckIcon = Make.Image(Make.Button(t, "ButtonPush", s, "OnPushNotification").transform, "Check").gameObject;
		Make.Button(t, "ButtonAbout", s, "OnAbout");
		Make.Button(t, "ButtonHelp", s, "OnHelp");
		Make.Button(t, "ButtonCredit", s, "OnCredit");
		Make.Button(t, "ButtonClose", s, "OnClose");
		s.m_CreditPopup = credits;
		// Only the in-game settings get the home button and the quit confirmation. On the map
		// these fields stay unset.
		if (ingame)
		{
			Make.Button(t, "ButtonHome", s, "OnHome");
			UIPopup quit = Make.Popup(canvas, "PanelQuitConfirm").GetComponent<UIPopup>();
			// Yes passes two pairs, hiding the confirmation and then calling OnHomeConfirmed on
			// the settings panel. No only hides it.
			Make.Button(quit.transform, "ButtonYes", quit, "Hide", s, "OnHomeConfirmed");
			Make.Button(quit.transform, "ButtonNo", quit, "Hide");
			s.m_QuitConfirmPopup = quit;
		}
		return Of(s);
	}

	public static FlyCoin FlyCoin(Transform parent)
	{
		// The flying coin starts inactive under its parent.
		FlyCoin coin = Make.Ui<FlyCoin>("FlyCoin", parent, false);
		coin.m_AmountText = Make.Text(coin.transform, "Amount");
		return coin;
	}

	/// <summary>The tutorial overlay, closed, with one child "Tutorial" + id for each tutorial; a tap closes it.</summary>
	public static UITutorial Tutorial(Transform canvas, params string[] ids)
	{
		UITutorial tutorial = Make.Ui<UITutorial>("Tutorial", canvas, false);
		// Every tutorial child is a button that targets the overlay's OnClose.
		foreach (string id in ids) Make.Button(tutorial.transform, "Tutorial" + id, tutorial, "OnClose");
		return tutorial;
	}

	/// <summary>Buying boosters (in play) and start boosts (from the level info) for coins.</summary>
	public static UIPanelBooster Booster(Transform canvas, UIPopup shop)
	{
		UIPanelBooster b = Make.Popup<UIPanelBooster>(canvas, "PanelBuyBooster");
		Transform t = b.transform;
		b.m_BoostImage = Make.Image(t, "BoostImage");
		b.m_BoostSprites = Make.Sprites(4);
		b.m_StartBoostSprites = Make.Sprites(3);
		b.m_BoostDescription = Make.Text(t, "Description");
		b.m_BuyText = Make.Style(Make.Button(t, "ButtonBuy", b, "OnBuy").transform, "StyleText");
		b.m_CurrentCoinText = Make.Text(Make.Button(t, "ButtonAddCoin", b, "OnAddCoin").transform, "Coin");
		b.m_ShopPopup = shop;
		// Each booster panel and each ask-for-lives popup gets its own FlyCoin child.
		b.m_FlyCoin = FlyCoin(t);
		Make.Close(b.gameObject, panel: b);
		return b;
	}

	/// <summary>Friends to ask for lives or to invite.</summary>
	public static UIPopup Invite(Transform canvas)
	{
		UIPanelAsk ask = Make.Popup<UIPanelAsk>(canvas, "PanelInvite");
		Transform t = ask.transform;
		ask.m_FriendPrefab = Engine.MakePrefab(() =>
		{
			// The friend row is a button made with a null parent, targeting its own OnClick, with
			// avatar, name and a check image.
			UIFriendSelector f = Make.Button<UIFriendSelector>(null, "FriendSelector", "OnClick");
			f.m_FriendAvatar = Avatar(f.transform);
			f.m_NameText = Make.Text(f.transform, "Name");
			f.m_Icon = Make.Image(f.transform, "Check");
			Make.Text(f.m_Icon.transform, "Text", "checked");
			return f.gameObject;
		});
		ask.m_PanelIngame = Make.Ui("PanelIngame", t);
		ask.m_IngameRoot = Make.Rect("Content", ask.m_PanelIngame.transform);
		ask.m_PanelInviteAble = Make.Ui("PanelInviteAble", t);
		ask.m_InviteAbleRoot = Make.Rect("Content", ask.m_PanelInviteAble.transform);
		ask.m_CheckIngame = Make.Image(Make.Button(t, "ButtonIngame", ask, "OnIngameFriends").transform, "Check");
		ask.m_CheckInviteAble = Make.Image(Make.Button(t, "ButtonAll", ask, "OnAllFriends").transform, "Check");
		ask.m_Title = Make.Style(t, "Title");
		// The ask button passes two pairs: OnAsk on the panel, then Hide on the panel's own
		// UIPopup.
		ask.m_ButtonText = Make.Style(Make.Button(t, "ButtonAsk", ask, "OnAsk", Of(ask), "Hide").transform, "StyleText");
		Make.Close(ask.gameObject, panel: ask);
		return Of(ask);
	}

	/// <summary>Getting lives: ask friends, buy for coins or watch a video.</summary>
	public static UIAskForLives AskForLives(Transform canvas, UIPopup shop, UIPopup invite, UIMessageBox box, UIPopup oz)
	{
		UIAskForLives a = Make.Popup<UIAskForLives>(canvas, "PanelAskForLives");
		Transform t = a.transform;
		// The same invite popup fills both the ask-friends and the invite fields.
		a.m_PanelAskFriends = invite;
		a.m_InvitePopup = invite;
		a.m_UIShop = shop;
		a.m_MessageBox = box;
		a.m_OzPopup = oz;
		a.m_CostText = Make.Text(t, "Cost");
		a.m_FlyCoin = FlyCoin(t);
		Make.Button(t, "ButtonAskFriend", a, "OnAskFriend");
		Make.Button(t, "ButtonBuy", a, "OnBuy");
		Make.Button(t, "ButtonWatchVideo", a, "OnWatchVideo");
		Make.Button(t, "ButtonClose", a, "OnClose");
		return a;
	}

	/// <summary>The level info: mode, mini map, stars, scores and the three start boosts.</summary>
	public static UILevelInfo LevelInfo(Transform canvas, bool ingame, UIPanelBooster booster, UIPopup shop, UIPopup buyLife, UIPopup invite, UITutorial tutorial)
	{
		UILevelInfo info = Make.Popup<UILevelInfo>(canvas, "PanelLevelInfo");
		Transform t = info.transform;
		info.m_LevelText = Make.Style(t, "LevelText");
		info.m_ModeSprite = Make.Sprites(5);
		info.m_ModeImage = Make.Image(t, "ModeImage");
		info.m_ModeDesText = Make.Text(t, "ModeDescription");
		info.m_PlayerBar = PlayerBar(t);
		info.m_MiniMap = MiniMap(t);
		// The star bar is built under the level info but not kept in any field here.
		StarBar(t);
		info.m_StartBoosts = new UIStartBoost[3];
		// Start boosts are numbered 1 to 3 in m_StartBoostID while the array is indexed 0 to 2.
		// Each one shares the shop and the booster popup.
		for (int i = 0; i < 3; i++)
		{
			UIStartBoost sb = Make.Button<UIStartBoost>(t, "StartBoost" + (i + 1), "OnClick");
			sb.m_StartBoostID = i + 1;
			sb.m_TextLeft = Make.Text(sb.transform, "TextLeft");
			sb.m_CheckImage = Make.Image(sb.transform, "Check");
			sb.m_ShopPopup = shop;
			sb.m_BoostPopup = Of(booster);
			info.m_StartBoosts[i] = sb;
		}
		info.m_BuyLifePopup = buyLife;
		info.m_InvitePopup = invite;
		info.m_Tutorial = tutorial;
		// This is a back-link, so a booster panel passed to a second LevelInfo keeps only the last
		// one.
		booster.m_UILevelInfo = info;
		Make.Button(t, "ButtonPlay", info, "OnPlay");
		Make.Button(t, "ButtonInvite", info, "OnInviteFriend");
		Make.Button(t, "ButtonClose", info, ingame ? "OnCancelReplay" : "OnClose");
		return info;
	}

	public static Image MiniMap(Transform parent)
	{
		Image map = Make.Image(parent, "MiniMap");
		Make.Add<MyImageLoader>(map.gameObject);
		return map;
	}

	/// <summary>The four score slots of a level, made from the friend-slot prefab.</summary>
	public static UIPlayerBar PlayerBar(Transform parent)
	{
		UIPlayerBar bar = Make.Ui<UIPlayerBar>("PlayerBar", parent);
		bar.m_Root = Make.Rect("Root", bar.transform);
		// Each friend slot gets three rank sprites and one virtual avatar sprite per FriendNames
		// entry. It holds the FriendNames array itself, not a copy, so all slots share it.
		bar.m_FriendSlotPrefab = Engine.MakePrefab(() =>
		{
			UIFriendScore s = Make.Button<UIFriendScore>(null, "FriendSlot", "OnClick");
			s.m_FriendAvatar = Avatar(s.transform);
			s.m_NameText = Make.Text(s.transform, "Name");
			s.m_ScoreText = Make.Text(s.transform, "Score");
			s.m_RankImage = Make.Image(s.transform, "Rank");
			s.m_RankSprite = Make.Sprites(3);
			s.m_VirtualFriendAvatars = Make.Sprites(FriendNames.Length);
			s.m_VirtualFriendName = FriendNames;
			return s.gameObject;
		});
		return bar;
	}

	public static UIStarBar StarBar(Transform parent)
	{
		UIStarBar bar = Make.Ui<UIStarBar>("StarBar", parent);
		// The three stars are active, and their three effects start inactive.
		bar.m_Stars = Make.Children(bar.transform, "Star", 3);
		bar.m_StarsEffect = Make.Children(bar.transform, "StarEffect", 3, false);
		return bar;
	}

	/// <summary>A friend's picture on the map or the board, with its "Frame".</summary>
	public static FriendAvatar MapAvatar(Transform parent, string name, float x = 0, float y = 0, bool active = false)
	{
		// active defaults to false, so map avatars start hidden unless the caller passes true, as
		// the fairy does.
		FriendAvatar a = Make.Go<FriendAvatar>(name, parent, x, y, active);
		Make.Add<SpriteRenderer>(a.gameObject);
		Make.Go<SpriteRenderer>("Frame", a.transform);
		return a;
	}

	/// <summary>A friend's picture in the UI.</summary>
	public static FriendAvatar Avatar(Transform parent)
	{
		Image image = Make.Image(parent, "Avatar");
		// FriendAvatar goes on the Image object itself, so in the UI the avatar and its picture
		// are one object.
		return Make.Add<FriendAvatar>(image.gameObject);
	}
}
