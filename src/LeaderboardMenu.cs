/*
 * Shows a race ranking or the global ranking in a fixed grid of rows, whose last child is the
 * player's own row. Awake reads and destroys the LeaderboardOptions component left in the scene by
 * the menu that opened this level, so that component must exist before the load. Initialize then
 * requests a ranking, and the network score service answers through OnCache, OnSuccess or OnError,
 * each of which refills the grid. Cached and freshly loaded rows get different colours. The back
 * button returns to the game menu for the global ranking, or to the quick race menu for a race
 * ranking.
 */
using UnityEngine;
using game.services;
using game.services.networkScore;
using System.Collections.Generic;


public class LeaderboardMenu : MonoBehaviour, NetworkScoreServiceListener
{
    public MenuButton backButton;
    public MenuButton shareButton;
    public UILabel popupTitle;
    public UILabel title;
    public UILabel message;
    public UIGrid grid;
    public SoundRegister soundNode;
    public Color cacheDataColor;
    public Color loadedDataColor;

    string _raceId;
	string _raceName;
	/// <summary>
	/// Holds the player row's original position; FillPlayerData only rewrites its y.
	/// </summary>
	Vector3 _playerLineLocalPosition;
    string _onlinePictureUrl;
    bool _isCacheLoaded = false;
    bool _isGlobalLeaderboard = true;
    int _maxEntryCount;

    void Awake()
    {
		if(backButton != null)
		{
        	backButton.clickedAndAnimatedEvent += OnBackButtonClicked;
		}
		if(shareButton != null)
		{
			shareButton.clickedAndAnimatedEvent += OnShareButtonClicked;
		}

        // The player row is the grid's last child; the entry rows before it are indexed 0 to
        // maxEntryCount - 1.
        Transform playerLine = grid.transform.GetChild(grid.transform.GetChildCount() - 1);
        _playerLineLocalPosition = playerLine.transform.localPosition;

        // Registered in Awake, so replies to the request made in Initialize reach this object; the
        // listener is removed in OnDestroy.
        ServiceRepository.GetService<NetworkScoreService>().AddListener(this);

		LeaderboardOptions leaderboardOptions = FindObjectOfType(typeof(LeaderboardOptions)) as LeaderboardOptions;
		popupTitle.text = leaderboardOptions.title;
		_maxEntryCount = leaderboardOptions.maxEntryCount;

		// With no message, the label component is destroyed, as for the per-race best times.
		if(leaderboardOptions.message == null)
		{
			Destroy(message);
		}
		else
		{
			message.text = leaderboardOptions.message;
		}

		Destroy(leaderboardOptions);
    }
    
