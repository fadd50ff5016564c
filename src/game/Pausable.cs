/*
 * Something PauseService freezes and resumes.
 */
namespace game
{
    public interface Pausable
    {
        void SetPaused(bool paused);
    }
}
