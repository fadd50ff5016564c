// The opponent carousel, the game instructions and the pause menu.
using System.Collections.Generic;
using System.Linq;
using game.services;
using UnityEngine;
using Xunit;

public class MenuFlowTests : MenuSceneTest {
	/// <summary>
	/// The 22 frames let the button's click animation run before its action. MenuTests shows that a
	/// level is not yet loaded after 10 frames but is after 22.
	/// </summary>
	private static void Click(MenuButton button) {
		button.gameObject.SendMessage("OnClick");
		Frames(22);
	}

	// An animation whose clip ends with SelfDestroy, as the menus' "Hide ..." clips do.
	private static void Hideable(GameObject go, string clipName) {
		var hide = new AnimationClip();
		// The tests wait 30 frames after a click before checking that the menu is null. That wait
		// is meant to cover this 0.5 s event.
		hide.AddEvent(new AnimationEvent { time = 0.5f, functionName = "SelfDestroy" });
		go.AddComponent<Animation>().AddClip(hide, clipName);
	}

	// One carousel item as the QuickRace Menu scene holds it: texts and sprites formatted from its group's
	// value, its logo from the atlas, its best time and its leaderboard button.
	private static void Opponent(Transform grid, string name, string team, string raceId, UIAtlas atlas) {
		Build<OpponentTeamItem>(name, item => {
			// The collider, forwarder and reference are what the scene's items carry. The Best
			// time label below reaches its item through the reference.
			item.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 200, 1);
			item.gameObject.AddComponent<UIEventForwarder>();
			item.gameObject.AddComponent<OpponentTeamItemReference>().opponentTeamItem = item;
			item.teamName = team;
			item.country = "fra";
			item.className = "Radial";
			item.resourceName = "laser";
			item.classType = OpponentTeamItem.ClassType.Paralympic;
			item.raceId = raceId;
			item.raceSceneName = "Race " + raceId;
			item.onlineLogoURL = "http://logos/" + raceId;
			item.logoSprite = Build<UISprite>("Logo", s => { s.atlas = atlas; s.spriteName = team; }, item.transform);
			// Each formatter takes its group's value from the item and applies its format. The
			// carousel test reads the results: "TEAM BLUE", "paralympic class", "flag_fra" and
			// "laser_icon".
			Build<UILabelTextFormatter>("Team", f => { f.groupName = "teamName"; f.format = "{0:upper}"; }, item.transform);
			Build<UILabelTextFormatter>("Type", f => { f.groupName = "classType"; f.format = "{0:lower} class"; }, item.transform);
			Build<UISpriteNameFormatter>("Flag", f => { f.groupName = "country"; f.format = "flag_{0}"; f.GetComponent<UISprite>().spriteName = "flag"; }, item.transform);
			Build<UISpriteNameFormatter>("Class", f => { f.groupName = "className"; f.format = "{0}_icon"; f.GetComponent<UISprite>().spriteName = "icon"; }, item.transform);
			Build<RaceScoreLabel>("Best time", l => l.opponentTeamItemReference = item.GetComponent<OpponentTeamItemReference>(), item.transform);
			Button("Leaderboard", item.transform);
		}, grid);
	}

	// The QuickRace Menu level: three opponents (built out of name order) in a carousel under a UI root's scale.
	internal static QuickRaceMenu QuickRaceMenu() {
		var atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		foreach (string team in new[] { "Team Green", "Team Blue", "Team Red" }) {
			atlas.spriteList.Add(new UIAtlas.Sprite { name = team });
		}
		// Constant curves keep every card at alpha and scale 1, with no y offset or spacing
		// change. Only the horizontal centring then moves the cards.
		AnimationCurve one = AnimationCurve.Linear(0, 1, 1, 1), zero = AnimationCurve.Linear(0, 0, 1, 0);
		return Build<QuickRaceMenu>("QuickRace Menu", m => {
			m.background = Build<UISprite>("Background", null, Build<UIPanel>("Background panel", null, m.transform).transform);
			UIPanel carousel = Build<UIPanel>("Carousel", p => p.clipRange = new Vector4(0, 0, 600, 300), m.transform);
			m.opponentGrid = Build<MagneticGrid>("Grid", g => {
				g.alphaCurve = g.scaleCurve = one;
				g.yPositionCurve = g.spacingCurve = zero;
				g.alphaCurveApplicationWidth = g.scaleCurveApplicationWidth = g.yPositionCurveApplicationWidth = g.spacingCurveApplicationWidth = 1;
				// Built in the order Red, Green, Blue. Still, GetItem(1) is Team Blue, GetItem(2)
				// is Team Red and "Item 0" takes the first focus, so the grid orders its items by
				// name, not by build order.
				Opponent(g.transform, "Item 2", "Team Red", "5", atlas);
				Opponent(g.transform, "Item 0", "Team Green", "0", atlas);
				Opponent(g.transform, "Item 1", "Team Blue", "3", atlas);
			}, carousel.transform);
			m.selectButton = Button("Select", m.transform);
			m.backButton = Button("Back", m.transform);
			m.menuSound = Sound(Clip("Menu music"), true);
			Hideable(m.gameObject, "Hide quickrace menu");
			// 2/768 world units per UI unit. A 60-unit drag therefore moves the panel 60 × 2/768 ≈
			// 0.156 in world x.
			m.transform.localScale = Vector3.one * 2f / 768;
		});
	}

	private static string Text(OpponentTeamItem item, string child) {
		Transform node = item.transform.Find(child);
		return node.GetComponent<UILabel>() != null ? node.GetComponent<UILabel>().text : node.GetComponent<UISprite>().spriteName;
	}

	internal static float Offset(MagneticGrid grid) {
		// The focused card's world x minus the carousel panel's x (the container's parent). Zero
		// means the focused card is centred in the clip range.
		return grid.focusedItem.transform.position.x - grid.container.transform.parent.position.x;
	}

	// The items show their opponent's data and best time; a wheel scroll steps the focus, which is centred; its
	// leaderboard button saves the carousel and opens that race's best times, whose back restores it; Back returns
	// to the main menu.
	[Fact]
	public void CarouselCentresTheFocusedOpponentAndComesBackFromItsLeaderboard() {
		StartGame();
		// Race "3" is Team Blue's. 83.456 s is shown as 01:23.46, rounded to hundredths, while
		// race "5", never scored, shows 59:59.99.
		ServiceRepository.GetService<ScoreService>().SetScore("3", 83.456f, "SKIPPER");
		var loaded = RecordLevels("Game Menu");
		// This Leaderboard level has no options object and no colours. It builds eleven rows,
		// enough for any ranking size.
		EngineHost.levels["Leaderboard"] = () => Build<LeaderboardMenu>("Leaderboard", l => {
			l.popupTitle = Build<UILabel>("Popup title", null, l.transform);
			l.title = Build<UILabel>("Title", null, l.transform);
			l.message = Build<UILabel>("Message", null, l.transform);
			l.backButton = Button("Back", l.transform);
			l.grid = Build<UIGrid>("Grid", null, l.transform);
			for (int i = 0; i <= 10; i++) {
				GameObject line = Node("Line " + i, l.grid.transform);
				foreach (string column in new[] { "Position", "Name", "Score" }) {
					Build<UILabel>(column, null, line.transform);
				}
			}
		});
		EngineHost.levels["QuickRace Menu"] = () => QuickRaceMenu();
		QuickRaceMenu menu = QuickRaceMenu();
		Frames(1);
		MagneticGrid grid = menu.opponentGrid;
		OpponentTeamItem blue = grid.GetItem(1).GetComponent<OpponentTeamItem>();
		Assert.Equal(new[] { "TEAM BLUE", "paralympic class", "flag_fra", "laser_icon", "01:23.46" },
			new[] { "Team", "Type", "Flag", "Class", "Best time" }.Select(child => Text(blue, child)));
		Assert.Equal("Team Blue", blue.logo.name);
		Assert.Equal("59:59.99", Text(grid.GetItem(2).GetComponent<OpponentTeamItem>(), "Best time"));
		// 40 frames let the grid settle on its first focus.
		Frames(40);
		Assert.Equal(MagneticGrid.ScrollState.Stopped, grid.scrollState);
		Assert.Equal("Item 0", grid.focusedItem.name);
		Assert.InRange(Offset(grid), -0.01f, 0.01f);
		// A negative scroll moves the focus to the next item by name at once. The panel only
		// starts moving on the next frame.
		grid.focusedItem.SendMessage("OnScroll", -0.1f);
		Assert.Equal("Item 1", grid.focusedItem.name);
		Frames(1);
		Assert.Equal(MagneticGrid.ScrollState.Scrolling, grid.scrollState);
		Frames(40);
		Assert.Equal(MagneticGrid.ScrollState.Stopped, grid.scrollState);
		Assert.InRange(Offset(grid), -0.01f, 0.01f);

		// Saved so the restored carousel can be compared to the exact position it had when the
		// leaderboard opened.
		Vector3 panel = grid.container.transform.position;
		Click(grid.focusedItem.transform.Find("Leaderboard").GetComponent<MenuButton>());
		var leaderboard = (LeaderboardMenu)Object.FindObjectOfType(typeof(LeaderboardMenu));
		Assert.Equal("BEST TIMES", leaderboard.popupTitle.text);
		// The board's title is the item's className upper-cased: "Radial" becomes "RADIAL".
		Assert.Equal("RADIAL", leaderboard.title.text);
		Frames(1);
		// Loading the Leaderboard level removes the carousel. One frame later the old menu object
		// is gone.
		Assert.True(menu == null);
		Click(leaderboard.backButton);
		menu = (QuickRaceMenu)Object.FindObjectOfType(typeof(QuickRaceMenu));
		Assert.Equal("Item 1", menu.opponentGrid.focusedItem.name);
		Assert.Equal(MagneticGrid.ScrollState.Stopped, menu.opponentGrid.scrollState);
		// Back rebuilds the QuickRace Menu level. It comes back with the saved focus, already
		// stopped, at the saved panel position, with no new centring animation.
		Assert.Equal(panel, menu.opponentGrid.container.transform.position);
		// a side card's button opens its own race's board, whose back returns to that card
		menu.opponentGrid.GetItem(2).GetComponent<OpponentTeamItem>().className = "Finn";
		Click(menu.opponentGrid.GetItem(2).transform.Find("Leaderboard").GetComponent<MenuButton>());
		leaderboard = (LeaderboardMenu)Object.FindObjectOfType(typeof(LeaderboardMenu));
		Assert.Equal("FINN", leaderboard.title.text);
		Click(leaderboard.backButton);
		menu = (QuickRaceMenu)Object.FindObjectOfType(typeof(QuickRaceMenu));
		Assert.Equal("Item 2", menu.opponentGrid.focusedItem.name);
		Click(menu.backButton);
		// The level loads before the hide clip ends. Only after 30 more frames is the menu
		// destroyed.
		Assert.Equal(new[] { "Game Menu" }, loaded);
		Frames(30);
		Assert.True(menu == null);
	}

	private static GameInstructionsMenu Instructions() {
		return Build<GameInstructionsMenu>("Game Instructions", m => {
			m.nextInstructionButton = Button("Next", m.transform);
			m.skipRaceButton = Button("Skip", m.transform);
			m.startRaceButton = Button("Start", m.transform);
			m.instructionPages = new List<AlphaPanel>();
			for (int i = 0; i < 3; i++) {
				AlphaPanel page = Build<AlphaPanel>("Page " + i, null, m.transform);
				Build<UILabel>("Text", null, page.transform);
				m.instructionPages.Add(page);
			}
			Hideable(m.gameObject, "Hide instructions panel");
		});
	}

	private static string Pages(GameInstructionsMenu menu) {
		// A page counts as shown when its label's alpha is exactly 1, so "100" means only the
		// first page is visible.
		return string.Concat(menu.instructionPages.Select(page => page.GetComponentInChildren<UILabel>().color.a == 1f ? "1" : "0"));
	}

	private static bool Shown(MenuButton button) {
		// A hidden button must be off on all three: the component, its collider and its
		// background.
		return button.enabled && button.collider.enabled && button.background.enabled;
	}

	[Fact]
	public void InstructionsWalkThePagesAndStartOrSkipUnpauses() {
		StartGame();
		var pause = ServiceRepository.GetService<PauseService>();
		GameInstructionsMenu menu = Instructions();
		Frames(1);
		// Instructions pause the game on their first frame, before any button is pressed.
		Assert.True(pause.paused);
		Assert.Equal("100", Pages(menu));
		Assert.True(Shown(menu.nextInstructionButton) && !Shown(menu.startRaceButton));
		Click(menu.nextInstructionButton);
		Assert.Equal("010", Pages(menu));
		Assert.True(Shown(menu.nextInstructionButton) && !Shown(menu.startRaceButton));
		Click(menu.nextInstructionButton);
		Assert.Equal("001", Pages(menu));
		// On the last page, Next is hidden and Start takes its place.
		Assert.True(!Shown(menu.nextInstructionButton) && Shown(menu.startRaceButton));
		Click(menu.startRaceButton);
		Assert.False(pause.paused);
		Frames(30);
		Assert.True(menu == null);

		menu = Instructions();
		Frames(1);
		Assert.True(pause.paused);
		Click(menu.skipRaceButton);
		Assert.False(pause.paused);
	}

	private static PauseMenu Pause() {
		PauseMenu menu = Build<PauseMenu>("Pause Menu", m => {
			m.continueButton = Button("Continue", m.transform);
			m.restartButton = Button("Restart", m.transform);
			m.backToMenuButton = Button("Back", m.transform);
			Hideable(m.gameObject, "Hide main menu");
		});
		// One frame lets the menu start and pause the game before the caller clicks.
		Frames(1);
		return menu;
	}

	[Fact]
	public void PauseFreezesThePausablesAndContinueRestartAndBackLeaveIt() {
		StartGame();
		var pause = ServiceRepository.GetService<PauseService>();
		EngineHost.levels["QuickRace Menu"] = () => QuickRaceMenu();
		Race race = Build<Race>("Race");
		PausableBehaviour boat = Build<PausableBehaviour>("Boat", p => {
			p.recursive = true;
			p.gameObject.AddComponent<Rigidbody>().useGravity = false;
			p.gameObject.AddComponent<BoxCollider>();
		});
		AudioSource wake = Build<AudioSource>("Wake", null, boat.transform);
		AudioSource horn = Build<AudioSource>("Horn", h => h.enabled = false, boat.transform);
		Collectible bonus = Build<Collectible>("Bonus", c => {
			c.objectAnimation = c.gameObject.AddComponent<Animation>();
			c.gameObject.AddComponent<RestartableBehaviour>();
		});
		Frames(1);
		// A speed of 3 along z. Freezing shows as an unchanged position, and resuming shows as a
		// larger z.
		boat.rigidbody.velocity = new Vector3(0, 0, 3);
		// Collecting the bonus disables its collider. Restart later enables it again, as checked
		// after restartButton.
		bonus.SendMessage("OnTriggerEnter", boat.collider);
		Assert.False(bonus.collider.enabled);

		PauseMenu menu = Pause();
		Vector3 at = boat.transform.position;
		Frames(10);
		// A recursive pausable turns its body kinematic and disables itself and its child sources,
		// so the boat does not move over 10 frames.
		Assert.True(pause.paused && boat.rigidbody.isKinematic);
		Assert.Equal(at, boat.transform.position);
		Assert.False(boat.enabled || wake.enabled);
		Click(menu.continueButton);
		Assert.False(pause.paused || boat.rigidbody.isKinematic);
		// The horn was off before the pause and stays off. Resuming gives back each component's
		// former state instead of enabling everything.
		Assert.True(boat.enabled && wake.enabled && !horn.enabled);
		Assert.True(boat.transform.position.z > at.z);
		Frames(30);
		Assert.True(menu == null);

		menu = Pause();
		Click(menu.restartButton);
		Assert.False(pause.paused);
		Assert.True(bonus.collider.enabled);

		menu = Pause();
		Click(menu.backToMenuButton);
		// Back to menu leaves the game paused while it loads the QuickRace Menu and destroys both
		// the race and the pause menu.
		Assert.True(pause.paused);
		Assert.True(Object.FindObjectOfType(typeof(QuickRaceMenu)) != null);
		Assert.True(menu == null && race == null);
		// what starts during a pause is paused at once; a kinematic body stays so; not recursive, children are left alone
		PausableBehaviour mark = Build<PausableBehaviour>("Mark", p => p.gameObject.AddComponent<Rigidbody>().isKinematic = true);
		AudioSource bell = Build<AudioSource>("Bell", null, mark.transform);
		Frames(1);
		Assert.False(mark.enabled);
		Assert.True(bell.enabled);
		pause.SetPaused(false);
		Assert.True(mark.enabled && mark.rigidbody.isKinematic);
	}
}

