/*
 * Builds the last stage of passing a checkpoint. The factory dispatches on checkpoint type. Gate,
 * pass-by and turn-around validators each wrap a SmartTurnAroundMarkBehaviour on one mark and
 * forward Update and DrawDebug to it. The line validator recomputes every update which side of the
 * line the boat is on, and sets a heading while on the good side. Its sequence runs that heading
 * stage, guarded by the side check, before turning around the left mark.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using game.ai.behaviour.sailing;
using game.race.sailing;
using geometry;
using utils;

namespace game.ai.behaviour.sailing.checkpoint.validation {

public static class ValidateCheckPointBehaviourFactory {
		/// <summary>
		/// Uses the same type order as TargetedPositionComputerFactory, so the computer and
		/// validator built for one checkpoint agree.
		/// </summary>
		public static AIBehaviour CreateBehaviour (AISkipper skipper, CheckPoint checkPoint) {

			var turnAround = checkPoint as TurnAroundBuoy;
			if (turnAround != null) {
				return new ValidateTurnAroundBuoyBehaviour (skipper, turnAround);
			}

			var passBy = checkPoint as PassByBuoy;
			if (passBy != null) {
				return new ValidatePassByBuoyBehaviour (skipper, passBy);
			}

			var gate = checkPoint as Gate;
			if (gate != null) {
				return new ValidateGateBehaviour (skipper, gate);
			}

			var line = checkPoint as Line_;
			if (line != null) {
				return new ValidateLineBehaviour (skipper, line);
			}

			throw new ArgumentException ("Unknown check-point type : " + checkPoint.ToString ());
    }
}

public class ValidateGateBehaviour : AIBehaviour {

	private readonly AIBehaviour _turnAroundMarkBehaviour;

		public ValidateGateBehaviour (AISkipper skipper, Gate gate) {
			// The nearest mark is fixed at construction, using the forecasted position at the
			// moment PassCheckPointBehaviour initializes.
			Mark closestMark = AIHelper.GetNearestMark (skipper.forecastedPosition, gate);
			_turnAroundMarkBehaviour = new SmartTurnAroundMarkBehaviour (skipper, closestMark, gate);
		}

	public bool Update () {
		return _turnAroundMarkBehaviour.Update ();
	}

	public void DrawDebug () {
		_turnAroundMarkBehaviour.DrawDebug ();
	}
}

public class ValidateLineBehaviour : AIBehaviour {

	private AISkipper _skipper;
	private Line_ _line;
	private AIBehaviour _behaviour;
	private MaintainHeadingBehaviour _maintainHeadingBehaviour;
	private bool _isGoodSideOfTheLine;
		private Vector3 _normalToLine;

	public ValidateLineBehaviour (AISkipper skipper, Line_ line) {
		_skipper = skipper;
		_line = line;

			_maintainHeadingBehaviour = new MaintainHeadingBehaviour (_skipper);
			var behaviours = new List<AIBehaviour> ();
			behaviours.Add (new ConditionalBehaviour (IsGoodSideOfTheLine, _maintainHeadingBehaviour));
			behaviours.Add (new SmartTurnAroundMarkBehaviour (_skipper, _line.leftMark, _line));
			_behaviour = new BehaviourSequence (behaviours);
    }

	public bool Update () {
			// The side is recomputed before the sequence runs, so its condition and the heading
			// reflect this frame.
			ComputeSidePosition ();
			if (_isGoodSideOfTheLine) {
				UpdateHeading ();
			}
			return _behaviour.Update ();
    }

		void ComputeSidePosition () {
			Vector3 lineDirection = _line.rightMark.transform.position - _line.leftMark.transform.position;
			// The cross product of the left-to-right vector with the line's unit up vector keeps
			// the line's length when they are perpendicular, so the debug ray drawn from the left
			// mark is as long as the line.
			_normalToLine = Vector3.Cross (lineDirection, _line.transform.up);

			Vector3 boatToRightMark = _line.rightMark.transform.position - _skipper.transform.position;
			// Uses the skipper's transform position, not the forecasted or stem position. A dot of
			// exactly 0, with the boat level with the line, still counts as the good side.
			_isGoodSideOfTheLine = Vector3.Dot (_normalToLine, boatToRightMark) >= 0;
		}

		public void UpdateHeading () {
			Vector2 boatPosition = new Vector2 (_skipper.transform.position.x, _skipper.transform.position.z);
			Vector2 boatForwardDirection = new Vector2 (_skipper.transform.forward.x, _skipper.transform.forward.z);
			Vector2 leftMarkPosition = new Vector2 (_line.leftMark.transform.position.x, _line.leftMark.transform.position.z);
			Vector3 lineDirection = _line.rightMark.transform.position - _line.leftMark.transform.position;
			Vector2 lineDirection2D = new Vector2 (lineDirection.x, lineDirection.z);
			Vector2 intercept = new Vector2 ();

			// Works in the XZ plane. The boat's forward direction, stretched to 500 units, is
			// tested against the segment from the left mark to the right mark. On a reported
			// crossing, the current forward heading is kept; otherwise the boat heads for the line
			// object's position.
			bool foundIntercept = MathHelper.SegmentIntersec (boatPosition, boatForwardDirection * 500, leftMarkPosition, lineDirection2D, out intercept);

			if (foundIntercept) {
				_maintainHeadingBehaviour.heading = _skipper.transform.forward;
		} else {
				_maintainHeadingBehaviour.heading = _line.transform.position - _skipper.transform.position;
			}
		}

		private bool IsGoodSideOfTheLine () {
			return _isGoodSideOfTheLine;
		}

		private bool IsWrongSideOfTheLine () {
			return !_isGoodSideOfTheLine;
		}

	public void DrawDebug () {
			// Green marks the good side and red the wrong side; the normal ray shows which way
			// counts as good.
			DebugHelper.color = _isGoodSideOfTheLine ? Color.green : Color.red;
			DebugHelper.DrawLine (_line.leftMark.transform.position, _line.rightMark.transform.position);
			DebugHelper.DrawRay (_line.leftMark.transform.position, _normalToLine);

			_behaviour.DrawDebug ();
    }
}

public class ValidatePassByBuoyBehaviour : AIBehaviour {

	private readonly AIBehaviour _turnAroundMarkBehaviour;

		public ValidatePassByBuoyBehaviour (AISkipper skipper, PassByBuoy buoy) {
			// A pass-by or turn-around buoy exposes its single mark, so no nearest-mark choice is
			// made.
			Mark mark = buoy.mark;
			_turnAroundMarkBehaviour = new SmartTurnAroundMarkBehaviour (skipper, mark, buoy);
	}

	public bool Update () {
		return _turnAroundMarkBehaviour.Update ();
	}

	public void DrawDebug () {
		_turnAroundMarkBehaviour.DrawDebug ();
	}
}

public class ValidateTurnAroundBuoyBehaviour : AIBehaviour {

	private readonly AIBehaviour _turnAroundMarkBehaviour;

		public ValidateTurnAroundBuoyBehaviour (AISkipper skipper, TurnAroundBuoy buoy) {
			Mark mark = buoy.mark;
			_turnAroundMarkBehaviour = new SmartTurnAroundMarkBehaviour (skipper, mark, buoy);
	}

	public bool Update () {
		return _turnAroundMarkBehaviour.Update ();
	}

	public void DrawDebug () {
		_turnAroundMarkBehaviour.DrawDebug ();
	}
}
}
