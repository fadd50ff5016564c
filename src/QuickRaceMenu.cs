/*
 * Lets the player scroll a grid of opponent teams, pick one to race, or open that team's
 * best-times leaderboard. Listeners are attached in Start and removed before every level load, so
 * the menu reacts to no further events once it starts leaving. Before leaving for a race or a
 * leaderboard, the grid's focus is saved. The menu that later reloads this one calls Restore to
 * bring that focus back.
 */
using UnityEngine;
using game.services;

[RequireComponent(typeof(MenuButtonManager))]
public class QuickRaceMenu : MonoBehaviour
{
    public SoundRegister menuSound;
    public MenuButton selectButton;
    public MenuButton backButton;
    public UIWidget background;
    MenuButtonManager _menuButtonManager;
    public MagneticGrid opponentGrid;
    OpponentTeamItem _selectedOpponent;
    MenuButton[] _leaderboardButtons;

    void Start()
    {
        // Depth 1 puts the panel at z 1 with widget depth -100.
        SetBackgroundPanelDepth(1);
        _menuButtonManager = gameObject.GetComponent<MenuButtonManager>();
        opponentGrid.scrollStateChangedEvent += OnScrollStateChanged;
        selectButton.clickedEvent += StartSelectOpponent;
        selectButton.clickedAndAnimatedEvent += SelectOpponent;
        backButton.clickedAndAnimatedEvent += BackToMainMenu;
        // Every MenuButton under the grid is treated as a leaderboard button.
        _leaderboardButtons = opponentGrid.GetComponentsInChildren<MenuButton>();
        for (int i = 0; i < _leaderboardButtons.Length; i++)
        {
            _leaderboardButtons[i].clickedAndAnimatedEvent += OnLeaderboardClicked;
        }
    }

    void OnDestroy()
    {
        UnregisterListeners();
    }

    public void Save()
    {
        opponentGrid.Save();
    }

    public void Restore()
    {
        opponentGrid.Restore();
    }

    void OnScrollStateChanged(MagneticGrid grid, MagneticGrid.ScrollState scrollState)
    {
        // Buttons stay disabled while the grid scrolls, so a tap during scrolling does nothing.
        _menuButtonManager.ForceButtonsDisabled(scrollState == MagneticGrid.ScrollState.Scrolling);
    }

    void OnLeaderboardClicked(MenuButton button)
    {
        OpponentTeamItem clickedOpponent = utils.GameObjectHelper.GetComponentInParents<OpponentTeamItem>(button.gameObject);
        // Focuses the grid item whose OpponentTeamItem holds the clicked button; with no match,
        // the focus is unchanged.
        for (int i = 0; i < opponentGrid.itemCount; i++)
        {
            if (opponentGrid.GetItem(i).GetComponent<OpponentTeamItem>() == clickedOpponent)
            {
                opponentGrid.focusedItemIndex = i;
            }
        }
        Save();

		// Left in the scene for LeaderboardMenu.Awake: ten rows and no message, so the message
		// label is destroyed.
		LeaderboardOptions leaderboardOptions = new GameObject().AddComponent<LeaderboardOptions>();
		leaderboardOptions.title = "BEST TIMES";
		leaderboardOptions.maxEntryCount = 10;
		leaderboardOptions.message = null;

        LoadLevel("Leaderboard", OnLeaderboardLoaded);
    }

    void OnLeaderboardLoaded(string levelName)
    {
        LeaderboardMenu leaderboardMenu = FindObjectOfType(typeof(LeaderboardMenu)) as LeaderboardMenu;
        OpponentTeamItem opponentTeamItem = GetFocusedOpponentItem();
        leaderboardMenu.Initialize(opponentTeamItem.raceId, opponentTeamItem.className, opponentTeamItem.onlineLogoURL);
        // This menu is destroyed here. The leaderboard's back button loads it again and restores
        // the saved focus.
        SelfDestroy();
    }

    void StartSelectOpponent(MenuButton button)
    {
        // Runs on clickedEvent, before the click animation ends, and moves the panel to z -3 with
        // widget depth 300.
        SetBackgroundPanelDepth(-3f);
    }

    void SelectOpponent(MenuButton button)
    {
        Save();
        ServiceRepository.GetService<PauseService>().SetPaused(true);
        OpponentTeamItem selectedOpponent = GetFocusedOpponentItem();
        if (selectedOpponent != null)
        {
            // Both the race scene and the instructions scene load; opponent data goes into
            // GameManager only once the race scene has loaded.
            LoadLevel(selectedOpponent.raceSceneName, levelName => 
            {
                AddOpponent(selectedOpponent, levelName);
                GameManager.instance.race.className = selectedOpponent.className;
            });
        }
        // Runs even when no opponent is focused.
        LoadLevel("Game Instructions", _ => Hide());

    }

    void AddOpponent(OpponentTeamItem opponentItem, string levelName)
    {
        GameManager.instance.opponent.competitor.officialName = opponentItem.teamName;
        GameManager.instance.opponent.competitor.logo = opponentItem.logo;
        GameManager.instance.opponent.onlineLogoURL = opponentItem.onlineLogoURL;
        GameManager.instance.race.raceId = opponentItem.raceId;
    }

    void BackToMainMenu(MenuButton button)
    {
        LoadLevel("Game Menu", _ => Hide());
    }

    OpponentTeamItem GetFocusedOpponentItem()
    {
        return opponentGrid.focusedItem.GetComponent<OpponentTeamItem>();
    }

    /// <summary>
    /// Unregisters first so no further button or scroll event reaches this menu during the load.
    /// Removing handlers a second time, as Hide does, has no effect.
    /// </summary>
    void LoadLevel(string levelName, System.Action<string> callback)
    {
        UnregisterListeners();
        if ((menuSound != null) && (menuSound.gameObject != null))
        {
            Destroy(menuSound.gameObject);
        }
        ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive(levelName, callback);
    }

    void Hide()
    {
        UnregisterListeners();
        animation.Play("Hide quickrace menu");
    }

    void SelfDestroy()
    {
        Destroy(this.gameObject);
    }

    void UnregisterListeners()
    {
        opponentGrid.scrollStateChangedEvent -= OnScrollStateChanged;
        selectButton.clickedEvent -= StartSelectOpponent;
        selectButton.clickedAndAnimatedEvent -= SelectOpponent;
        backButton.clickedAndAnimatedEvent -= BackToMainMenu;
        for (int i = 0; i < _leaderboardButtons.Length; i++)
        {
            _leaderboardButtons[i].clickedAndAnimatedEvent -= OnLeaderboardClicked;
        }
    }

    void SetBackgroundPanelDepth(float depth)
    {
        Transform panelTransform = utils.GameObjectHelper.GetComponentInParents<UIPanel>(background.gameObject).transform;
        Vector3 localPosition = panelTransform.localPosition;
        localPosition.z = depth;
        panelTransform.localPosition = localPosition;
        // Widget depth is -depth × 100, rounded: depth 1 gives -100 and depth -3 gives 300.
        background.depth = Mathf.RoundToInt(-depth * 100);
    }
}
