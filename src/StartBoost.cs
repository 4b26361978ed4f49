/*
 * Holds a start booster's type, direction and board cells; SetType shows the sprite for the type
 * and, for some types, a direction marker.
 */
using UnityEngine;

public class StartBoost : MonoBehaviour {

	public Sprite[] m_SpriteList;
	public SpriteRenderer m_Image;
	public SpriteRenderer[] m_DirectionImage;

	BoardPosition m_Pos;

	BoardPosition m_Pos2;

	int m_Type;

	int m_Direction;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public int Type
	{
		get
		{
			return m_Type;
		}
		
		set
		{
			m_Type = value;
		}
	}

	public int Direction
	{
		get
		{
			return m_Direction;
		}
		
		set
		{
			m_Direction = value;
		}
	}

	public BoardPosition Position
	{
		get
		{
			return m_Pos;
		}
		
		set
		{
			m_Pos = value;
		}
	}

	public BoardPosition Position2
	{
		get
		{
			return m_Pos2;
		}
		
		set
		{
			m_Pos2 = value;
		}
	}

	public void SetType(int type, int direction)
	{
		m_Type = type;
		m_Direction = direction;
		// Types start at 1, so type 1 uses m_SpriteList[0].
		m_Image.sprite = m_SpriteList[type-1];

		for(int i = 0; i < 4; i ++)
		{
			m_DirectionImage[i].gameObject.SetActive(false);
		}

		// Types 1 and 3 get a second cell next to m_Pos, so Position must be set first: direction
		// 0 is col-1, 1 is row-1, 2 is col+1, 3 is row+1. For example, row 4, col 2 with direction
		// 1 gives row 3, col 2. Other types leave m_Pos2 unchanged.
		if(type == 1 || type == 3)
		{
			m_DirectionImage[direction].gameObject.SetActive(true);

			m_Pos2 = m_Pos;
			switch(direction)
			{
			case 0:
				m_Pos2 = BoardPosition.GetBoardPosition(m_Pos2.row, m_Pos2.col - 1);
				break;
			case 1:
				m_Pos2 = BoardPosition.GetBoardPosition(m_Pos2.row - 1, m_Pos2.col);
				break;
			case 2:
				m_Pos2 = BoardPosition.GetBoardPosition(m_Pos2.row, m_Pos2.col + 1);
				break;
			case 3:
				m_Pos2 = BoardPosition.GetBoardPosition(m_Pos2.row + 1, m_Pos2.col);
				break;
			default:
				break;
			}
		}
	}
}
