/*
 * Each frame, computes the signed push of the global wind along this object's right axis, which
 * the sail components read.
 */
using UnityEngine;

using utils;

public class WindForce : MonoBehaviour
{
	private float				_force;

    public float force
    {
        get
        {
            return _force;
        }
    }

    void Update()
    {
        Wind wind = GameManager.instance.wind;

        // Given wind speed in knots
        // Transform to meters per second
        float windSpeedInMetersPerSeconds = MathHelper.KnotsToMetersPerSecond(wind.speed);

        Vector3 windForward = wind.transform.forward * windSpeedInMetersPerSeconds;
        // Squared speed times the cosine between the wind and the right axis: a 10 m/s wind at 60
        // degrees gives 100 * 0.5 = 50.
        _force = windForward.sqrMagnitude * Vector3.Dot(windForward.normalized, transform.right);
    }
}
