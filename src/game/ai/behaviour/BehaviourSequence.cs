/*
 * Runs one child behaviour at a time and moves on when the child's Update returns true. After the
 * last child it starts over while loops remain, or forever with LoopForever. Otherwise it finishes
 * and returns true from then on. A loopCount of 0 runs one pass; a loopCount of 2 runs three
 * passes.
 */
using System.Collections.Generic;

namespace game.ai.behaviour
{
	/// <summary>
	/// Class that loops over behaviours to implement the skipper logic.
	/// </summary>
	public class BehaviourSequence : AIBehaviour
	{
		public const int LoopForever = -1;
		
		private readonly List<AIBehaviour> _behaviours;
		private readonly int _loopCount;
		private int _currentBehaviourIndex;
		private AIBehaviour _currentAIBehaviour;
		private int _currentLoop;
		
		public BehaviourSequence(List<AIBehaviour> behaviours) : this(behaviours, 0)
		{
		}
		
		public BehaviourSequence(List<AIBehaviour> behaviours, int loopCount)
		{
			_behaviours = behaviours;
			_loopCount = loopCount;
			_currentBehaviourIndex = 0;
			// An empty list throws here, since index 0 is read at once.
			_currentAIBehaviour = _behaviours[_currentBehaviourIndex];
			_currentLoop = 0;
		}
		
		public bool Update()
		{
			// The next child becomes current in the same frame but first updates on the following
			// call.
			if (_currentAIBehaviour != null && _currentAIBehaviour.Update())
			{
				_currentBehaviourIndex++;
				
				if (_currentBehaviourIndex < _behaviours.Count)
				{
					_currentAIBehaviour = _behaviours[_currentBehaviourIndex];
				}
				else if (_currentLoop < _loopCount || _loopCount == LoopForever)
				{
					_currentLoop++;
					_currentBehaviourIndex = 0;
					_currentAIBehaviour = _behaviours[_currentBehaviourIndex];
				}
				else
				{
					_currentAIBehaviour = null;
				}
			}
			return _currentAIBehaviour == null;
		}
		
		public void DrawDebug()
		{
			if (_currentAIBehaviour != null)
			{
				_currentAIBehaviour.DrawDebug();
			}
		}
	}
}
