using UnityEngine;

/// <summary>
/// Holds its board position; Visible is read-only outside and starts true.
/// </summary>
public class SaveZone : MonoBehaviour
{
	BoardPosition m_Pos;
	bool m_Visible = true;
	
	public bool Visible
	{
		get{return m_Visible;}
	}
	
	public BoardPosition Position
	{
		get{return m_Pos;}
		set{m_Pos = value;}
	}

	public Animator m_Animator;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
}
