/*
 * Receives every ranking answer NetworkScoreService gets: a cached ranking, the fresh one, or an
 * error.
 */
using System.Collections.Generic;

namespace game.services.networkScore
{
    public interface NetworkScoreServiceListener
    {
        void OnSuccess(List<RankingElement> ranking, int playerRank);

        void OnCache(List<RankingElement> ranking, int playerRank);

        void OnError(string errorMessage);
    }

    public delegate void OnSendScoreResponseSuccess(List<RankingElement> ranking, int playerRank);

    public delegate void OnSendScoreResponseCache(List<RankingElement> ranking, int playerRank);

    public delegate void OnSendScoreResponseError(string message);
}
