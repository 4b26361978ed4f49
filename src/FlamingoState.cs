/// <summary>
/// Three flamingo states: EATING is zero and default, WAITING one, FINISH two.
/// </summary>
public enum FlamingoState
{
    EATING, WAITING, FINISH
}
