/// <summary>
/// Ten character values numbered from zero in declared order, so BLUE_ABSOLEM is the default.
/// </summary>
public enum Character
{
    BLUE_ABSOLEM,
    ORANGE_FLOWER,
    PURPLE_DODO,
    GREEN_HATMAKER,
    RED_RABBIT,
    YELLOW_MOUSE,
    UGLY_FROG,
    UGLY_FROG_CAKE,
    UGLY_FROG_GREENJELLY,
    SANTA_GIFT_BOX
}
