using UnityEngine;

public static class UnityObjectHelper {
	/// <summary>
	/// True for an object that was destroyed while references to it remain: it then equals null
	/// without being a null reference.
	/// </summary>
	public static bool IsDestroyed(Object unityObject) {
		return !ReferenceEquals(unityObject, null) && unityObject == null;
	}
}
