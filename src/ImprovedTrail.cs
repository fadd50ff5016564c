using UnityEngine;

/// <summary>
/// The boat's wake trail. The trail is drawn by the engine; the game only sets how visible it is.
/// </summary>
public class ImprovedTrail : MonoBehaviour {
	public float alpha = 1f;
}
