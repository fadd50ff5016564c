// The leaderboard menu against the score server stand-in.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using game.services;
using game.services.networkScore;
using UnityEngine;
using Xunit;

public class LeaderboardTests : GameTest {
	/// <summary>
	/// Colours given to the menu for rows filled from the cache and from a fresh answer. Lines
	/// compares each row's first label against them, so any other colour reads "plain", as the
	/// player's own row does.
	/// </summary>
	private static readonly Color Cached = Color.gray, Fresh = Color.green;

	// The Leaderboard level as its scene holds it, with the options the menu opening it leaves: labels, a back
	// button and a grid of lines (the player's line last), each with its Position, Name and Score labels.
	private static LeaderboardMenu BuildLeaderboard(int lines) {
		// Built before the menu, so the options are already in the scene when the menu is built.
		// Its title is what the first test later finds in popupTitle, and maxEntryCount is the
		// number of ranking rows.
		LeaderboardOptions options = new GameObject("Options").AddComponent<LeaderboardOptions>();
		options.title = "BEST TIMES";
		options.maxEntryCount = lines;
		return Build<LeaderboardMenu>("Leaderboard", menu => {
			menu.popupTitle = Label("Popup title", menu.transform);
			menu.title = Label("Title", menu.transform);
			menu.message = Label("Message", menu.transform);
			menu.backButton = Build<MenuButton>("Back", null, menu.transform);
			menu.grid = Build<UIGrid>("Grid", grid => grid.cellHeight = 40f, menu.transform);
			// The bound is `<=`, so this builds lines + 1 rows: the ranking rows, then the
			// player's row as the last child of the grid.
			for (int i = 0; i <= lines; i++) {
				var line = new GameObject("Line " + i).transform;
				line.parent = menu.grid.transform;
				foreach (string name in new[] { "Position", "Name", "Score" }) {
					Label(name, line);
				}
			}
			menu.cacheDataColor = Cached;
			menu.loadedDataColor = Fresh;
		});
	}

	private static UILabel Label(string name, Transform parent) {
		var label = new GameObject(name).AddComponent<UILabel>();
		label.transform.parent = parent;
		return label;
	}

	// Each line as "colour position name score", "-" when hidden; the player's line last.
	private static string[] Lines(LeaderboardMenu menu) {
		return menu.grid.transform.Cast<Transform>().Select(line => {
			if (!line.gameObject.activeInHierarchy) {
				return "-";
			}
			UILabel[] labels = line.GetComponentsInChildren<UILabel>();
			string colour = labels[0].color == Cached ? "cached" : labels[0].color == Fresh ? "fresh" : "plain";
			return colour + " " + string.Join(" ", labels.Select(label => label.text));
		}).ToArray();
	}

	[Fact]
	public void LeaderboardShowsTheCachedThenTheFreshRankingWithThePlayersLine() {
		var loaded = new List<string>();
		EngineHost.levels["QuickRace Menu"] = () => loaded.Add("QuickRace Menu");
		StartGame();
		StartScoreServer();
		var network = ServiceRepository.GetService<NetworkScoreService>();
		// The player's 60 s is kept locally under a name. The board still writes that row as YOU,
		// ranked below the server's entries.
		ServiceRepository.GetService<ScoreService>().SetScore("0", 60f, "ME");
		NetworkTests.Exchange();
		network.SendRaceScore("0", 50f, 50f, "ANNA");
		NetworkTests.Exchange();

		LeaderboardMenu first = BuildLeaderboard(3);
		first.Initialize("0", "Laser", null);
		NetworkTests.Exchange();
		Assert.Equal(new[] { "fresh # 1 ANNA 00:50.00", "-", "-", "plain # 2 YOU 01:00.00" }, Lines(first));
		Assert.Equal(new[] { "BEST TIMES", "LASER" }, new[] { first.popupTitle.text, first.title.text });
		// Back loads the QuickRace Menu level. The three frames let the board destroy itself,
		// which the Unity null comparison below detects.
		first.backButton.SendMessage("OnClick");
		Frames(3);
		Assert.Equal(new[] { "QuickRace Menu" }, loaded);
		Assert.True(first == null);

		// After the first board, the ranking for race "0" sits in the cache. This new 40 s time
		// reaches only the server, so the second board first shows the cached row and then the
		// fresh one.
		network.SendRaceScore("0", 40f, 40f, "CARL");
		NetworkTests.Exchange();
		LeaderboardMenu menu = BuildLeaderboard(3);
		menu.Initialize("0", "Laser", null);
		Thread.Sleep(250);
		Frames(1);
		Assert.Equal(new[] { "cached # 1 ANNA 00:50.00", "-", "-", "plain # 2 YOU 01:00.00" }, Lines(menu));
		Frames(1);
		// The fresh ranking puts the 40 s above the 50 s, which pushes the player's row from # 2
		// down to # 3.
		Assert.Equal(new[] { "fresh # 1 CARL 00:40.00", "fresh # 2 ANNA 00:50.00", "-", "plain # 3 YOU 01:00.00" }, Lines(menu));
		// With cellHeight 40, the player's row (child 3) lands at -80, that is slot 2 × 40. The
		// hidden row above it takes no slot.
		Assert.Equal(-80f, menu.grid.transform.GetChild(3).localPosition.y);
	}

	[Fact]
	public void AnErrorLeavesOnlyThePlayersLineUnlessACachedRankingIsShown() {
		StartGame();
		StartScoreServer();
		LeaderboardMenu menu = BuildLeaderboard(2);
		// No time is kept for race 1: the server ranks nobody, an error.
		menu.Initialize("1", "470", null);
		NetworkTests.Exchange();
		Assert.Equal(new[] { "-", "-", "plain # 1 YOU 59:59.99" }, Lines(menu));

		// Cache first, then the error: the error keeps the ranking already shown. The player's # 2
		// comes from the cached playerRank.
		menu.OnCache(new List<RankingElement> { new RankingElement("ANNA", 50f) }, 2);
		menu.OnError("offline");
		Assert.Equal(new[] { "cached # 1 ANNA 00:50.00", "-", "plain # 2 YOU 59:59.99" }, Lines(menu));
	}
}
