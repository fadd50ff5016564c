/*
 * Orders competitors by total score time: race time plus penalty time plus collected amount, with
 * lower totals first. A race time of about zero counts as positive infinity, so such a competitor
 * sorts after every nonzero total, and two of them compare equal.
 */
using System;
using System.Collections.Generic;
using game.race;
using UnityEngine;

public class CompetitorScoreComparer : IComparer<Competitor> {

	private readonly Referee _referee;


	private readonly CollectibleManager _collectibleManager;


	public CompetitorScoreComparer (Referee referee, CollectibleManager collectibleManager) {
		_referee = referee;
		_collectibleManager = collectibleManager;
	}


	public int Compare (Competitor competitor1, Competitor competitor2) {
		float raceTime1 = ComputeTotalRaceTime(competitor1);
		float raceTime2 = ComputeTotalRaceTime(competitor2);

		if (raceTime1 > raceTime2) {
			return 1;
		} else if (raceTime1 < raceTime2) {
			return -1;
		} else {
			return 0;
		}
	}


	private float ComputeTotalRaceTime (Competitor competitor) {
		CompetitorData competitorData = _referee.GetCompetitorData(competitor);
		float time = competitorData.GetRaceTime();
		
		// A zero race time is taken as not finished. Infinity keeps that competitor out of the
		// lead, and penalties and bonuses are not added to it.
		if (Mathf.Approximately(time, 0f)) {
			time = Single.PositiveInfinity;
		}
		else {
			time += competitorData.GetTotalPenaltyTime();
			time += _collectibleManager.GetCollectedAmount(competitor);
		}

		return time;
	}
}
