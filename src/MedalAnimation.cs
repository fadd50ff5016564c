/*
 * Scales the gold and then the silver medal in along appearCurve, playing medalSound once at the
 * start of each. Awake stores the original scales and sets both medals to the curve's value at
 * time 0. AddAnimationsIn queues the two steps and resets the sound flags for a fresh run.
 */
using UnityEngine;

public class MedalAnimation : MonoBehaviour {
	
	//
	// Public members
	//
	
	public UIWidget goldMedal;
	
	public UIWidget silverMedal;
	
	public AnimationCurve appearCurve;

	public AudioSource medalSound;
	
	
	//
	// Private members
	//

	private float _appearDuration;
	
	private Vector3 _goldMedalOriginalScale;
	
	private Vector3 _silverMedalOriginalScale;

	private bool _goldMedalSoundPlayed;

	private bool _silverMedalSoundPlayed;
	
	
	//
	// MonoBehaviour implementation
	//

	void Awake () {
		// Length of the appear step, taken from the last key's time. This needs at least one key.
		_appearDuration = appearCurve.keys[appearCurve.keys.Length - 1].time;
		
		_goldMedalOriginalScale = goldMedal.transform.localScale;
		_silverMedalOriginalScale = silverMedal.transform.localScale;
		
		float firstKeyValue = appearCurve.Evaluate(0);
		
		goldMedal.transform.localScale = _goldMedalOriginalScale * firstKeyValue; 
		silverMedal.transform.localScale = _silverMedalOriginalScale * firstKeyValue;
	}


	//
	// Public methods
	//

	public void AddAnimationsIn (AnimationLinker linker) {
		linker.AddLinkedAnimation(AppearGoldMedal);
		linker.AddLinkedAnimation(AppearSilverMedal);

		_goldMedalSoundPlayed = false;
		_silverMedalSoundPlayed = false;
	}


	//
	// Private methods
	//
	
	private bool AppearGoldMedal (float animationTime) {
		if (!_goldMedalSoundPlayed) {
			medalSound.Play();
			_goldMedalSoundPlayed = true;
		}

		goldMedal.transform.localScale = _goldMedalOriginalScale * appearCurve.Evaluate(animationTime);

		// The final scale is the original scale times the curve value on the frame after the last
		// key. That equals the original scale only if the curve ends at 1.
		return animationTime > _appearDuration;
	}
	
	
	private bool AppearSilverMedal (float animationTime) {
		if (!_silverMedalSoundPlayed) {
			medalSound.Play();
			_silverMedalSoundPlayed = true;
		}

		silverMedal.transform.localScale = _silverMedalOriginalScale * appearCurve.Evaluate(animationTime);
		
		return animationTime > _appearDuration;
	}
}
