using UnityEngine;

namespace game.race {
	/// <summary>
	/// Data class that keeps information about a penalty.
	/// </summary>
	public class Penalty {
		/// <summary>
		/// The competitor that takes the penalty.
		/// </summary>
		public readonly Competitor faultyCompetitor;

		/// <summary>
		/// The piece of scenery that was not respected by the faulty competitor.
		/// </summary>
		public readonly Component hitObject;

		/// <summary>
		/// The time in seconds that takes this penalty.
		/// </summary>
		public readonly float time;

		/// <summary>
		/// The time in seconds since the race started when this penalty was taken.
		/// </summary>
		public readonly float raceTime;

		/// <summary>
		/// Data class that keeps information about a penalty.
		/// </summary>
		public Penalty(Competitor faultyCompetitor, Component hitObject, float time, float raceTime) {
			this.faultyCompetitor = faultyCompetitor;
			this.hitObject = hitObject;
			this.time = time;
			this.raceTime = raceTime;
		}
	}
}
