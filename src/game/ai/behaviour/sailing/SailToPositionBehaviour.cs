using UnityEngine;
using game.race.sailing;
using geometry;
using utils;

namespace game.ai.behaviour.sailing {

public class SailToPositionBehaviour : AIBehaviour {

		private const float RADIAL_TOLERANCE = 0.1f;

		private readonly Vector3 _targetedPosition;
		private readonly float _tolerance;
		private readonly AISkills _skills;
		private readonly AISkipper _skipper;
		private readonly Transform _windTransform;

		private MaintainHeadingBehaviour _maintainHeadingBehaviour;
		private bool _initialized;
		private bool _isOptimalHeadingAlreadyComputed;

		/// <param name="skipper">The skipper.</param>
		/// <param name="targetedPosition">The targeted position.</param>
	public SailToPositionBehaviour (AISkipper skipper, Vector3 targetedPosition) : this (skipper, targetedPosition, skipper.skills.maneuveringDistance) {
	}

		/// <param name="skipper">The skipper.</param>
		/// <param name="targetedPosition">The targeted position.</param>
		/// <param name="tolerance">
		/// The tolerance is the distance around the targeted position where the position is considered to be reached.
		/// If the forecasted position of the boat is within a ball, which radius is equal to the tolerance, and which
		/// center is at the targeted position, the targeted point is considered to be reached.
		/// </param>
		public SailToPositionBehaviour (AISkipper skipper, Vector3 targetedPosition, float tolerance) {
		_skipper = skipper;
		_skills = skipper.skills;
		_targetedPosition = targetedPosition;
		_tolerance = tolerance;

		_windTransform = GameManager.instance.wind.transform;
	}

	private void Initialize () {
		_maintainHeadingBehaviour = new MaintainHeadingBehaviour (_skipper);

		_initialized = true;
	}

	public bool Update () {
		if (!_initialized) {
			Initialize ();
		}

			Vector3 windForward = _windTransform.forward.normalized;
			Vector3 windRight = _windTransform.right.normalized;

		// We can't use the transform position, because the forecasted position smooth the boat's position, and allows to be less influenced by waves.
			Vector3 directionToTarget = (_targetedPosition - _skipper.forecastedPosition).normalized;

			Vector3 directionToWind = windForward * Vector3.Dot (directionToTarget, windForward) +
		                          windRight * Vector3.Dot (directionToTarget, windRight);

			float directionToWindDot = Vector3.Dot (directionToWind, windForward);
			float directionToWindRightDot = Vector3.Dot (directionToWind, windRight);

			bool useDirectHeading;
			if (NewHeadingNeeded (windForward, windRight, directionToWindDot, directionToWindRightDot, out useDirectHeading)) {
			if (useDirectHeading) {
					_maintainHeadingBehaviour.heading = new Vector3 (directionToTarget.x, 0, directionToTarget.z);
			} else {
					_maintainHeadingBehaviour.heading = GetOptimalHeading (windForward, directionToWind, directionToWindDot, directionToWindRightDot);
					_isOptimalHeadingAlreadyComputed = true;
			}
		}

		_maintainHeadingBehaviour.Update ();
		return Vector3.Distance (_skipper.forecastedPosition, _targetedPosition) <= _tolerance;
	}

