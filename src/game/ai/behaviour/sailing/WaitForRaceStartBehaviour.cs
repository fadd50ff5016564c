using UnityEngine;
using utils;

namespace game.ai.behaviour.sailing {

/// <summary>
/// Used for the moment just before the race start
/// This AI first heads to the middle of the start line. Once the center reached, he stops
/// then wait for the race to start.
/// </summary>
public class WaitForRaceStartBehaviour : AIBehaviour {

	private readonly Transform _leftMarkTransform;
	private readonly Transform _rightMarkTransform;
	private readonly game.race.sailing.SailBoat _sailBoat;
	private readonly float _waitDistance;
	private readonly SailToPositionBehaviour _sailToPositionBehaviour;
	private readonly game.services.RaceService _raceService;

		/// <summary>
		/// The AI heads to a fixed point, staying at a certain distance perpendicular to the line
		/// </summary>
		/// <param name="skipper">Skipper.</param>
		/// <param name="waitDistance">Wait distance.</param>
		public WaitForRaceStartBehaviour (AISkipper skipper, float waitDistance) {
			Line_ startLine = GameManager.instance.race.course.checkPoints [0] as Line_;
			_leftMarkTransform = startLine.leftMark.transform;
			_rightMarkTransform = startLine.rightMark.transform;
			_sailBoat = skipper.sailBoat;
			_waitDistance = waitDistance;

			Vector3 centerOfLine = (_leftMarkTransform.position + _rightMarkTransform.position) / 2;
			_sailToPositionBehaviour = new SailToPositionBehaviour (skipper, centerOfLine);
			_raceService = services.ServiceRepository.GetService<services.RaceService> ();
	}


	public bool Update () {
			Vector3 centerOfLine = (_leftMarkTransform.position + _rightMarkTransform.position) / 2;
			Vector3 normalOfLine = -_leftMarkTransform.forward;
			Vector3 lineToBoat = _sailBoat.stemPosition - centerOfLine;

			bool lineReached = Vector3.Dot (lineToBoat, normalOfLine) <= _waitDistance;
			if (lineReached) {
				// If the line is reached, we stop the boat
				_sailBoat.rudder.angle = _sailBoat.rudder.maxAngle.Evaluate (float.MaxValue);
		} else {
			// If the line is not reached yet, we head to the line
				_sailToPositionBehaviour.Update ();
		}

		return _raceService.raceStarted;
	}

	public void DrawDebug () {
			Vector3 centerOfLine = (_leftMarkTransform.position + _rightMarkTransform.position) / 2;
			Vector3 normalOfLine = -_leftMarkTransform.forward;
			Vector3 targetPosition = centerOfLine + normalOfLine * _waitDistance;
			Vector3 centerToRightMark = _rightMarkTransform.position - centerOfLine;

			DebugHelper.color = Color.cyan;
			DebugHelper.DrawLine (targetPosition - centerToRightMark * 1.5f, targetPosition + centerToRightMark * 1.5f);

			Vector3 lineToBoat = _sailBoat.stemPosition - centerOfLine;
			bool reachedTarget = Vector3.Dot (lineToBoat, normalOfLine) <= _waitDistance;
		if (!reachedTarget) {
			_sailToPositionBehaviour.DrawDebug ();
		}
	}
}
}
