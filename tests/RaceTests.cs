// Refereeing, penalties, the AI opponent and bonuses, then the
// checkpoint validation and geometry rules they rest on.
using System.Collections.Generic;
using System.Linq;
using game.services;
using UnityEngine;
using Xunit;

public class RaceTests : RaceSceneTest {
	[Fact]
	public void RefereeTimesTheCourseInOrderAndEndsTheRace() {
		BuildRace();
		var raceService = ServiceRepository.GetService<RaceService>();
		Sail(player, new Vector3(0, 0, -8));
		var data = Data(player);
		Assert.True(raceService.racePending);
		Assert.False(data.chronometer.started);
		Sail(player, new Vector3(0, 0, 2));
		Assert.True(raceService.raceStarted);
		Assert.True(data.chronometer.started);
		Assert.Same(gate, player.targetedCheckPoint);
		Assert.Equal(0, data.GetCheckPointTime(0));
		// the opponent crosses the start line and sails on
		for (int i = 0; i < 50 * 60 && opponent.targetedCheckPoint == start; i++) Frames(1);
		Assert.Same(gate, opponent.targetedCheckPoint);

		SailCourse(player);
		Assert.True(data.chronometer.stopped);
		Assert.Null(player.targetedCheckPoint);
		var times = data.chronometer.intermediateTimes;
		Assert.Equal(5, times.Count);
		for (int i = 1; i < 5; i++) Assert.True(times[i] > times[i - 1] + 0.5f);
		Assert.Equal(times[4], data.GetRaceTime());
		Frames(50);
		Assert.Equal(times[4], data.GetRaceTime());
		Assert.False(Data(opponent).chronometer.stopped);
		Assert.False(raceService.raceFinished);

		float opponentTime = Data(opponent).chronometer.GetCurrentTime();
		Frames(60);
		var opponentTimes = Data(opponent).chronometer.intermediateTimes;
		Assert.True(Data(opponent).chronometer.stopped);
		Assert.Equal(5, opponentTimes.Count);
		Assert.True(opponentTimes[4] > opponentTime + 2);
		Assert.Equal(opponentTimes[4], Data(opponent).chronometer.GetCurrentTime());
		Assert.True(raceService.raceFinished);
	}

	[Fact]
	public void HittingAMarkOrAStarboardBoatOnPortTackIsPenalised() {
		BuildRace();
		Frames(1);
		opponent.rigidbody.isKinematic = true;
		opponent.transform.position = new Vector3(30, 0, 40);
		opponent.transform.rotation = Quaternion.Euler(0, 270, 0);
		// into the pass-by buoy's mark: the terrain penalty time, once within 2 s, again after
		Sail(player, new Vector3(0, 0, -8), new Vector3(0, 0, 5), new Vector3(0, 0, 22.5f));
		var penalties = Data(player).penalties;
		Assert.Single(penalties);
		Assert.Contains("PENALTY\n+3.00", PlumeTexts());
		Sail(player, new Vector3(0, 0, 15), new Vector3(0, 0, 22.5f));
		Assert.Single(penalties);
		Frames(110);
		Sail(player, new Vector3(0, 0, 15), new Vector3(0, 0, 22.5f));
		Assert.Equal(2, penalties.Count);
		Assert.Equal(6, Data(player).GetTotalPenaltyTime());

		// the player on port tack (wind from its left) runs into the opponent on starboard tack
		Sail(player, new Vector3(20, 0, 40), new Vector3(30, 0, 40));
		Assert.Equal(3, penalties.Count);
		Assert.Same(opponent, penalties[2].hitObject);
		Assert.Equal(10, penalties[2].time);
		Assert.Contains("PENALTY\n+10.00", PlumeTexts());
		// both on port tack: the windward boat (the player) running into the leeward one is penalised
		Sail(player, new Vector3(20, 0, 48));
		opponent.transform.rotation = Quaternion.Euler(0, 90, 0);
		Frames(110);
		Sail(player, new Vector3(30, 0, 42));
		Assert.Equal(4, penalties.Count);
		Assert.Same(opponent, penalties[3].hitObject);
		Assert.Empty(Data(opponent).penalties);
	}

	[Fact]
	public void AIOpponentSailsTheCourseAndStops() {
		BuildRace();
		Frames(1);
		player.rigidbody.isKinematic = true;
		player.transform.position = new Vector3(-200, 0, 0);
		var data = Data(opponent);
		for (int i = 0; i < 50 * 300 && !data.chronometer.stopped; i++) Frames(1);
		Assert.True(data.chronometer.stopped);
		Assert.Equal(5, data.chronometer.intermediateTimes.Count);
		Frames(50 * 10);
		Assert.True(opponent.rigidbody.velocity.magnitude < 0.5f);
		Assert.True(new game.ai.behaviour.sailing.StopBoatBehaviour(opponent.GetComponent<AISkipper>()).Update());
		Assert.True(Vector3.Dot(opponent.transform.forward, -wind.transform.forward) > 0.98f);
	}

