/*
 * Tests its condition every frame and destroys its object the first time it passes.
 */
using UnityEngine;

public class ConditionalDestroy : MonoBehaviour
{
	public Condition condition;

	private void Reset()
	{
		condition = GetComponent<Condition>();
	}

	private void Update()
	{
		if (condition.Test())
		{
			Object.Destroy(base.gameObject);
		}
	}
}
