/*
 * Passes when any listed condition passes. An empty list fails.
 */
using System.Collections.Generic;

public class OrCondition : Condition
{
	public List<Condition> conditions;

	private void Reset()
	{
		conditions = new List<Condition>(GetComponents<Condition>());
		conditions.Remove(this);
	}

	public override bool Test()
	{
		bool anyPassed = false;
		using (List<Condition>.Enumerator enumerator = conditions.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				// Every condition is still tested after one has passed.
				anyPassed |= enumerator.Current.Test();
			}
		}
		return anyPassed;
	}
}
