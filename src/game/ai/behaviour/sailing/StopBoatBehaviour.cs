/*
 * Brings an AI boat to a halt by steering against the wind's forward vector through a
 * MaintainHeadingBehaviour, and reports done once the competitor's rigidbody speed is at or below
 * the threshold.
 */
using UnityEngine;

namespace game.ai.behaviour.sailing {

	/// <summary>
	/// Zero velocity if speed is below thresold.
	/// </summary>
	public class StopBoatBehaviour : AIBehaviour {

		private const float SPEED_THRESHOLD = 0.5f; // m/s, about a knot

		private AISkipper _skipper;
		private readonly MaintainHeadingBehaviour _maintainHeadingBehaviour;

		public StopBoatBehaviour (AISkipper skipper) {
			_skipper = skipper;

			_maintainHeadingBehaviour = new MaintainHeadingBehaviour (skipper);
		}

		public bool Update () {
		// The heading is reassigned on every update, so it follows the wind's current direction.
		_maintainHeadingBehaviour.heading = -GameManager.instance.wind.transform.forward;
		_maintainHeadingBehaviour.Update ();

			return _skipper.competitor.rigidbody.velocity.magnitude <= SPEED_THRESHOLD;
	}

	public void DrawDebug () {
		_maintainHeadingBehaviour.DrawDebug ();
	}
}
}
