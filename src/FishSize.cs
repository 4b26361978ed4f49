/// <summary>
/// Four fish sizes, visible only inside this assembly, valued zero to three.
/// </summary>
internal enum FishSize
{
    SQUARE11,
    RECT12,
    SQUARE22,
    RECT23
}
