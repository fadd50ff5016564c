/*
 * Keeps a list of Pausable objects and pushes the global pause state to all of them.
 */
using System.Collections.Generic;

namespace game.services
{
    public class PauseService : Service
    {
        private List<Pausable> _pausables = new List<Pausable>();
        private bool _paused;

        public bool paused
        {
            get { return _paused; }
        }

        public void RegisterPausable(Pausable pausable)
        {
            if (!_pausables.Contains(pausable))
            {
                _pausables.Add(pausable);
                // A newly registered object gets the current state at once, so one registered
                // while paused starts paused. A duplicate registration is ignored and gets no
                // call.
                pausable.SetPaused(paused);
            }
        }

        public void UnregisterPausable(Pausable pausable)
        {
            if (_pausables.Contains(pausable))
            {
                _pausables.Remove(pausable);
            }
        }

        /// <summary>
        /// Every registered object is called, even when the state is unchanged.
        /// </summary>
        public void SetPaused(bool paused)
        {
            this._paused = paused;
            for (int i = 0; i < _pausables.Count; i++)
            {
                _pausables[i].SetPaused(paused);
            }
        }
    }
}
