/*
 * Pages through a list of instruction panels while the game is paused, then unpauses and plays a
 * hide animation. Start shows the first page, wires the three buttons and hides the start button.
 * Each press of the next button moves one page forward and swaps in the start button on the last
 * page. The skip and start buttons share one handler, so either ends the instructions from any
 * page.
 */
using System.Collections.Generic;
using UnityEngine;
using game.services;

public class GameInstructionsMenu : MonoBehaviour {

	public MenuButton nextInstructionButton;
	
	public MenuButton skipRaceButton;

	public MenuButton startRaceButton;

	public List<AlphaPanel> instructionPages;
	
	/// <summary>
	/// Starts at -1 so that the first ShowNextPage call in Start shows page 0.
	/// </summary>
	private int _currentPageIndex = -1;
	
	private void Start() 
	{
		ShowNextPage();
		
		startRaceButton.clickedAndAnimatedEvent += StartRaceButtonClicked;
		
		skipRaceButton.clickedAndAnimatedEvent += StartRaceButtonClicked;

		nextInstructionButton.clickedAndAnimatedEvent += NextInstructionButtonClicked;
		
		// The game stays paused until the start or skip button is pressed.
		ServiceRepository.GetService<PauseService>().SetPaused(true);

		SetButtonVisibility(startRaceButton, false);
		SetButtonVisibility(nextInstructionButton, true);
	}
	
	private void OnDestroy() 
	{
		startRaceButton.clickedAndAnimatedEvent -= StartRaceButtonClicked;
		
		skipRaceButton.clickedAndAnimatedEvent -= StartRaceButtonClicked;

		nextInstructionButton.clickedAndAnimatedEvent -= NextInstructionButtonClicked;
	}

	private void StartRaceButtonClicked(MenuButton button) 
	{
		ServiceRepository.GetService<PauseService>().SetPaused(false);

		Hide();
	}

	// When the last page is reached, the start button replaces the next button
	private void NextInstructionButtonClicked(MenuButton button) 
	{
		// Checked before the index advances. With 3 pages, pressing next on page 1 gives 1 >= 1,
		// so the buttons swap and page 2, the last one, is shown.
		if(_currentPageIndex >= instructionPages.Count - 2)
		{ 
			SetButtonVisibility(startRaceButton, true);
			
			SetButtonVisibility(nextInstructionButton, false);
		}
		
		ShowNextPage();
	}
	
	private void ShowNextPage()
	{
		_currentPageIndex++;
		
		// Only the panel whose index matches is shown. Once the index goes past the last page,
		// every panel is hidden.
		for (int i = 0; i < instructionPages.Count; i++)
		{
			instructionPages[i].SetVisible(_currentPageIndex == i);
		}
	}

	/// <summary>
	/// Turns off every MonoBehaviour and Collider on the button and its children instead of
	/// deactivating the game object. Calling it again with true turns them all back on.
	/// </summary>
	private void SetButtonVisibility(MenuButton button, bool visible)
	{
		var behaviours = button.GetComponentsInChildren<MonoBehaviour>();
		
		for (var behaviourIndex = 0; behaviourIndex < behaviours.Length; behaviourIndex++)
		{
			behaviours[behaviourIndex].enabled = visible;
		}
		
		var colliders = button.GetComponentsInChildren<Collider>();
		
		for (var colliderIndex = 0; colliderIndex < colliders.Length; colliderIndex++)
		{
			colliders[colliderIndex].enabled = visible;
		}
	}
	
	private void Hide() 
	{
		// Uses the component's legacy Animation and plays the named clip.
		animation.Play ("Hide instructions panel");
	}

	private void SelfDestroy()
	{		
		Destroy(gameObject);
	}
}
