using UnityEngine;
using game.race.sailing;
using geometry;
using utils;

namespace game.ai.behaviour.sailing {
	public class TurnAroundMarkBehaviour : AIBehaviour {
		private const float FORCE_HEADING_TO_EXPECTED_MARK_SIDE_THRESHOLD = -0.87f;  // 150° : cos(150°)

		private readonly AISkipper _skipper;
		private readonly Mark _targetedMark;
		private readonly CheckPoint _targetedCheckPoint;
		private readonly Winding _targetedMarkWinding;
		private readonly MaintainHeadingBehaviour _maintainHeadingBehaviour;

		/// <summary>
		/// The targeted distance to the mark center.
		/// </summary>
		private readonly float _targetDistanceToMarkCenter;

		/// <param name="skipper">The skipper.</param>
		/// <param name="targetedCheckPoint">The targeted check-point.</param>
		public TurnAroundMarkBehaviour (AISkipper skipper, Mark targetedMark, CheckPoint targetedCheckPoint) {
			_skipper = skipper;
			_targetedMark = targetedMark;
			_targetedCheckPoint = targetedCheckPoint;
			_targetedMarkWinding = _targetedCheckPoint.GetMarkWinding (_targetedMark);
			_maintainHeadingBehaviour = new MaintainHeadingBehaviour (skipper);

			// We keep the boat at a minimal distance from the mark. This distance is equal to the boat's length
			// (because the boat pivots around his center) + half of the buoy bounding box diagonal + an arbitrary distance added
			// so that the AI doesn't collide with the buoys
			Bounds boatBounds = _skipper.sailBoat.bounds;
			Vector3 boatExtents = boatBounds.extents;
			Vector3 markExtents = GameObjectHelper.GetDeepColliderBounds (_targetedMark).extents;

			_targetDistanceToMarkCenter = markExtents.magnitude + _skipper.skills.minDistanceToMark + boatExtents.x;
		}


		public bool Update () {
			_maintainHeadingBehaviour.heading = GetHeading ();
			_maintainHeadingBehaviour.Update ();

		// We check that the reference returned by the competitor's property is still
		// the same as the targeted check-point
			return _targetedCheckPoint != _skipper.competitor.targetedCheckPoint;
	}

		private Vector3 GetHeading () {
			Vector3 markPosition = _targetedMark.transform.position;
			Vector3 boatPosition = _skipper.sailBoat.stemPosition;
			Vector3 markToBoat = boatPosition - markPosition;

			bool clockwise = _targetedMarkWinding == Winding.Clockwise;
			Vector3 rotatedVector = Vector3.Cross (markToBoat, _targetedMark.transform.up).normalized;
			rotatedVector = clockwise ? -rotatedVector : rotatedVector;

			Vector3 expectedPosition = markPosition + rotatedVector * _targetDistanceToMarkCenter;
			Vector3 boatToExpectedPosition = expectedPosition - boatPosition;
			return new Vector3 (boatToExpectedPosition.x, 0, boatToExpectedPosition.z);
	}

	public void DrawDebug () {

			DebugHelper.color = Color.red;
			DebugHelper.DrawCircle (_targetedMark.transform.position, _targetDistanceToMarkCenter);

		_maintainHeadingBehaviour.DrawDebug ();
	}
}
}
