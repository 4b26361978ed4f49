using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// "Boot": the managers that live across scenes, all under the GameManager object, which keeps
/// itself (and so them) with DontDestroyOnLoad; the camera and the event system.
/// </summary>
public static class BootScene
{
	public static void Build()
	{
		GameObject gm = Make.Go<GameManager>("GameManager").gameObject;
		Transform root = gm.transform;
		Make.Go<EventManager>("EventManager", root);
		SoundManager sound = Make.Go<SoundManager>("SoundManager", root);
		// The map's music plays from the start (on awake, in a loop); the other sources wait for the game's Play.
		Make.Add<AudioSource>(sound.gameObject).playOnAwake = false;
		sound.m_ProgmapBG = Make.Go<AudioSource>("ProgmapBG", sound.transform);
		sound.m_ProgmapBG.loop = true;
		sound.m_PlaySceneBG = Make.Go<AudioSource>("PlaySceneBG", sound.transform);
		sound.m_RollingBall = Make.Go<AudioSource>("RollingBall", sound.transform);
		sound.m_CandyBlast = Make.Go<AudioSource>("CandyBlast", sound.transform);
		sound.m_PlaySceneBG.playOnAwake = sound.m_RollingBall.playOnAwake = sound.m_CandyBlast.playOnAwake = false;
		Make.Go<EventWaiter>("EventWaiter", root);
		Make.Go<EventTracker>("EventTracker", root);
		SpineTextures(Make.Go<SpineTextureManager>("SpineTextureManager", root));
		Make.Go<ProfileManager>("ProfileManager", root);
		Make.Go<IAPManager>("IAPManager", root);
		Make.Go<Camera>("Main Camera", root).transform.position = new Vector3(0, 0, -10);
		Make.Go<EventSystem>("EventSystem", root);
	}

	/// <summary>
	/// The Spine characters' textures, read from src/Resources/Textures: the map's and, by the level's
	/// mode, the board's (guests for orders, flamingos for fish, the twins for cookies, the queen).
	/// </summary>
	static void SpineTextures(SpineTextureManager stm)
	{
		stm.m_ProgMapTexturePath = new[] { "Spine/Map", "Spine/Avatar" };
		stm.m_IngameTexturePath = new[] { "Spine/Alice", "Spine/Guests", "Spine/Flamingo", "Spine/Twins", "Spine/Queen" };
		stm.m_ProgMapMatList = Materials(stm.m_ProgMapTexturePath);
		stm.m_IngameMatList = Materials(stm.m_IngameTexturePath);
		stm.m_All = new[] { 0 };
		stm.m_Guess = new[] { 1 };
		stm.m_Fish = new[] { 2 };
		stm.m_Cookie = new[] { 3 };
		stm.m_Boss = new[] { 4 };
		stm.m_SpriteTextureIngamePath = new string[0];
		stm.m_SpriteTextureProgMap = new string[0];
	}

	static Material[] Materials(string[] paths)
	{
		Material[] list = new Material[paths.Length];
		for (int i = 0; i < paths.Length; i++) list[i] = new Material { name = paths[i] };
		return list;
	}
}
