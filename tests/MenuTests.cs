/*
 * Drives the main menu, the player name field, the world rank widget and the review popup by
 * sending them input messages and stepping frames against a started game's services. Names typed
 * or pasted into PlayerNameField end up in UserPreferenceService, and the menu buttons load their
 * levels only after their click animation. The rank and review tests first give ScoreService a
 * time for every race, or for every race but the first, through ScoreEveryRace. The rank test also
 * needs the score server, so it polls in real time for the network answers, while the other waits
 * are frame counts.
 */
using System.Collections;
using System.Net.Http;
using System.Reflection;
using commons.services;
using game.services;
using game.services.network;
using UnityEngine;
using Xunit;

public class MenuTests : MenuSceneTest {
	/// <summary>
	/// Backspaces erase what the input holds before the new text is typed. Setting and clearing
	/// selected frames the typing like a focus, and one frame lets the field act on the
	/// deselection.
	/// </summary>
	private static UIInput Type(PlayerNameField field, string text) {
		UIInput input = field.GetComponent<UIInput>();
		input.selected = true;
		field.gameObject.SendMessage("OnInput", new string('\b', input.text.Length) + text);
		input.selected = false;
		Frames(1);
		return input;
	}

	[Fact]
	public void TypedNameIsSavedFormattedAndTheLoginPopupGoes() {
		StartGame();
		MainMenu menu = BuildMainMenu();
		GameObject popup = menu.loginPopupNode;
		// No name is saved yet, so after the intro frames the login popup is up and the menu node
		// is hidden.
		Frames(80);
		Assert.True(popup.active);
		Assert.False(menu.menuNode.active);
		// The typed "  Marie-Galante sailor" is saved as "MARIE-GALANTE" under PlayerName. The
		// popup is then destroyed and the menu shown.
		Type(menu.popupPlayerNameField, "  Marie-Galante sailor");
		Assert.Equal("MARIE-GALANTE", ServiceRepository.GetService<UserPreferenceService>().LoadValue("PlayerName"));
		// The name is kept by the preference service, not under the PlayerPrefs key of the same
		// name.
		Assert.Equal("", PlayerPrefs.GetString("PlayerName"));
		Assert.True(popup == null);
		Assert.True(menu.menuNode.active && menu.smallLoginField.active);
	}

	// Blank or default names are not saved and leave the field showing its default; a pasted long name is
	// cut; a player with a name gets the menu at once.
	[Fact]
	public void NameFieldSavesOnlyARealNameCutToSixteen() {
		StartGame();
		PlayerNameField field = NameField(null);
		var prefs = ServiceRepository.GetService<UserPreferenceService>();
		Assert.Equal("YOUR NAME", Type(field, "   ").text);
		Assert.Null(prefs.LoadValue("PlayerName"));
		Assert.Equal("YOUR NAME", Type(field, "your name").text);
		Assert.Null(prefs.LoadValue("PlayerName"));
		field.GetComponent<UIInput>().text = "Jean-Baptiste de la Mer";
		field.SendMessage("OnSelect", false);
		Frames(1);
		// The pasted 23 characters are upper-cased and cut to the first 16: "JEAN-BAPTISTE DE".
		Assert.Equal("JEAN-BAPTISTE DE", prefs.LoadValue("PlayerName"));
		MainMenu menu = BuildMainMenu();
		// With a saved name, the popup is removed and the menu shown at once, with no frame
		// stepped.
		Assert.True(menu.menuNode.active && menu.loginPopupNode == null);
	}

	[Fact]
	public void MainMenuButtonsLoadTheirLevelsOnceAnimated() {
		StartGame();
		var loaded = RecordLevels("QuickRace Menu", "Credits", "Leaderboard", "Game Menu");
		ServiceRepository.GetService<PlayerNameService>().userName = "Skipper";
		// Each level gets a fresh main menu. The load comes between frame 10 and frame 22 after
		// the click, and the menu is gone by frame 52.
		foreach (var (button, level) in new (System.Func<MainMenu, MenuButton>, string)[] {
				(m => m.quickRaceButton, "QuickRace Menu"), (m => m.creditsButton, "Credits"), (m => m.leaderboardButton, "Leaderboard") }) {
			MainMenu menu = BuildMainMenu();
			Frames(1);
			button(menu).gameObject.SendMessage("OnClick");
			Frames(10);
			Assert.DoesNotContain(level, loaded);
			Frames(12);
			Assert.Equal(level, loaded[loaded.Count - 1]);
			Frames(30);
			Assert.True(menu == null);
		}
		CreditsMenu credits = Build<CreditsMenu>("Credits", c => {
			c.backButton = Button("Back", c.transform);
			c.soundNode = Sound(Clip("Credits music"), true);
		});
		credits.backButton.gameObject.SendMessage("OnClick");
		Frames(22);
		Assert.Equal(new[] { "QuickRace Menu", "Credits", "Leaderboard", "Game Menu" }, loaded);
		Assert.True(credits == null);
	}

