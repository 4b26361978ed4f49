using System.Collections.Generic;

/// <summary>
/// What a level asks for. m_TypeNeed lists the orders in turn, each an order type as GuestMode
/// reads it (0 to 5 a colour, 6 chocolate, 7 cream cake, 8 green jelly, 9 gift box), and
/// m_TypeQuantity the quantity of each. Board.LoadLevel sets m_IceCream to the number of fish and
/// m_Cookie to the number of cookie cells. m_StarScore holds the three ascending star scores.
/// </summary>
public class LevelTarget
{
	public LevelTargetType m_TargetType;
	public int m_IceCream;
	public int m_Cookie;
	public List<int> m_TypeNeed = new List<int>();
	public List<int> m_TypeQuantity = new List<int>();
	public int m_Moves = 20;
	public int[] m_StarScore = { 2000, 5000, 8000 };
}
