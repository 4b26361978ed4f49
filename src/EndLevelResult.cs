/// <summary>
/// The result codes sent with EndLevel; UIAnalysis counts 1 as win, 2 as lose and 3 as give up.
/// </summary>
public enum EndLevelResult
{
    win = 1,
    lose = 2,
    giveUp = 3
}
