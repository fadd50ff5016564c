// The race report, then the ordering rules it rests on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using game.race;
using game.services;
using UnityEngine;
using Xunit;
using static utils.TimeHelper;

public class RaceReportTests : RaceSceneTest {
	/// <summary>
	/// Set by the Race Report level's loader, so it holds the report built by the latest load.
	/// </summary>
	private RaceReportMenu _report;
	/// <summary>
	/// Names of the stub levels in the order they were loaded.
	/// </summary>
	private readonly List<string> _loaded = new List<string>();

	/// <summary>
	/// Rises linearly from 0 and reaches 1 at half a second.
	/// </summary>
	private static AnimationCurve Rise() {
		return AnimationCurve.Linear(0, 0, 0.5f, 1);
	}

	private static UILabel Label(string name, Transform parent) {
		return Build<UILabel>(name, null, parent);
	}

	private static Transform Group(string name, Transform parent) {
		var group = new GameObject(name).transform;
		group.parent = parent;
		return group;
	}

	/// <summary>
	/// Three left rows and two right rows give one row for each of the course's five checkpoints.
	/// </summary>
	private static RoundingTime[] Column(int count, Transform parent) {
		return Enumerable.Range(0, count).Select(i => Build<RoundingTime>("Rounding " + i, r => {
			r.markNameLabel = Label("Mark", r.transform);
			r.timeLabel = Label("Time", r.transform);
		}, parent)).ToArray();
	}

	/// <summary>
	/// The bonus and malus animation shares the scoreboard's final time label, so the count-down
	/// shows in finalTime.time.
	/// </summary>
	private static CompetitorScoreboard Scoreboard(string name, bool isPlayer, Transform parent) {
		return Build<CompetitorScoreboard>(name, s => {
			s.isPlayer = isPlayer;
			s.competitorName = Label("Name", s.transform);
			s.finalTime = Build<TimeLabel>("Final time", null, s.transform);
			s.bonusCount = Label("Bonus count", s.transform);
			s.leftColumn = Column(3, s.transform);
			s.rightColumn = Column(2, s.transform);
			s.bonusMalusAnimation = Build<BonusMalusAnimation>("Bonus and malus", b => {
				b.bonusGroup = Group("Bonus", b.transform);
				b.malusGroup = Group("Malus", b.transform);
				b.bonusLabel = Label("Bonus", b.bonusGroup);
				b.malusLabel = Label("Malus", b.malusGroup);
				b.competitorTime = s.finalTime;
				b.originalOffset = new Vector3(0, 50, 0);
				b.appearCurve = Rise();
				b.countDownDuration = 1;
				// A single AudioSource plays both sounds.
				b.calculationSound = b.itemArrivalSound = b.gameObject.AddComponent<AudioSource>();
			}, s.transform);
		}, parent);
	}

	// The "Race Report" level as its scene holds it.
	private RaceReportMenu Report() {
		return Build<RaceReportMenu>("Race Report", m => {
			m.gameObject.AddComponent<MenuButtonManager>();
			m.boatClassAndLocationLabel = Label("Class", m.transform);
			m.finishSound = m.gameObject.AddComponent<AudioSource>();
			m.uipanelToHideDuringCongratzAnimation = new UIPanel[0];
			m.congratzPanel = Group("Congratulations", m.transform).gameObject;
			m.restartButton = Button("Restart", m.transform);
			m.backToMenuButton = Button("Back", m.transform);
			RaceReportAnimation a = m.raceReportAnimation = m.gameObject.AddComponent<RaceReportAnimation>();
			a.playerScoreboard = Scoreboard("Player", true, m.transform);
			a.opponentScoreboard = Scoreboard("Opponent", false, m.transform);
			a.scoreboardSwapAlpha = Rise();
			a.bestTimeAnimation = Build<BestTimeAnimation>("Best time", b => {
				b.playerBestTimeLabel = Label("Time", b.transform);
				b.widgets = new UIWidget[] { b.playerBestTimeLabel };
				b.newDisplay = Build<UISprite>("New", null, b.transform);
				b.widgetAlpha = b.newScale = Rise();
				b.newBestTimeSound = b.gameObject.AddComponent<AudioSource>();
			}, m.transform);
			a.medalAnimation = Build<MedalAnimation>("Medals", medals => {
				medals.goldMedal = Build<UISprite>("Gold", null, medals.transform);
				medals.silverMedal = Build<UISprite>("Silver", null, medals.transform);
				medals.appearCurve = Rise();
				medals.medalSound = medals.gameObject.AddComponent<AudioSource>();
			}, m.transform);
			a.showSharePopupButton = Button("Show share popup", m.transform);
			a.shareScorePopup = Build<ShareScorePopup>("Share popup", p => {
				p.skipButton = Button("Skip", p.transform);
				p.shareButton = Button("Share", p.transform);
				p.popupTitle = Label("Title", p.transform);
				// The fade stays disabled until it is played; after 0.3 s it sends
				// AnimationEndEvent to the popup's own object.
				TweenAlpha fade = p.gameObject.AddComponent<TweenAlpha>();
				fade.enabled = false;
				fade.duration = 0.3f;
				fade.eventReceiver = p.gameObject;
				fade.callWhenFinished = "AnimationEndEvent";
				p.animations = new UITweener[] { fade };
			}, m.transform);
		});
	}