	[Fact]
	public void AIOpponentGivesWayToAPlayerWithRightOfWayOnly() {
		BuildRace();
		Frames(1);
		player.rigidbody.isKinematic = true;
		// to the gate on starboard tack (heading -x), it holds its course at the player standing 11 m ahead on port tack
		Cross(-1, 45);
		var heading = opponent.transform.forward;
		Frames(50 * 4);
		Assert.True(Vector3.Angle(heading, opponent.transform.forward) < 20);
		// on port tack, it keeps clear of the player standing 11 m ahead on starboard tack and goes through the gate
		Cross(1, 270);
		for (int i = 0; i < 50 * 40 && opponent.targetedCheckPoint == gate; i++) Frames(1);
		Assert.Same(passBy, opponent.targetedCheckPoint);
		Assert.DoesNotContain(Data(opponent).penalties, p => p.hitObject == player);
	}

	// Once the opponent sails to the gate on the tack that heads it toward x's sign, parks the player 11 m ahead of it.
	void Cross(float sign, float playerHeading) {
		player.transform.position = new Vector3(-200, 0, 0);
		for (int i = 0; i < 50 * 60 && (opponent.targetedCheckPoint != gate || opponent.transform.forward.x * sign < 0.5f); i++) Frames(1);
		player.transform.position = opponent.transform.position + opponent.transform.forward * 11;
		player.transform.rotation = Quaternion.Euler(0, playerHeading, 0);
	}

	[Fact]
	public void CollectedBonusCountsOnceForTheCollectingBoat() {
		BuildRace();
		// the bow's own collider, a child of the boat, reaches the bonus first
		player.stem.AddComponent<BoxCollider>();
		Sail(player, new Vector3(3, 0, -8), new Vector3(3, 0, 35), new Vector3(3, 0, 20), new Vector3(3, 0, 35));
		Assert.Equal(1, collectibles.totalCollectableObjectCount);
		Assert.Equal(1, collectibles.GetCollectedObjectCount(player));
		Assert.Equal(-5, collectibles.GetCollectedAmount(player));
		Assert.Equal(0, collectibles.GetCollectedObjectCount(opponent));
		Assert.Equal(new List<string> { "BONUS\n-5.00" }, PlumeTexts());
	}

	// Feeds the checkpoint's validator with the path, half a metre at a time; true once it validates.
	static bool Validates(CheckPoint checkPoint, params float[] xz) {
		var validator = checkPoint.CreateValidator();
		for (int i = 2; i < xz.Length; i += 2) {
			Vector3 from = new Vector3(xz[i - 2], 0, xz[i - 1]), to = new Vector3(xz[i], 0, xz[i + 1]);
			for (float d = 0; d < Vector3.Distance(from, to); d += 0.5f) {
				validator.MonitorPosition(Vector3.MoveTowards(from, to, d));
				if (validator.IsCheckPointValidated()) return true;
			}
		}
		validator.MonitorPosition(new Vector3(xz[xz.Length - 2], 0, xz[xz.Length - 1]));
		return validator.IsCheckPointValidated();
	}

	// The angle (degrees, counter-clockwise seen from above) the path sweeps around the mark.
	static float Sweep(Mark mark, float[] xz) {
		float sweep = 0, previous = 0;
		for (int i = 0; i < xz.Length; i += 2) {
			float angle = Mathf.Atan2(xz[i + 1] - mark.transform.position.z, xz[i] - mark.transform.position.x) * Mathf.Rad2Deg;
			if (i > 0) sweep += Mathf.DeltaAngle(previous, angle);
			previous = angle;
		}
		return sweep;
	}

