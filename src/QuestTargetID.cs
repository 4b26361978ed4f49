/// <summary>
/// Eleven quest target identifiers numbered from zero, so LEVEL has value ten.
/// </summary>
public enum QuestTargetID
{
    CANDY,
    FISH,
    COOKIE,
    STAR,
    FRIEND,
    ICE_CUBE,
    CHOCOBALL,
    BUTTERFLY,
    CHESHIRE,
    CREAMCAKE,
    LEVEL
}
