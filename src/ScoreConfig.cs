/// <summary>
/// Points: a match of three scores FORMATION_BASE and each further square FORMATION_BASE plus
/// FORMATION_INCREMENT times its index; a colour bomb swapped into a combo scores BOMB_TILE; each move
/// left at a win scores MOVE_LEFT.
/// </summary>
public static class ScoreConfig
{
	public const int FORMATION_BASE = 60;
	public const int FORMATION_INCREMENT = 20;
	public const int BOMB_TILE = 500;
	public const int MOVE_LEFT = 300;
}
