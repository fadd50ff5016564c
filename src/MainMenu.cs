/*
 * Runs the main menu and the first-time login popup. Awake hides the menu, the small login field
 * and the popup. When the player already has a displayed name, the menu is shown at once.
 * Otherwise, after 1.5 seconds, the social service's login status decides between menu and popup,
 * and later status changes are followed too. Each menu button disables all buttons, loads another
 * level additively and removes the menu sound. The leaderboard button first leaves a
 * LeaderboardOptions object for the loaded LeaderboardMenu to read.
 */
using game.services;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MenuButtonManager))]
public class MainMenu : MonoBehaviour
{
    public GameObject menuNode;
    public GameObject loginPopupNode;
    public GameObject smallLoginField;
    public PlayerNameField popupPlayerNameField;

    //Menu
    public MenuButton quickRaceButton;
    public MenuButton creditsButton;
    public MenuButton leaderboardButton;
    public SoundRegister menuSound;
    public string gameOnlinePictureUrl = string.Empty;
    MenuButtonManager _menuButtonManager;
    SocialService _socialService;
    /// <summary>
    /// Seconds to wait before the login status decides between the popup and the menu.
    /// </summary>
    const float DELAY = 1.5f;

    void Awake()
    {
        leaderboardButton.clickedAndAnimatedEvent += LeaderboardButtonClicked;
        quickRaceButton.clickedAndAnimatedEvent += QuickRaceButtonPressed;
        creditsButton.clickedAndAnimatedEvent += CreditsButtonClicked;
        _menuButtonManager = gameObject.GetComponent<MenuButtonManager>();
        
        popupPlayerNameField.submitEvent += OnPlayerNameSubmited;
        _socialService = ServiceRepository.GetService<SocialService>();

        menuNode.SetActiveRecursively(false);
        smallLoginField.SetActiveRecursively(false);
        loginPopupNode.SetActiveRecursively(false);

        string playerDisplayedName = ServiceRepository.GetService<PlayerNameService>().GetDisplayedName(string.Empty);
        bool playerHasName = !string.IsNullOrEmpty(playerDisplayedName);
        if (playerHasName)
        {
            SetLoginPopupHidden(true);
        }
        else
        {
            // Subscribed only in this branch. SetLoginPopupHidden(true) unsubscribes, so the first
            // login or submitted name ends the listening.
            _socialService.loginStatusChangedEvent += SetLoginPopupHidden;
            StartCoroutine(DisplayLoginStatusWithDelay(DELAY));
        }
    }

    private IEnumerator DisplayLoginStatusWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        SetLoginPopupHidden(_socialService.isLoggedIn);
    }

    void OnDestroy()
    {
        leaderboardButton.clickedAndAnimatedEvent -= LeaderboardButtonClicked;
        quickRaceButton.clickedAndAnimatedEvent -= QuickRaceButtonPressed;
        creditsButton.clickedAndAnimatedEvent -= CreditsButtonClicked;
        popupPlayerNameField.submitEvent -= OnPlayerNameSubmited;
        _socialService.loginStatusChangedEvent -= SetLoginPopupHidden;
    }

    void OnPlayerNameSubmited(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            SetLoginPopupHidden(true);
        }
    }

    /// <summary>
    /// Hidden means the menu is shown. True shows the menu and small login field and destroys the
    /// popup for good; false shows the popup and keeps the menu hidden.
    /// </summary>
    void SetLoginPopupHidden(bool hidden)
    {
        if (hidden)
        {
            _socialService.loginStatusChangedEvent -= SetLoginPopupHidden;
        }

        menuNode.SetActiveRecursively(hidden);
        smallLoginField.SetActiveRecursively(hidden);

        if (hidden)
        {
            Destroy(loginPopupNode);
            loginPopupNode = null;
        }
        else
        {
            loginPopupNode.SetActiveRecursively(true);
        }
    }

    void QuickRaceButtonPressed(MenuButton button)
    {
        // Disables every menu button so no second choice can start while the level loads.
        _menuButtonManager.ForceButtonsDisabled(true);
        ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("QuickRace Menu", _ => Hide());
        Destroy(menuSound.gameObject);
    }
    
    void LeaderboardButtonClicked(MenuButton button)
    {
        _menuButtonManager.ForceButtonsDisabled(true);
		
		// Created before the load because LeaderboardMenu reads it in Awake and then destroys it;
		// the world ranking is limited to five rows.
		LeaderboardOptions leaderboardOptions = new GameObject().AddComponent<LeaderboardOptions>();
		leaderboardOptions.title = "WORLD RANKING";
		leaderboardOptions.maxEntryCount = 5;
		leaderboardOptions.message = "ACCORDING TO YOUR OVERALL TIME, THIS IS YOUR CURRENT PLACE AMONGST THE WORLD-RANKING.\nTO PROGRESS, IMPROVE YOUR INDIVIDUAL TIMES IN EACH BOAT CLASS AND THEREFORE BOOST YOUR OVERALL SCORE.";

        ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Leaderboard", OnLeaderboardLoaded);
        Destroy(menuSound.gameObject);
    }

    void CreditsButtonClicked(MenuButton button)
    {
        _menuButtonManager.ForceButtonsDisabled(true);
        ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Credits", _ => Hide());
        Destroy(menuSound.gameObject);
    }

    void OnLeaderboardLoaded(string levelName)
    {
        LeaderboardMenu leaderboardMenu = FindObjectOfType(typeof(LeaderboardMenu)) as LeaderboardMenu;
        if(leaderboardMenu != null)
        {
            // An empty race id and name select the global ranking.
            leaderboardMenu.Initialize(string.Empty, string.Empty, gameOnlinePictureUrl);
        }

        Hide();
    }
    
    void Hide()
    {
        animation.Play("Hide main menu");
    }

    void SelfDestroy()
    {
        Destroy(this.gameObject);
    }
}
