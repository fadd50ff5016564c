/*
 * Passes when the Facebook service reports isSSOCapable and the Facebook availability condition
 * also passes.
 */
using selrilio.social.facebook;
using game.services;
using UnityEngine;

public class SSOFacebookAvailableCondition : Condition
{
	private Condition _facebookAvailableCondition;

	private bool _platformSupportsSSO;

	private void Awake()
	{
		_facebookAvailableCondition = base.gameObject.GetComponent<FacebookAvailableCondition>();
		// A FacebookAvailableCondition is added when the object has none, so Test always has one
		// to delegate to.
		if (_facebookAvailableCondition == null)
		{
			_facebookAvailableCondition = base.gameObject.AddComponent<FacebookAvailableCondition>();
		}
		_platformSupportsSSO = ServiceRepository.GetService<FacebookService>().isSSOCapable;
	}

	public override bool Test()
	{
		return _platformSupportsSSO && _facebookAvailableCondition.Test();
	}
}