		private bool NewHeadingNeeded (Vector3 windForward, Vector3 windRight, float directionToWindDot, float directionToWindRightDot, out bool useDirectHeading) {
			useDirectHeading = false;

		// If the targeted direction is backward the wind, the angle criteria is the tacking angle, and the gybe
		// angle otherwise
		bool tacking = directionToWindDot < 0;
		Vector3 actualHeading = _maintainHeadingBehaviour.heading;

		// Check if we are sailing backward the wind.
		float actualHeadingWindDot = Vector3.Dot (actualHeading, windForward);
		bool translatingBackward = tacking ? actualHeadingWindDot > 0 : actualHeadingWindDot < 0;

		if (translatingBackward) {
			return true;
		}

		// Compute the new angle
			float angle = tacking ? _skills.tackAngle : _skills.gybeAngle;
			float angleCos = Mathf.Cos (MathHelper.DegToRad (angle));

			// If the targeted direction backward the wind, check if we need to tack or gybe. Check that if it's the case
			// we are computing optimal new tacking / gybe direction.
			bool tackingOrGybingNeeded = Mathf.Abs (directionToWindDot) > Mathf.Abs (angleCos);
		if (tackingOrGybingNeeded) {
				return !_isOptimalHeadingAlreadyComputed && !AlreadyHasGoodHeading (directionToWindDot, directionToWindRightDot);
		}

		// Check if we are sailing in the right side of the wind.
		float actualHeadingWindRightDot = Vector3.Dot (actualHeading, windRight);
		bool translatingTowardRightInitialSide = actualHeadingWindRightDot * directionToWindRightDot > 0;

		// If we haven't sailed backward the wind, but we are sailing from the wrong side, head toward the good side
		if (translatingTowardRightInitialSide) {
			useDirectHeading = true;
		}
		return true;
	}

		private bool AlreadyHasGoodHeading (float directionToWindDot, float directionToWindRightDot) {
			bool tacking = directionToWindDot < 0;
			float angle = tacking ? _skills.tackAngle : _skills.gybeAngle;

			Vector3 windUp = _windTransform.transform.up.normalized;
			Vector3 windForward = _windTransform.transform.forward.normalized;
			Vector3 leftOptimalHeading = Quaternion.AngleAxis (angle, windUp) * -windForward;
			if (MathHelper.DegToRad (Vector3.Angle (leftOptimalHeading, _maintainHeadingBehaviour.heading)) < RADIAL_TOLERANCE) {
				return true;
			}
			bool rightSideOfTheWind = directionToWindRightDot > 0;

			// Check if we are on the right side of the wind.
			if (rightSideOfTheWind) {
				angle = -angle;
			}

			Vector3 rightOptimalHeading = Quaternion.AngleAxis (angle, windUp) * -windForward;
			return MathHelper.DegToRad (Vector3.Angle (rightOptimalHeading, _maintainHeadingBehaviour.heading)) < RADIAL_TOLERANCE;
		}

		private Vector3 GetOptimalHeading (Vector3 windForward, Vector3 targetedDirection, float directionToWindDot, float directionToWindRightDot) {
			bool tacking = directionToWindDot < 0;
			float angle = tacking ? _skills.tackAngle : _skills.gybeAngle;
			bool rightSideOfTheWind = directionToWindRightDot > 0;

			// Check if we are on the right side of the wind.
			if (rightSideOfTheWind) {
				angle = -angle;
			}

			Vector3 windUp = _windTransform.transform.up.normalized;
			return Quaternion.AngleAxis (angle, windUp) * -windForward;
	}


	public void DrawDebug () {
		if (!_initialized) {
			return;
		}
			Transform windTransform = GameManager.instance.wind.transform;
			Vector3 windForward = windTransform.forward.normalized;
			Vector3 windRight = windTransform.right.normalized;
			Vector3 boatPosition = _skipper.forecastedPosition;

		DebugHelper.color = Color.white;
			DebugHelper.DrawRay (boatPosition, 15 * windForward);
		DebugHelper.color = Color.gray;
			DebugHelper.DrawRay (boatPosition, 15 * windRight);

			Vector3 desiredDirection = _targetedPosition - _skipper.forecastedPosition;
			Vector3 targetedDirection = windForward * Vector3.Dot (desiredDirection, windForward) +
				windRight * Vector3.Dot (desiredDirection, windRight);

		DebugHelper.color = Color.blue;
			DebugHelper.DrawRay (boatPosition, targetedDirection);
		DebugHelper.DrawCircle (_targetedPosition, _skills.maneuveringDistance);

		_maintainHeadingBehaviour.DrawDebug ();
}
}
}
