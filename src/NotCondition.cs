/*
 * Inverts another condition. Reset picks the object's first other condition.
 */
using System.Linq;

public class NotCondition : Condition
{
	public Condition condition;

	private void Reset()
	{
		condition = GetComponents<Condition>().FirstOrDefault((Condition c) => c != this);
	}

	public override bool Test()
	{
		return !condition.Test();
	}
}
