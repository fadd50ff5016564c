/*
 * Drives the race HUD. It shows the player's name, refreshes the chronometer label every frame
 * from the race service, and briefly shows a start label when the race starts. The pause button
 * loads the pause menu level additively. The handlers added in Awake are removed in OnDestroy
 * through the cached race service.
 */
using System.Collections;
using game.services;
using utils;
using UnityEngine;

public class HUD : MonoBehaviour
{
	public UILabel chronometerLabel;
	public UILabel playerNameLabel;
	public UILabel startLabel;
	public MenuButton pauseButton;
	public UIAtlas.Sprite defaultAvatar;
	
	public float startFinishAnimationDuration = 2f;
	
	private RaceService _raceService;
	
	private void Awake()
	{
		_raceService = ServiceRepository.GetService<RaceService>();
		_raceService.raceStartedEvent += OnRaceStarted;
		
		pauseButton.clickedEvent += ShowPauseMenu;
	}
	
	private void Start()
	{
		// The start label is hidden until the race service raises its start event.
		startLabel.enabled = false;
		
		var player = GameManager.instance.player;
		var playerCompetitor = player.competitor;
		
		if (playerCompetitor != null)
		{
			// Without a competitor, the name label keeps whatever text it already has.
			playerNameLabel.text = playerCompetitor.officialName.ToUpper();
		}
	}
	
	private void OnDestroy()
	{
		_raceService.raceStartedEvent -= OnRaceStarted;
		
		pauseButton.clickedEvent -= ShowPauseMenu;
	}

	public void OnRaceStarted()
	{
		startLabel.enabled = true;
		
		// With the default duration of 2, the start label stays enabled for two seconds and is
		// then disabled by the coroutine.
		StartCoroutine(WaitAndDisableElement(startFinishAnimationDuration, startLabel));
	}
	
	IEnumerator WaitAndDisableElement(float delay, MonoBehaviour elem)
	{
		// WaitForSeconds counts scaled time, so a zero time scale delays the label being turned
		// off.
		yield return new WaitForSeconds(delay);
		elem.enabled = false;
	}
	
	private void ShowPauseMenu(MenuButton button)
	{
		var loadLevelService = ServiceRepository.GetService<LoadLevelService>();
		loadLevelService.LoadLevelAdditive("Pause Menu");
	}
	
	private void Update()
	{
		var player = GameManager.instance.player;
		var playerCompetitor = player.competitor;
		
		if (playerCompetitor != null)
		{
			// The chronometer is only read while the player has a competitor; otherwise the label
			// keeps its last text.
			var currentTime = _raceService.raceChronometer.GetCurrentTime();	
			chronometerLabel.text = TimeHelper.GetChronometerFormatedTime(currentTime);
		}
	}
}
