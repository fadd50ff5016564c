/*
 * Fills one competitor's scoreboard panel with name, checkpoint times, final time and collected
 * count. It runs once the race has finished: at Start if that has already happened, otherwise on
 * raceFinishedEvent. It also hands the competitor choice to its BonusMalusAnimation and forwards
 * AddAnimationsIn to it.
 */
using game.services;
using UnityEngine;
using game.race;


public class CompetitorScoreboard : MonoBehaviour {

	//
	// Public members
	//

	public bool isPlayer;

	public UILabel competitorName;

	public TimeLabel finalTime;

	public UILabel bonusCount;

	public GameObject[] onAvatarRight;

	public RoundingTime[] leftColumn;

	public RoundingTime[] rightColumn;

	public BonusMalusAnimation bonusMalusAnimation;


	//
	// MonoBehaviour implementation
	//


	void Start () {
		RaceService raceService = ServiceRepository.GetService<RaceService>();

		if (raceService.raceFinished) {
			Initialize();
		} else {
			// OnDestroy removes this handler. Removing a handler that was never added does nothing
			// in C#, so both paths are covered.
			ServiceRepository.GetService<RaceService>().raceFinishedEvent += Initialize;
		}
	}
	
	
	void OnDestroy () {
		ServiceRepository.GetService<RaceService>().raceFinishedEvent -= Initialize;
	}
	
	
	//
	// Private methods
	//
	
	private void Initialize () {
		Race race = GameManager.instance.race;

		// Set before the labels so the bonus/malus values are loaded from the same competitor
		// chosen below.
		bonusMalusAnimation.isPlayer = isPlayer;
		
		Competitor competitor = isPlayer ? GameManager.instance.player.competitor
			: GameManager.instance.opponent.competitor;
		
		competitorName.text = competitor.officialName.ToUpper();
		
		InitializeRoundingTimes(race, competitor);
		
		CollectibleManager collectibleManager = FindObjectOfType(typeof(CollectibleManager)) as CollectibleManager;
		
		if (collectibleManager != null) {
			// Shown as "collected/total", for example "3/8". The label is left unchanged if there
			// is no CollectibleManager.
			bonusCount.text = collectibleManager.GetCollectedObjectCount(competitor) + "/" +
				collectibleManager.totalCollectableObjectCount;
		}
	}
	
	
	private void InitializeRoundingTimes (Race race, Competitor competitor) {
		CompetitorData competitorData = race.referee.GetCompetitorData(competitor);
		int checkPointCount = race.course.checkPoints.Count;
		int lastCheckPointIndex = (checkPointCount - 1);

		for (int i = 0; i < checkPointCount; i++) {
			// The left column takes the first half, rounded up. With 5 checkpoints, 0–2 go left
			// and 3,4 go right at slots 0,1, because (5+1)/2 = 3. With 4 checkpoints, 0,1 go left
			// and 2,3 go right at slots 0,1.
			bool isLeftColumn = i < checkPointCount / 2f;
			RoundingTime[] column = isLeftColumn ? leftColumn : rightColumn;
			float? time = competitorData.GetCheckPointTime(i);
			RoundingTime round = column[isLeftColumn ? i : i - (checkPointCount + 1) / 2];
			round.SetRoundingTime(i, time);

			if (i == lastCheckPointIndex) {
				// The final time is the last checkpoint's time and may be null if that checkpoint
				// was not reached.
				finalTime.time = time;
			}
		}
	}
	
	
	//
	// Public methods
	//
	
	public void AddAnimationsIn (AnimationLinker linker) {
		bonusMalusAnimation.AddAnimationsIn(linker);
		
	}
}
