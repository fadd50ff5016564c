/*
 * Freezes and resumes a game object when the PauseService calls SetPaused. The component registers
 * with the service in Start and unregisters in OnDestroy. Pausing makes the rigidbody kinematic
 * after saving its velocity, and disables the enabled Behaviours on this object or, if recursive
 * is set, on its children too. Resuming re-enables only the Behaviours the pause turned off.
 */
using System.Collections.Generic;
using UnityEngine;
using game.services;

public class PausableBehaviour : MonoBehaviour, game.Pausable {
	
	public bool recursive = false;
	
	private bool _isKinematic;
	private Vector3 _velocity;
	private List<Behaviour> _pausedBehaviours = new List<Behaviour>();
	
	void Start () {
		// The original kinematic flag is kept so that resuming restores it instead of forcing the
		// body dynamic. With no rigidbody it counts as kinematic.
		_isKinematic = (rigidbody == null)?true:rigidbody.isKinematic;
		ServiceRepository.GetService<PauseService>().RegisterPausable(this);
	}
	
	/// <summary>
	/// Editor callback
	/// </summary>
	void Reset () {
		recursive = false;
	}
	
	void OnDestroy () {
		ServiceRepository.GetService<PauseService>().UnregisterPausable(this);
	}
	
	public void SetPaused (bool paused) {
		if(rigidbody != null) {
			if(paused) {
				// Velocity is saved before the body turns kinematic and put back after it turns
				// dynamic again.
				_velocity = rigidbody.velocity;
			}
			rigidbody.isKinematic = _isKinematic || paused;
			if(!paused) {
				rigidbody.velocity = _velocity;
			}
		}
		
		// The list includes this component itself, since it is a Behaviour.
		Behaviour[] behaviours =  recursive? (GetComponentsInChildren<Behaviour>()):(GetComponents<Behaviour>());
		for(int i=0; i<behaviours.Length; i++) {
			// Only the behaviours that the pause disabled are enabled again
			if(paused && behaviours[i].enabled) _pausedBehaviours.Add(behaviours[i]);
			if(paused || _pausedBehaviours.Remove(behaviours[i])) behaviours[i].enabled = !paused;
		}
	}
}
