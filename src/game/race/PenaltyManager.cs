/*
 * Applies collision penalties to a competitor's record. A hit is ignored once the competitor's
 * chronometer has stopped, or while a running penalty already names the same object. Otherwise the
 * factory's penalty is added to both the full and running lists, and a plume message appears above
 * the boat. UpdatePenalties must be called repeatedly for running penalties to expire.
 */
using System;
using System.Collections.Generic;
using ui.hud;
using utils;
using Object = UnityEngine.Object;
using UnityEngine;
using Component = UnityEngine.Component;

namespace game.race {
    public class PenaltyManager {
		Referee.PenaltySettings _penaltySettings;

		PenaltyFactory _penaltyFactory;

		public PenaltyManager(Referee.PenaltySettings penaltySettings) {
			_penaltySettings = penaltySettings;
			_penaltyFactory = new PenaltyFactory(_penaltySettings);
        }

		public void NotifyHitObjectFault(Competitor competitor, CompetitorData competitorData, GameObject hitObject) {
			if (CompetitorCanTakePenalty(competitorData, hitObject)) {
				var penalty = _penaltyFactory.CreatePenalty(competitor, competitorData, hitObject);
				if (penalty != null) {
					AddPenalty(penalty, competitorData);
				}
			}
		}

		public void UpdatePenalties(CompetitorData competitorData) {
			var raceTime = competitorData.GetRaceTime();
			for (int i = 0; i < competitorData.runningPenalties.Count; i++) {
				var penalty = competitorData.runningPenalties[i];
				// For example, with a minimum of 3 s, a penalty taken at race time 10 expires once
				// race time passes 13.
				if (penalty.raceTime + _penaltySettings.minTimeBetweenTwoIdenticalPenalties < raceTime) {
					competitorData.runningPenalties.Remove(penalty);
					// Removal shifts later items down, so the index steps back to avoid skipping
					// one.
					i--;
				}
			}
		}

		bool CompetitorCanTakePenalty(CompetitorData competitorData, GameObject hitObject) {
			var raceFinished = competitorData.chronometer.stopped;
			if (raceFinished) {
				return false;
			}
			var penalties = competitorData.runningPenalties;
			for (int i = 0; i < penalties.Count; i++) {
				// Penalties are matched by GameObject, so repeated contact with the same object is
				// blocked until expiry.
				if (penalties[i].hitObject.gameObject == hitObject) {
					return false;
				}
			}
			return true;
		}

		void AddPenalty(Penalty penalty, CompetitorData competitorData) {
            competitorData.penalties.Add(penalty);
            competitorData.runningPenalties.Add(penalty);
            var message = string.Format("Penalty\n{0}", penalty.time.GetDeltaTimeString()).ToUpper();
            penalty.faultyCompetitor.EmitMessagePlume(message, _penaltySettings.penaltyPlumePrefab);
        }
    }
}
