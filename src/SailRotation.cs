/*
 * Swings a sail about its local up axis each frame, driven by the wind force and limited by the
 * apparent wind angle. LateUpdate first rebuilds symmetric limits by interpolating the inspector
 * table of wind-angle to sail-angle pairs. It then integrates a damped angular speed from the
 * force and clamps the angle to those limits. Finally it applies the angle on top of the
 * orientation captured in Awake, so each frame depends on the limits computed just before.
 */
using UnityEngine;
using utils;

/// <summary>
/// Rotate a sail in X and Z according to wind stats
/// The bigger the angle between wind and the boat, the more the rotation can interfere with the camera orbital motion
/// </summary>
public class SailRotation : MonoBehaviour 
{
	[System.Serializable]
	public class SailBound
	{
		public float                windAngle;  // from center of boat to front of boat, the wind angle grows to 0 to 180 degrees
		public float                 sailAngle;  // maximum angle for the corresponding wind angle
	}

	// How absorbant is the motion ie speed * ROTATION_ABSORPTION_FACTOR diminish every frame
	private const float             ROTATION_ABSORPTION_FACTOR              = 0.3f;
    // How speed increase dependending on the force
    private const float             ROTATION_ACCELERATION_FACTOR            = 75;

	public Competitor               competitor;
	public WindForce                windForce;
	/// <summary>
	/// Entries must be sorted by ascending windAngle; the first entry serves only as the lower end
	/// of the first segment.
	/// </summary>
	public SailBound[]              boundsFromWindAngleToSailAngle;

	/// <summary>
	/// Degrees, kept within [_minSailAngle, _maxSailAngle] by the clamp in UpdateSailAngle.
	/// </summary>
	private float                   _sailAngle;
	private float                   _sailSpeed;
	private float                   _minSailAngle;
	private float                   _maxSailAngle;
	
	private Quaternion              _originalOrientation;

	/// <summary>
	/// Editor Reset hook that fills both references through GameObjectHelper.
	/// </summary>
	void Reset()
	{
		competitor = GameObjectHelper.GetComponentInParents<Competitor>(gameObject);
        windForce = GameObjectHelper.GetComponentInParents<WindForce>(gameObject);
	}

	void Awake()
	{
		// Rest pose: every later rotation is rebuilt from it rather than accumulated, so no error
		// builds up frame after frame.
		_originalOrientation = transform.localRotation;
	}

	void LateUpdate()
	{
		float deltaTime = Time.deltaTime;

		// Retrieve new sail limits
		UpdateAngleBounds(deltaTime, competitor.apparentWindAngle);

        // Update rotation speed and limits
		UpdateSailAngle(deltaTime);

        // Rotate sail accordingly
		transform.localRotation = Quaternion.AngleAxis(-_sailAngle, Vector3.up) * _originalOrientation;
	}

	private void UpdateSailAngle(float dt)
	{
        // The speed is damped by a fixed 0.3 each frame whatever dt is. Example: force 2 gives
        // 150; from speed 0 with dt 0.02, speed becomes 3 and the angle grows by 0.06 degrees.
        float force = windForce.force * ROTATION_ACCELERATION_FACTOR;
		_sailSpeed = _sailSpeed * ROTATION_ABSORPTION_FACTOR + force * dt;
		_sailAngle = Mathf.Clamp(_sailAngle + _sailSpeed*dt, _minSailAngle, _maxSailAngle);
	}

	private void UpdateAngleBounds(float dt, float absApparentWindAngle)
	{
        float previousBoundSailAngle = 0f;
        float currBoundSailAngle = 0f;
        float previousBoundWindAngle = 0f;
        float currBoundWindAngle = 0f;

		// Picks the first entry whose windAngle is at or above the wind angle, together with the
		// entry just before it.
		for (int i = 1; i < boundsFromWindAngleToSailAngle.Length; ++i)
		{
			SailBound limit = boundsFromWindAngleToSailAngle[i];
			if (absApparentWindAngle <= limit.windAngle)
			{
				previousBoundSailAngle = boundsFromWindAngleToSailAngle[i-1].sailAngle;
				currBoundSailAngle = limit.sailAngle;
				previousBoundWindAngle = boundsFromWindAngleToSailAngle[i-1].windAngle;
				currBoundWindAngle = limit.windAngle;
				break;
			}
		}

        float deltaBoundSailAngle = currBoundSailAngle - previousBoundSailAngle;
        float deltaBoundWindAngle = currBoundWindAngle - previousBoundWindAngle;
        // Example: entries (0, 10) and (90, 60) with a wind angle of 45 give ratio 0.5 and a limit
        // of 10 + 50 * 0.5 = 35 degrees.
        float angleRatio = (absApparentWindAngle - previousBoundWindAngle) / deltaBoundWindAngle;
        // Interpolate sail angle within limits
        float computedSailAngle = previousBoundSailAngle + deltaBoundSailAngle*angleRatio;

        // This computedMaxAngle is the alpha edge
        // The limits are set by alpha = -computedMaxAngle & alpha = computedMaxAngle
        // The angle computedMaxAngle is computed depending on the wind angle vs the boat forward axis, the angle will vary between limits set in boundsFromWindAngleToSailAngle
        _maxSailAngle = computedSailAngle;
        // The limits are symmetric, so the sail can swing to either side as the force changes
        // sign.
        _minSailAngle = -_maxSailAngle;
	}

}
