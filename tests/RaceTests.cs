using System.Linq;
using game.race;
using game.services;
using UnityEngine;
using Xunit;

public class RaceTests : RaceSceneTest {
	[Fact]
	public void AIOpponentSailsTheCourseAndStops() {
		BuildRace();
		Frames(1);
		player.rigidbody.isKinematic = true;
		player.transform.position = new Vector3(-200, 0, 0);
		var data = Data(opponent);
		int frames = 0;
		CheckPoint last = null;
		while (!data.chronometer.stopped && frames < 50 * 300) {
			Frames(1); frames++;
			if (opponent.targetedCheckPoint != last) { last = opponent.targetedCheckPoint; System.Console.WriteLine(frames * 0.02f + " -> " + last); }
			if (false) System.Console.WriteLine(frames * 0.02f + " " + opponent.transform.position + " v=" + opponent.rigidbody.velocity.magnitude);
		}
		System.Console.WriteLine("finished after " + frames * 0.02f + " s " + string.Join(",", data.chronometer.intermediateTimes));
		{ var bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		  object b = typeof(AISkipper).GetField("_behaviour", bf).GetValue(opponent.GetComponent<AISkipper>());
		  for (int d = 0; d < 6 && b != null; d++) { System.Console.WriteLine("B " + b.GetType().Name); var f = b.GetType().GetField("_currentAIBehaviour", bf) ?? b.GetType().GetField("_behaviour", bf) ?? b.GetType().GetField("_delegateBehaviour", bf); if (f == null) break; var idx = b.GetType().GetField("_currentBehaviourIndex", bf); if (idx != null) System.Console.WriteLine("  idx " + idx.GetValue(b)); b = f.GetValue(b); } }
		for (int i = 0; i < 3; i++) { Frames(50); System.Console.WriteLine(opponent.transform.forward + " v=" + opponent.rigidbody.velocity.magnitude + " rudder=" + opponent.sailBoat.rudder.angle + " av=" + opponent.rigidbody.angularVelocity); }
		Assert.True(data.chronometer.stopped);
	}
}