	private static MainMenuPlayerRanking Ranking() {
		return Build<MainMenuPlayerRanking>("Ranking", r => {
			r.podiumSprite = Build<UISprite>("Podium", null, r.transform);
			r.rankLabel = Build<UILabel>("Rank", null, r.transform);
			r.rankSuffixLabel = Build<UILabel>("Suffix", null, r.transform);
			r.placeholder = Build<UILabel>("Placeholder", null, r.transform);
		});
	}

	[Fact]
	public void MainMenuShowsTheWorldRankOnceEveryRaceIsScored() {
		StartScoreServer();
		// A rival's 50 s on race "0" is posted before the game starts, so the player's 60 s ranks
		// second.
		new HttpClient().GetStringAsync(utils.NetworkConstants.GAME_SERVER_URL + "score?race=0&rt=50000&tt=500000&name=RIVAL").Wait();
		StartGame();
		// Race "0" is left unscored, so the first widget is built while not every race has a time.
		ScoreEveryRace(60f, 1);
		MainMenuPlayerRanking unranked = Ranking();
		Frames(1);
		ServiceRepository.GetService<ScoreService>().SetScore("0", 60f, "SKIPPER");
		// the submissions' answers go to every listener: let them all come back first
		object pending = typeof(DefaultNetworkService).GetField("_pendingRequests", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ServiceRepository.GetService<NetworkService>());
		// Polls, up to ten seconds, until the network service has no request left pending.
		FramesUntil(() => ((ICollection)pending).Count == 0);
		MainMenuPlayerRanking ranked = Ranking();
		Frames(1);
		FramesUntil(() => ranked.rankLabel.text != "-");
		Assert.Equal("2", ranked.rankLabel.text);
		Assert.Equal("ND", ranked.rankSuffixLabel.text);
		// The ranked widget removed its placeholder. The unranked one kept only its placeholder
		// and removed its rank and podium.
		Assert.True(ranked.placeholder == null && unranked.rankLabel == null && unranked.podiumSprite == null);
		Assert.True(unranked.placeholder != null);
	}

	private static ReviewInducementPopupManager ReviewManager() {
		var popup = new GameObject("Review inducement popup");
		popup.SetActive(false);
		TweenScale tween = popup.AddComponent<TweenScale>();
		tween.from = Vector3.zero;
		tween.enabled = false;
		var prefab = popup.AddComponent<ReviewInducementPopup>();
		prefab.acceptButton = Button("Accept", popup.transform);
		prefab.rejectButton = Button("Reject", popup.transform);
		prefab.message = Build<UILabel>("Message", null, popup.transform);
		// Registered under the resource name the manager loads its popup from.
		EngineHost.resources["Review inducement popup"] = EngineHost.MakePrefab(popup);
		return Build<ReviewInducementPopupManager>("Review manager", m => {
			m.popupParent = m.transform;
			m.messageFormat = "Please rate us {0}";
			m.webReviewURL = "review@example.org";
			m.webReviewMessage = "by mail at {0}";
			m.playStoreReviewURL = "market://details";
			m.playStoreReviewMessage = "on the Play Store";
		});
	}

	private static ReviewInducementPopup Offer(ReviewInducementPopupManager manager) {
		// Allowing the offer and stepping one frame either shows a popup or shows nothing. The
		// search returns null when nothing was shown.
		manager.inducementAllowed = true;
		Frames(1);
		return (ReviewInducementPopup)Object.FindObjectOfType(typeof(ReviewInducementPopup));
	}

	[Fact]
	public void ReviewIsOfferedOnceWithEveryRaceScoredAndAcceptingOpensTheAddress() {
		StartGame();
		ScoreEveryRace(60f);
		ReviewInducementPopupManager manager = ReviewManager();
		ReviewInducementPopup popup = Offer(manager);
		Assert.Equal("PLEASE RATE US BY MAIL AT REVIEW@EXAMPLE.ORG", popup.message.text);
		popup.acceptButton.gameObject.SendMessage("OnClick");
		Frames(22);
		// The web review address is opened as a mailto link.
		Assert.Equal(new[] { "mailto:review@example.org" }, EngineHost.openedUrls);
		Frames(51);
		Assert.True(popup == null);
		// After one offer has been shown, allowing it again brings no popup.
		Assert.Null(Offer(manager));
	}

	// No offer while a race is unscored; on Android the Play Store is named; rejecting opens nothing.
	[Fact]
	public void ReviewWaitsForEveryRaceAndNamesThePlatformStore() {
		StartGame();
		EngineHost.platform = RuntimePlatform.Android;
		ScoreEveryRace(60f, 1);
		ReviewInducementPopupManager manager = ReviewManager();
		Assert.Null(Offer(manager));
		ServiceRepository.GetService<ScoreService>().SetScore("0", 60f, "SKIPPER");
		ReviewInducementPopup popup = Offer(manager);
		Assert.Equal("PLEASE RATE US ON THE PLAY STORE", popup.message.text);
		popup.rejectButton.gameObject.SendMessage("OnClick");
		Frames(80);
		Assert.True(popup == null);
		Assert.Empty(EngineHost.openedUrls);
	}
}
