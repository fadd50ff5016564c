/*
 * Turns player steering into a rudder angle and positions the wind indicator above the boat. While
 * the race service has enabled input, each LateUpdate scales touch or keyboard input in -1..1 by
 * the rudder's speed-dependent maximum angle. Steering start, change and stop are raised as events
 * carrying the touch position, or null for keyboard. Touch input accumulates from horizontal drags
 * and, after release, decays to zero following a delay. The wind indicator also receives an
 * optimality score built from the apparent wind angle and the direction of the target.
 */
using game.race;
using game.race.sailing;
using UnityEngine;
using utils;
using game.services;
using System;

[RequireComponent(typeof(Competitor))]
public class Player : MonoBehaviour {
	const float DISTANCE_BETWEEN_WIND_AND_BOAT = .15f;

	/*
	 * Parameters
	 */
	public float touchInputSensitivity = 1;
	public float touchInputGravity = 1;
	public float touchInputGravityDelay = 1;

	public event Action<Player, Vector2?> steeringStartedEvent;

	public event Action<Player, Vector2?, float> steeringChangedEvent;

	public event Action<Player, Vector2?> steeringStoppedEvent;


	Competitor _competitor;

    float _touchInput;

	bool _decreaseTouchInput;

    float _decreaseTouchInputDelay;

    bool _userInputEnabled;

    float _windDisplayDisplacement;

	Vector2 _previousTouchPosition;

	public Competitor competitor {
		get {
			return _competitor;
		}
	}

	public SailBoat sailBoat {
		get {
			return _competitor == null ? null : _competitor.sailBoat;
		}
	}

	void Awake() {
        // Input stays disabled until the race is pending and is turned off again when it finishes;
        // OnDestroy removes these handlers from the service.
        ServiceRepository.GetService<RaceService>().racePendingEvent += EnableUserInput;
        ServiceRepository.GetService<RaceService>().raceFinishedEvent += DisableUserInput;
		Input.multiTouchEnabled = false;
		_competitor = GetComponent<Competitor>();
        var bounds = gameObject.GetDeepRendererBounds();
        // Places the wind indicator at the full height of the boat's renderers plus a small gap.
        _windDisplayDisplacement = bounds.size.y + DISTANCE_BETWEEN_WIND_AND_BOAT;
    }

	void OnDestroy() {
        ServiceRepository.GetService<RaceService>().racePendingEvent -= EnableUserInput;
        ServiceRepository.GetService<RaceService>().raceFinishedEvent -= DisableUserInput;
	}

	void LateUpdate() {
        // The wind display keeps updating even while input is disabled.
        if (_userInputEnabled) UpdateInput();
        UpdateWind();
	}

	void UpdateInput() {
		float input = 0;
		// Touch takes precedence; on a platform with neither, input stays 0 and the rudder is
		// centred.
		if (HasTouch()) {
			input = GetTouchInput();
		} else if (HasKeyboard()) {
			input = GetKeyboardInput();
		}

		var speed = _competitor.rigidbody.velocity.magnitude;
		var rudderAngle = sailBoat.rudder.angle;
		var maxRudderAngle = sailBoat.rudder.maxAngle.Evaluate(speed);
		// For example, a max of 30 degrees at this speed and input 0.5 give 15 degrees.
		var desiredRudderAngle = maxRudderAngle * input;
		sailBoat.rudder.angle = desiredRudderAngle;

		// The change event fires only when the angle actually moved this frame.
		if (!Mathf.Approximately(rudderAngle, desiredRudderAngle)) {
			if (steeringChangedEvent != null) {
				if (Input.touchCount > 0) {
					steeringChangedEvent(this, Input.GetTouch(0).position, maxRudderAngle);
				} else {
					steeringChangedEvent(this, null, maxRudderAngle);
				}
			}
		}
	}

	void UpdateWind() {
		var wind = GameManager.instance.wind;
		var polar = _competitor.polar;
		var angle = _competitor.apparentWindAngle;

		// Optimality

		// compute note from performance rate : difference between the user's vmc and the ideal speed
		var optimal = Mathf.Abs(angle) < 90;
		var optimalSpeed = MathHelper.KnotsToMetersPerSecond(optimal ? polar.optimalTackSpeed : polar.optimalGybeSpeed);
		// Undoes the wind scaling, giving the speed the boat would have at the polar's reference
		// wind.
		var virtualSpeed = _competitor.idealSpeed * polar.referenceApparentWindKnotSpeed / wind.speed;

		// cos traduit juste le fait que la détection chronometrique se fait juste sur une projection en Z
		// copie en rad
		var sogOptimalAngleRad = angle * Mathf.PI / 180;

		// find direction of target vs wind direction
		var position = transform.position;
		var targetPosition = competitor.targetedCheckPoint != null ? competitor.targetedCheckPoint.transform.position : position;
		// True when the target lies against the wind's forward direction.
		bool ahead = Vector3.Dot(targetPosition - position, wind.transform.forward) < 0;

		float optimality;

		if (optimal == ahead) {
			// Speed projected on the wind axis relative to the optimum; for example, virtual 4,
			// angle 60 and optimum 4 give 4 × 0.5 / 4 = 0.5.
			optimality = virtualSpeed * Mathf.Abs(Mathf.Cos(sogOptimalAngleRad)) / optimalSpeed;
		} else {
			optimality = 0;
		}

		// Any angle of 90 or more reaches this branch, so the ahead test only affects upwind
		// sailing.
		if (!optimal || Mathf.Abs(angle) > polar.optimalTackAngle) {
			optimality = 1;
		}

		// Squaring sharpens the score, so 0.5 becomes 0.25.
		wind.SetOptimality(optimality * optimality);

		// Wind

		wind.transform.position = transform.position + _windDisplayDisplacement* transform.up;
	}

