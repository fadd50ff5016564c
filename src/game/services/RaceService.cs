/*
 * Tracks the race life cycle (pending, started, finished) with three flags, drives the race
 * chronometer and raises an event at each stage. Calls are expected in the order PrepareRace,
 * StartRace, EndRace, but nothing here checks that order.
 */
using System;
using game.race;

namespace game.services
{
	public class RaceService : Service
	{
		public event Action racePendingEvent;
		public event Action raceStartedEvent;
		public event Action raceFinishedEvent;
		public event Action<Competitor> competitorFinishedEvent;

		private bool _pending;
		private bool _started;
		private bool _finished;

		public readonly Chronometer raceChronometer = new Chronometer();

		public bool racePending
		{
			get { return _pending; }
		}

		public bool raceStarted
		{
			get { return _started; }
		}

		public bool raceFinished
		{
			get { return _finished; }
		}

		public void PrepareRace()
		{
			_pending = true;
			_started = false;
			_finished = false;

			raceChronometer.Reset();

			if (racePendingEvent != null)
			{
				racePendingEvent();
			}
		}

		public void StartRace()
		{
			_pending = false;
			_started = true;
			_finished = false;

			raceChronometer.Start();

			if (raceStartedEvent != null)
			{
				raceStartedEvent();
			}
		}

		public void EndRace()
		{
			_pending = false;
			// A finished race still reports started, so raceStarted stays true after the end.
			_started = true;
			_finished = true;

			raceChronometer.Stop();

			if (raceFinishedEvent != null)
			{
				raceFinishedEvent();
			}
		}

		/// <summary>
		/// Only relays the event; it changes no race state and doesn't end the race.
		/// </summary>
		public void CompetitorFinishRace(Competitor competitor)
		{
			if (competitorFinishedEvent != null)
			{
				competitorFinishedEvent(competitor);
			}
		}
	}
}
