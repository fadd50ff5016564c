namespace game.ai.behaviour
{
	/// <summary>
	/// Class that passes a condition to restricted the use of another behaviour.
	/// </summary>
	public class ConditionalBehaviour : AIBehaviour
	{
		public delegate bool ConditionDelegate();
		
		private readonly ConditionDelegate _condition;
		private readonly AIBehaviour _behaviour;
		
		public ConditionalBehaviour(ConditionDelegate condition, AIBehaviour behaviour)
		{
			_condition = condition;
			_behaviour = behaviour;
		}
		
		public bool Update()
		{
			if (_condition())
			{
				return _behaviour.Update();
			}
			else
			{
				// Go to next behaviour
				return true;
			}
		}
		
		public void DrawDebug()
		{
			if (_condition())
			{
				_behaviour.DrawDebug();
			}
		}
	}
}
