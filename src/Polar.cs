/*
 * Stores a sailing speed table indexed by apparent wind angle and answers speed and
 * velocity-made-good questions from it. Reset fills the two parallel lists with a default curve.
 * GetKnotSpeed folds any angle into 0 to 180 degrees and interpolates linearly between table rows.
 * Awake uses that lookup to search for the best upwind and downwind angles. The optimal values are
 * computed once in Awake, so table edits made afterwards don't update them.
 */
using System.Collections.Generic;
using UnityEngine;
using utils;

[ExecuteInEditMode]
public class Polar : MonoBehaviour
{
    /// <summary>
    /// Parallel to knotSpeeds and kept in ascending order, since GetKnotSpeed scans it for the
    /// first entry not below the query angle.
    /// </summary>
    [HideInInspector]
    public List<float> windAngles = new List<float>();
    [HideInInspector]
    public List<float> knotSpeeds = new List<float>();

    public float referenceApparentWindKnotSpeed;
    private float _optimalTackAngle;
    private float _optimalTackSpeed;
    private float _optimalGybeAngle;
    private float _optimalGybeSpeed;

    public float optimalTackAngle
    {
        get { return _optimalTackAngle; }
    }

    public float optimalTackSpeed
    {
        get { return _optimalTackSpeed; }
    }

    public float optimalGybeAngle
    {
        get { return _optimalGybeAngle; }
    }

    public float optimalGybeSpeed
    {
        get { return _optimalGybeSpeed; }
    }

    public void Reset()
    {
        referenceApparentWindKnotSpeed = 20f;

        int angleStep = 5;
        float breakAngle = 105;
        int numItems = 1 + 180 / angleStep;

        windAngles.Clear();
        knotSpeeds.Clear();
        // Builds 37 rows at 5 degree steps from 0 to 180. Below the 105 degree break, speed
        // follows a sine that rises from 0 to 1 across 0 to 105 degrees: 52.5 degrees maps to
        // sin(45°) ≈ 0.707, giving 10 × 0.707 ≈ 7.07 knots. From 105 to 180 degrees the speed
        // falls linearly from 10 to 8 knots.
        for (int i = 0; i < numItems; i++)
        {
            float windAngle = i * angleStep;
            windAngles.Add(windAngle);

            float speed = referenceApparentWindKnotSpeed / 2;
            float speedFactor;
            if (windAngle < breakAngle)
            {
                speedFactor = Mathf.Sin(MathHelper.DegToRad(Mathf.Lerp(0, 90, windAngle / breakAngle)));
            }
            else
            {
                speedFactor = Mathf.Lerp(1, 0.8f, (windAngle - breakAngle) / (180 - breakAngle));
            }
            knotSpeeds.Add(speed * speedFactor);
        }
    }

    private void Awake()
    {
        // Tack searches 0 to 90 degrees and gybe searches 90 to 180, each with 181 samples, which
        // is one every half degree.
        FindOptimalAngleAndSpeed(0, 90, 181, out _optimalTackAngle, out _optimalTackSpeed);
        FindOptimalAngleAndSpeed(90, 180, 181, out _optimalGybeAngle, out _optimalGybeSpeed);
    }

    /// <summary>
    /// Samples iterationCount evenly spaced angles, both ends included, and keeps the one with the
    /// greatest speed × |cos(angle)|, the component along the wind axis. The strict comparison
    /// keeps the first angle on ties. iterationCount must be at least 2, or the step divides by
    /// zero.
    /// </summary>
    private void FindOptimalAngleAndSpeed(float startAngle, float endAngle, int iterationCount, out float optimalAngle, out float optimalSpeed)
    {
        optimalSpeed = float.MinValue;
        optimalAngle = float.MinValue;

        float deltaAngle = endAngle - startAngle;

        for (int i = 0; i < iterationCount; i++)
        {
            float currentAngle = startAngle + i * deltaAngle / (iterationCount - 1);
            float knotSpeed = GetKnotSpeed(currentAngle);
            float velocityMadeGood = knotSpeed * Mathf.Abs(Mathf.Cos(MathHelper.DegToRad(currentAngle)));

            if (optimalSpeed < velocityMadeGood)
            {
                optimalSpeed = velocityMadeGood;
                optimalAngle = currentAngle;
            }
        }
    }

    /// <summary>
    /// Folds the angle into 0 to 180 so port and starboard share one table: 350 becomes 10 and -30
    /// becomes 30. It then finds the first row at or above the angle and interpolates from the row
    /// before. For 47 degrees on the default table, that uses rows 45 and 50 with factor 0.4. An
    /// angle at or below the first row, or above the last row, returns 0.
    /// </summary>
    public float GetKnotSpeed(float apparentWindAngle)
    {
        int index = 0;
        float angle = Mathf.Abs(apparentWindAngle % 360);
        if (angle > 180)
        {
            angle = 360 - angle;
        }

        while (index < knotSpeeds.Count && angle > windAngles[index])
            index++;
        float result;
        if (index == 0 || index == knotSpeeds.Count)
        {
            result = 0;
        }
        else
        {
            float previousWindAngle = windAngles[index - 1];
            float lerpFactor = (angle - previousWindAngle) / (windAngles[index] - previousWindAngle);
            result = Mathf.Lerp(knotSpeeds[index - 1], knotSpeeds[index], lerpFactor);
        }
        return result;
    }

    public float GetMinKnotSpeed()
    {
        // An empty table returns float.MaxValue here, and GetMaxKnotSpeed likewise returns
        // float.MinValue.
        float result = float.MaxValue;
        for (int i = 0; i < knotSpeeds.Count; i++)
        {
            float knotSpeed = knotSpeeds[i];
            if (knotSpeed < result)
            {
                result = knotSpeed;
            }
        }
        return result;
    }

    public float GetMaxKnotSpeed()
    {
        float result = float.MinValue;
        for (int i = 0; i < knotSpeeds.Count; i++)
        {
            float knotSpeed = knotSpeeds[i];
            if (knotSpeed > result)
            {
                result = knotSpeed;
            }
        }
        return result;
    }
}
