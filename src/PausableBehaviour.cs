using UnityEngine;
using game.services;

public class PausableBehaviour : MonoBehaviour, game.Pausable {
	
	public bool recursive = false;
	
	private bool _isKinematic;
	private Vector3 _velocity;
	
	void Start () {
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
				_velocity = rigidbody.velocity;
			}
			rigidbody.isKinematic = _isKinematic || paused;
			if(!paused) {
				rigidbody.velocity = _velocity;
			}
		}
		
		Behaviour[] behaviours =  recursive? (GetComponentsInChildren<Behaviour>()):(GetComponents<Behaviour>());
		for(int i=0; i<behaviours.Length; i++) {
			behaviours[i].enabled = !paused;
		}
	}
}
