/*
 * Runs the race-report sequence on one AnimationLinker that Update advances every frame.
 * StartAnimation first orders the scoreboards so the finisher with the lower raw race time is on
 * top. It then queues scoreboard and best-time steps in that order, a swap step, the medals and,
 * if enabled, the share popup. _playerIsOnTop is shared by the ordering, the swap step and the
 * share message. Awake and OnDestroy hook and unhook the share buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using game.race;

[RequireComponent(typeof(RaceReportMenu))]
public class RaceReportAnimation : MonoBehaviour {

	//
	// Public members
	//

	public CompetitorScoreboard playerScoreboard;

	public CompetitorScoreboard opponentScoreboard;

	public BestTimeAnimation bestTimeAnimation;

	public AnimationCurve scoreboardSwapAlpha;

	public MedalAnimation medalAnimation;

	public MenuButton showSharePopupButton;

	public ShareScorePopup shareScorePopup;
	
	
	//
	// Private members
	//

	private float _scoreboardSwapAlphaDuration;

	private Referee _referee;

	private Vector3 _playerScoreboardOriginalPosition;
	
	private Vector3 _opponentScoreboardOriginalPosition;
	
	
	//
	// State
	//
	
	private bool _playerIsOnTop = true;

	/// <summary>
	/// All report steps share this linker. StartAnimation clears it before queueing again.
	/// </summary>
	private AnimationLinker _animations = new AnimationLinker();

	//
	// MonoBehaviour implementation
	//

	void Awake () {
		if (showSharePopupButton != null) {
			showSharePopupButton.clickedAndAnimatedEvent += ShowSharePopup;
		}

		if (shareScorePopup.shareButton != null) {
			shareScorePopup.shareButton.clickedAndAnimatedEvent += ShareScore;
		}

		// The swap step's length is the time of the alpha curve's last key.
		_scoreboardSwapAlphaDuration = scoreboardSwapAlpha.keys[scoreboardSwapAlpha.keys.Length - 1].time;

		//
		// Initialize
		//
		
		if (GameManager.instance == null) {
			_playerScoreboardOriginalPosition = playerScoreboard.transform.localPosition;
			_opponentScoreboardOriginalPosition = opponentScoreboard.transform.localPosition;
			
			return;
		}

		_referee = GameManager.instance.race.referee;
	}

	
	void OnDestroy() {
		if (showSharePopupButton != null) {
			showSharePopupButton.clickedAndAnimatedEvent -= ShowSharePopup;
		}

		if (shareScorePopup.shareButton != null) {
			shareScorePopup.shareButton.clickedAndAnimatedEvent -= ShareScore;
		}
	}


	//
	// Private methods
	//

	private void InitializeCompetitorScoreboardPosition () {
		bestTimeAnimation.Initialize();

		List<Competitor> finishedCompetitors = new List<Competitor>();

		Competitor player = GameManager.instance.player.competitor;

		if (CompetitorDidCompleteRace(player)) {
			finishedCompetitors.Add(player);
		}

		Competitor opponent = GameManager.instance.opponent.competitor;

		if (CompetitorDidCompleteRace(opponent)) {
			finishedCompetitors.Add(opponent);
		}

		// The sort uses raw race time with no penalties or bonuses. If the fastest finisher is not
		// the player, the two scoreboards trade places.
		List<Competitor> sortedList = new List<Competitor>(finishedCompetitors);
		sortedList.Sort(new RaceTimeComparer(_referee));

		if (!sortedList[0].Equals(player)) {
			SortCompetitorDisplayList();
		}

		// Positions are stored after any trade, so the swap step interpolates between the current
		// top and bottom slots.
		_playerScoreboardOriginalPosition = playerScoreboard.transform.localPosition;
		_opponentScoreboardOriginalPosition = opponentScoreboard.transform.localPosition;
	}

	
	private bool CompetitorDidCompleteRace (Competitor competitor) {
		// Count minus one, below, is the index of the last checkpoint. A recorded time there means
		// the competitor finished.
		int lastCheckPointIndex = GameManager.instance.race.course.checkPoints.Count;

		CompetitorData competitorData = _referee.GetCompetitorData(competitor);
		float? time = competitorData.GetCheckPointTime(lastCheckPointIndex - 1);

		return time != null;
	}
	
	
	private void SortCompetitorDisplayList () {
		Vector3 opponentPosition = opponentScoreboard.transform.localPosition;
		
		opponentScoreboard.transform.localPosition = playerScoreboard.transform.localPosition;
		playerScoreboard.transform.localPosition = opponentPosition;

		// Kept in step with the physical positions, because the swap step decides from this flag
		// whether to move.
		_playerIsOnTop = !_playerIsOnTop;
	}


	void Update () {
		_animations.UpdateAnimations();
	}


	//
	// Public methods
	//

	public void StartAnimation () {
		InitializeCompetitorScoreboardPosition();

		_animations.StopAndClear();

		// The top scoreboard animates first. The best-time steps always follow the player's
		// scoreboard.
		if (_playerIsOnTop) {
			playerScoreboard.AddAnimationsIn(_animations);

			bestTimeAnimation.AddAnimationsIn(_animations);

			opponentScoreboard.AddAnimationsIn(_animations);
		} else {
			opponentScoreboard.AddAnimationsIn(_animations);

			playerScoreboard.AddAnimationsIn(_animations);

			bestTimeAnimation.AddAnimationsIn(_animations);
		}

		// Runs after both counts, so the final order reflects the times shown once penalties and
		// bonuses are applied.
		_animations.AddLinkedAnimation(InverseScoreboard);

		medalAnimation.AddAnimationsIn(_animations);

		if (showSharePopupButton.enabled) {
			shareScorePopup.AddAnimationsIn(_animations);
		}

		_animations.StartAnimations();
	}


	private bool InverseScoreboard (float animationTime) {
		Competitor opponent = GameManager.instance.opponent.competitor;

		// swap is the target value for _playerIsOnTop. The player belongs on top if the opponent
		// did not finish, or if both finalTime labels have values and the player's is strictly
		// lower.
		bool swap = !CompetitorDidCompleteRace(opponent)
			|| (playerScoreboard.finalTime.time != null && opponentScoreboard.finalTime.time != null
			&& playerScoreboard.finalTime.time.Value < opponentScoreboard.finalTime.time.Value);
			
		// XOR moves only when the current order differs from the target. For example, player on
		// top (true) with a target of false animates. When they match, the step finishes at once.
		if (_playerIsOnTop ^ swap) {
			float ratio = Mathf.Min(animationTime / _scoreboardSwapAlphaDuration, 1f);
			float alpha = scoreboardSwapAlpha.Evaluate(ratio);
			
			opponentScoreboard.transform.localPosition = Vector3.Lerp(_opponentScoreboardOriginalPosition,
				_playerScoreboardOriginalPosition, ratio);
			playerScoreboard.transform.localPosition = Vector3.Lerp(_playerScoreboardOriginalPosition,
				_opponentScoreboardOriginalPosition, ratio);
	
			// The alpha curve is applied to every widget of the scoreboard that starts on top.
			UIWidget[] widgets = _playerIsOnTop
				? playerScoreboard.GetComponentsInChildren<UIWidget>()
				: opponentScoreboard.GetComponentsInChildren<UIWidget>();
			
			for (int i = 0; i < widgets.Length; ++i) {
				UIWidget widget = widgets[i];
				Color color = widget.color;
				color.a = alpha;
				widget.color = color;
			}
			
			bool result = animationTime > _scoreboardSwapAlphaDuration;
			
			if (result) {
				// Committed only at the end, so the share message sees the order reached after the
				// swap.
				_playerIsOnTop = swap;
			}
			
			return result;
		}
		
		return true;
	}


	private void ShowSharePopup (MenuButton button) {
		shareScorePopup.OpenPopupNow();
	}


	private void ShareScore (MenuButton button) {
		string raceId = GameManager.instance.race.raceId;
		string competitorName = GameManager.instance.opponent.competitor.officialName;

		// The last argument tells the social post whether the player ended on top.
		ZalreroGameHelper.PostMessageOnSocialService(button, raceId, competitorName, GameManager.instance.opponent.onlineLogoURL, false, _playerIsOnTop);
	}
}
