/*
 * Passes only when every listed condition passes, and stops at the first failure. An empty list
 * passes.
 */
using System.Collections.Generic;

public class AndCondition : Condition
{
	public List<Condition> conditions;

	private void Reset()
	{
		// Removing itself stops the condition from testing itself.
		conditions = new List<Condition>(GetComponents<Condition>());
		conditions.Remove(this);
	}

	public override bool Test()
	{
		using (List<Condition>.Enumerator enumerator = conditions.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (!enumerator.Current.Test())
				{
					return false;
				}
			}
		}
		return true;
	}
}
