/*
 * Turns race results into requests to an online scoreboard and relays every answer to registered
 * listeners. Each public call builds a NetworkRequest for one endpoint, converts its times from
 * seconds to whole milliseconds, and passes it to SendRequest. SendRequest appends the game
 * version and hands the request to the NetworkService, together with a NetworkScoreResponseHandler
 * bound to this object's three callbacks. Success, error and cached answers are then sent to every
 * listener in the order the listeners were added.
 */
using System.Collections.Generic;
using UnityEngine;
using commons.network;
using game.services.network;

namespace game.services.networkScore
{
    public class NetworkScoreService : Service
    {
        /// <summary>
        /// Ranking queries pass this flag, while score submissions always pass false, so only
        /// rankings may be answered from cache.
        /// </summary>
        private const bool USE_CACHE = true;
        /// <summary>
        /// Times travel as integer milliseconds, and the int cast truncates, so 12.3456 s is sent
        /// as 12345.
        /// </summary>
        public const float SECONDS_TO_MILLISECONDS = 1000f;

        private const string SEND_SCORE_SERVICE_NAME = "score";
        private const string RACE_SCORE_SERVICE_NAME = "ranking/race";
        private const string TOTAL_SCORE_SERVICE_NAME = "ranking/total";

        private const string NAME_PARAMETER_KEY = "name";
        private const string RACE_ID_PARAMETER_KEY = "race";
        private const string RACE_TIME_PARAMETER_KEY = "rt";
        private const string TOTAL_TIME_PARAMETER_KEY = "tt";
        private const string VERSION_PARAMETER_KEY = "version";

        private List<NetworkScoreServiceListener> _listeners = new List<NetworkScoreServiceListener>();

        public NetworkScoreService()
        {
        }

        /// <summary>
        /// Sends the race time and the running total together in one uncached request.
        /// </summary>
        public void SendRaceScore( string raceId, float raceTime, float totalTime, string playerName )
        {
            NetworkRequest request = new NetworkRequest(SEND_SCORE_SERVICE_NAME);
            request.AddParameter(RACE_ID_PARAMETER_KEY, raceId);
            request.AddParameter(RACE_TIME_PARAMETER_KEY, (int)(raceTime * SECONDS_TO_MILLISECONDS));
            request.AddParameter(TOTAL_TIME_PARAMETER_KEY, (int)(totalTime * SECONDS_TO_MILLISECONDS));
            request.AddParameter(NAME_PARAMETER_KEY, playerName);
            SendRequest(request, false);
        }

        /// <summary>
        /// The player's race time goes with the race id; the reply comes back as a ranking list
        /// plus a player rank through OnResponseSuccess or OnResponseCache.
        /// </summary>
        public void GetRaceRanking( string raceId, float raceTime )
        {
            NetworkRequest request = new NetworkRequest(RACE_SCORE_SERVICE_NAME);
            request.AddParameter(RACE_ID_PARAMETER_KEY, raceId);
            request.AddParameter(RACE_TIME_PARAMETER_KEY, (int)(raceTime * SECONDS_TO_MILLISECONDS));
            SendRequest(request, USE_CACHE);
        }

        public void GetGlobalRanking( float totalTime )
        {
            NetworkRequest request = new NetworkRequest(TOTAL_SCORE_SERVICE_NAME);
            request.AddParameter(TOTAL_TIME_PARAMETER_KEY, (int)(totalTime * SECONDS_TO_MILLISECONDS));
            SendRequest(request, USE_CACHE);
        }

        private void SendRequest( NetworkRequest request, bool useCache )
        {
            // Every request gets the version number from ConstantsService appended last, whatever
            // its endpoint.
            request.AddParameter(VERSION_PARAMETER_KEY, ServiceRepository.GetService<ConstantsService>().versionNumber);

            // A new handler for each request routes that request's outcome back to the callbacks
            // below.
            ServiceRepository.GetService<NetworkService>().SendRequest(request,
                                                                       new NetworkScoreResponseHandler(OnResponseSuccess,
                                                                                                       OnResponseError,
                                                                                                       OnResponseCache),
                                                                       useCache);
        }

        private void OnResponseSuccess( List<RankingElement> ranking, int playerRank )
        {
            for (int i = 0; i < _listeners.Count; ++i)
            {
                _listeners[i].OnSuccess(ranking, playerRank);
            }
        }

        private void OnResponseError( string message )
        {
            for (int i = 0; i < _listeners.Count; ++i)
            {
                _listeners[i].OnError(message);
            }
        }

        /// <summary>
        /// Same data as a success, but reported through OnCache so that listeners can tell a cached
        /// ranking from a fresh one.
        /// </summary>
        private void OnResponseCache( List<RankingElement> ranking, int playerRank )
        {
            for (int i = 0; i < _listeners.Count; ++i)
            {
                _listeners[i].OnCache(ranking, playerRank);
            }
        }

        /// <summary>
        /// Duplicates are not checked, so a listener added twice is notified twice; List.Remove
        /// drops only the first match on each call.
        /// </summary>
        public void AddListener( NetworkScoreServiceListener listener )
        {
            _listeners.Add(listener);
        }

        public void RemoveListener( NetworkScoreServiceListener listener )
        {
            _listeners.Remove(listener);
        }
    }
}
