/*
 * Something RestartService puts back to its start state when the race restarts.
 */
namespace game
{
    public interface Restartable
    {
        void Restart();
    }
}
