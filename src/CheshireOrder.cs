/// <summary>
/// The Cheshire cat's order: like a dish of an order, but any of several colours will do. The
/// picture shows the first of them.
/// </summary>
public class CheshireOrder : Order {
	private int[] m_Colors;

	public void SetOrder(TileType type, int[] colors, int quantity) {
		m_Colors = colors;
		SetOrder (type, colors [0], quantity);
	}

	protected override bool IsWanted(TileType type, int color) {
		return type == m_Type && System.Array.IndexOf (m_Colors, color) >= 0;
	}
}
