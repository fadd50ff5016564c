/*
 * Whether the AI sets off at once or waits near the start line for the race start signal.
 */
namespace game
{
    public enum RaceStartMode
    {
        StartImmediatly,
        WaitForSignal,
    }
}
