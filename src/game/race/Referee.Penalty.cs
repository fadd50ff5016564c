using UnityEngine;

namespace game.race {
	public partial class Referee {
		[System.Serializable]
		public class PenaltySettings {
			public float hitMarkPenaltyDuration;

			/// <summary>
			/// The duration in seconds of the penalty taken when hitting static obstacles like scenery and walls, or marks.
			/// </summary>
			public float hitTerrainPenaltyDuration;

			/// <summary>
			/// The duration in seconds of the penalty taken when hitting competitors.
			/// </summary>
			public float hitCompetitorPenaltyDuration;

			/// <summary>
			/// The minimum time in seconds before hitting the same object can cause another penalty.
			/// </summary>
			public float minTimeBetweenTwoIdenticalPenalties;

			/// <summary>
			/// Prefab of the message displayed just above the competitor when he takes a penalty.
			/// </summary>
			public GameObject penaltyPlumePrefab;
		}
	}
}
