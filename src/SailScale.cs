/*
 * Stretches a sail mesh along local X in proportion to the signed wind force, mirroring it when
 * the force flips. It can also mirror the texture to match, tracking the previous sign so it flips
 * only on a change.
 */
using UnityEngine;
using utils;

/// <summary>
/// Scale a mesh a long its X axis according to wind stats
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class SailScale : MonoBehaviour 
{
    private const float         SCALE_FACTOR            = 0.025f;

	public WindForce            windForce;
    public bool                 materialNeedScaling;

    // Whether the wind force was negative at the previous check
    private bool                _negativeForce;
	private Material            _renderMaterial;

	void Reset()
	{
        windForce = GameObjectHelper.GetComponentInParents<WindForce>(gameObject);
        materialNeedScaling = false;
	}

	void Awake()
	{
        _negativeForce = windForce.force < 0;
		// Accessing .material gives this renderer its own material instance, so flipping its
		// texture affects only this sail.
		_renderMaterial = GetComponent<MeshRenderer>().material;
	}

	void LateUpdate()
	{
		float force = windForce.force;
		// Example: force 20 gives an X scale of 0.5; forces beyond plus or minus 40 clamp to plus
		// or minus 1, and a negative force mirrors the mesh.
		transform.localScale = new Vector3(Mathf.Clamp(force * SCALE_FACTOR, -1f, 1f), 1, 1);

        if (materialNeedScaling)
        {
            UpdateMaterialScale(force);
        }
	}

    private void UpdateMaterialScale(float force)
    {
        bool currentIsNegative = force < 0;
        // Negating X only on a sign change keeps the texture in step with the mirrored mesh.
        if (_negativeForce != currentIsNegative)
        {
            Vector2 matScale = _renderMaterial.mainTextureScale;
            _renderMaterial.mainTextureScale = new Vector2(-matScale.x, matScale.y);
            _negativeForce = currentIsNegative;
        }
    }
}
