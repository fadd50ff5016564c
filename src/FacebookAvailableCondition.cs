/*
 * Passes when the Facebook service reports isAvailable. The value is read once in Awake and never
 * refreshed.
 */
using selrilio.social.facebook;
using game.services;

public class FacebookAvailableCondition : Condition
{
	private bool _facebookAvailable;

	private void Awake()
	{
		_facebookAvailable = ServiceRepository.GetService<FacebookService>().isAvailable;
	}

	public override bool Test()
	{
		return _facebookAvailable;
	}
}
