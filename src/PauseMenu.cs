/*
 * Pauses the game when the pause menu starts and offers resume, restart or a return to the quick
 * race menu. Resume and restart unpause and play the hide animation. Returning loads the quick
 * race menu, destroys this menu at once and restores that menu's saved grid.
 */
using game.services;
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public MenuButton continueButton;
    public MenuButton backToMenuButton;
    public MenuButton restartButton;

    void Start()
    {
        ServiceRepository.GetService<PauseService>().SetPaused(true);
        backToMenuButton.clickedAndAnimatedEvent += BackToMenu;
        continueButton.clickedAndAnimatedEvent += Resume;
        restartButton.clickedAndAnimatedEvent += Restart;
    }

    void OnDestroy()
    {
        backToMenuButton.clickedAndAnimatedEvent -= BackToMenu;
        continueButton.clickedAndAnimatedEvent -= Resume;
        restartButton.clickedAndAnimatedEvent -= Restart;
        
        // Destroying the pause menu also removes any open race report menu.
        RaceReportMenu raceReportMenu = FindObjectOfType(typeof(RaceReportMenu)) as RaceReportMenu;
        if (raceReportMenu != null)
        {
            Destroy(raceReportMenu.gameObject);
        }
    }

    void BackToMenu(MenuButton button)
    {
        ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("QuickRace Menu", _ => OnQuickRaceMenuLoaded());
    }

    void Resume(MenuButton button)
    {
        ServiceRepository.GetService<PauseService>().SetPaused(false);
        Hide();
    }

    void Restart(MenuButton button)
    {
        // The game is unpaused before the restart service runs, then the menu hides with its
        // animation.
        ServiceRepository.GetService<PauseService>().SetPaused(false);
        ServiceRepository.GetService<RestartService>().Restart();
        Hide();
    }

    void OnQuickRaceMenuLoaded()
    {
        // Passing false skips the hide animation and destroys the menu immediately through
        // SelfDestroy.
        Hide(false);
        QuickRaceMenu quickRaceMenu = FindObjectOfType(typeof(QuickRaceMenu)) as QuickRaceMenu;
        if (quickRaceMenu != null)
        {
            quickRaceMenu.Restore();
        }
    }

    void Hide(bool softTransition = true)
    {
        if (softTransition)
        {
            animation.Play("Hide main menu");
        }
        else
        {
            SelfDestroy();
        }
    }
    
    void SelfDestroy()
    {
        // The race object is removed only when a quick race menu is present, as on the
        // return-to-menu path.
        QuickRaceMenu quickRaceMenu = FindObjectOfType(typeof(QuickRaceMenu)) as QuickRaceMenu;
        if (quickRaceMenu != null)
        {
            //The following if is useful for opponent disqualified
            Race race = FindObjectOfType(typeof(Race)) as Race;
            if (race != null)
            {
                Destroy(race.gameObject);
            }
        }
        Destroy(gameObject);
    }
}
