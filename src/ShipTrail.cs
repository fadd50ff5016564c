/*
 * Each frame, maps the competitor's speed through a curve to the trail's alpha, clamped to 0–1
 * against curve values outside that range.
 */
using UnityEngine;

[RequireComponent(typeof(ImprovedTrail))]
public class ShipTrail : MonoBehaviour {
	public Competitor competitor;
	public AnimationCurve speedBasedVisibility;
	private ImprovedTrail _trail;
	
	void Awake() {
		_trail = GetComponent<ImprovedTrail>();
	}

	void Update() {
		float speed = competitor.rigidbody.velocity.magnitude;
		
		float trailAlpha = speedBasedVisibility.Evaluate(speed);
		
		// update the alpha of the trail
		_trail.alpha = Mathf.Clamp01(trailAlpha);
	}
}
