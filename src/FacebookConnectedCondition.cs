/*
 * Passes while the Facebook service reports isLoggedIn. The value is read on each Test, so later
 * logins are seen.
 */
using selrilio.social.facebook;
using game.services;

public class FacebookConnectedCondition : Condition
{
	private FacebookService _facebookService;

	private void Awake()
	{
		_facebookService = ServiceRepository.GetService<FacebookService>();
	}

	public override bool Test()
	{
		return _facebookService.isLoggedIn;
	}
}
