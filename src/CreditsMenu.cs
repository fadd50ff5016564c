/*
 * Handles the credits screen's back button. When the button finishes its click animation, the
 * credits' sound component is destroyed, the menu level is loaded additively, and this screen
 * removes itself once that load reports back.
 */
using UnityEngine;
using game.services;
using System;

public class CreditsMenu : MonoBehaviour
{
	public MenuButton backButton;
	public SoundRegister soundNode;
	
	void Awake()
	{
		if (backButton != null)
		{
			backButton.clickedAndAnimatedEvent += BackToMenu;
		}
	}
	
	void OnDestroy()
	{
		if (backButton != null)
		{
			backButton.clickedAndAnimatedEvent -= BackToMenu;
		}
	}
	
	/// <summary>
	/// BackToMenu.
	/// Back to main menu
	/// </summary>
	void BackToMenu(MenuButton button)
	{
		// Only the sound register component is destroyed here; the credits game object stays until
		// the menu level has loaded.
		UnityEngine.Object.Destroy(soundNode);
		ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Game Menu", AutoDestroy);
	}
	
	/// <summary>
	/// Callback for the additive load; the level name is ignored and the whole credits object is
	/// destroyed.
	/// </summary>
	void AutoDestroy(string levelName)
	{
		UnityEngine.Object.Destroy(gameObject);
	}
}