// Select, through the race level that RaceScene builds.
public class OpponentSelectionTests : RaceSceneTest {
	[Fact]
	public void SelectLoadsTheFocusedOpponentsRaceAndTheInstructions() {
		var loaded = new List<string>();
		// The race level builds the race scene, filling the race and opponent fields the
		// assertions below read.
		EngineHost.levels["Race 3"] = () => {
			loaded.Add("Race 3");
			BuildRace();
		};
		EngineHost.levels["Game Instructions"] = () => loaded.Add("Game Instructions");
		StartGame();
		QuickRaceMenu menu = MenuFlowTests.QuickRaceMenu();
		MagneticGrid grid = menu.opponentGrid;
		Frames(40);
		// a drag left by a card's width, held on the way: the panel follows the finger and focuses the nearest card
		grid.GetItem(0).SendMessage("OnPress", true);
		grid.GetItem(0).SendMessage("OnDrag", new Vector2(-60, 0));
		Frames(10);
		// The panel follows the held drag: 60 × 2/768 ≈ 0.156, so the focused card sits about
		// -0.156 from centre.
		Assert.InRange(MenuFlowTests.Offset(grid), -0.17f, -0.14f);
		// A further 140 units brings the total to 200, one card's width. On release, the nearest
		// card (Item 1) takes the focus.
		grid.GetItem(0).SendMessage("OnDrag", new Vector2(-140, 0));
		grid.GetItem(0).SendMessage("OnPress", false);
		Assert.Equal("Item 1", grid.focusedItem.name);
		Frames(40);
		Assert.InRange(MenuFlowTests.Offset(grid), -0.01f, 0.01f);
		menu.selectButton.gameObject.SendMessage("OnClick");
		Frames(22);
		// Select loads the focused card's race level first, then the instructions, in that order.
		Assert.Equal(new[] { "Race 3", "Game Instructions" }, loaded);
		Assert.True(game.services.ServiceRepository.GetService<game.services.PauseService>().paused);
		// The race and its opponent take the focused item's team, logo, online logo URL, race id
		// and class.
		Assert.Equal("Team Blue", opponent.officialName);
		Assert.Equal("Team Blue", opponent.logo.name);
		Assert.Equal("http://logos/3", opponent.GetComponent<AISkipper>().onlineLogoURL);
		Assert.Equal("3", race.raceId);
		Assert.Equal("Radial", race.className);
		Frames(30);
		Assert.True(menu == null);
	}
}
