/*
 * Lets the RestartService rerun setup. Restart sends "Start" to every component on this object,
 * or, with recursive set, to its children as well. Every Start method reached this way must
 * therefore be safe to run again.
 */
using UnityEngine;
using game.services;

public class RestartableBehaviour : MonoBehaviour, game.Restartable {
	
	public bool recursive = false;
	
	void Start () {
		ServiceRepository.GetService<RestartService>().RegisterRestartable(this);
	}
	
	/// <summary>
	/// Editor callback
	/// </summary>
	void Reset () {
		recursive = false;
	}
	
	void OnDestroy () {
		ServiceRepository.GetService<RestartService>().UnregisterRestartable(this);
	}

	public void Restart () {
		if(recursive) {
			BroadcastMessage("Start");
		} else {
			SendMessage("Start");
		}
	}
}
