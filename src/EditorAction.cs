/// <summary>
/// Fifteen editor actions numbered from zero, TILE first through GIFTBOX as fourteen.
/// </summary>
public enum EditorAction
{
    TILE,
    CELL,
    UPPER_TILE,
    FISH,
    WAYIN,
    WAYOUT,
    SPAWNER,
    CANDYBAG,
    CHEHSIRE,
    CONVAYOR,
    SAVEZONE,
    BOOST_1,
    BOOST_2,
    BOOST_3,
    GIFTBOX
}
