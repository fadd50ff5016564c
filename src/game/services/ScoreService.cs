/*
 * Keeps one recorded time per race, saved in user preferences as whole milliseconds, plus the sum
 * of all race times, and sends each new score to NetworkScoreService. Initialize must run first:
 * it reads every race's stored time into _raceTimes and counts which races have a saved score.
 * Races with no saved score count as MAX_TIME in the total.
 */
using System;
using System.Collections.Generic;
using commons.services;
using game.services.networkScore;
using UnityEngine;

namespace game.services
{
    public class ScoreService : Service
    {
        private const float SECONDS_TO_MILLISECONDS = 1000f;

        private const string RACE_SCORE_USER_PREF = "RaceScore_race";
        private const string GLOBAL_SCORE_USER_PREF = "TotalRaceTime";

        /// <summary>
        /// Returned for a race with no saved score, so each such race adds 3599.99 seconds to the
        /// total.
        /// </summary>
        private const float MAX_TIME = 3599.99f;

        private static readonly List<string> RACE_IDS =
            new List<string>() { "0", "1", "3", "4", "5", "6", "7", "8", "9", "10", "11" };

        private const int FORMAT_VERSION = 1;

        private float _totalTime;
        /// <summary>
        /// Indexed in step with RACE_IDS.
        /// </summary>
        private float[] _raceTimes = new float[RACE_IDS.Count];
        private int availableRaceScoreCount;

        public void Initialize()
        {
            for (int i = 0; i < _raceTimes.Length; i++)
            {
                var raceId = RACE_IDS[i];
                if (DoesScoreExist(raceId))
                {
                    availableRaceScoreCount++;
                }
                float time = LoadScore(raceId);
                _raceTimes[i] = time;
                _totalTime += time;
            }
        }

        public void SetScore(string raceId, float timeInSeconds, string playerName)
        {
            timeInSeconds = Mathf.Max(timeInSeconds, 0);

            if (!RACE_IDS.Contains(raceId))
            {
                throw new PlayerPrefsException(string.Format("Race with id {0} does not exists.", raceId));
            }

            int raceIndex = RACE_IDS.IndexOf(raceId);
            // Truncates to whole milliseconds, so memory holds the same time as storage. For
            // example, 12.3456 s becomes 12345 ms and 12.345 s. Negative times were clamped to 0
            // above.
            int milliseconds = (int)(timeInSeconds * SECONDS_TO_MILLISECONDS);
            _raceTimes[raceIndex] = milliseconds / SECONDS_TO_MILLISECONDS;
            _totalTime = 0;
            for (int i = 0; i < _raceTimes.Length; i++)
            {
                _totalTime += _raceTimes[i];
            }

            // Checked before the write below; afterwards the score would always exist and the
            // count would never grow.
            if (!DoesScoreExist(raceId))
            {
                availableRaceScoreCount++;
            }

            UserPreferencesBinaryWriter writer = UserPreferencesBinaryHelper.GetWriter(
                ServiceRepository.GetService<UserPreferenceService>(), RACE_SCORE_USER_PREF + raceId, FORMAT_VERSION);
            writer.WriteInt(milliseconds);
            writer.Save();

            var networkScoreService = ServiceRepository.GetService<NetworkScoreService>();
            // Sends the unrounded seconds, while the stored value is truncated.
            networkScoreService.SendRaceScore(raceId, timeInSeconds, _totalTime, playerName);
        }

        public float LoadScore(string raceId)
        {
            UserPreferencesBinaryReader reader = GetRaceScoreReader(raceId);
            if (reader == null)
            {
                return MAX_TIME;
            }
            // Stored as milliseconds, so 12345 reads back as 12.345 seconds.
            return reader.ReadInt() / SECONDS_TO_MILLISECONDS;
        }

        public bool DoesScoreExist(string raceId)
        {
            return (GetRaceScoreReader(raceId) != null);
        }

        /// <summary>
        /// True once every race id has a saved score.
        /// </summary>
        public bool AreAllScoresAvailable()
        {
            return availableRaceScoreCount == RACE_IDS.Count;
        }

        UserPreferencesBinaryReader GetRaceScoreReader(string raceId)
        {
            return UserPreferencesBinaryHelper.GetReader(
                ServiceRepository.GetService<UserPreferenceService>(), RACE_SCORE_USER_PREF + raceId, FORMAT_VERSION);
        }

        public float LoadGlobalScore()
        {
            return _totalTime;
        }
    }
}
