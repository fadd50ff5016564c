/*
 * Checks the condition components in two ways. One is calling Test directly on And, Or and Not
 * built over the platform, Facebook, race and score conditions. The other is stepping frames and
 * watching what ConditionalActivity switches on and off and what ConditionalDestroy removes. Every
 * object comes from GameTest.Build, so fields such as conditions are set while it is inactive, and
 * it wakes with them. Each test calls StartGame first so that the services it asks for are
 * registered.
 */
using System.Collections.Generic;
using System.Linq;
using game.services;
using UnityEngine;
using Xunit;

public class ConditionTests : GameTest {
	private static AndCondition And(params Condition[] conditions) {
		return Build<AndCondition>("And", c => c.conditions = new List<Condition>(conditions));
	}

	private static OrCondition Or(params Condition[] conditions) {
		return Build<OrCondition>("Or", c => c.conditions = new List<Condition>(conditions));
	}

	private static NotCondition Not(Condition condition) {
		return Build<NotCondition>("Not", c => c.condition = condition);
	}

	private static OpponentTeamItemReference Opponent(string raceId) {
		var item = Build<OpponentTeamItem>("Opponent " + raceId, i => i.raceId = raceId);
		// The reference is built as a child of the item's object and points at that item.
		return Build<OpponentTeamItemReference>("Reference", r => r.opponentTeamItem = item, item.transform);
	}

	// The desktop keys help shows only while a race runs; a "new race" badge goes once the race is scored.
	[Fact]
	public void ConditionalActivityFollowsItsConditionAndConditionalDestroyFiresOnce() {
		StartGame();
		var race = ServiceRepository.GetService<RaceService>();
		var help = Build<ConditionalActivity>("Keys help", c => {
			c.condition = And(Build<RaceActiveCondition>("Race active"), Not(Build<TouchInputAvailableCondition>("Touch")));
			c.recursive = true;
			c.gameObject.AddComponent<BoxCollider>();
		});
		UILabel label = Build<UILabel>("Label", null, help.transform);
		// One frame lets the activity apply its condition; no race is running yet, so both the
		// child label (recursive) and the object's own collider are off.
		Frames(1);
		Assert.False(label.enabled || help.collider.enabled);
		race.PrepareRace();
		Frames(1);
		// PrepareRace alone already counts as an active race here.
		Assert.True(label.enabled && help.collider.enabled);
		race.StartRace();
		Frames(1);
		Assert.True(label.enabled);
		race.EndRace();
		Frames(1);
		Assert.False(label.enabled || help.collider.enabled);
		// The activity switches other components but itself stays enabled.
		Assert.True(help.enabled);

		ServiceRepository.GetService<ScoreService>().SetScore("3", 80f, "SKIPPER");
		// Race 3 was scored just above, so badge 3's Or passes through its second branch whatever
		// the Facebook state; race 4 has no score, so badge 4 stays.
		var scoredBadge = Build<ConditionalDestroy>("Badge 3", d => d.condition = Or(Build<FacebookConnectedCondition>("Connected"), Build<RaceScoreExistsCondition>("Scored", c => c.opponentTeamItemReference = Opponent("3"))));
		var unscoredBadge = Build<ConditionalDestroy>("Badge 4", d => d.condition = Build<RaceScoreExistsCondition>("Scored", c => c.opponentTeamItemReference = Opponent("4")));
		Frames(2);
		Assert.True(scoredBadge == null);
		Assert.True(unscoredBadge != null);
	}

	// The combinators' rules (an empty And passes, an empty Or fails), the platform and Facebook
	// conditions, and a ConditionalActivity that is not recursive leaving the children alone.
	[Fact]
	public void ConditionsCombineByTheirRules() {
		StartGame();
		EngineHost.platform = RuntimePlatform.Android;
		Condition touch = Build<TouchInputAvailableCondition>("Touch");
		// The platform is read when each condition wakes, not when Test runs: touch was built
		// under Android and still tests true although the platform is now WindowsPlayer.
		EngineHost.platform = RuntimePlatform.WindowsPlayer;
		Condition desktop = Build<TouchInputAvailableCondition>("Touch");
		Condition available = Build<FacebookAvailableCondition>("Available");
		Condition connected = Build<FacebookConnectedCondition>("Connected");
		Condition sso = Build<SSOFacebookAvailableCondition>("SSO");
		Assert.Equal("TFTFF", string.Concat(new[]{touch,desktop,available,connected,sso}.Select(c => c.Test() ? "T" : "F")));
		Assert.True(sso.GetComponent<FacebookAvailableCondition>() != null);
		Assert.True(And().Test());
		Assert.False(Or().Test());
		// touch, available and Not(connected) are all true, so the And passes; using connected
		// itself makes it fail.
		Assert.True(And(touch, available, Not(connected)).Test());
		Assert.False(And(touch, available, connected).Test());
		Assert.True(Or(connected, desktop, touch).Test());
		Assert.False(Or(connected, desktop, sso).Test());
		// Or(false, Not(true)) is false, so its Not passes.
		Assert.True(Not(Or(connected, Not(available))).Test());

		var activity = Build<ConditionalActivity>("Facebook only", c => c.condition = connected);
		UILabel own = activity.gameObject.AddComponent<UILabel>();
		UILabel child = Build<UILabel>("Child", null, activity.transform);
		Frames(1);
		// Without recursive, only the object's own label follows the false connected condition,
		// and the child label stays enabled.
		Assert.False(own.enabled);
		Assert.True(child.enabled);
	}
}
