/*
 * Builds in code the prefabs the game asks for by path and those the board and modes hold in
 * fields. Register pairs each path under Prefab/ or Effect/ with a builder lambda through
 * Engine.RegisterPrefab. Cell, Tile, CellBorder and Fairy wrap their builders in Engine.MakePrefab
 * and return the result. The helpers stack: Sprite makes a SpriteRenderer object, Effect adds an
 * animator, Animated adds a script, Spine makes a skeleton with mesh and animator, and Marked adds
 * a Score label and an Image mark.
 */
using UnityEngine;

/// <summary>
/// The prefabs the game loads with Resources.Load, and the board's prefab fields.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// Each name becomes both a path, Prefab/ plus the name, and the name of its Spine object.
	/// </summary>
	static readonly string[] Guests = { "BlueAbsolem", "OrangeFlower", "PurpleDodo", "GreenHatMaker", "RedRabbit", "YellowMouse", "UglyFrog", "MrPumpkin" };

	public static void Register()
	{
		Engine.RegisterPrefab("Prefab/Score", () => Score("Score", null).gameObject);
		Engine.RegisterPrefab("Prefab/BonusStar", () => Make.Go<BonusStar>("BonusStar").gameObject);
		foreach (string guest in Guests)
			Engine.RegisterPrefab("Prefab/" + guest, () => Spine(guest));
		Engine.RegisterPrefab("Prefab/Cookie", () =>
		{
			GameObject go = Sprite("Cookie");
			Make.Add<Cookie>(go);
			Make.Add<Flyer>(go);
			return go;
		});
		Engine.RegisterPrefab("Prefab/CheeringText", () =>
		{
			CheeringText cheer = Make.Go<CheeringText>("CheeringText");
			cheer.m_Text = Make.Text(cheer.transform, "Text");
			return cheer.gameObject;
		});
		Engine.RegisterPrefab("Prefab/BoostFX", () => Animated<BoostFX>("BoostFX"));
		Engine.RegisterPrefab("Prefab/FxIceBreak", () => Effect("FxIceBreak"));
		Engine.RegisterPrefab("Prefab/FxGroundIce", () => Effect("FxGroundIce"));
		Engine.RegisterPrefab("Prefab/FxCookie", () => Effect("FxCookie"));
		Engine.RegisterPrefab("Prefab/Spider", () => Spider("Spider", null).gameObject);
		Engine.RegisterPrefab("Prefab/Fish", () =>
		{
			Fish fish = Sprite<Fish>("Fish");
			// m_Image is the SpriteRenderer that Sprite put on the fish object.
			fish.m_Image = fish.GetComponent<SpriteRenderer>();
			fish.m_SpriteList = Make.Sprites(4);
			return fish.gameObject;
		});
		Engine.RegisterPrefab("Prefab/Convayor", () => Sprite<Convayor>("Convayor").gameObject);
		Engine.RegisterPrefab("Prefab/SaveZone", () =>
		{
			GameObject go = Effect("SaveZone");
			// The animator is the one Effect added, read back from the same object.
			Make.Add<SaveZone>(go).m_Animator = go.GetComponent<Animator>();
			return go;
		});
		Engine.RegisterPrefab("Prefab/Way", () =>
		{
			Way way = Marked<Way>("Way");
			// GetComponentInChildren checks the object first, then its children. The Way has no
			// ScoreText of its own, so this finds the one Marked put on the Score child.
			way.m_ScoreText = way.GetComponentInChildren<ScoreText>();
			return way.gameObject;
		});
		Engine.RegisterPrefab("Prefab/Spawner", () =>
		{
			Spawner spawner = Marked<Spawner>("Spawner");
			spawner.m_ScoreText = spawner.GetComponentInChildren<ScoreText>();
			return spawner.gameObject;
		});
		Engine.RegisterPrefab("Prefab/StartBoost", () =>
		{
			StartBoost boost = Make.Go<StartBoost>("StartBoost");
			boost.m_SpriteList = Make.Sprites(3);
			boost.m_Image = Make.Go<SpriteRenderer>("Image", boost.transform);
			boost.m_DirectionImage = new SpriteRenderer[4];
			// The four direction renderers are named Direction0 to Direction3, numbered from 0
			// unlike most children in these files.
			for (int i = 0; i < 4; i++) boost.m_DirectionImage[i] = Make.Go<SpriteRenderer>("Direction" + i, boost.transform);
			return boost.gameObject;
		});
		Engine.RegisterPrefab("Effect/Explosion", () => Animated<Explosion>("Explosion"));
		Engine.RegisterPrefab("Effect/RingEffect", () => Effect("RingEffect"));
		Engine.RegisterPrefab("Effect/Trail2", () => Make.Go<MyTrail>("Trail2").gameObject);
		Engine.RegisterPrefab("Effect/FxNutella", () => Effect("FxNutella"));
		Engine.RegisterPrefab("Effect/ButterFly", () => Animated<ButterFly>("ButterFly"));
	}

	/// <summary>Board.m_CellPrefab: a cell with its "Border" holder.</summary>
	public static GameObject Cell() => Engine.MakePrefab(() =>
	{
		GameObject go = Sprite<Cell>("Cell").gameObject;
		// Border is an empty holder child with no components of its own.
		Make.Go("Border", go.transform);
		return go;
	});

	/// <summary>Board.m_TilePrefab: the pieces a tile shows for its type, each its own child.</summary>
	public static GameObject Tile() => Engine.MakePrefab(() =>
	{
		Tile tile = Make.Add<Tile>(Effect("Tile"));
		Transform t = tile.transform;
		tile.m_GiftBox = Make.Add<GiftBox>(Effect("GiftBox"));
		tile.m_GiftBox.m_Animator = tile.m_GiftBox.GetComponent<Animator>();
		tile.m_Chicken = Make.Add<Chicken>(Effect("Chicken"));
		tile.m_Chicken.m_Animator = tile.m_Chicken.GetComponent<Animator>();
		// The fairy and spider are given the tile as parent when made, so they need no reparenting
		// below.
		tile.m_Fairy = Fairy(t);
		tile.m_Spider = Spider("Spider", t);
		tile.m_JellySplash = Make.Add<JellySplash>(Spine("JellySplash"));
		tile.m_JellySplash.m_Animator = tile.m_JellySplash.GetComponent<Animator>();
		tile.m_Label = Make.Add<ChesireLabel>(Make.Text(t, "Label").gameObject);
		// The gift box, chicken and jelly splash are built at the root and only here moved under
		// the tile. SetParent with false keeps their local transforms.
		foreach (Component piece in new Component[] { tile.m_GiftBox, tile.m_Chicken, tile.m_JellySplash })
			piece.transform.SetParent(t, false);
		return tile.gameObject;
	});

	/// <summary>Board.m_CellBorderPrefab: the "Left" and "Right" ends and their three sprites.</summary>
	public static GameObject CellBorder() => Engine.MakePrefab(() =>
	{
		CellBorder border = Make.Go<CellBorder>("CellBorder");
		border.m_SpriteList = Make.Sprites(3);
		Make.Go<SpriteRenderer>("Left", border.transform);
		Make.Go<SpriteRenderer>("Right", border.transform);
		return border.gameObject;
	});

	/// <summary>The fairy (a friend to rescue) of the boss and chicken modes.</summary>
	public static GameObject Fairy() => Engine.MakePrefab(() => Fairy(null).gameObject);

	/// <summary>A fairy: a Spine character showing a friend's picture (a Facebook friend's or one of six).</summary>
	static Fairy Fairy(Transform parent)
	{
		Fairy fairy = Make.Add<Fairy>(Spine("Fairy"));
		// Passing null leaves the fairy at the scene root, as the fairy prefab does, while the
		// tile passes itself.
		fairy.transform.SetParent(parent, false);
		// The avatar is made active, unlike MapAvatar's default, and six virtual sprites go with
		// it.
		fairy.m_Avatar = Popups.MapAvatar(fairy.transform, "Avatar", active: true);
		fairy.m_VirtualSprites = Make.Sprites(6);
		return fairy;
	}

	static Spider Spider(string name, Transform parent)
	{
		Spider spider = Make.Add<Spider>(Effect(name));
		spider.transform.SetParent(parent, false);
		spider.m_Animator = spider.GetComponent<Animator>();
		return spider;
	}

	/// <summary>A number on the board: ScoreText over its Text.</summary>
	static ScoreText Score(string name, Transform parent)
	{
		ScoreText score = Make.Go<ScoreText>(name, parent);
		score.m_Text = Make.Text(score.transform, "Text");
		return score;
	}

	public static GameObject Effect(string name)
	{
		// Every effect is a sprite object with an animator, and the tile, spider and save zone
		// build on this.
		GameObject go = Sprite(name);
		Make.Animator(go);
		return go;
	}

	static GameObject Animated<T>(string name) where T : Component
	{
		GameObject go = Effect(name);
		Make.Add<T>(go);
		return go;
	}

	static GameObject Sprite(string name) => Make.Go<SpriteRenderer>(name).gameObject;

	static T Sprite<T>(string name) where T : Component => Make.Add<T>(Sprite(name));

	/// <summary>A Spine character: its skeleton, mesh and animator, and the given scripts.</summary>
	public static GameObject Spine(string name)
	{
		// The object is named as given and holds the skeleton, its MeshRenderer and an animator.
		// Callers add the scripts they need.
		GameObject go = Make.Go<SkeletonAnimator>(name).gameObject;
		Make.Add<MeshRenderer>(go);
		Make.Animator(go);
		return go;
	}

	/// <summary>An object with the "Score" label and the "Image" mark of spawners and ways.</summary>
	static T Marked<T>(string name) where T : Component
	{
		T c = Make.Go<T>(name);
		// The Score child is a ScoreText with its Text, the one Way and Spawner later find with
		// GetComponentInChildren.
		Score("Score", c.transform);
		Make.Go<SpriteRenderer>("Image", c.transform);
		return c;
	}
}
