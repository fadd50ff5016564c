/*
 * Shows an on-screen steering wheel that follows the player's steering events. When steering
 * starts, the wheel moves to the touch position converted to UI units, or to its default spot for
 * keyboard, and its widgets fade in. Changes rotate the pivot in proportion to the rudder angle.
 * After steering stops, Update waits for the rudder to return to zero, then fades the wheel out
 * and recentres it.
 */
using UnityEngine;
using utils;

public class SteeringControl : MonoBehaviour {
	public GameObject pivotPoint;
	public float maxAngle;
	public float showDuration;
	public float hideDuration;
	public float minDistanceForPositionUpdate;

    UIWidget[] _widgets;
	Vector2 _defaultLocation;
	bool _waitForNeutralSteering;

	Vector2 _uiScreenSize;

	bool _hidden;

	void Awake() {
		_defaultLocation = transform.localPosition;
		var uiRoot = gameObject.GetComponentInParents<UIRoot>();
		// UI width follows the screen aspect; for example, an active height of 768 on 1920x1080
		// gives about 1365 by 768.
		_uiScreenSize = new Vector2(uiRoot.activeHeight * Screen.width / Screen.height, uiRoot.activeHeight);
	}
	
	void Start() {
        _widgets = GetComponentsInChildren<UIWidget>();
		var player = GameManager.instance.player;
		player.steeringStartedEvent += OnSteeringStarted;
		player.steeringChangedEvent += OnSteeringChanged;
		player.steeringStoppedEvent += OnSteeringStopped;
	}

	void OnDestroy() {
		var player = GameManager.instance.player;
		player.steeringStartedEvent -= OnSteeringStarted;
		player.steeringChangedEvent -= OnSteeringChanged;
		player.steeringStoppedEvent -= OnSteeringStopped;
	}

	void Update() {
		if (_waitForNeutralSteering) {
			var player = GameManager.instance.player;
			if (Mathf.Approximately(0, player.sailBoat.rudder.angle)) {
				_waitForNeutralSteering = false;
				SetWidgetsVisible(false);
				pivotPoint.transform.localRotation = Quaternion.identity;
			}
		}
	}

	void OnSteeringStarted(Player player, Vector2? location) {
		var steeringWheelLocation = GetSteeringWheelLocation(location);
		var currentSteeringWheelLocation = (Vector2)transform.localPosition;
		var distance = (steeringWheelLocation - currentSteeringWheelLocation).magnitude;
		// A visible wheel ignores small moves, and a hidden one always jumps to the new spot.
		if (_hidden || distance >= minDistanceForPositionUpdate) {
			transform.localPosition = new Vector3(steeringWheelLocation.x, steeringWheelLocation.y, transform.localPosition.z);
		}
        SetWidgetsVisible(true);
		_waitForNeutralSteering = false;
	}

	void OnSteeringChanged(Player player, Vector2? location, float maxRudderAngle) {
		// For example, maxAngle 90, rudder 15 and max rudder 30 give 45 degrees, negated for the
		// pivot's rotation.
		var angle = maxAngle * player.sailBoat.rudder.angle / maxRudderAngle;
        pivotPoint.transform.localRotation = Quaternion.Euler(0, 0, -angle);
	}

	void OnSteeringStopped(Player player, Vector2? location) {
		_waitForNeutralSteering = true;
	}

	void SetWidgetsVisible(bool visible) {
		for (int i = 0; i < _widgets.Length; i++) {
			SetWidgetVisible(_widgets[i], visible);
		}
	}

	void SetWidgetVisible(UIWidget widget, bool visible) {
		var tweenAlpha = widget.GetComponent<TweenAlpha>();
		if (tweenAlpha != null) {
			/*
			 * Fades in/out the widget.
			 * 
			 * Actually, the line 'tweenAlpha.alpha = visible ? 1 : 0;' should be sufficient, but
			 * NGUI seems to not handle correctly temporary alpha tweening when receiving new events
			 * if the TweenAlpha is already playing forward or backward (only reversing is working).
			 * Using the Reset method handles this case.
			 */
			if (visible) {
				_hidden = false;
				tweenAlpha.callWhenFinished = null;
			} else {
				// Already transparent means hidden right away; otherwise OnHidden sets the flag
				// when the fade ends.
				_hidden = Mathf.Approximately(tweenAlpha.alpha, 0);
				tweenAlpha.callWhenFinished = "OnHidden";
			}
			// Starting from the current alpha lets an interrupted fade continue without a jump.
			tweenAlpha.from = tweenAlpha.alpha;
			tweenAlpha.to = visible ? 1 : 0;
			tweenAlpha.duration = visible ? showDuration : hideDuration;
			tweenAlpha.Reset();
			tweenAlpha.Play(true);
		} else {
			/*
			 * Immediately shows or hides the widget.
			 */
			widget.enabled = visible;
		}
	}

	Vector2 GetSteeringWheelLocation(Vector2? touchLocation) {
		if (!touchLocation.HasValue) {
			return _defaultLocation;
		}
		var location = touchLocation.Value;
		// Maps pixels to UI units centred on the screen; a touch at the centre gives (0, 0), and
		// the top-right corner of 1920x1080 with a 1365x768 UI gives about (683, 384).
		return new Vector2(_uiScreenSize.x * (location.x / Screen.width - .5f), _uiScreenSize.y * (location.y / Screen.height - .5f));
	}

	/// <summary>
	/// Invoked by name as the tween's callWhenFinished.
	/// </summary>
	void OnHidden() {
		_hidden = true;
	}
}
