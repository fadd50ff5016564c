/*
 * Checks startup: the entry point registers its services and asks for the first levels in order,
 * the loading screen fades only once the menu, camera manager and terrain exist, and the quality
 * level depends on the platform and the measured frame rate. FirstLevels puts stub loaders into
 * EngineHost.levels so that requested levels build their scene objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using game.services;
using UnityEngine;
using Xunit;

public class StartupTests : MenuSceneTest {
	// The first levels as their scenes hold them: the terrain (unless withheld), the camera manager, the main menu.
	private static void FirstLevels(bool withTerrain = true) {
		EngineHost.levels["Terrain"] = () => { if (withTerrain) new GameObject("Terrain").tag = "Terrain"; };
		EngineHost.levels["Base"] = () => Build<CameraManager>("CameraManager", c => c.vistaCamera = Build<Camera>("Vista camera", null, c.transform));
		EngineHost.levels["Game Menu"] = () => BuildMainMenu();
	}

	[Fact]
	public void EntryPointRegistersServicesAndRequestsTheFirstLevels() {
		var requested = RecordLevels("Terrain", "Base", "Game Menu");
		StartGame();
		Frames(2);
		var services = (Dictionary<Type, Service>)typeof(ServiceRepository).GetField("s_services", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		var expected = new[] { typeof(ConstantsService), typeof(RaceService), typeof(PauseService), typeof(RestartService), typeof(HUDService),
			typeof(LoadLevelService), typeof(commons.services.UpdatableService), typeof(commons.services.UserPreferenceService), typeof(ScoreService),
			typeof(game.services.network.NetworkService), typeof(game.services.networkScore.NetworkScoreService),
			typeof(selrilio.social.facebook.FacebookService), typeof(SocialService), typeof(PlayerNameService) };
		// Sorting both sides by name ignores registration order but still requires exactly these
		// fourteen services and no others.
		Assert.Equal(expected.OrderBy(t => t.Name), services.Keys.OrderBy(t => t.Name));
		Assert.Equal(new[] { "Terrain", "Base", "Game Menu" }, requested);
	}

	[Fact]
	public void LoadingScreenFadesOnceMenuCameraManagerAndTerrainArePresent() {
		FirstLevels(withTerrain: false);
		var screen = new GameObject("Loading screen");
		TweenAlpha fade = Build<TweenAlpha>("Fade", t => t.enabled = false, screen.transform);
		EntryPoint entryPoint = Build<EntryPoint>("EntryPoint", e => e.loadingScreen = screen);
		fade.eventReceiver = entryPoint.gameObject;
		fade.callWhenFinished = "LoadingScreenTweenCallback";
		Frames(10);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(MainMenu)));
		Assert.False(fade.enabled);
		new GameObject("Terrain").tag = "Terrain";
		Frames(1);
		Assert.True(fade.enabled);
		Frames(51);
		Assert.True(screen == null);
	}

	// Desktop starts at medium quality, Android at low, iOS keeps its own; once the game is loaded the
	// frame rate is measured, and a slow one lowers the quality, except on Android.
	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, 0.1f, 1, 0)]
	[InlineData(RuntimePlatform.IPhonePlayer, 0.1f, 3, 0)]
	[InlineData(RuntimePlatform.Android, 0.02f, 0, 0)]
	public void QualityLevelIsSetAtStartThenFromTheFrameRate(RuntimePlatform platform, float frameStep, int atStart, int measured) {
		FirstLevels();
		// Starting at level 3 makes it visible whether a platform changes the level at start or
		// keeps it.
		QualitySettings.SetQualityLevel(3, true);
		EngineHost.platform = platform;
		// A step of 0.1 means 10 frames per second, which is slow enough to lower the quality,
		// while 0.02 means 50.
		EngineHost.frameStep = frameStep;
		Build<EntryPoint>("EntryPoint");
		Assert.Equal(atStart, QualitySettings.GetQualityLevel());
		EngineHost.Run(10f);
		Assert.Equal(measured, QualitySettings.GetQualityLevel());
	}
}
