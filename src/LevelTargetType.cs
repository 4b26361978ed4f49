/// <summary>
/// Five level target kinds, ORDER zero by default through CHICKEN_RUN at four.
/// </summary>
public enum LevelTargetType
{
    ORDER,
    ICE_CREAM,
    COOKIE,
    BOSS,
    CHICKEN_RUN
}
