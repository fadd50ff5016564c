/*
 * Keeps a list of updatables and updates all of them on each Update, newest first.
 */
using System.Collections.Generic;

namespace commons.services
{
	public class UpdatableService : Service
	{
		private List<Updatable> _updatables = new List<Updatable>();

		public void AddUpdatable(Updatable updatable)
		{
			_updatables.Add(updatable);
		}

		public void RemoveUpdatable(Updatable updatable)
		{
			_updatables.Remove(updatable);
		}

		public void Update()
		{
			// Walking backwards lets an updatable remove itself during its Update without skipping
			// the next one.
			int count = _updatables.Count;
			for (int i = count - 1; i >= 0; i--)
			{
				_updatables[i].Update();
			}
		}
	}
}
