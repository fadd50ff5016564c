/*
 * Drives a boat toward the speed given by its polar at the current apparent wind angle, scaled by
 * the wind speed. Each physics step pushes the rigidbody along its forward axis to close the gap.
 * Awake caches the spawn pose, which Start restores with zero velocity. The latest ideal speed and
 * angle are exposed for other components to read.
 */
using game.race.sailing;
using UnityEngine;
using utils;

[RequireComponent(
	typeof(Polar),
	typeof(Rudder),
	typeof(Rigidbody))]
public class Competitor : MonoBehaviour {
	/// <summary>
	/// Name to be displayed.
	/// </summary>
	[HideInInspector]
	public string officialName;

	/// <summary>
	/// Logo to be displayed.
	/// </summary>
    [HideInInspector]
    public UIAtlas.Sprite logo;

    public GameObject stem;

    public LayerMask raycastMask;

	[HideInInspector]
    public CheckPoint targetedCheckPoint;

    public float accelerationDuration = 2f;

    float _idealSpeed;

    float _apparentWindAngle;

	Polar _polar;

	SailBoat _sailBoat;

    Vector3 _startPosition;

    Quaternion _startRotation;

	public float idealSpeed {
		get {
			return _idealSpeed;
		}
	}

	public float apparentWindAngle {
		get {
			return _apparentWindAngle;
		}
	}

	public Polar polar {
		get {
			return _polar;
		}
	}

	public SailBoat sailBoat {
		get {
			return _sailBoat;
		}
	}

	void OnDrawGizmos() {
		Gizmos.DrawIcon(gameObject.GetGizmoLocation(), "boat_b.png");
	}

    void Awake() {
		_polar = GetComponent<Polar>();
        _startPosition = transform.position;
        _startRotation = transform.rotation;
		_sailBoat = new SailBoat(this);
    }

	void Start() {
		transform.position = _startPosition;
		transform.rotation = _startRotation;
		rigidbody.velocity = Vector3.zero;
	}

	void FixedUpdate() {
        _idealSpeed = GetIdealSpeed();
		var gamePlaySpeedFactor = GameManager.instance.gamePlaySpeedFactor;
		var targetSpeed = _idealSpeed* gamePlaySpeedFactor;
        // Closes the gap between target and current forward speed over accelerationDuration; for
        // example, target 6, current 2 and duration 2 give 2 m/s², multiplied by mass into a
        // force.
        var acceleration = (targetSpeed - Vector3.Dot(rigidbody.velocity, rigidbody.transform.forward)) / accelerationDuration;
        rigidbody.AddForce(transform.forward * acceleration * rigidbody.mass);
    }

    float GetIdealSpeed() {
        // Also stores the angle as a side effect, which is read through apparentWindAngle.
        _apparentWindAngle = GetApparentWindAngle();
		var knotSpeed = _polar.GetKnotSpeed(_apparentWindAngle);
        // Polar speeds scale linearly with the ratio of actual wind speed to the polar's reference
        // speed.
        var speed = MathHelper.KnotsToMetersPerSecond(knotSpeed) * GameManager.instance.wind.speed / _polar.referenceApparentWindKnotSpeed;
		return speed;
    }

    float GetApparentWindAngle() {
        var perpendicular = Vector3.Cross(transform.up, GameManager.instance.wind.transform.forward).normalized;
        var right = Vector3.Cross(perpendicular, transform.up).normalized;
		// Vector3.Angle is unsigned, so the result lies in 0 to 180 degrees and is the same on
		// either side of the boat.
		return Vector3.Angle(-transform.forward, right);
    }
}
