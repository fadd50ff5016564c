using System.Collections.Generic;
using game.race.checkpoint.validation;
using game.services;

namespace game.race {
	public class CompetitorData {
		public readonly Chronometer chronometer = new Chronometer();

		public readonly List<Penalty> penalties = new List<Penalty>();

		/// <summary>
		/// Penalties whose hit object cannot cause another penalty yet.
		/// While a penalty is in this list, the competitor cannot take a new penalty for hitting the same object.
		/// A penalty is removed from this list once the minimum time between two identical penalties has passed.
		/// </summary>
		public readonly List<Penalty> runningPenalties = new List<Penalty>();

		public CheckPointValidator checkPointValidator;

		public float GetTotalPenaltyTime() {
			float totalPenaltyTime = 0;
			for (int i = 0; i < penalties.Count; i++) {
				totalPenaltyTime += penalties[i].time;
			}
			return totalPenaltyTime;
		}

		public float GetRaceTime() {
			var raceService = ServiceRepository.GetService<RaceService>();
			return chronometer.started ? chronometer.startTime - raceService.raceChronometer.startTime + chronometer.GetCurrentTime() : 0f;
		}

		public float? GetCheckPointTime(int checkPointIndex) {
			var intermediateTimes = chronometer.intermediateTimes;
			if (checkPointIndex >= 0 && checkPointIndex < intermediateTimes.Count) {
				var raceService = ServiceRepository.GetService<RaceService>();
				var raceStartTime = raceService.raceChronometer.startTime;
				return chronometer.startTime - raceStartTime + intermediateTimes[checkPointIndex];
			}
			return null;
		}
	}
}
