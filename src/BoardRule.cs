using System.Collections.Generic;

/// <summary>
/// The pieces a rule may give, each entry equally likely (repeat an id to make it likelier): an id
/// below 6 is a candy of that colour, any other id the tile of that TileType value (22 a fairy).
/// </summary>
public class BoardRule
{
	public List<int> m_ID = new List<int>();
}
