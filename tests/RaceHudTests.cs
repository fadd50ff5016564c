// The race HUD and cameras.
using System.Collections.Generic;
using game.services;
using UnityEngine;
using Xunit;

public class RaceHudTests : RaceSceneTest {
	/// <summary>
	/// Drops the vertical part and renormalises, so the camera's downward tilt (elevation 20) does
	/// not count when its heading is compared with a level direction.
	/// </summary>
	private static Vector3 Flat(Vector3 v) {
		v.y = 0;
		return v.normalized;
	}

	/// <summary>
	/// Holds the key down for one frame, then releases it and lets two more frames run, so the mode
	/// change has happened before the next assert.
	/// </summary>
	private static void Press(KeyCode key) {
		EngineHost.SetKey(key, true);
		Frames(1);
		EngineHost.SetKey(key, false);
		Frames(2);
	}

	[Fact]
	public void HudFollowsTheRaceAndCCyclesTheCameraModes() {
		HUD hud = null;
		var loaded = new List<string>();
		// Loading the HUD level builds a HUD with its three labels and a pause button, and keeps
		// it in hud for the asserts.
		EngineHost.levels["HUD"] = () => hud = Build<HUD>("HUD", h => {
			h.chronometerLabel = Build<UILabel>("Chronometer", null, h.transform);
			h.playerNameLabel = Build<UILabel>("Name", null, h.transform);
			h.startLabel = Build<UILabel>("Start", null, h.transform);
			h.pauseButton = Build<MenuButton>("Pause", b => b.background = b.gameObject.AddComponent<UISprite>(), h.transform);
		});
		// The pause menu level only records that it was loaded, which the pause click is checked
		// against.
		EngineHost.levels["Pause Menu"] = () => loaded.Add("Pause Menu");
		StartGame();
		ServiceRepository.GetService<PlayerNameService>().userName = "Skipper";
		BuildRace();
		// A kinematic opponent with its AI switched off stays where it was built, so only the
		// player moves the race on.
		opponent.rigidbody.isKinematic = true;
		opponent.GetComponent<AISkipper>().enabled = false;
		// Each curve has equal ends, so the camera keeps a fixed distance of 10, no offset and an
		// elevation of 20 on the player.
		var raceCamera = Build<CameraCycler>("Race Camera", c => {
			var follow = c.GetComponent<InGameRaceCamera>();
			follow.race = race;
			follow.targetedCompetitor = player;
			follow.distance = AnimationCurve.Linear(0, 10, 1, 10);
			follow.offsetToTarget = AnimationCurve.Linear(0, 0, 1, 0);
			follow.elevation = AnimationCurve.Linear(0, 20, 1, 20);
		}).GetComponent<InGameRaceCamera>();
		// The hint sits under the gate and is active only while the gate is the targeted
		// checkpoint; its label's enabled flag is what the asserts read.
		var gateHint = Build<ConditionalActivity>("Gate hint", a => a.condition = Build<TargetedCheckPointCondition>("Targeted", c => c.checkPoint = gate, a.transform), gate.transform);
		UILabel hint = gateHint.gameObject.AddComponent<UILabel>();
		Frames(2);
		Assert.Equal("SKIPPER", hud.playerNameLabel.text);
		Assert.Equal("00:00.00", hud.chronometerLabel.text);
		Assert.False(hud.startLabel.enabled);
		Assert.True(start.showNavigationInstructions && !gate.showNavigationInstructions && !hint.enabled);

		// C cycles FollowSailingAxis, FollowBoat, FollowRaceAxis and back; a dot above 0.999 keeps
		// the headings within about 2.6 degrees of each other.
		Assert.Equal(InGameRaceCamera.CameraMode.FollowSailingAxis, raceCamera.cameraMode);
		Press(KeyCode.C);
		Assert.Equal(InGameRaceCamera.CameraMode.FollowBoat, raceCamera.cameraMode);
		Assert.True(Vector3.Dot(Flat(raceCamera.transform.forward), player.transform.forward) > 0.999f);
		Press(KeyCode.C);
		Assert.Equal(InGameRaceCamera.CameraMode.FollowRaceAxis, raceCamera.cameraMode);
		Assert.True(Vector3.Dot(Flat(raceCamera.transform.forward), Vector3.forward) > 0.999f);
		Press(KeyCode.C);
		Assert.Equal(InGameRaceCamera.CameraMode.FollowSailingAxis, raceCamera.cameraMode);

		// Crossing z 0 toward +z starts the race, so the start label shows and the gate becomes
		// the target, which moves the instructions and the hint to it.
		Sail(player, new Vector3(0, 0, -8), new Vector3(0, 0, 4));
		Assert.True(hud.startLabel.enabled);
		Assert.True(!start.showNavigationInstructions && gate.showNavigationInstructions && hint.enabled);
		Frames(100);
		float clock = ServiceRepository.GetService<RaceService>().raceChronometer.GetCurrentTime();
		Assert.InRange(clock, 2f, 2.5f);
		Assert.Equal(utils.TimeHelper.GetChronometerFormatedTime(clock), hud.chronometerLabel.text);
		Assert.False(hud.startLabel.enabled);

		hud.pauseButton.gameObject.SendMessage("OnClick");
		Frames(2);
		Assert.Equal(new[] { "Pause Menu" }, loaded);

		// The expected rect matches a 1024 by 768 screen: 32/1024 = 0.03125, 48/768 = 0.0625,
		// 256/1024 = 0.25 and 192/768 = 0.25.
		var miniMap = Build<MiniMapPosition>("Mini-map", m => {
			m.size = new Vector2(256, 192);
			m.position = new Vector2(32, 48);
			m.referenceHeight = 768;
		});
		Frames(2);
		Assert.Equal(new Rect(0.03125f, 0.0625f, 0.25f, 0.25f), miniMap.GetComponent<Camera>().rect);
	}
}