	[Fact]
	public void CheckPointsValidateOnlyTheirAllowedWayRoundWhichIsTheirMarksWinding() {
		BuildRace();
		float[] up = { 0, -5, 0, 5 }, down = { 0, 5, 0, -5 }, outside = { 15, -5, 15, 5 };
		float[] exitLeft = { 0, 50, 0, 70, -15, 70, -15, 50 }, exitRight = { 0, 50, 0, 70, 15, 70, 15, 50 };
		float[] enterLeft = { -15, 50, -15, 70, 0, 70, 0, 50 }, straight = { 0, 50, 0, 70 };
		float[] passPort = { -5, 40, -5, 10 }, passStarboard = { 5, 40, 5, 10 }, passBack = { -5, 10, -5, 40 };
		float[] roundPort = { -5, -10, -5, -32, 5, -32, 5, -10 }, roundStarboard = { 5, -10, 5, -32, -5, -32, -5, -10 };
		float[] roundHesitating = { -5, -10, -5, -32, 5, -32, -5, -32, 5, -32, 5, -10 };
		var cases = new List<(CheckPoint, float[], bool)> {
			(start, up, true), (start, down, false), (start, outside, false),
			(gate, exitLeft, true), (gate, exitRight, true), (gate, enterLeft, false), (gate, straight, false),
			(passBy, passPort, true), (passBy, passStarboard, false), (passBy, passBack, false),
			(turnAround, roundPort, true), (turnAround, roundHesitating, true), (turnAround, roundStarboard, false) };
		foreach (var (checkPoint, path, valid) in cases) {
			Assert.True(valid == Validates(checkPoint, path), checkPoint.name + " " + string.Join(",", path));
			foreach (var mark in checkPoint.marks) {
				if (valid && Mathf.Abs(Sweep(mark, path)) > 20) {
					Assert.Equal(Sweep(mark, path) > 0 ? geometry.Winding.CounterClockwise : geometry.Winding.Clockwise, checkPoint.GetMarkWinding(mark));
				}
			}
		}
		gate.allowedDirection = Gate.AllowedDirection.EnterIn;
		passBy.allowedDirection = turnAround.allowedDirection = Buoy.AllowedDirection.Backward;
		Assert.True(Validates(gate, enterLeft));
		Assert.False(Validates(gate, exitLeft));
		Assert.True(Validates(passBy, passBack));
		Assert.False(Validates(passBy, passPort));
		Assert.True(Validates(turnAround, roundStarboard));
		Assert.False(Validates(turnAround, roundPort));
		Assert.Equal(geometry.Winding.Clockwise, gate.GetMarkWinding(gate.leftMark));
		Assert.Equal(geometry.Winding.Clockwise, passBy.GetMarkWinding(passBy.mark));
	}

	[Fact]
	public void SegmentsAndRaysIntersectOnlyWithinTheirExtent() {
		Vector2 point;
		Assert.True(utils.MathHelper.SegmentIntersec(Vector2.zero, new Vector2(2, 0), new Vector2(1, -1), new Vector2(0, 2), out point));
		Assert.Equal(new Vector2(1, 0), point);
		Assert.False(utils.MathHelper.SegmentIntersec(Vector2.zero, new Vector2(2, 0), new Vector2(3, -1), new Vector2(0, 2), out point));
		Assert.False(utils.MathHelper.SegmentIntersec(Vector2.zero, new Vector2(2, 0), new Vector2(1, 1), new Vector2(0, 2), out point));
		Assert.False(utils.MathHelper.SegmentIntersec(Vector2.zero, new Vector2(2, 0), new Vector2(0, 1), new Vector2(2, 0), out point));
		Assert.True(utils.MathHelper.VectorsIntersect(Vector2.zero, Vector2.right, new Vector2(5, -5), Vector2.up, out point));
		Assert.Equal(new Vector2(5, 0), point);
		Assert.False(utils.MathHelper.VectorsIntersect(Vector2.zero, Vector2.right, new Vector2(5, -5), Vector2.down, out point));
		Assert.False(utils.MathHelper.VectorsIntersect(Vector2.zero, Vector2.right, new Vector2(-5, -5), Vector2.up, out point));
	}

	// An arrow's heads and stroke join into one strip whose triangles all face one way, none spanning two parts;
	// an arc of any step has a texture coordinate for each vertex and ends at its end.
	[Fact]
	public void ShapesJoinIntoOneStripFacingOneWayAndArcsOfAnyStepEndAtTheirEnd() {
		var strip = utils.GeometryHelper.CreateLineArrow(0.2f, Vector3.zero, new Vector3(0, 0, 4), Vector3.up, geometry.vector.Arrow.Location.Both).CreateTriangleStrip();
		var facings = new List<float>();
		for (int i = 0; i + 2 < strip.Length; i++) {
			float facing = Vector3.Cross(strip[i + 1] - strip[i], strip[i + 2] - strip[i]).y * (i % 2 == 0 ? 1 : -1);
			if (Mathf.Abs(facing) > 1e-6f) facings.Add(Mathf.Sign(facing));
		}
		Assert.Equal(new[] { 3 + 2 + 3, 1 }, new[] { facings.Count, facings.Distinct().Count() });

		Vector3 end = Quaternion.AngleAxis(-100, Vector3.up) * Vector3.right;
		var arc = new geometry.vector.Arc(Vector3.right, end, 100 * Mathf.Deg2Rad, Vector3.up, 0.2f, 40 * Mathf.Deg2Rad);
		strip = arc.CreateTriangleStrip();
		Assert.Equal(arc.CreateUVs().Length, strip.Length);
		Assert.True(Vector3.Distance(end, (strip[strip.Length - 1] + strip[strip.Length - 2]) / 2) < 1e-4f);
	}
}
