/*
 * Turns a score server's XML response into a player rank and a list of ranking entries, and hands
 * them to one of three delegates. Parse walks every node, taking the rank from a rank element and
 * one entry from each players element's name and score attributes. Success requires both a rank
 * and at least one entry; cached data is forwarded without that check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using game.services.network;
using Debug = UnityEngine.Debug;

namespace game.services.networkScore
{
    public class NetworkScoreResponseHandler : ResponseHandler
    {

        /// <summary>
        /// Marks that no rank element was read; a real rank of -1 would be treated the same way.
        /// </summary>
        private const int NO_RANK = -1;
        private OnSendScoreResponseSuccess _onSuccess;
        private OnSendScoreResponseCache _onCache;
        private OnSendScoreResponseError _onError;

        public NetworkScoreResponseHandler(OnSendScoreResponseSuccess onSuccess, OnSendScoreResponseError onError, OnSendScoreResponseCache onCache)
        {
            _onSuccess = onSuccess;
            _onCache = onCache;
            _onError = onError;
        }

        public void OnError(string message)
        {
            _onError(message);
        }

        public void OnCache(XmlReader reader)
        {
            int playerRank;
            List<RankingElement> scores;
            Parse(reader, out playerRank, out scores);
            _onCache(scores, playerRank);
        }

        public void OnSuccess(XmlReader reader)
        {
            int playerRank;
            List<RankingElement> scores;
            Parse(reader, out playerRank, out scores);

            // A missing rank or an empty list is reported as an error instead of success.
            if (playerRank != NO_RANK && scores.Count > 0)
            {
                _onSuccess(scores, playerRank);
            }
            else
            {
                _onError("Error : No info retreived");
            }
        }

        public void Parse(XmlReader reader, out int playerRank, out List<RankingElement> scores)
        {
            playerRank = NO_RANK;
            scores = new List<RankingElement>();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "rank")
                {
                    playerRank = reader.ReadElementContentAsInt();
                }

                // Not an else-if: ReadElementContentAsInt above leaves the reader on the node
                // after the rank element, which may itself be a players element.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "players")
                {
                    string playerName = String.Empty;
                    // Missing attributes give an empty name and a score of 0.
                    int playerScore = 0;

                    if (reader.MoveToAttribute("name"))
                    {
                        playerName = reader.ReadContentAsString();
                    }

                    if (reader.MoveToAttribute("score"))
                    {
                        playerScore = reader.ReadContentAsInt();
                    }

                    // Scores arrive in milliseconds and are divided by
                    // NetworkScoreService.SECONDS_TO_MILLISECONDS to give seconds.
                    scores.Add(new RankingElement(playerName, playerScore / NetworkScoreService.SECONDS_TO_MILLISECONDS));
                }
            }
        }
    }
}
