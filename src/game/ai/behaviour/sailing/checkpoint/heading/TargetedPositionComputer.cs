/*
 * Chooses where an AI skipper steers for each kind of checkpoint. The factory maps a checkpoint to
 * one of four computers by its runtime type. For gates and lines, the ideal position is the mark
 * nearest the skipper's forecasted position; for buoys, it is the buoy's own position. The
 * targeted position adds an AIHelper offset for that mark and skipper to the ideal position passed
 * in.
 */
using System;
using UnityEngine;
using game.race.sailing;
using utils;

namespace game.ai.behaviour.sailing.checkpoint.heading {

/// <summary>
/// Where the skipper heads for a checkpoint: the ideal position is the mark's, the targeted one is
/// offset from it to the side the mark is passed on.
/// </summary>
public interface TargetedPositionComputer {
	Vector3 GetIdealPosition ();
	Vector3 GetTargetedPosition (Vector3 idealPosition);
}

public class GateTargetedPositionComputer : TargetedPositionComputer {

	private readonly Gate _gate;
	private readonly AISkipper _skipper;

	public GateTargetedPositionComputer (AISkipper skipper, Gate gate) {
		_skipper = skipper;
		_gate = gate;
	}

	public Vector3 GetIdealPosition () {
			return AIHelper.GetNearestMark (_skipper.forecastedPosition, _gate).transform.position;
	}

	public Vector3 GetTargetedPosition (Vector3 idealPosition) {
			// The nearest mark is looked up again here rather than stored, so it matches the mark
			// used for the ideal position only if the forecasted position has not changed which
			// mark is nearest. PassCheckPointBehaviour calls the two methods back to back.
			Mark closestMark = AIHelper.GetNearestMark (_skipper.forecastedPosition, _gate);
			float minDistance = AIHelper.GetMinimalDistanceToBuoy (_skipper, closestMark);
			return idealPosition + AIHelper.GetOffsetToTurnAroundMark (closestMark, _gate.GetMarkWinding (closestMark), minDistance);
    }
}

public class LineTargetedPositionComputer : TargetedPositionComputer {

	private readonly Line_ _line;
	private readonly AISkipper _skipper;

	public LineTargetedPositionComputer (AISkipper skipper, Line_ line) {
		_skipper = skipper;
		_line = line;
	}

	public Vector3 GetIdealPosition () {
			return AIHelper.GetNearestMark (_skipper.forecastedPosition, _line).transform.position;
	}

	public Vector3 GetTargetedPosition (Vector3 idealPosition) {
			Mark closestMark = AIHelper.GetNearestMark (_skipper.forecastedPosition, _line);
			float minDistance = AIHelper.GetMinimalDistanceToBuoy (_skipper, closestMark);
			// The mark's winding on this line and the minimal buoy distance both feed the offset.
			return idealPosition + AIHelper.GetOffsetToTurnAroundMark (closestMark, _line.GetMarkWinding (closestMark), minDistance);
    }
}

public class PassByBuoyTargetedPositionComputer : TargetedPositionComputer {

		private readonly PassByBuoy _buoy;
	private readonly AISkipper _skipper;

		public PassByBuoyTargetedPositionComputer (AISkipper skipper, PassByBuoy buoy) {
		_skipper = skipper;
		_buoy = buoy;
	}

		public Vector3 GetIdealPosition () {
			return _buoy.transform.position;
	}

	public Vector3 GetTargetedPosition (Vector3 idealPosition) {
			// A pass-by buoy has a single position, so no nearest-mark lookup is needed.
			return idealPosition + AIHelper.GetMinimalOffsetToPassByBuoy (_skipper, _buoy);
	}
}

public static class TargetedPositionComputerFactory {
		/// <summary>
		/// The first matching type wins. An unknown type throws ArgumentException, and a null
		/// checkPoint fails every cast and then throws NullReferenceException from ToString.
		/// </summary>
		public static TargetedPositionComputer CreateComputer (AISkipper skipper, CheckPoint checkPoint) {
			var turnAround = checkPoint as TurnAroundBuoy;
			if (turnAround != null) {
				return new TurnAroundBuoyTargetedPositionComputer (skipper, turnAround);
			}

			var passBy = checkPoint as PassByBuoy;
			if (passBy != null) {
				return new PassByBuoyTargetedPositionComputer (skipper, passBy);
			}

			var gate = checkPoint as Gate;
			if (gate != null) {
				return new GateTargetedPositionComputer (skipper, gate);
			}

			var line = checkPoint as Line_;
			if (line != null) {
				return new LineTargetedPositionComputer (skipper, line);
			}

			throw new ArgumentException ("Unknown check-point type : " + checkPoint.ToString ());
    }

}

public class TurnAroundBuoyTargetedPositionComputer : TargetedPositionComputer {

		private readonly TurnAroundBuoy _buoy;
	private readonly AISkipper _skipper;

		public TurnAroundBuoyTargetedPositionComputer (AISkipper skipper, TurnAroundBuoy buoy) {
		_skipper = skipper;
		_buoy = buoy;
	}

		public Vector3 GetIdealPosition () {
			return _buoy.transform.position;
	}

	public Vector3 GetTargetedPosition (Vector3 idealPosition) {
			// Same shape as the pass-by computer, but with the turn-around offset from AIHelper.
			return idealPosition + AIHelper.GetMinimalOffsetToTurnAroundBuoy (_skipper, _buoy);
	}
}
}
