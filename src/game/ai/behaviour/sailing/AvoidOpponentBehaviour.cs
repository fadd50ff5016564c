/*
 * Steers the AI boat toward a point beside and behind the player's boat. The point is on whichever
 * side of the player the skipper already is. Steering goes through MaintainHeadingBehaviour, which
 * never reports completion, so this behaviour only stops when its wrapping condition fails.
 */
using UnityEngine;
using game.ai;
using game.race.sailing;
using utils;

namespace game.ai.behaviour.sailing
{
	public class AvoidOpponentBehaviour : AIBehaviour
	{
		private readonly AISkipper _skipper;
		private readonly Competitor _opponnent;
		private readonly MaintainHeadingBehaviour _headingBehaviour;
		
		public AvoidOpponentBehaviour(AISkipper skipper)
		{
			_skipper = skipper;
			// The opponent is fixed at construction as the player's competitor, not the competitor
			// AISkipper found dangerous.
			_opponnent = GameManager.instance.player.competitor;
			_headingBehaviour = new MaintainHeadingBehaviour(skipper);
		}
		
		public bool Update()
		{
			// Compute heading direction
			Vector3 opponentDirection = _opponnent.transform.forward.normalized;
			Vector3 opponentRight = _opponnent.transform.right.normalized;
			Vector3 myPosition = _skipper.transform.position;
			Vector3 opponentPosition = _opponnent.transform.position;
			Vector3 normal = (Vector3.Dot(myPosition - opponentPosition, opponentRight) > 0) ? opponentRight : -opponentRight;
			Vector3 intermediateDirection = normal - opponentDirection;
			// The point is the player's position plus (side − forward) times the unsecure
			// threshold. For example, with a threshold of 15 it lies 15 to the side and 15 behind,
			// about 21 from the player.
			Vector3 headingPosition = opponentPosition + intermediateDirection * _skipper.skills.unsecureDistanceToOpponentThreshold;
			_headingBehaviour.heading = headingPosition - myPosition;
			
			// Update heading
			return _headingBehaviour.Update();
		}
		
		public void DrawDebug()
		{
			DebugHelper.color = Color.magenta;
			// Heading is a unit vector, so the arrow is 50 units long.
			DebugHelper.DrawArrow(_skipper.transform.position, 50 * _headingBehaviour.heading);
			
			_headingBehaviour.DrawDebug();
		}
	}
}
