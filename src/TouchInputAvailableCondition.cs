/*
 * Passes only in Android and iPhone player builds. The platform is checked once in Awake.
 */
using UnityEngine;

public class TouchInputAvailableCondition : Condition
{
	private bool _available;

	private void Awake()
	{
		_available = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public override bool Test()
	{
		return _available;
	}
}
