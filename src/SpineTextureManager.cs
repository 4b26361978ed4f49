/*
 * Loads and frees the textures of Spine materials for the map and play scenes, spreading the work
 * over frames. Each public Load or Release method starts a coroutine that handles one material per
 * frame and then calls the optional completion callback. Textures are decoded from byte assets
 * under Resources/Textures by LoadTextureFromBytesFile. For the play scene, IsNeedToLoadSpine uses
 * the target type of the level at Refrigerator.Instance.LevelToPlay to pick which material indices
 * get a texture.
 */
using UnityEngine;
using System.Collections;

public class SpineTextureManager : MonoBehaviour {

	public delegate void TaskCompleteDelegate();

	/// <summary>
	/// Parallel arrays: material i gets the texture at path i, so each path array must be at least
	/// as long as its material array.
	/// </summary>
	public Material[] m_ProgMapMatList;
	public string[] m_ProgMapTexturePath;
    public Material[] m_IngameMatList;
	public string[] m_IngameTexturePath;
	public string[] m_SpriteTextureIngamePath;
	public string[] m_SpriteTextureProgMap;

	/// <summary>
	/// Indices into m_IngameMatList, one list per level target type; m_All lists indices loaded for
	/// every level.
	/// </summary>
	public int[] m_Boss;
	public int[] m_Guess;
	public int[] m_Fish;
	public int[] m_Cookie;
	public int[] m_All;

	private static SpineTextureManager m_sInstance = null;

	private LevelInfo m_LevelInfo;

	private bool bFirst = true;

	public static SpineTextureManager Instance
	{
		get
		{ 
			return m_sInstance;
		}
	}

	void Awake()
	{
        m_sInstance = this;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void LoadProgMapTexture(TaskCompleteDelegate onComplete)
	{
		StartCoroutine(coLoadProgmapTexture(onComplete));
	}
	public void LoadIngameTexture(TaskCompleteDelegate onComplete)
	{
		StartCoroutine(coLoadIngameTexture(onComplete));
	}

	public void ReleaseProgMapTexture(TaskCompleteDelegate onComplete)
	{
		StartCoroutine(coReleaseProgmapTexture(onComplete));
	}
	
	public void ReleaseIngameTexture(TaskCompleteDelegate onComplete)
	{
		StartCoroutine(coReleaseIngameTexture(onComplete));
	}

	IEnumerator coLoadProgmapTexture(TaskCompleteDelegate onComplete)
	{
		for(int i = 0; i < m_ProgMapMatList.Length; i ++)
		{
       		 m_ProgMapMatList[i].mainTexture = LoadTextureFromBytesFile(m_ProgMapTexturePath[i]);
			yield return Yielders.EndOfFrame;
		}
		if(onComplete != null)
			onComplete();
	}

	IEnumerator coReleaseProgmapTexture(TaskCompleteDelegate onComplete)
	{
		for(int i = 0 ; i < m_ProgMapMatList.Length; i ++)
		{
			// Index 0 is skipped, so the first map material keeps its texture after release.
			if(i == 0)
				continue;
			if(m_ProgMapMatList[i].mainTexture != null)
			{
				DestroyImmediate(m_ProgMapMatList[i].mainTexture);
				m_ProgMapMatList[i].mainTexture = null;
				yield return Yielders.EndOfFrame;
			}
		}
		if(onComplete != null)
			onComplete();
	}

	IEnumerator coLoadIngameTexture(TaskCompleteDelegate onComplete)
	{
		// Set before the loop because IsNeedToLoadSpine reads the target type from it.
		m_LevelInfo = LevelInfo.GetLevelInfo(Refrigerator.Instance.LevelToPlay);
		for(int i = 0; i < m_IngameMatList.Length; i ++)
		{
			if(IsNeedToLoadSpine(i))
				m_IngameMatList[i].mainTexture = LoadTextureFromBytesFile(m_IngameTexturePath[i]);
			yield return Yielders.EndOfFrame;
		}
		if(onComplete != null)
			onComplete();
	}
	
	IEnumerator coReleaseIngameTexture(TaskCompleteDelegate onComplete)
	{
		for(int i = 0 ; i < m_IngameMatList.Length; i ++)
		{
			if(m_IngameMatList[i].mainTexture != null)
			{
				DestroyImmediate(m_IngameMatList[i].mainTexture);
				m_IngameMatList[i].mainTexture = null;
				yield return Yielders.EndOfFrame;
			}
		}
		if(onComplete != null)
			onComplete();
	}

	/// <summary>
	/// Decodes the bytes into a temporary texture, copies its pixels into a new ARGB32 texture with
	/// clamp wrapping, then destroys the temporary one. Apply(false, true) uploads without mipmaps
	/// and makes the copy non-readable, dropping its CPU-side pixel copy. Returns null when no
	/// asset exists at the path.
	/// </summary>
	public Texture2D LoadTextureFromBytesFile(string path)
	{

		Texture2D originalTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
		TextAsset txtAsset = Resources.Load<TextAsset>("Textures/" + path);
		if(txtAsset == null)
		{
			DestroyImmediate(originalTexture);
			return null;
		}
		originalTexture.LoadImage (txtAsset.bytes);
		originalTexture.name = path;

		Texture2D pngTexture = new Texture2D(originalTexture.width, originalTexture.height, TextureFormat.ARGB32, false);
        pngTexture.wrapMode = TextureWrapMode.Clamp;
        pngTexture.SetPixels(originalTexture.GetPixels());
        pngTexture.Apply(false, true);
		pngTexture.name = path;
		DestroyImmediate(originalTexture);
		return pngTexture;
	}

	/// <summary>
	/// True when idx is listed for the level's target type or in m_All; a target type outside the
	/// four cases relies on m_All alone.
	/// </summary>
	bool IsNeedToLoadSpine(int idx)
	{
		switch(m_LevelInfo.m_LevelTarget.m_TargetType)
		{
		case LevelTargetType.ORDER:
			for(int i = 0; i < m_Guess.Length; i ++)
			{
				if(m_Guess[i] == idx)
				{
					return true;
				}
			}
			break;
		case LevelTargetType.ICE_CREAM:
			for(int i = 0; i < m_Fish.Length; i ++)
			{
				if(m_Fish[i] == idx)
				{
					return true;
				}
			}
			break;
		case LevelTargetType.COOKIE:
			for(int i = 0; i < m_Cookie.Length; i ++)
			{
				if(m_Cookie[i] == idx)
				{
					return true;
				}
			}
			break;
		case LevelTargetType.BOSS:
			for(int i = 0; i < m_Boss.Length; i ++)
			{
				if(m_Boss[i] == idx)
				{
					return true;
				}
			}
			break;
		default:
			break;
		}

		for(int i = 0; i < m_All.Length; i ++)
		{
			if(m_All[i] == idx)
			{
				return true;
			}
		}

		return false;
	}
}
