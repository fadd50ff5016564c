using UnityEngine;
using game.ai;
using game.race.sailing;

namespace game.ai.behaviour.sailing
{
	public class RollAwayMark : AIBehaviour
	{
		private readonly AISkipper _skipper;
		private readonly Mark _targetedMark;
		private readonly MaintainHeadingBehaviour _maintainHeadingBehaviour;
		
		public RollAwayMark(AISkipper skipper, Mark targetedMark)
		{
			_skipper = skipper;
			_targetedMark = targetedMark;
			_maintainHeadingBehaviour = new MaintainHeadingBehaviour(skipper, Vector3.zero);
		}
		
		public bool Update()
		{
			// Set up heading direction to roll the mark
			// left most is right is positive
			// right most is right is negative
			bool toLeft = Vector3.Dot(_targetedMark.transform.position - _skipper.forecastedPosition, _skipper.sailBoat.transform.right) < 0;
			_maintainHeadingBehaviour.heading = toLeft ? _skipper.sailBoat.transform.right : -_skipper.sailBoat.transform.right;
			return _maintainHeadingBehaviour.Update();
		}
		
		public void DrawDebug()
		{
			_maintainHeadingBehaviour.DrawDebug();
		}
	}
}