	bool HasKeyboard() {
		var platform = Application.platform;
		return platform == RuntimePlatform.OSXWebPlayer ||
			platform == RuntimePlatform.WindowsWebPlayer ||
			platform == RuntimePlatform.LinuxPlayer ||
			platform == RuntimePlatform.OSXPlayer ||
			platform == RuntimePlatform.WindowsPlayer ||
			platform == RuntimePlatform.FlashPlayer ||
			platform == RuntimePlatform.OSXDashboardPlayer ||
			Application.isEditor;
	}

	float GetKeyboardInput() {
		if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow)) {
			if (steeringStartedEvent != null) {
				steeringStartedEvent(this, null);
			}
		}
		if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.RightArrow)) {
			if (steeringStoppedEvent != null) {
				steeringStoppedEvent(this, null);
			}
		}
		return Mathf.Clamp(Input.GetAxis("Horizontal - keyboard"), -1, 1);
	}

	bool HasTouch() {
		var platform = Application.platform;
		return platform == RuntimePlatform.Android ||
			platform == RuntimePlatform.IPhonePlayer;
	}

	/// <summary>
	/// The steps run in phase order: a Began touch records the anchor, Moved adds drag, and Ended
	/// or Canceled starts the decay.
	/// </summary>
	float GetTouchInput() {
		if (Input.touchCount > 0) {
			var touch = Input.GetTouch(0);
			DetectIncreaseTouchInputStart(touch);
			IncreaseTouchInput(touch);
			DetectDecreaseTouchInputStart(touch);
		}

		if (_decreaseTouchInput) {
			DecreaseTouchInput();
		}

		return Mathf.Clamp(_touchInput, -1, 1);
	}

	void DetectIncreaseTouchInputStart(Touch touch) {
		var increaseInput = touch.phase == TouchPhase.Began;
		if (increaseInput) {
			_previousTouchPosition = touch.position;
			if (steeringStartedEvent != null) {
				steeringStartedEvent(this, touch.position);
			}
		}
	}

	void IncreaseTouchInput(Touch touch) {
		if (touch.phase == TouchPhase.Moved) {
			var dx = touch.position.x - _previousTouchPosition.x;
			// With sensitivity 1, dragging across the full screen width changes input by 1.
			var dtouchInput = touchInputSensitivity * dx / Screen.width;
			_touchInput = Mathf.Clamp(_touchInput + dtouchInput, -1, 1);
			_previousTouchPosition = touch.position;
		}
	}

	void DetectDecreaseTouchInputStart(Touch touch) {
		// Recomputed on every touched frame, so a new touch stops a decay already in progress.
		_decreaseTouchInput = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
		if (_decreaseTouchInput) {
			_decreaseTouchInputDelay = touchInputGravityDelay;
			if (steeringStoppedEvent != null) {
				steeringStoppedEvent(this, touch.position);
			}
		}
	}

	void DecreaseTouchInput() {
		var dt = Time.deltaTime;
		// Decay waits touchInputGravityDelay seconds first; the overshoot of the delay becomes
		// this frame's decay time.
		var useFullDeltaTime = _decreaseTouchInputDelay > 0;
		if (useFullDeltaTime) {
			_decreaseTouchInputDelay -= dt;
			if (_decreaseTouchInputDelay <= 0) {
				// For example, 0.1 s of delay left and a 0.3 s frame leave 0.2 s of decay.
				dt = -_decreaseTouchInputDelay;
				useFullDeltaTime = false;
			}
		}
		if (!useFullDeltaTime) {
			if (_touchInput > 0) {
				// With gravity 1, an input of 0.6 returns to zero in 0.6 seconds.
				_touchInput = Mathf.Max(0, _touchInput - touchInputGravity * dt);
			} else if (_touchInput < 0) {
				_touchInput = Mathf.Min(0, _touchInput + touchInputGravity * dt);
			} else {
				// The decay ends only once the input has settled at exactly zero.
				_decreaseTouchInput = false;
			}
		}
	}

    void EnableUserInput() {
        _userInputEnabled = true;
    }

    void DisableUserInput() {
        _userInputEnabled = false;
    }

	void OnDrawGizmos() {
		// sailBoat is null until Awake has found the competitor.
		if (sailBoat == null) return;

		var extents = sailBoat.bounds.extents;

		Vector3 rudderOrientation = (sailBoat.transform.rotation * Vector3.back).normalized;
		var rudderPosition = sailBoat.transform.position + rudderOrientation * extents.z;

		// The rudder angle is negated to turn the stern direction into the steering arrow.
		var rudderYaw = Quaternion.AngleAxis(-sailBoat.rudder.angle, sailBoat.transform.up);
		var steeringDirection = rudderPosition + 2 * (rudderYaw * rudderOrientation);

		DebugHelper.color = new Color(1f, .5f, 0f);
		DebugHelper.DrawCircle(rudderPosition, .5f, sailBoat.transform.up);
		DebugHelper.DrawArrow(rudderPosition, steeringDirection, sailBoat.transform.up);
	}
}
