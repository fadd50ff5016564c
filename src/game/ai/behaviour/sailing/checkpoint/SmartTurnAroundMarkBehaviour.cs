using System.Collections.Generic;
using UnityEngine;
using game.race.sailing;
using geometry;
using utils;

namespace game.ai.behaviour.sailing.checkpoint {

	/// <summary>
	/// This behaviour try to do the MVG to go to and get around the mark. If the boat is too close to the mark, it moves away and tries to come again.
	/// </summary>
public class SmartTurnAroundMarkBehaviour : AIBehaviour {

		private readonly AIBehaviour _behaviour;
		private readonly AISkipper _skipper;
		private readonly SailBoat _sailBoat;
		private readonly CheckPoint _targetedCheckPoint;
		private readonly Mark _targetedMark;
		private bool _goodOrientation;

		public SmartTurnAroundMarkBehaviour (AISkipper skipper, Mark targetedMark, CheckPoint targetedCheckPoint) {
			_sailBoat = skipper.sailBoat;
			_skipper = skipper;
			_targetedCheckPoint = targetedCheckPoint;
			_targetedMark = targetedMark;

			var behaviours = new List<AIBehaviour> ();
		behaviours.Add (new ConditionalBehaviour (BadOrientation, new RollAwayMark (skipper, targetedMark)));
		behaviours.Add (new ConditionalBehaviour (GoodOrientation, new TurnAroundMarkBehaviour (skipper, targetedMark, targetedCheckPoint)));
		AIBehaviour turnAroundSequence = new BehaviourSequence (behaviours, BehaviourSequence.LoopForever);

		_behaviour = new ConditionalBehaviour (IsCheckPointStillTargeted, turnAroundSequence);
	}

	public bool Update () {

			Winding markWinding = _targetedCheckPoint.GetMarkWinding (_targetedMark);
		_goodOrientation = true;

		if (!markWinding.Equals (Winding.Both)) {
				Vector3 boatToMark = _targetedMark.transform.position - _skipper.sailBoat.stemPosition;

				// If the boat is too close to the mark, checks that the boat speed direction is correct
				if (boatToMark.magnitude < 2 * _skipper.skills.maneuveringDistance) {
					Vector3 boatRight = _sailBoat.transform.right.normalized;
					Vector3 initialTacking = markWinding.Equals (Winding.Clockwise) ? boatRight : -boatRight;
					Vector3 boatToMarkDir = boatToMark.normalized;
					_goodOrientation &= Vector3.Dot (initialTacking, boatToMarkDir) >= -0.5f || Vector3.Dot (boatToMarkDir, _sailBoat.transform.forward) >= 0f;
				}
			}

		return _behaviour.Update ();
	}

	public void DrawDebug () {
		_behaviour.DrawDebug ();
	}

		private bool BadOrientation () {
			return !_goodOrientation;
		}

		private bool GoodOrientation () {
			return _goodOrientation;
		}

		private bool IsCheckPointStillTargeted () {
		return _targetedCheckPoint == _skipper.competitor.targetedCheckPoint;
	}
}
}
