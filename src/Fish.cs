using UnityEngine;

/// <summary>
/// A fish lying under ice, width x height cells from its top-left cell Position. The sprite is the
/// one of its FishSize (m_SpriteList holds one per FishSize, in that order); a fish wider than
/// high is the upright sprite turned a quarter.
/// </summary>
public class Fish : MonoBehaviour {

	public Sprite[] m_SpriteList;
	public SpriteRenderer m_Image;

	// Width and Height read these fields.
	public int m_Width = 1;
	public int m_Height = 1;

	BoardPosition m_Pos;

	public int Width
	{
		get { return m_Width; }
	}

	public int Height
	{
		get { return m_Height; }
	}

	public BoardPosition Position
	{
		get { return m_Pos; }
		set { m_Pos = value; }
	}

	public void SetSize(int width, int height)
	{
		m_Width = width;
		m_Height = height;

		int small = Mathf.Min(width, height);
		int large = Mathf.Max(width, height);
		FishSize size = FishSize.RECT23;
		if (small == 1)
			size = large == 1 ? FishSize.SQUARE11 : FishSize.RECT12;
		else if (large == 2)
			size = FishSize.SQUARE22;

		m_Image.sprite = m_SpriteList[(int)size];
		transform.rotation = Quaternion.Euler(0, 0, width > height ? 90 : 0);
	}
}
