/*
 * Keeps a list of Restartable objects. On Restart it calls each in registration order, then forces
 * a garbage collection.
 */
using System;
using System.Collections.Generic;

namespace game.services
{
    public class RestartService : Service
    {
        private List<Restartable> _restartables = new List<Restartable>();

        public void RegisterRestartable(Restartable restartable)
        {
            // Duplicates are ignored, so each object is restarted at most once per Restart call.
            if (!_restartables.Contains(restartable))
            {
                _restartables.Add(restartable);
            }
        }

        public void UnregisterRestartable(Restartable restartable)
        {
            if (_restartables.Contains(restartable))
            {
                _restartables.Remove(restartable);
            }
        }

        public void Restart()
        {
            for (int i = 0; i < _restartables.Count; i++)
            {
                _restartables[i].Restart();
            }

            GC.Collect();
        }
    }
}
