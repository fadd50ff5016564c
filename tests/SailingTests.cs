// Steering and sailing, and the polar they rest on.
using UnityEngine;
using Xunit;

public class SailingTests : RaceSceneTest {
	[Fact]
	public void ArrowKeysAndTouchDragSteerTheRudderAndTheWheel() {
		BuildRace();
		EngineHost.BindAxis("Horizontal - keyboard", KeyCode.LeftArrow, KeyCode.RightArrow);
		var root = Build<UIRoot>("HUD root");
		// Assigned inside the build callback so that the test can reach the pivot and its hidden
		// sprite after the wheel is built.
		GameObject pivot = null;
		var wheel = Build<SteeringControl>("Steering wheel", w => {
			w.maxAngle = 90;
			w.pivotPoint = pivot = new GameObject("Pivot");
			pivot.transform.parent = w.transform;
			pivot.AddComponent<UISprite>().enabled = false;
		}, root.transform);
		var sprite = pivot.GetComponent<UISprite>();
		var rudder = player.sailBoat.rudder;
		Frames(100);
		float heading = player.transform.rotation.eulerAngles.y;

		EngineHost.SetKey(KeyCode.RightArrow, true);
		Frames(1);
		float speed = player.rigidbody.velocity.magnitude;
		Assert.True(speed > 1);
		Assert.Equal(rudder.maxAngle.Evaluate(speed), rudder.angle, 3);
		Assert.True(rudder.angle < 44);
		Assert.True(sprite.enabled);
		// 270 is -90 taken modulo 360, so a full right turn rotates the pivot by the wheel's whole
		// maxAngle of 90.
		Assert.Equal(270, pivot.transform.localRotation.eulerAngles.z, 1);
		Frames(100);
		// DeltaAngle gives the signed shortest difference, so a result above 20 means the heading
		// turned to starboard by more than 20 degrees.
		Assert.True(Mathf.DeltaAngle(heading, player.transform.rotation.eulerAngles.y) > 20);
		EngineHost.SetKey(KeyCode.RightArrow, false);
		Frames(2);
		Assert.Equal(0, rudder.angle);
		Assert.False(sprite.enabled);
		Assert.Equal(Quaternion.identity, pivot.transform.localRotation);

		EngineHost.platform = RuntimePlatform.Android;
		EngineHost.SetTouches(new Touch { position = new Vector2(256, 192), phase = TouchPhase.Began });
		Frames(1);
		Assert.True(sprite.enabled);
		// A touch at (256, 192) places the wheel at the negated position (-256, -192).
		Assert.Equal(new Vector3(-256, -192, 0), wheel.transform.localPosition);
		EngineHost.SetTouches(new Touch { position = new Vector2(256 + 512, 192), phase = TouchPhase.Moved });
		Frames(1);
		// Dragging 512 pixels to the right gives half of the rudder limit at the current speed.
		Assert.Equal(0.5f * rudder.maxAngle.Evaluate(player.rigidbody.velocity.magnitude), rudder.angle, 3);
		EngineHost.SetTouches(new Touch { position = new Vector2(256 + 512, 192), phase = TouchPhase.Ended });
		Frames(100);
		Assert.Equal(0, rudder.angle);
		Assert.False(sprite.enabled);
	}

	[Fact]
	public void BoatsDriveAtThePolarSpeedForTheirWindAngleAndTheWindSpeed() {
		BuildRace();
		opponent.GetComponent<AISkipper>().enabled = false;
		Frames(1);
		player.transform.rotation = Quaternion.Euler(0, 105, 0);
		opponent.transform.rotation = Quaternion.identity;
		Frames(250);
		float reach = player.rigidbody.velocity.magnitude;
		Assert.Equal(105, player.apparentWindAngle, 1);
		// At this angle the ideal speed matches the polar's maximum knot speed converted to metres
		// per second.
		Assert.Equal(utils.MathHelper.KnotsToMetersPerSecond(player.polar.GetMaxKnotSpeed()), player.idealSpeed, 3);
		Assert.True(reach > 0.75f * player.idealSpeed);
		Assert.True(opponent.rigidbody.velocity.magnitude < 0.1f * reach);
		wind.baseSpeed = 30;
		Frames(1000);
		Assert.Equal(30, wind.speed, 3);
		Assert.True(player.rigidbody.velocity.magnitude > 1.4f * reach);
		// the direction varies within its bias about the base direction, period after period
		wind.maxDirectionBias = new Vector3(0, 30, 0);
		wind.directionChangePeriod = 1;
		float widest = 0;
		// Over 1500 frames this keeps the widest angle between the wind and its base direction,
		// -z.
		for (int i = 0; i < 50 * 30; i++, Frames(1)) widest = Mathf.Max(widest, Vector3.Angle(wind.transform.forward, -Vector3.forward));
		// The lower bound of 10 shows the direction really moved, and the upper bound keeps it
		// within the 30-degree bias.
		Assert.InRange(widest, 10, 30.01f);
	}

	[Fact]
	public void PolarInterpolatesItsTableSymmetricallyAndFindsItsBestAngles() {
		var polar = Build<Polar>("Polar", p => p.Reset());
		// 102.5 / 5 = 20.5, so the table holds one entry every 5 degrees and this angle falls
		// halfway between entries 20 (100) and 21 (105).
		Assert.Equal((polar.knotSpeeds[20] + polar.knotSpeeds[21]) / 2, polar.GetKnotSpeed(102.5f), 4);
		Assert.Equal(polar.GetKnotSpeed(100), polar.GetKnotSpeed(-100), 4);
		// 260 is 360 - 100 and 460 is 100 + 360, so both fold back onto 100 degrees.
		Assert.Equal(polar.GetKnotSpeed(100), polar.GetKnotSpeed(260), 4);
		Assert.Equal(polar.GetKnotSpeed(100), polar.GetKnotSpeed(460), 4);
		Assert.Equal(polar.knotSpeeds[36], polar.GetKnotSpeed(180), 4);
		Assert.Equal(0, polar.GetKnotSpeed(0));
		// Velocity made good: the speed times |cos| of the wind angle, i.e. progress straight up
		// or down wind.
		System.Func<float, float> vmg = a => polar.GetKnotSpeed(a) * Mathf.Abs(Mathf.Cos(a * Mathf.Deg2Rad));
		Assert.Equal(vmg(polar.optimalTackAngle), polar.optimalTackSpeed, 4);
		Assert.Equal(vmg(polar.optimalGybeAngle), polar.optimalGybeSpeed, 4);
		foreach (float d in new[] { -5f, 5f }) {
			// Both optimal angles are local maxima, and 5 degrees to either side gives less.
			Assert.True(vmg(polar.optimalTackAngle + d) < polar.optimalTackSpeed);
			Assert.True(vmg(polar.optimalGybeAngle + d) < polar.optimalGybeSpeed);
		}
	}
}
