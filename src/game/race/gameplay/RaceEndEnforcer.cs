/*
 * Forces the race to end for competitors still racing. For each competitor whose chronometer is
 * running, it measures covered and remaining course distance. It extrapolates intermediate times
 * for the remaining checkpoints at the same average pace, stops the chronometer, and reports the
 * finish to the race service.
 */
using System;
using System.Collections.Generic;
using game.services;
using UnityEngine;

namespace game.race.gameplay {
	public class RaceEndEnforcer {
		public RaceEndEnforcer() {
		}

		public void EnforceRaceEnd(Dictionary<Competitor, CompetitorData> competitorsData, Course course, RaceService raceService) {
			foreach (var entry in competitorsData) {
				var competitorData = entry.Value;
				if (!competitorData.chronometer.stopped) {
					var competitor = entry.Key;
					AutoCompleteUnfinishedCourse(competitor, competitorData, course);
					raceService.CompetitorFinishRace(competitor);
				}
			}
		}

		private void AutoCompleteUnfinishedCourse(Competitor competitor, CompetitorData competitorData, Course course) {
			/*
			 * Calculates the covered and the remaining distances.
			 */
			float coveredDistance;
			float remainingDistance;
			GetCoveredAndRemainingDistances(competitor, course, out coveredDistance, out remainingDistance);

			/* 
			 * Adds intermediate times referenced to the race start, as if the competitor had covered
			 * the whole distance with the same speed.
			 */
			var chronometer = competitorData.chronometer;
			// With no covered distance no times are added, which avoids dividing by zero. Times
			// are added before Stop, so the stop time includes the extrapolated remainder.
			if (!Mathf.Approximately(coveredDistance, 0)) {
				var totalDistance = coveredDistance + remainingDistance;
				// For example, 300 covered and 700 remaining give a ratio of about 3.33.
				var coveredDistanceRatio = totalDistance / coveredDistance;
				AddIntermediateTimes(competitor, course, chronometer, remainingDistance, coveredDistanceRatio);
			}

			/*
			 * Finishes the race by stopping the chronometer at its current time.
			 */
			chronometer.Stop();
		}

		void GetCoveredAndRemainingDistances(Competitor competitor, Course course, out float coveredDistance, out float remainingDistance) {
			var checkPoints = course.checkPoints;
			int targetedCheckPointIndex = checkPoints.IndexOf(competitor.targetedCheckPoint);

			coveredDistance = 0;
			remainingDistance = 0;
			// The checkpoint list must be non-empty; a target missing from it gives index -1,
			// counting every leg as remaining.
			CheckPoint previousCheckPoint = checkPoints[0];
			for (int i = 1; i < checkPoints.Count; i++) {
				CheckPoint currentCheckPoint = checkPoints[i];
				var diff = currentCheckPoint.transform.position - previousCheckPoint.transform.position;
				var legDistance = diff.magnitude;
				// Leg i runs from checkpoint i-1 to i, and legs before the target count as fully
				// covered.
				if (i < targetedCheckPointIndex) {
					coveredDistance += legDistance;
				} else if (i == targetedCheckPointIndex) {
					var stemToCheckPoint = currentCheckPoint.transform.position - competitor.stem.transform.position;
					// Remaining distance on the current leg is the stem's offset to the checkpoint
					// projected onto the leg direction, capped at the leg length.
					var legRemainingDistance = Mathf.Min(legDistance, Mathf.Abs(Vector3.Dot(stemToCheckPoint, diff.normalized)));
					coveredDistance += legDistance - legRemainingDistance;
					remainingDistance += legRemainingDistance;
				} else {
					remainingDistance += legDistance;
				}
				previousCheckPoint = currentCheckPoint;
			}
		}

		void AddIntermediateTimes(Competitor competitor, Course course, Chronometer chronometer, float remainingDistance, float coveredDistanceRatio) {
			var currentTime = chronometer.GetCurrentTime();
			// For example, 60 s elapsed and a ratio of 3.33 give a total of 200 s, leaving 140 s.
			var totalTime = currentTime * coveredDistanceRatio;
			var remainingTime = totalTime - currentTime;

			var targetedCheckPoint = competitor.targetedCheckPoint;
			var previousLocation = competitor.stem.transform.position;
			for (; targetedCheckPoint != null; targetedCheckPoint = course.GetNextCheckPoint(targetedCheckPoint)) {
				var location = targetedCheckPoint.transform.position;
				var legDistance = Vector3.Distance(previousLocation, location);
				var legTime = 0f;
				if (!Mathf.Approximately(remainingDistance, 0)) {
					// Remaining time is shared by straight-line distance, from the stem to the
					// target and then between checkpoints.
					legTime = remainingTime * legDistance / remainingDistance;
				}
				// Advancing the clock before saving makes each intermediate time cumulative.
				chronometer.Update(legTime);
				chronometer.SaveIntermediateTime();
				previousLocation = location;
			}
		}
	}
}
