using System.Collections.Generic;
using game.services;
using UnityEngine;
using Xunit;

public class StartupTests : GameTest {
	[Fact]
	public void EntryPointRegistersServicesAndRequestsTheFirstLevels() {
		var requested = new List<string>();
		foreach (string level in new[] { "Terrain", "Base", "Game Menu" }) {
			string name = level;
			EngineHost.levels[name] = () => requested.Add(name);
		}
		StartGame();
		Frames(2);
		Assert.NotNull(ServiceRepository.GetService<ScoreService>());
		Assert.Equal(new[] { "Terrain", "Base", "Game Menu" }, requested);
	}
}
