/// <summary>
/// Tile kinds where RANDOM is set to minus one and NONE to zero, and the rest count up from one,
/// giving GIFT_BOX twenty-eight; the trailing comments mark every fifth value, so inserting a
/// member shifts them.
/// </summary>
public enum TileType
{
    RANDOM = -1,
    NONE = 0,
    COLOR,  //1
    VERTICAL,
    HORIZONAL,
    WRAPPED,
    BOMB,   //5
    NUTELLA,
    BUTTERFLY,
    JELLY_SPLASH,
    ICE_CUBE1,
    ICE_CUBE2,  //10
    ICE_CUBE3,
    ICE_CUBE4,
    JAM,
    CREAMCAKE_1,
    CREAMCAKE_2,    //15
    CREAMCAKE_3,
    CANDYBAG,
    CHESIRE,
    CHOCOLATE,
    SPIDER,     //20
    CHOCOLATE_BALL,
    FAIRY,
    GREEN_JELLY,
    CHICKEN,
    CHICKEN_TARGET,     //25
    CHICKEN_FLY,
    COLOR_RUN,
    GIFT_BOX
}
