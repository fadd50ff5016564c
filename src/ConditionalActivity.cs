/*
 * Enables or disables the other behaviours and the colliders of its object to match a condition,
 * and with recursive set, those of all descendants too. The condition is tested in Start and then
 * every frame. Components are changed only when the result flips.
 */
using UnityEngine;

public class ConditionalActivity : MonoBehaviour
{
	public Condition condition;

	public bool recursive;

	private bool _previousTestResult;

	private void Reset()
	{
		condition = GetComponent<Condition>();
	}

	private void Start()
	{
		_previousTestResult = condition.Test();
		SetEnabled(base.gameObject, _previousTestResult);
	}

	private void Update()
	{
		bool testResult = condition.Test();
		if (_previousTestResult != testResult)
		{
			_previousTestResult = testResult;
			SetEnabled(base.gameObject, _previousTestResult);
		}
	}

	private void SetEnabled(GameObject targetGameObject, bool isEnabled)
	{
		Behaviour[] behaviours = targetGameObject.GetComponents<Behaviour>();
		foreach (Behaviour behaviour in behaviours)
		{
			// Skipping itself keeps this component running, so it can enable the object again
			// later.
			if (behaviour != this)
			{
				behaviour.enabled = isEnabled;
			}
		}
		Collider[] colliders = targetGameObject.GetComponents<Collider>();
		foreach (Collider collider in colliders)
		{
			collider.enabled = isEnabled;
		}
		if (recursive)
		{
			int childCount = targetGameObject.transform.GetChildCount();
			for (int i = 0; i < childCount; i++)
			{
				SetEnabled(targetGameObject.transform.GetChild(i).gameObject, isEnabled);
			}
		}
	}
}
