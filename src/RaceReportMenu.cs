/*
 * Drives the end-of-race screen. When the player finishes, it plays the finish sound, shows the
 * congratulation panel for 2 seconds and sets the class label. When the whole race finishes, it
 * waits 3 seconds, shows the report panels and starts RaceReportAnimation. Start handles each
 * event at once if it has already happened, otherwise it subscribes. The buttons restart, go back
 * to the menu or open the leaderboard, loading levels additively and destroying the race object.
 */
using game.services;
using UnityEngine;
using game.race;
using System.Collections;

public class RaceReportMenu : MonoBehaviour {

	//
	// Public members
	//

	public UILabel boatClassAndLocationLabel;

	public RaceReportAnimation raceReportAnimation;

	public MenuButton restartButton;

	public MenuButton backToMenuButton;

	public MenuButton leaderboardButton;

	public AudioSource finishSound;

	public UIPanel[] uipanelToHideDuringCongratzAnimation;

	public GameObject congratzPanel;
	
	
	//
	// Private members
	//

	private Course _course;

	private int _playerRank;

	public bool activeCongratzPopup = true;
	
	
	//
	// MonoBehaviour implementation
	//

	void Awake () {
		if (restartButton != null) {
			restartButton.clickedAndAnimatedEvent += Restart;
		}

		if (backToMenuButton != null) {
			backToMenuButton.clickedAndAnimatedEvent += BackToMenu;
		}

		if (leaderboardButton != null) {
			leaderboardButton.clickedAndAnimatedEvent += ShowLeaderboard;
		}
	}


	void Start () {
		// Both the congratulation panel and the report panels start hidden. The events below
		// reveal them.
		ShowCongratz(false);
		SetReportPanelsVisibility(false);

		RaceService raceService = ServiceRepository.GetService<RaceService>();
		
		Competitor player = GameManager.instance.player.competitor;
		// A stopped chronometer is taken to mean the player has already finished, so the event
		// would not fire again.
		bool competitorHasFinished = GameManager.instance.race.referee.GetCompetitorData(player).chronometer.stopped;

		if (competitorHasFinished) {
			OnCompetitorFinished(player);
		}
		else {
			raceService.competitorFinishedEvent += OnCompetitorFinished;
		}

		if (raceService.raceFinished) {
			OnRaceFinished();
		} else {
			raceService.raceFinishedEvent += OnRaceFinished;
		}
	}


	void OnDestroy () {
		if (restartButton != null) {
			restartButton.clickedAndAnimatedEvent -= Restart;
		}
		
		if (backToMenuButton != null) {
			backToMenuButton.clickedAndAnimatedEvent -= BackToMenu;
		}

		if (leaderboardButton != null) {
			leaderboardButton.clickedAndAnimatedEvent -= ShowLeaderboard;
		}

		RaceService raceService = ServiceRepository.GetService<RaceService>();

		raceService.competitorFinishedEvent -= OnCompetitorFinished;

		raceService.raceFinishedEvent -= OnRaceFinished;
	}


	void OnCompetitorFinished (Competitor comp) {
		// Other competitors finishing are ignored.
		if (comp == GameManager.instance.player.competitor) {
			PlayFinishAnimation();
		}
	}

	
	private void OnRaceFinished () {
		StartCoroutine(WaitAndShowReportPanels());
	}
	
	private void PlayFinishAnimation () {
		finishSound.Play();
		// When activeCongratzPopup is false, the panel's behaviours stay disabled and the report
		// panels are not hidden here.
		ShowCongratz(activeCongratzPopup);
		Initialize();
	}


	private void Restart (MenuButton button) {
		ServiceRepository.GetService<RestartService>().Restart();
		Destroy(gameObject);
	}


	private void BackToMenu (MenuButton button) {
		// The race object is destroyed now. This menu destroys itself only in the load callback.
		ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("QuickRace Menu", OnQuickRaceMenuLoaded);

		Destroy(GameManager.instance.race.gameObject);
	}


	private void ShowLeaderboard (MenuButton button) {
		// A new GameObject carries a LeaderboardOptions with title, a limit of 10 entries and no
		// message. The Leaderboard level is then loaded additively.
		LeaderboardOptions leaderboardOptions = (new GameObject()).AddComponent<LeaderboardOptions>();
		
		leaderboardOptions.title = "BEST TIMES";
		leaderboardOptions.maxEntryCount = 10;
		leaderboardOptions.message = null;

		ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Leaderboard", OnLeaderboardLoaded);
		Destroy(GameManager.instance.race.gameObject);
	}
	
	
	private void OnLeaderboardLoaded (string levelName) {
		string courseName = GameManager.instance.race.raceId;
		string className = GameManager.instance.race.className;
		
		LeaderboardMenu leaderboard = (LeaderboardMenu) FindObjectOfType(typeof(LeaderboardMenu));
		leaderboard.Initialize(courseName, className, GameManager.instance.opponent.onlineLogoURL);
		
		SelfDestroy(levelName);
	}


	/// <summary>
	/// levelName is ignored. The default value lets it be called with no argument.
	/// </summary>
	private void SelfDestroy (string levelName = null) {
		Destroy(gameObject);
	}
	
	
	public void Initialize () {
		string className = GameManager.instance.race.className.ToUpper();

		boatClassAndLocationLabel.text = className + " RACE, WEYMOUTH";
	}

	
	private void ShowCongratz (bool visible) {
		// Enables or disables every MonoBehaviour under the panel, including the panel's own.
		MonoBehaviour[] deactivationList = congratzPanel.GetComponentsInChildren<MonoBehaviour>();
		
		for (int i = 0; i < deactivationList.Length; i++) {
			deactivationList[i].enabled = visible;
		}
		
		if (visible) {
			// Report panels are hidden while the congratulation shows. They come back only through
			// WaitAndShowReportPanels, not when the congratulation hides.
			SetReportPanelsVisibility(false);
			StartCoroutine(WaitAndHideCongratz());
		}
	}
	
	
	private IEnumerator WaitAndShowReportPanels () {
		yield return new WaitForSeconds(3);
		SetReportPanelsVisibility(true);
	}
	
	
	public IEnumerator WaitAndHideCongratz () {
		yield return new WaitForSeconds(2);
		
		ShowCongratz(false);
	}


	private void SetReportPanelsVisibility (bool visible) {
		for (int i = 0, l = uipanelToHideDuringCongratzAnimation.Length; i < l; i++) {
			UIPanel panel = uipanelToHideDuringCongratzAnimation[i];
			if (panel != null) {
				// Null entries are skipped. SetActiveRecursively switches the panel object and all
				// its children.
				panel.gameObject.SetActiveRecursively(visible);
			}
		}

		if (visible) {
			// Each call with true starts the report animation from the beginning.
			raceReportAnimation.StartAnimation();
		}
	}

	private void OnQuickRaceMenuLoaded(string levelName)
	{
		SelfDestroy();

		QuickRaceMenu quickRaceMenu = FindObjectOfType(typeof(QuickRaceMenu)) as QuickRaceMenu;
		if (quickRaceMenu != null)
		{
			quickRaceMenu.Restore();
		}

		ReviewInducementPopupManager manager = (ReviewInducementPopupManager)FindObjectOfType(typeof(ReviewInducementPopupManager));
		if(manager != null)
		{
			// Re-enables the inducement flag on the menu's manager, if there is one.
			manager.inducementAllowed = true;
		}
	}
}