	private void BuildReportedRace() {
		// The player name has to be set after StartGame and before BuildRace so that the HUD and
		// the report read it.
		EngineHost.levels["Race Report"] = () => _report = Report();
		EngineHost.levels["QuickRace Menu"] = () => _loaded.Add("QuickRace Menu");
		StartGame();
		ServiceRepository.GetService<PlayerNameService>().userName = "Skipper";
		BuildRace();
	}

	/// <summary>
	/// Reads the left column and then the right one, which gives the rows in checkpoint order as
	/// "MARK TIME".
	/// </summary>
	private static string Rounds(CompetitorScoreboard board) {
		return string.Join(", ", board.leftColumn.Concat(board.rightColumn).Select(r => r.markNameLabel.text + " " + r.timeLabel.text));
	}

	[Fact]
	public void ReportCountsDownTheTimeAndSavesANewBestOnTheServer() {
		StartScoreServer();
		BuildReportedRace();
		opponent.rigidbody.isKinematic = true;
		opponent.GetComponent<AISkipper>().enabled = false;
		Frames(1);
		// A fault before sailing adds a 3 s penalty, which the malus label shows as +3.00.
		referee.NotifyHitObjectFault(player, start.leftMark.gameObject);
		SailCourse(player);
		Frames(1);
		Assert.Equal("LASER RACE, WEYMOUTH", _report.boatClassAndLocationLabel.text);
		CompetitorData data = Data(player);
		float raceTime = data.GetRaceTime();
		// The race ends 2 s after the player finishes, even though the stopped opponent never
		// finishes.
		Frames(101);
		Assert.True(ServiceRepository.GetService<RaceService>().raceFinished);
		RaceReportAnimation report = _report.raceReportAnimation;
		CompetitorScoreboard board = report.playerScoreboard;
		string[] names = { "START LINE", "MARK 01", "MARK 02", "MARK 03", "FINISH LINE" };
		Assert.Equal(string.Join(", ", names.Select((name, i) => name + " " + GetChronometerFormatedTime(data.GetCheckPointTime(i)))), Rounds(board));
		Assert.Equal(raceTime, board.finalTime.time);
		// The 5 s bonus comes from the collectible at (3, 0, 30), which lies on the course's way
		// up. The count 1/1 means one collected out of one.
		Assert.Equal(new[] { "SKIPPER", "+3.00", "-5.00", "1/1" }, new[] { board.competitorName.text, board.bonusMalusAnimation.malusLabel.text, board.bonusMalusAnimation.bonusLabel.text, board.bonusCount.text });
		Assert.Equal("OPPONENT", report.opponentScoreboard.competitorName.text);

		// 3 s later the panels show and the count-down adds the penalty, then the bonus
		var shown = new List<float>();
		// Records the shown time each frame for up to 600 frames, until the popup title is set.
		// The time first rises by the 3 s penalty and then falls by the 5 s bonus, ending at
		// raceTime - 2.
		for (int i = 0; i < 600 && report.shareScorePopup.popupTitle.text == ""; i++) {
			Frames(1);
			shown.Add(board.finalTime.time.Value);
		}
		Assert.Equal(raceTime + 3, shown.Max(), 3);
		Assert.Equal(raceTime - 2, board.finalTime.time.Value, 3);
		string best = GetChronometerFormatedTime(raceTime - 2);
		// The server keeps race "1"'s best score, and it formats like the counted-down time.
		Assert.Equal(best, GetChronometerFormatedTime(ServiceRepository.GetService<ScoreService>().LoadScore("1")));
		Assert.Equal(best + " )", report.bestTimeAnimation.playerBestTimeLabel.text);
		Assert.Equal(Vector3.one, report.medalAnimation.goldMedal.transform.localScale);
		Assert.Equal("YOU HAVE BEATEN OPPONENT.", report.shareScorePopup.popupTitle.text);
		var http = new HttpClient();
		string ranking = "";
		// Polls the ranking for up to 10 s of real time, running one frame between tries. The
		// score is stored in whole milliseconds; for example, 40.5 s is stored as 40500.
		for (DateTime end = DateTime.Now.AddSeconds(10); !ranking.Contains("SKIPPER") && DateTime.Now < end; Frames(1)) {
			ranking = http.GetStringAsync(utils.NetworkConstants.GAME_SERVER_URL + "ranking/race?race=1&rt=1").Result;
		}
		Assert.Contains("name=\"SKIPPER\" score=\"" + (int)((raceTime - 2) * 1000) + "\"", ranking);

		// The report is kept in a local so that, after the click, Unity's == can show it as
		// destroyed.
		RaceReportMenu menu = _report;
		Click(menu.backToMenuButton);
		Assert.Equal(new[] { "QuickRace Menu" }, _loaded);
		Assert.True(menu == null && race == null);
	}

