/*
 * Builds a penalty for a collision by classifying the hit object, tried in order as a mark on the
 * object or a parent, then terrain, then another competitor. Durations come from the shared
 * settings, and each penalty is stamped with the competitor's current race time. For boat
 * collisions, priority decides the outcome: on opposite tacks the starboard boat has it, and on
 * the same tack the leeward boat does. Only a competitor without priority is penalised.
 */
using System;
using utils;
using Object = UnityEngine.Object;
using UnityEngine;
using Component = UnityEngine.Component;

namespace game.race {
	public class PenaltyFactory {
		Referee.PenaltySettings _penaltySettings;

		public PenaltyFactory(Referee.PenaltySettings penaltySettings) {
			_penaltySettings = penaltySettings;
		}

		public Penalty CreatePenalty(Competitor competitor, CompetitorData competitorData, GameObject hitObject) {
			var raceTime = competitorData.GetRaceTime();
			var penalty = GetHitMarkPenalty(competitor, hitObject, raceTime);
			// A null result means the object does not give a penalty, and the caller then ignores
			// the hit.
			if (penalty == null) penalty = GetHitTerrainPenalty(competitor, hitObject, raceTime);
			if (penalty == null) penalty = GetPriorityPenalty(competitor, hitObject, raceTime);
			return penalty;
		}

		Penalty GetHitMarkPenalty(Competitor competitor, GameObject hitObject, float raceTime) {
			var mark = hitObject.GetComponent<Mark>();
			if (mark == null) mark = hitObject.GetComponentInParents<Mark>();
			if (mark == null) return null;
			return new Penalty(competitor, mark, _penaltySettings.hitTerrainPenaltyDuration, raceTime);
		}

		Penalty GetHitTerrainPenalty(Competitor competitor, GameObject hitObject, float raceTime) {
			var terrain = hitObject.GetComponent<Terrain>();
			if (terrain == null) return null;
			return new Penalty(competitor, terrain, _penaltySettings.hitTerrainPenaltyDuration, raceTime);
		}

		Penalty GetPriorityPenalty(Competitor competitor, GameObject hitObject, float raceTime) {
			var hitCompetitor = hitObject.GetComponent<Competitor>();
			if (hitCompetitor == null) return null;
			return GetPriorityPenalty(competitor, hitCompetitor, GameManager.instance.wind, raceTime);
		}

		Penalty GetPriorityPenalty(Competitor competitorA, Competitor competitorB, Wind wind, float raceTime) {
			var tackA = GetTack(competitorA, wind);
			var tackB = GetTack(competitorB, wind);

			Competitor priorityCompetitor;
			if (tackA == tackB) {
				// same tacks, take leeward or ahead
				bool leeward = true;
				if (leeward) {
					priorityCompetitor = GetLeewardCompetitor(competitorA, competitorB, wind);
				} else {
					priorityCompetitor = GetAheadCompetitor(competitorA, competitorB, wind);
				}
			} else {
				// different tacks, take starboard tack only
				priorityCompetitor = tackA == Tack.StarboardTack ? competitorA : competitorB;
			}

			// The penalty only ever goes to competitorA, the boat that reported this collision,
			// and the other boat is recorded as the hit object.
			if (priorityCompetitor == competitorA) {
				// no collision penalty
				return null;
			}

			return new Penalty(competitorA, competitorB, _penaltySettings.hitCompetitorPenaltyDuration, raceTime);
		}

		Tack GetTack(Competitor competitor, Wind wind) {
			// A boat whose right side points along the wind's forward is on port tack, and
			// otherwise on starboard.
			return Vector3.Dot(competitor.transform.right, wind.transform.forward) > 0 ? Tack.PortTack : Tack.StarboardTack;
		}

		Competitor GetLeewardCompetitor(Competitor competitorA, Competitor competitorB, Wind wind) {
			// B is leeward when the offset from A to B points along the wind's forward; otherwise
			// A is returned.
			var leewardAxis = competitorB.transform.position - competitorA.transform.position;
			var dot = Vector3.Dot(leewardAxis, wind.transform.forward);
			return dot > 0 ? competitorB : competitorA;
		}

		Competitor GetAheadCompetitor(Competitor competitorA, Competitor competitorB, Wind wind) {
			return null;
		}

		enum Tack {
			PortTack,
			StarboardTack
		}
	}
}
