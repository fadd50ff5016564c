/*
 * Shows the player's online ranking on the main menu. If every score is available, it asks the
 * network score service for the global ranking of the stored global score and fills the rank
 * labels when the listener callback reports success. Otherwise it removes the rank widgets and
 * leaves the placeholder.
 */
using System;
using System.Collections.Generic;
using game.services;
using UnityEngine;
using game.services.networkScore;
using utils;

public class MainMenuPlayerRanking : MonoBehaviour, NetworkScoreServiceListener
{
    public UISprite podiumSprite;
    public UILabel rankLabel;
    public UILabel rankSuffixLabel;
    public UILabel placeholder;

    private void Start()
    {
        NetworkScoreService networkScoreService = ServiceRepository.GetService<NetworkScoreService>();
        // Registered before any request is made, so even an immediate answer reaches this
        // listener; OnDestroy removes the registration.
        networkScoreService.AddListener(this);

        ScoreService scoreService = ServiceRepository.GetService<ScoreService>();
        bool allScoresAvailable = scoreService.AreAllScoresAvailable();
        if (allScoresAvailable)
        {
            InitializeRankingBehaviour(scoreService);
        }
        else
        {
            InitializePlaceholderBehaviour();
        }
    }

    private void OnDestroy()
    {
        NetworkScoreService networkScoreService = ServiceRepository.GetService<NetworkScoreService>();
        networkScoreService.RemoveListener(this);
    }

    private void InitializePlaceholderBehaviour()
    {
        // Destroy removes only these components, not their GameObjects.
        Destroy(podiumSprite);
        Destroy(rankLabel);
        Destroy(rankSuffixLabel);
    }

    private void InitializeRankingBehaviour(ScoreService scoreService)
    {
        Destroy(placeholder);
        // A dash is shown until OnSuccess delivers the rank.
        rankLabel.text = "-";
        rankSuffixLabel.text = string.Empty;
        float globalScore = ServiceRepository.GetService<ScoreService>().LoadGlobalScore();
        ServiceRepository.GetService<NetworkScoreService>().GetGlobalRanking(globalScore);
    }

    public void OnSuccess(List<RankingElement> ranking, int playerRank)
    {
        UpdateRanking(playerRank);
    }

    /// <summary>
    /// Cached rankings and errors leave the labels as they are.
    /// </summary>
    public void OnCache(List<RankingElement> ranking, int playerRank)
    {
    }

    public void OnError(string errorMessage)
    {
    }

    private void UpdateRanking(int rank)
    {
        // Destroyed Unity components compare equal to null, so in placeholder mode a success
        // result changes nothing.
        if (rankLabel != null && rankSuffixLabel != null)
        {
            rankLabel.text = string.Empty + rank;
            rankSuffixLabel.text = RankHelper.GetRankSuffix(rank).ToUpper();
        }
    }
}
