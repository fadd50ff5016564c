/*
 * Immutable bundle of AI tuning values, with angles in degrees, built once in AISkipper.Start.
 * Because it is a struct, a behaviour that stores it keeps its own copy. MaintainHeadingBehaviour
 * reads the steering time; AvoidOpponentBehaviour and AISkipper read the opponent thresholds.
 */
using UnityEngine;
using game.ai.behaviour;
using game.ai.behaviour.sailing;
using game.race.sailing;

namespace game.ai
{
	public struct AISkills
	{
		public readonly float tackAngle;
		public readonly float gybeAngle;
		/// <summary>
		/// Used as maxAngle / time to give a rudder rate. For example, a 30° limit and 0.125 s give
		/// 240° per second at full correction.
		/// </summary>
		public readonly float fullRangeSteeringTime;
		public readonly float secureDistanceToOpponentThreshold;
		public readonly float unsecureDistanceToOpponentThreshold;
		public readonly float minDistanceToMark;
		public readonly float maneuveringDistance;
		
		public AISkills(float tackAngle, float gybeAngle, float fullRangeSteeringTime, float secureDistanceToOpponentThreshold, float unsecureDistanceToOpponentThreshold, float minDistanceToMark, float maneuveringDistance)
		{
			this.tackAngle = tackAngle;
			this.gybeAngle = gybeAngle;
			this.fullRangeSteeringTime = fullRangeSteeringTime;
			this.secureDistanceToOpponentThreshold = secureDistanceToOpponentThreshold;
			this.unsecureDistanceToOpponentThreshold = unsecureDistanceToOpponentThreshold;
			this.minDistanceToMark = minDistanceToMark;
			this.maneuveringDistance = maneuveringDistance;
		}
	}
}
