/*
 * Sorts competitors by raw race time, lowest first, ignoring penalties and bonuses. Unlike
 * CompetitorScoreComparer, a zero race time is not replaced, so it sorts before every finisher.
 */
using game.race;
using System.Collections.Generic;

public class RaceTimeComparer : IComparer<Competitor> {

	//
	// Private members
	//
	
	private readonly Referee _referee;
	
	
	//
	// Constructor
	//
	
	public RaceTimeComparer (Referee referee) {
		_referee = referee;
	}
	
	
	//
	// Public methods
	//
	
	public int Compare (Competitor competitor1, Competitor competitor2) {
		CompetitorData data1 = _referee.GetCompetitorData(competitor1);
		float time1 = data1.GetRaceTime();

		CompetitorData data2 = _referee.GetCompetitorData(competitor2);
		float time2 = data2.GetRaceTime();


		// For example, times 95 and 102 give -1, so 95 sorts first. Equal times give 0.
		if (time1 > time2) {
			return 1;
		} else if (time1 < time2) {
			return -1;
		}

		return 0;
	}
}
