/*
 * Places a chase camera behind a competitor on each LateUpdate. The competitor's smoothed speed
 * picks distance, forward offset and elevation from three curves. The camera mode picks a
 * horizontal look axis, and the two are combined into a target position and rotation. During the
 * first setupDuration a TransformTransition moves the camera toward that target; once it finishes,
 * the target is applied directly.
 */
using game.services;
using UnityEngine;

public class InGameRaceCamera : MonoBehaviour {
	public enum CameraMode {
		FollowBoat,
		FollowRaceAxis,
		FollowSailingAxis
	}

	public AnimationCurve distance;
	public AnimationCurve offsetToTarget;
	public AnimationCurve elevation;
	public Competitor targetedCompetitor;
    public Race race;
    /// <summary>
    /// Length of the start-up transition in seconds, also used as the smoothing time for speed and
    /// look axis; 0 turns all smoothing off.
    /// </summary>
    public float setupDuration = 0f;

	public CameraMode cameraMode = CameraMode.FollowSailingAxis;

    private readonly Quaternion FORWARD_TO_RIGHT = Quaternion.FromToRotation(Vector3.forward, Vector3.right);
    private readonly Quaternion FORWARD_TO_LEFT = Quaternion.FromToRotation(Vector3.forward, Vector3.left);

    private camera.TransformTransition _transition = new camera.TransformTransition();

    private Vector3 _raceAxis;
    private Vector3 _currentLookAxis;
    private float _currentCompetitorSpeed;

	void Awake () {
        // The first leg's axis is the fallback heading; race must be assigned before Awake.
        _raceAxis = race.course.GetLegAxis(0);
	}

	void Start () {
        _transition.Start(transform, setupDuration);
	}

	/// <summary>
	/// LateUpdate runs after all Update calls, so the camera follows the competitor's position for
	/// this frame.
	/// </summary>
	void LateUpdate () {
        Vector3 targetPosition; 
        Quaternion targetRotation;
        GetTargetTransformComponents(out targetPosition, out targetRotation);

        if (_transition.IsFinished())
        {
            transform.position = targetPosition;
            transform.rotation = targetRotation;
        }
        else
        {
            _transition.Update(Time.deltaTime, transform, targetPosition, targetRotation);
        }
	}

    private void GetTargetTransformComponents (out Vector3 targetPosition, out Quaternion targetRotation)
	{
		float targetSpeed = GetCompetitorSpeed();

		float targetDistance = distance.Evaluate(targetSpeed);
		float targetOffset = offsetToTarget.Evaluate(targetSpeed);
		float targetElevation = elevation.Evaluate(targetSpeed);

		Vector3 lookAxis = GetLookAxis();

        Quaternion headingRotation;
        // FromToRotation is ambiguous for opposite vectors, so the base direction is chosen within
        // 90 degrees of lookAxis: forward, otherwise right, otherwise left. All the vectors are
        // horizontal, so every part is a yaw, and the fixed pre-rotation turns forward onto that
        // base; the product maps forward onto lookAxis.
        if (lookAxis.z > 0)
        {
            headingRotation = Quaternion.FromToRotation(Vector3.forward, lookAxis);
        }
        else if(lookAxis.x > 0)
        {
            headingRotation = FORWARD_TO_RIGHT * Quaternion.FromToRotation(Vector3.right, lookAxis);
        }
        else
        {
            headingRotation = FORWARD_TO_LEFT * Quaternion.FromToRotation(Vector3.left, lookAxis);
        }

		// A positive elevation pitches -forward up and back, so the displacement places the camera
		// behind and above the target at targetDistance.
		Quaternion lookRotation = headingRotation * Quaternion.Euler(targetElevation, 0f, 0f);

		Vector3 displacement = lookRotation * -Vector3.forward * targetDistance;
		// The offset moves the aim point along the look axis; an offset of 5 aims 5 units ahead of
		// the competitor.
		Vector3 offset = lookAxis * targetOffset;

        targetPosition = targetedCompetitor.transform.position + offset + displacement;

		// Rebuilding up against at keeps the camera free of roll. The camera looks along
		// -displacement, so it aims at the competitor plus offset rather than at the competitor
		// itself.
		Vector3 up = Vector3.up;
		Vector3 at = -displacement.normalized;
		Vector3 side = Vector3.Cross(up, at).normalized;
		up = Vector3.Cross(at, side).normalized;

        targetRotation = Quaternion.LookRotation(at, up);
	}

	private float GetCompetitorSpeed () {
		float speed = targetedCompetitor.rigidbody.velocity.magnitude;

        if(setupDuration > 0f)
        {
            // Exponential smoothing: with setupDuration 2 and a 0.02 s frame, the value closes 1%
            // of the gap to the real speed each frame.
            _currentCompetitorSpeed = Mathf.Lerp(_currentCompetitorSpeed, speed, Time.deltaTime / setupDuration);
        }
        else
        {
            _currentCompetitorSpeed = speed;
        }

        return _currentCompetitorSpeed;
	}

	private Vector3 GetLookAxis () {
        Vector3 lookAxis;

		switch(cameraMode) {
			case CameraMode.FollowBoat:
				lookAxis = targetedCompetitor.transform.forward.normalized;
				break;
			
			case CameraMode.FollowRaceAxis:
				lookAxis = _raceAxis;
				break;
			
			case CameraMode.FollowSailingAxis:
            default:
                // While the competitor heads for the first checkpoint, or has no checkpoint, the
                // race axis is used instead of the direction to the checkpoint.
                CheckPoint targetedCheckPoint = targetedCompetitor.targetedCheckPoint;
                if (targetedCheckPoint != null)
                {
                    if (targetedCheckPoint == race.course.checkPoints[0])
                    {
                        lookAxis = _raceAxis;
                    }
                    else
                    {
                        lookAxis = (targetedCheckPoint.transform.position - targetedCompetitor.transform.position).normalized;
                    }
                }
                else
                {
                    lookAxis = _raceAxis;
                }
                break;
		}

        // Flattening keeps the heading horizontal whatever the boat's pitch or the checkpoint's
        // height.
        lookAxis.y = 0f;
        lookAxis.Normalize();

        if (setupDuration > 0f)
        {
            // Slerp eases the heading toward the new axis at the same rate as the speed smoothing.
            _currentLookAxis = Vector3.Slerp(_currentLookAxis, lookAxis, Time.deltaTime / setupDuration).normalized;
        }
        else
        {
            _currentLookAxis = lookAxis;
        }

        return _currentLookAxis;
	}
}
