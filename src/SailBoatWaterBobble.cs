/*
 * Rocks the object around its local x and z axes with two sine waves to imitate bobbing on water.
 * When a competitor is linked, the rocking gets faster and wider as the competitor's rigidbody
 * moves faster.
 */
using UnityEngine;

public class SailBoatWaterBobble : MonoBehaviour
{
    private Vector3 _offset;
    private Vector2 _time;
    public Competitor competitor;
    public float waterBoobleAmplitude = 1f;

    private void Start()
    {
        // Random phases keep several boats from rocking in step.
        _offset.x = Random.Range(0f, 10f);
        _offset.y = Random.Range(0f, 10f);
    }

    private void Update()
    {
        float speedMultiplier;
        if (competitor != null)
        {
            float velocity = competitor.rigidbody.velocity.magnitude;
            // Every speed above 1 counts the same, so the multiplier stays between 1 and 2. For
            // example, a speed of 0.5 gives 1.5, which scales both the rocking rate and its size.
            speedMultiplier = 1 + Mathf.Clamp01(velocity);
        }
        else
        {
            speedMultiplier = 1;
        }
        float deltaTime = Time.deltaTime * speedMultiplier;
        _time.x += deltaTime * 0.7326f;
        _time.y += deltaTime * 1.2265f;

        var euler = new Vector3(
            Mathf.Sin(_offset.x + _time.x) * waterBoobleAmplitude / 2 * speedMultiplier,
            0,
            Mathf.Sin(_offset.y + _time.y) * waterBoobleAmplitude * speedMultiplier);

        transform.localRotation = Quaternion.Euler(euler);
    }
}
