/*
 * Keeps game-wide session state in one lazily created shared instance: the level to play, the next
 * and previous scene names, event and playtest flags, preboost choices and a camera position.
 * Every property is a plain get/set with no checks, so writes from one caller are seen by all
 * others.
 */
using UnityEngine;

public class Refrigerator
{
	private bool m_IsEvent;
	private bool m_PlaytestEnabled;
    private bool m_NewLevel;
    private bool m_IsLastLevelWin;
	private int m_LevelToPlay = 1;

	private string m_NextScene = string.Empty;
	private string m_PreviousScene = string.Empty;

    /// <summary>
    /// Three slots. The getter hands out this same array, so changing its elements changes the
    /// stored selection.
    /// </summary>
    private bool[] m_PreboostSelect = new bool[3];

	public Vector3 previousCameraPos
	{
		get;
		set;
	}

	private int m_SaveLevelEvent = 1;
	
	private static Refrigerator m_sInstane = null;
	
	public static Refrigerator Instance
	{
		get
		{
			if(m_sInstane == null)
			{
				m_sInstane = new Refrigerator();
			}
			return m_sInstane;
		}

		// Setting null makes the next get build a fresh instance with defaults, such as
		// LevelToPlay back to 1.
		set{m_sInstane = value;}
	}

	public int LevelToPlay
	{
		get{return m_LevelToPlay;}
		set{m_LevelToPlay = value;}
	}

	public bool IsEvent
	{
		get{return m_IsEvent;}
		set{m_IsEvent = value;}
	}

	public bool PlaytestEnabled
	{
		get{return m_PlaytestEnabled;}
		set{m_PlaytestEnabled = value;}
	}	

	public bool HaveNewLevel
	{
		get{return m_NewLevel;}
		set{m_NewLevel = value;}
	}

	public string NextScene
	{
		get{return m_NextScene;}
		set{m_NextScene = value;}
	}

	public string PreviousScene
	{
		get{return m_PreviousScene;}
		set{m_PreviousScene = value;}
	}

    public bool[] PreboostSelect
    {
        get { return m_PreboostSelect; }
        set { m_PreboostSelect = value; }
    }

    public bool IsLastLevelWin
    {
        get { return m_IsLastLevelWin; }
        set { m_IsLastLevelWin = value; }
    }

	public int SaveLevelEvent
	{
		get{return m_SaveLevelEvent;}
		set{m_SaveLevelEvent = value;}
	}
}
