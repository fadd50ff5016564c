using UnityEngine;

/// <summary>
/// Plain stand-in for the boat's wake trail renderer (drawing is the engine's and is not rebuilt
/// here): it keeps only the alpha that ShipTrail sets.
/// </summary>
public class ImprovedTrail : MonoBehaviour {
	public float alpha = 1f;
}
