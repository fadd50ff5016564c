/*
 * Steers toward a desired heading by nudging the rudder a little each frame. The nudge is
 * proportional to the dot product between the heading and the boat's right vector turned by the
 * current rudder angle, at up to maxAngle / fullRangeSteeringTime degrees per second. The result
 * is clamped to a maximum rudder angle that depends on boat speed. Update always returns false, so
 * any container has to end this behaviour through a condition. DrawDebug shows the heading ray
 * from the forecast position and the rudder's deflection at the stern.
 */
using UnityEngine;
using game.race.sailing;
using utils;

namespace game.ai.behaviour.sailing
{
	/// <summary>
	/// Class that maintain the sailboat heading to the desired heading in parameters.
	/// </summary>
	public class MaintainHeadingBehaviour : AIBehaviour
	{
		private Vector3 _heading;
		private SailBoat _sailBoat;
		private AISkills _skills;
		
		private AISkipper _skipper;
		
		/// <summary>
		/// The heading defaults to the boat's current forward direction, which needs the skipper's
		/// sailBoat to be set.
		/// </summary>
		public MaintainHeadingBehaviour(AISkipper skipper) : this(skipper, skipper.sailBoat.transform.forward)
		{
		}
		
		public MaintainHeadingBehaviour(AISkipper skipper, Vector3 heading)
		{
			_skipper = skipper;
			_sailBoat = skipper.sailBoat;
			// The skills struct is copied here, so this behaviour must be created after
			// AISkipper.Start.
			_skills = skipper.skills;
			this.heading = heading;
		}
		
		public Vector3 heading
		{
			get
			{
				return _heading;
			}
			set
			{
				// Stored as a unit vector. A zero heading stays zero, which makes the dot product
				// zero and holds the rudder still.
				_heading = value.normalized;
			}
		}
		
		public bool Update()
		{
			// Compute direction based
			float instantRudderAngle = _sailBoat.rudder.angle;
			Vector3 rudderDirection = _sailBoat.transform.right.normalized;
			
			Quaternion rotationOffset = Quaternion.AngleAxis(instantRudderAngle, _sailBoat.transform.up);
			Vector3 rudderAngleDirection = rotationOffset * rudderDirection;
			
			// For example, a 30° limit and a steering time of 0.125 s give 240°/s. A dot of 0.5 at
			// a deltaTime of 0.02 then moves the rudder 2.4° this frame.
			float dot = Vector3.Dot(rudderAngleDirection, _heading);
			
			// The limit is a curve evaluated at the boat's current speed.
			float maxRudderAngle = _sailBoat.rudder.maxAngle.Evaluate(_sailBoat.velocity.magnitude);
			float maxSubRudderAngleChangeSpeed = (maxRudderAngle / _skills.fullRangeSteeringTime);
			
			float rudderAngleChange = dot * maxSubRudderAngleChangeSpeed;
			
			float newRudderAngle = instantRudderAngle + rudderAngleChange * Time.deltaTime;
			_sailBoat.rudder.angle = Mathf.Clamp(newRudderAngle, -maxRudderAngle, maxRudderAngle);

			return false;
		}
		
		public void DrawDebug()
		{
			DebugHelper.color = Color.magenta;
			
			DebugHelper.DrawRay(_skipper.forecastedPosition, 1000 * _heading);
			
			Vector3 boundExtents = _sailBoat.bounds.extents;
			
			
			// The rudder point sits on the boat's back axis at the bounds' Z extent from the
			// centre. A 2-unit arrow from it shows the current deflection.
			Vector3 boatBack = (_sailBoat.transform.rotation * Vector3.back).normalized;
			Vector3 rudderPosition = _sailBoat.transform.position + boatBack * boundExtents.z;
			Quaternion rotationOffset = Quaternion.AngleAxis(- _sailBoat.rudder.angle, _sailBoat.transform.up);
			
			Vector3 targetDirection = rotationOffset * boatBack;
			
			Vector3 targetRudderPosition = rudderPosition + 2 * targetDirection;
			
			DebugHelper.color = new Color(1,0.5f,0);
			DebugHelper.DrawCircle(rudderPosition, 0.5f, _sailBoat.transform.up);
			DebugHelper.DrawArrow(rudderPosition, targetRudderPosition, _sailBoat.transform.up);
		}
	}
}
