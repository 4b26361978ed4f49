/// <summary>
/// Three upper tile overlays, with NONE at zero as the default value.
/// </summary>
public enum UpperTileType
{
    NONE,
    WIRE_LOCK,
    NUTELLA_LOCK
}
