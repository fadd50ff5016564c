// Menu scene pieces built as the menus' scenes hold them, for the start-up, menu and services tests.
using System;
using System.Collections.Generic;
using game.services;
using UnityEngine;

public abstract class MenuSceneTest : GameTest {
	protected static GameObject Node(string name, Transform parent) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	protected static AudioClip Clip(string name) {
		return AudioClip.Create(name, 44100, 1, 44100, false, false);
	}

	// A registered sound whose source sits on a child, as the menus' sound nodes have it.
	protected static SoundRegister Sound(AudioClip clip, bool loop, float volume = 1f, float fadeIn = 0f, float fadeOut = 0f) {
		return Build<SoundRegister>(clip.name, r => {
			r.appearDuring = fadeIn;
			r.disappearDuring = fadeOut;
			r.source = Build<AudioSource>(clip.name + " source", s => {
				s.clip = clip;
				s.loop = loop;
				s.volume = volume;
			}, r.transform);
		});
	}

	protected static PlayerNameField NameField(Transform parent) {
		return Build<PlayerNameField>("Name field", f => {
			f.gameObject.AddComponent<BoxCollider>();
			f.GetComponent<UIInput>().label = Build<UILabel>("Label", null, f.transform);
			f.GetComponent<UIInput>().text = "Your name";
			f.editButton = Node("Edit", f.transform);
			f.submitButton = Node("Submit", f.transform);
		}, parent);
	}

	// The Game Menu level's main menu, whose "Hide main menu" clip ends with SelfDestroy.
	protected static MainMenu BuildMainMenu() {
		return Build<MainMenu>("Main Menu", m => {
			m.menuNode = Node("Menu", m.transform);
			m.quickRaceButton = Button("Quick Race", m.menuNode.transform);
			m.creditsButton = Button("Credits", m.menuNode.transform);
			m.leaderboardButton = Button("World Ranking", m.menuNode.transform);
			m.smallLoginField = Node("Small login", m.transform);
			m.loginPopupNode = Node("Login popup", m.transform);
			m.popupPlayerNameField = NameField(m.loginPopupNode.transform);
			m.menuSound = Sound(Clip("Menu music"), true);
			var hide = new AnimationClip();
			hide.AddEvent(new AnimationEvent { time = 0.5f, functionName = "SelfDestroy" });
			m.gameObject.AddComponent<Animation>().AddClip(hide, "Hide main menu");
		});
	}

	// Levels that only note their loading, in order.
	protected static List<string> RecordLevels(params string[] names) {
		var loaded = new List<string>();
		foreach (string name in names) {
			EngineHost.levels[name] = () => loaded.Add(name);
		}
		return loaded;
	}

	protected static void ScoreEveryRace(float seconds, int skipped = 0) {
		var ids = (List<string>)typeof(ScoreService).GetField("RACE_IDS", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		for (int i = skipped; i < ids.Count; i++) {
			ServiceRepository.GetService<ScoreService>().SetScore(ids[i], seconds, "SKIPPER");
		}
	}

	// Steps frames, giving the network service its real-time delays, until the test passes (10 s at most).
	protected static void FramesUntil(Func<bool> test) {
		for (DateTime end = DateTime.Now.AddSeconds(10); !test() && DateTime.Now < end; ) {
			Frames(1);
			System.Threading.Thread.Sleep(10);
		}
	}
}
