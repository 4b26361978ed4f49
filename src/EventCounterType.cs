/// <summary>
/// How an EventCounter counts down: FRAME in frames, TIME in seconds.
/// </summary>
public enum EventCounterType
{
    FRAME,
    TIME
}
