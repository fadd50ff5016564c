/*
 * Passes while a race is started or pending and not yet finished. The value is read live on each
 * Test.
 */
using game.services;

public class RaceActiveCondition : Condition
{
	private RaceService _raceService;

	private void Awake()
	{
		_raceService = ServiceRepository.GetService<RaceService>();
	}

	public override bool Test()
	{
		return (_raceService.raceStarted || _raceService.racePending) && !_raceService.raceFinished;
	}
}
