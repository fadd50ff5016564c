/*
 * Queues actions and runs them in order on each Update. An action queued during Update also runs
 * in that same call.
 */
using System;
using System.Collections.Generic;

namespace commons.services
{
	public class UpdatableOnMainThreadService : Updatable, Service
	{
		private Queue<Action> _actionList = new Queue<Action>();

		public void AddAction(Action task)
		{
			_actionList.Enqueue(task);
		}

		public void Update()
		{
			while (_actionList.Count > 0)
			{
				Action action = _actionList.Dequeue();
				action();
			}
		}
	}
}
