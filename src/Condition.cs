using UnityEngine;

/// <summary>
/// A test placed on an object, read by ConditionalActivity, ConditionalDestroy and the And/Or/Not
/// conditions.
/// </summary>
public abstract class Condition : MonoBehaviour {
	public abstract bool Test();
}
