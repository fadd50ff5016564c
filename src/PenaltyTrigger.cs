/*
 * Forwards each collision of the competitor's boat to the race referee, which decides whether it
 * earns a penalty.
 */
using game.race;
using UnityEngine;

[RequireComponent(typeof(Competitor))]
public class PenaltyTrigger : MonoBehaviour {
    Referee _referee;

    Competitor _competitor;

	void Awake() {
        _competitor = GetComponent<Competitor>();
    }

	void Start() {
        _referee = GameManager.instance.race.referee;
    }

	void OnCollisionEnter(Collision collision) {
		_referee.NotifyHitObjectFault(_competitor, collision.collider.gameObject);
    }
}
