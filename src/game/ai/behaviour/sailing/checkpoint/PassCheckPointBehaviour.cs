/*
 * Steers an AI skipper through one checkpoint in two stages. On the first Update, a factory-chosen
 * computer gives the ideal position and an offset targeted position. A sequence is then built:
 * sail toward the targeted position while far from the ideal one, then run the checkpoint-specific
 * validation behaviour. Update returns whatever that sequence returns.
 */
using System.Collections.Generic;
using UnityEngine;
using game.ai.behaviour.sailing.checkpoint.heading;
using game.ai.behaviour.sailing.checkpoint.validation;
using game.race.sailing;

namespace game.ai.behaviour.sailing.checkpoint {

public class PassCheckPointBehaviour : AIBehaviour {

	private readonly AISkipper _skipper;
	private readonly CheckPoint _checkPoint;
	private AIBehaviour _delegateBehaviour;
	private bool _initialized;
		private Vector3 _idealPosition;
		private Vector3 _targetedPosition;


	public PassCheckPointBehaviour (AISkipper skipper, CheckPoint checkPoint) {
		_skipper = skipper;
		_checkPoint = checkPoint;
	}

	/// <summary>
	/// Deferred to the first Update, so the positions come from where the boat is forecast then,
	/// not at construction.
	/// </summary>
	private void Initialize () {
			var behaviours = new List<AIBehaviour> ();
			var computer = TargetedPositionComputerFactory.CreateComputer (_skipper, _checkPoint);
			_idealPosition = computer.GetIdealPosition ();
			_targetedPosition = computer.GetTargetedPosition (_idealPosition);

			// The sailing stage is guarded by IsFarFromTarget, which measures from the ideal
			// position, not the targeted one.
			behaviours.Add (new ConditionalBehaviour (IsFarFromTarget, new SailToPositionBehaviour (_skipper, _targetedPosition)));
			behaviours.Add (ValidateCheckPointBehaviourFactory.CreateBehaviour (_skipper, _checkPoint));

			_delegateBehaviour = new BehaviourSequence (behaviours);
		_initialized = true;
	}

	public bool Update () {
		if (!_initialized) {
			Initialize ();
		}

		return _delegateBehaviour.Update ();
	}

	public void DrawDebug () {
		utils.DebugHelper.color = new Color (1, 0.5f, 0);
			utils.DebugHelper.DrawCircle (_idealPosition, GetFarFromTargetDistance ());
		if (_initialized) {
			_delegateBehaviour.DrawDebug ();
		}
	}

	private bool IsFarFromTarget () {
			float distance = Vector3.Distance (_skipper.forecastedPosition, _idealPosition);
			float maxDistToTarget = GetFarFromTargetDistance ();
		return distance > maxDistToTarget;
	}

	private float GetFarFromTargetDistance () {
		// The far threshold is the offset length plus the maneuvering distance. For example, an
		// offset of 4 and a maneuvering distance of 10 make IsFarFromTarget false within 14 units
		// of the ideal position.
		return Vector3.Distance (_idealPosition, _targetedPosition) + _skipper.skills.maneuveringDistance;
	}
}
}
