/*
 * Checks sound fades and muting, that looping sounds are not doubled, collision and click sounds,
 * sharing a best or overall time to a social service, and the avatar fallback. Sounds are
 * registered through Sound, their volumes are read after counted frames, and mute state is checked
 * again after an engine reset. MuteButton, Leaderboard and Logged build a mute toggle, build a
 * leaderboard menu, and capture console output. The sharing tests read their results only from the
 * text that Logged captures.
 */
using System;
using System.IO;
using game.services;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ServicesTests : MenuSceneTest {
	private static MenuButton MuteButton() {
		return Build<MenuButton>("Mute", b => {
			b.buttonBehaviour = MenuButton.ButtonBehaviour.TOGGLE;
			b.background = b.gameObject.AddComponent<UISprite>();
			b.pressedBackgroundColor = Color.red;
			b.gameObject.AddComponent<MuteButton>();
		});
	}

	[Fact]
	public void RegisteredSoundFadesInAndTheMuteButtonKeepsSilence() {
		Frames(100); // the manager is made 2 s after the start
		SoundRegister music = Sound(Clip("Music"), true, 0.5f, 1f);
		Frames(25);
		// After 25 frames the volume is halfway to its 0.5 target, and it reaches 0.5 after 30
		// more frames.
		Assert.Equal(0.25f, music.source.volume, 3);
		Frames(30);
		Assert.Equal(0.5f, music.source.volume, 3);
		MenuButton mute = MuteButton();
		Frames(1);
		mute.gameObject.SendMessage("OnClick");
		Assert.Equal(0f, music.source.volume);
		EngineHost.Reset(); // a restart: the master level comes back from the preferences
		// Re-registered without the last argument, the sound is already silent because the muted
		// master level is restored.
		music = Sound(Clip("Music"), true, 0.5f);
		mute = MuteButton();
		Frames(1);
		Assert.Equal(0f, music.source.volume);
		Assert.Equal(Color.red, mute.background.color);
		mute.gameObject.SendMessage("OnClick");
		Assert.Equal(0.5f, music.source.volume);
	}

	// A looping clip registered again keeps the source already playing; an unregistered sound fades out and goes.
	[Fact]
	public void LoopingSoundIsNotDoubledAndARemovedSoundFadesOut() {
		AudioClip clip = Clip("Music");
		SoundRegister first = Sound(clip, true, 1f, 0f, 1f);
		Frames(1);
		SoundRegister second = Sound(clip, true);
		Frames(1);
		// Both registrations share one source, and only a single AudioSource exists in the scene.
		Assert.Same(first.source, second.source);
		Assert.Single(Object.FindObjectsOfType(typeof(AudioSource)));
		AudioSource source = first.source;
		Object.Destroy(first.gameObject);
		Frames(26);
		// After 26 frames the sound is halfway through its fade out, and by 30 frames more it has
		// been destroyed.
		Assert.Equal(0.5f, source.volume, 1);
		Frames(30);
		// Unity's overloaded == treats a destroyed object as null, where a plain reference check
		// would not.
		Assert.True(source == null);
	}

	[Fact]
	public void CollisionAndMenuClickSoundsPlay() {
		// playOnAwake is off so that isPlaying shows only plays the code under test starts.
		AudioSource Quiet() => Build<AudioSource>("Sound", s => { s.clip = Clip("Bump"); s.playOnAwake = false; });
		var boat = Build<PlaySoundOnCollision>("Boat", p => p.sound = Quiet());
		var bonus = Build<Collectible>("Bonus", c => {
			c.collider.isTrigger = true;
			c.objectAnimation = c.gameObject.AddComponent<Animation>();
			// The bonus is a trigger and the mark a solid box, each kept away from the boat at the
			// origin until moved onto it.
			c.transform.position = new Vector3(10f, 0f, 0f);
		});
		var mark = Build<BoxCollider>("Mark", m => m.transform.position = new Vector3(-10f, 0f, 0f));
		Frames(1);
		bonus.transform.position = Vector3.zero;
		Frames(1);
		Assert.False(boat.sound.isPlaying);
		mark.transform.position = Vector3.zero;
		Frames(1);
		Assert.True(boat.sound.isPlaying);
		AudioSource click = Quiet();
		var button = Build<SoundMenuButton>("Button", b => {
			b.source = b.GetComponent<SoundRegister>().source = click;
			b.transform.position = new Vector3(0f, 100f, 0f);
		});
		Frames(1);
		Assert.False(click.isPlaying);
		button.gameObject.SendMessage("OnClick");
		Assert.True(click.isPlaying);
	}

	/// <summary>
	/// Standard output is put back in finally, even if the action throws.
	/// </summary>
	private static string Logged(Action action) {
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return log.ToString();
	}

	private static LeaderboardMenu Leaderboard() {
		Build<LeaderboardOptions>("Options", o => o.title = "BEST TIMES");
		return Build<LeaderboardMenu>("Leaderboard", l => {
			l.shareButton = Button("Share", l.transform);
			l.popupTitle = Build<UILabel>("Popup title", null, l.transform);
			l.title = Build<UILabel>("Title", null, l.transform);
			l.message = Build<UILabel>("Message", null, l.transform);
			l.grid = Build<UIGrid>("Grid", null, l.transform);
			GameObject you = Node("You", l.grid.transform);
			foreach (string label in new[] { "Position", "Name", "Score" }) {
				Build<UILabel>(label, null, you.transform);
			}
		});
	}

	[Fact]
	public void ShareButtonPostsTheBestTimeToFacebookWhichRefusesIt() {
		StartGame();
		ServiceRepository.GetService<ScoreService>().SetScore("3", 62.5f, "SKIPPER");
		LeaderboardMenu leaderboard = Leaderboard();
		leaderboard.Initialize("3", "Laser", "http://pictures/laser.png");
		string log = Logged(() => {
			leaderboard.shareButton.gameObject.SendMessage("OnClick");
			Frames(22);
		});
		Assert.Contains("Facebook: login refused", log);
		Assert.Contains("Facebook: post refused, not logged in: \"MY BEST TIME IN THE LASER RACE: 01:02.50.\" picture http://pictures/laser.png", log);
		// After the refusal the share button is usable again.
		Assert.True(leaderboard.shareButton.enabled);
	}

	// The world ranking shares the overall time; a race report shares a win or a silver medal.
	[Fact]
	public void SharedMessageFollowsWhereItIsSentFrom() {
		StartGame();
		// With every race at 62.5 and race "4" lowered to 30, the total is 10 * 62.5 + 30 = 655
		// seconds, shown as 10:55.00, assuming ScoreEveryRace covers the eleven races.
		ScoreEveryRace(62.5f);
		ServiceRepository.GetService<ScoreService>().SetScore("4", 30f, "SKIPPER");
		MenuButton button = Button("Share");
		string log = Logged(() => {
			// The two flags choose the message: the first shares the overall time, the second a
			// win, and neither a silver medal, with the team name upper-cased.
			ZalreroGameHelper.PostMessageOnSocialService(button, "", "", "", true, false);
			ZalreroGameHelper.PostMessageOnSocialService(button, "4", "Team Blue", "", false, true);
			ZalreroGameHelper.PostMessageOnSocialService(button, "3", "Team Red", "", false, false);
		});
		Assert.Contains("\"MY OVERALL TIME: 10:55.00.\"", log);
		Assert.Contains("\"I HAVE BEATEN TEAM BLUE. MY BEST TIME: 00:30.00.\"", log);
		Assert.Contains("\"I WON A SILVER MEDAL COMPETING AGAINST TEAM RED. MY BEST TIME: 01:02.50.\"", log);
	}

	[Fact]
	public void AvatarShowsTheDefaultWithoutASocialOne() {
		StartGame();
		SocialAvatar avatar = Build<SocialAvatar>("Avatar", a => {
			a.defaultAvatar = Build<UISprite>("Default", s => {
				s.enabled = false;
				s.color = Color.clear;
				s.gameObject.AddComponent<TweenAlpha>().enabled = false;
			}, a.transform);
			a.socialAvatar = Build<UITexture>("Photo", t => {
				t.mainTexture = new Texture2D(50, 50);
				t.gameObject.AddComponent<TweenAlpha>().enabled = false;
			}, a.transform);
		});
		// Without a social photo the default is shown fully opaque, and the photo is hidden,
		// transparent and cleared of its texture.
		Frames(51);
		Assert.True(avatar.defaultAvatar.enabled);
		Assert.Equal(1f, avatar.defaultAvatar.color.a);
		Assert.False(avatar.socialAvatar.enabled);
		Assert.Null(avatar.socialAvatar.mainTexture);
		Assert.Equal(0f, avatar.socialAvatar.color.a);
	}
}
