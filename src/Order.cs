using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One dish of an order: the tile wanted, its colour and how many are still wanted. The dish
/// shows the picture of the wanted tile (m_Sprites by demand code: 0 to 5 the colours, 6
/// chocolate, 7 cream cake, 8 green jelly, 9 gift box) and the count left. Its Animator takes the
/// triggers "Appear", "DisAppear" and "Hightlight".
/// </summary>
public class Order : MonoBehaviour {
	public Text m_QuantityText;
	public Image m_Image;
	public Sprite[] m_Sprites;

	private TileType[] m_OtherTypes = { TileType.CHOCOLATE, TileType.CREAMCAKE_3, TileType.GREEN_JELLY, TileType.GIFT_BOX };

	protected TileType m_Type;
	private int m_Color;
	private int m_Quantity;

	public bool Disabled { get; set; }

	/// <summary>reappear: the dish comes back (it disappeared when its last order was met).</summary>
	public void SetOrder(TileType type, int color, int quantity, bool reappear = false) {
		m_Type = type;
		m_Color = color;
		m_Quantity = quantity;
		Disabled = false;
		m_Image.sprite = m_Sprites [type == TileType.COLOR ? color : 6 + System.Array.IndexOf (m_OtherTypes, type)];
		m_QuantityText.text = m_Quantity.ToString ();
		if (reappear)
			Appear ();
	}

	// Order's own GetType, hiding object.GetType, as GuestMode calls it.
	public new TileType GetType() {
		return m_Type;
	}

	public int GetColor() {
		return m_Color;
	}

	public int GetQuantity() {
		return m_Quantity;
	}

	public bool IsCompleted() {
		return m_Quantity <= 0;
	}

	public bool WillTake(TileType type, int color) {
		return !Disabled && !IsCompleted () && IsWanted (type, color);
	}

	/// <summary>The type must match; the colour only for colour orders.</summary>
	protected virtual bool IsWanted(TileType type, int color) {
		return type == m_Type && (type != TileType.COLOR || color == m_Color);
	}

	public bool Take(TileType type, int color) {
		if (!WillTake (type, color))
			return false;
		m_Quantity--;
		m_QuantityText.text = m_Quantity.ToString ();
		return true;
	}

	public void Appear() {
		GetComponent<Animator> ().SetTrigger ("Appear");
	}

	public void Disappear() {
		GetComponent<Animator> ().SetTrigger ("DisAppear");
	}

	public void Hightlight() {
		GetComponent<Animator> ().SetTrigger ("Hightlight");
	}
}