	private static void Click(MenuButton button) {
		button.gameObject.SendMessage("OnClick");
		// Lets 22 frames pass so the click's transition and level load finish.
		Frames(22);
	}

	// Beaten by the opponent, the share popup tells of silver; Restart puts the race back at its start.
	[Fact]
	public void ReportTellsOfSilverAndRestartsTheRace() {
		BuildReportedRace();
		// The race, recursively, and the player are marked restartable, so Restart puts them back
		// to their start state.
		race.gameObject.AddComponent<RestartableBehaviour>().recursive = true;
		player.gameObject.AddComponent<RestartableBehaviour>();
		Vector3 startPosition = player.transform.position;
		// The opponent finishes first, so the player can only win silver.
		SailCourse(opponent);
		SailCourse(player);
		Frames(1);
		Click(_report.raceReportAnimation.showSharePopupButton);
		Assert.Equal("YOU WON A SILVER MEDAL COMPETING\nAGAINST OPPONENT.", _report.raceReportAnimation.shareScorePopup.popupTitle.text);
		// the shown popup is modal until it has gone, even once its own button has been clicked
		Frames(20);
		Assert.False(_report.restartButton.collider.enabled);
		Click(_report.raceReportAnimation.shareScorePopup.shareButton);
		Assert.False(_report.restartButton.collider.enabled);
		Frames(15);
		Assert.True(_report.restartButton.collider.enabled);

		RaceReportMenu report = _report;
		Click(report.restartButton);
		// Restart destroys the report and puts the race back to pending, with the clock stopped,
		// the player where it started and the start line targeted.
		Assert.True(report == null);
		var raceService = ServiceRepository.GetService<RaceService>();
		Assert.True(raceService.racePending && !raceService.raceFinished);
		Assert.False(Data(player).chronometer.started);
		Assert.Equal(startPosition, player.transform.position);
		Assert.True(start.showNavigationInstructions);
	}

	// The report's order goes by race time alone, the popup's winner by the time with penalties and bonuses;
	// a competitor who never started comes after one who did.
	[Fact]
	public void ScoreRanksByTimeWithPenaltiesAndBonuses() {
		BuildRace();
		Frames(1);
		var byTime = new RaceTimeComparer(referee);
		var byScore = new CompetitorScoreComparer(referee, collectibles);
		Chronometer playerClock = Data(player).chronometer, opponentClock = Data(opponent).chronometer;
		playerClock.Start();
		// With 60 s plus the 3 s penalty, the player has a score of 63. The opponent, who never
		// started, still ranks after the player.
		playerClock.Update(60);
		referee.NotifyHitObjectFault(player, start.leftMark.gameObject);
		playerClock.Stop();
		Assert.Equal(1, byScore.Compare(opponent, player));
		opponentClock.Start();
		// At 62 s the opponent loses by race time (60 < 62) but wins by score (63 > 62).
		opponentClock.Update(62);
		opponentClock.Stop();
		Assert.Equal(-1, byTime.Compare(player, opponent));
		Assert.Equal(1, byScore.Compare(player, opponent));
		// Collecting the -5 s bonus brings the player's score to 58, which beats the opponent's
		// 62. A competitor compared with itself gives 0.
		bonus.SendMessage("OnTriggerEnter", player.collider);
		Assert.Equal(-1, byScore.Compare(player, opponent));
		Assert.Equal(0, byScore.Compare(opponent, opponent));
	}
}