    void ColorChildren(GameObject go, Color c)
    {
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; i++)
            widgets[i].color = c;
    }

    void OnDestroy()
    {
        ServiceRepository.GetService<NetworkScoreService>().RemoveListener(this);
		if(backButton != null)
		{
            backButton.clickedAndAnimatedEvent -= OnBackButtonClicked;
		}
		if(shareButton != null)
		{
			shareButton.clickedAndAnimatedEvent -= OnShareButtonClicked;
		}
    }

    public void Initialize(string raceId, string raceName, string onlinePictureUrl)
    {
        // An empty or null race id selects the global ranking, which is how the main menu opens
        // this screen.
        _isGlobalLeaderboard = string.IsNullOrEmpty(raceId);
        _raceId = raceId;
        _raceName = raceName.ToUpper();
        _onlinePictureUrl = onlinePictureUrl;
        if (!_isGlobalLeaderboard)
        {
            title.text = _raceName.ToUpper();

			// The player's stored score goes with the request; for the global ranking it is the
			// overall score.
			var score = ServiceRepository.GetService<ScoreService>().LoadScore(raceId);
			ServiceRepository.GetService<NetworkScoreService>().GetRaceRanking(raceId, score);
        }
        else
        {
			var score = ServiceRepository.GetService<ScoreService>().LoadGlobalScore();
            ServiceRepository.GetService<NetworkScoreService>().GetGlobalRanking(score);
        }
    }

	void OnShareButtonClicked(MenuButton button)
	{
        ZalreroGameHelper.PostMessageOnSocialService(button, _raceId, _raceName, _onlinePictureUrl, true, false);
	}

    void OnBackButtonClicked(MenuButton button)
    {
        Destroy(soundNode);

        // The global ranking goes back to the game menu and this object destroys itself once it
        // loads. A race ranking goes back to the quick race menu instead.
        if (_isGlobalLeaderboard)
        {
            ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Game Menu", SelfDestroy);
        }
        else
        {
            ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("QuickRace Menu", OnQuickRaceMenuLoaded);
        }
    }

    /// <summary>
    /// Once a cached ranking has been shown, a later OnError leaves it in place rather than
    /// clearing the grid.
    /// </summary>
    public void OnCache(List<RankingElement> ranking, int playerRank)
    {
        _isCacheLoaded = true;
        FillOpponentScores(ranking, playerRank, cacheDataColor);
    }

    public void OnSuccess(List<RankingElement> ranking, int playerRank)
    {
        FillOpponentScores(ranking, playerRank, loadedDataColor);
    }

    /// <summary>
    /// Fills rows up to min(maxEntryCount, ranking.Count) and hides the rest. The row at playerRank
    /// - 1 is hidden because the player row is moved onto that slot. Example: with a limit of 5,
    /// three entries and rank 2, rows 0 and 2 are filled, rows 1, 3 and 4 are hidden, and the
    /// player row sits at y = -cellHeight.
    /// </summary>
    private void FillOpponentScores(List<RankingElement> ranking, int playerRank, Color dataColor)
    {
        var numberOfOpponents = Mathf.Min(_maxEntryCount, ranking.Count);
        for (int i = 0; i < numberOfOpponents; i++)
        {
            //Skip player line
            if (i != playerRank - 1)
            {
                Transform line = grid.transform.GetChild(i);
                line.gameObject.SetActiveRecursively(true) ;
                ColorChildren(grid.transform.GetChild(i).gameObject, dataColor);
                UILabel position = line.Find("Position").GetComponent<UILabel>();
                UILabel name = line.Find("Name").GetComponent<UILabel>();
                UILabel score = line.Find("Score").GetComponent<UILabel>();

                RankingElement ranker = ranking[i];
                position.text = "# " + (i + 1);
                name.text = ranker.name.ToUpper();
                score.text = utils.TimeHelper.GetChronometerFormatedTime(ranker.time);
            }
            else
            {
                Transform lineTransform = grid.transform.GetChild(i);
                lineTransform.gameObject.SetActiveRecursively(false);
            }
        }
        for (int i = numberOfOpponents; i < _maxEntryCount; i++)
        {
            Transform lineTransform = grid.transform.GetChild(i);
            lineTransform.gameObject.SetActiveRecursively(false);
        }
        FillPlayerData(playerRank);
    }

    private void FillPlayerData(int playerRank)
    {
        Transform playerLine = grid.transform.GetChild(grid.transform.GetChildCount() - 1);
        playerLine.gameObject.SetActiveRecursively(true);
        UILabel position = playerLine.Find("Position").GetComponent<UILabel>();
        UILabel name = playerLine.Find("Name").GetComponent<UILabel>();
        UILabel score = playerLine.Find("Score").GetComponent<UILabel>();
        position.text = "# " + playerRank;
        name.text = "YOU";
        var playerScore = _isGlobalLeaderboard ? ServiceRepository.GetService<ScoreService>().LoadGlobalScore() : ServiceRepository.GetService<ScoreService>().LoadScore(_raceId);
        score.text = utils.TimeHelper.GetChronometerFormatedTime(playerScore);
        // The clamp keeps the row inside the grid: rank 0 lands on the first slot, and rank 50
        // with a limit of 5 lands on slot 5, just below the last entry row.
        _playerLineLocalPosition.y = -grid.cellHeight * Mathf.Clamp(playerRank - 1, 0, _maxEntryCount);
        playerLine.localPosition = _playerLineLocalPosition;
    }

    /// <summary>
    /// Without a cached ranking, every entry row is hidden and the player is shown alone as rank 1.
    /// </summary>
    public void OnError(string errorMessage)
    {
        if (!_isCacheLoaded)
        {
            for (int i = 0; i < _maxEntryCount; i++)
            {
                Transform line = grid.transform.GetChild(i);
                line.gameObject.SetActiveRecursively(false);
            }
            FillPlayerData(1);
        }
    }



    void SelfDestroy(string levelName = null)
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The quick race menu saved its grid focus before opening this leaderboard, and Restore brings
    /// that focus back.
    /// </summary>
    void OnQuickRaceMenuLoaded(string levelName)
    {
        SelfDestroy();
        var quickRaceMenu = FindObjectOfType(typeof(QuickRaceMenu)) as QuickRaceMenu;
        if (quickRaceMenu != null)
        {
            quickRaceMenu.Restore();
        }
    }
}
