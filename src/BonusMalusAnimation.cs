/*
 * Animates one competitor's penalty and bonus rows sliding into view, then counts the competitor's
 * shown time up by the penalty and then by the bonus. Setting isPlayer loads the penalty total,
 * collected amount and race time for either the player or the opponent. Awake stores the resting
 * positions and pushes both groups out by originalOffset. AddAnimationsIn queues four steps on an
 * AnimationLinker in this order: malus slide, malus count, bonus slide, bonus count. It also
 * resets the sound flags so each sound starts once per run, and each step returns true when it has
 * finished.
 */
using UnityEngine;
using game.services;
using utils;


public class BonusMalusAnimation : MonoBehaviour {
	
	public Transform bonusGroup;
	
	public Transform malusGroup;
	
	public UILabel bonusLabel;
	
	public UILabel malusLabel;
	
	public TimeLabel competitorTime;
	
	public Vector3 originalOffset;
	
	public AnimationCurve appearCurve;
	
	public float countDownDuration;

	public AudioSource calculationSound;

	public AudioSource itemArrivalSound;
	
	
	//
	// Private members
	//
	
	private Vector3 _bonusOriginalPosition;

	private Vector3 _malusOriginalPosition;

	private float _competitorOriginalTime;

	private float _appearCurveDuration;

	private bool _malusCalculationSoundPlayed;

	private bool _bonusCalculationSoundPlayed;

	private bool _malusArrivalSoundPlayed;

	private bool _bonusArrivalSoundPlayed;
	
	private float _malusTime;
	
	private float _bonusTime;
	
	
	//
	// Properties
	//
	
	[HideInInspector]
	public bool isPlayer {
		// Write-only. If no CollectibleManager is found, _bonusTime and the bonus label keep their
		// earlier values, which means 0 on first use, so the bonus count step is skipped.
		set {
			Competitor competitor = value ? GameManager.instance.player.competitor
				: GameManager.instance.opponent.competitor;

			game.race.CompetitorData competitorData = GameManager.instance.race.referee.GetCompetitorData(competitor);

			//
			// Malus
			//
			
			_malusTime = competitorData.GetTotalPenaltyTime();

			malusLabel.text = TimeHelper.GetDeltaTimeString(_malusTime);
			
			//
			// Bonus
			//
			
			CollectibleManager collectibleManager = FindObjectOfType(typeof(CollectibleManager)) as CollectibleManager;

			if (collectibleManager != null) {
				_bonusTime = collectibleManager.GetCollectedAmount(competitor);
				bonusLabel.text = TimeHelper.GetDeltaTimeString(_bonusTime);
			}

			//
			// Competitor
			//

			_competitorOriginalTime = competitorData.GetRaceTime();
		}
	}
	
	
	//
	// MonoBehaviour implementation
	//
	
	void Awake () {

		_bonusOriginalPosition = bonusGroup.localPosition;
		_malusOriginalPosition = malusGroup.localPosition;
		// The appear duration is the time of the curve's last key, so the curve needs at least one
		// key or this indexing throws.
		_appearCurveDuration = appearCurve.keys[appearCurve.keys.Length - 1].time;

		// Groups start displaced by the full offset. The slide steps place them at resting
		// position plus offset times the curve value, so a curve value of 1 means fully out and 0
		// means at rest.
		bonusGroup.localPosition = _bonusOriginalPosition + originalOffset;
		malusGroup.localPosition = _malusOriginalPosition + originalOffset;
	}


	//
	// Public methods
	//
	
	public void AddAnimationsIn (AnimationLinker linker) {
		linker.AddLinkedAnimation(MalusPositionAnimation);
		linker.AddLinkedAnimation(MalusCalculationAnimation);
		
		linker.AddLinkedAnimation(BonusPositionAnimation);
		linker.AddLinkedAnimation(BonusCalculationAnimation);

		// Cleared here so a second call to AddAnimationsIn replays every sound.
		_malusCalculationSoundPlayed = false;
		_bonusCalculationSoundPlayed = false;
		_malusArrivalSoundPlayed = false;
		_bonusArrivalSoundPlayed = false;
	}


	private bool MalusPositionAnimation (float animationTime) {
		if (!_malusArrivalSoundPlayed) {
			itemArrivalSound.Play();
			_malusArrivalSoundPlayed = true;
		}

		float offsetRatio = appearCurve.Evaluate(animationTime);
		
		malusGroup.localPosition = _malusOriginalPosition + originalOffset * offsetRatio;
		
		// The step finishes on the first frame after the last key time. For example, with a last
		// key at 0.5, a call at 0.52 returns true and stops the arrival sound.
		bool result = animationTime > _appearCurveDuration;

		if (result) {
			itemArrivalSound.Stop();
		}
		
		return result; 
	}


	private bool BonusPositionAnimation (float animationTime) {
		if (!_bonusArrivalSoundPlayed) {
			itemArrivalSound.Play();
			_bonusArrivalSoundPlayed = true;
		}

		float offsetRatio = appearCurve.Evaluate(animationTime);
		
		bonusGroup.localPosition = _bonusOriginalPosition + originalOffset * offsetRatio;
		
		bool result = animationTime > _appearCurveDuration;

		if (result) {
			itemArrivalSound.Stop();
		}
		
		return result; 
	}
	
	
	private bool MalusCalculationAnimation (float animationTime) {
		// A zero penalty finishes the step at once, with no sound and no change to the shown time.
		if (_malusTime != 0) {
			if (!_malusCalculationSoundPlayed) {
				calculationSound.Play();
				_malusCalculationSoundPlayed = true;
			}

			// Linear count-up, capped at the full penalty. With race time 120, penalty 10 and
			// countDownDuration 2, t=1 shows 125 and t≥2 shows 130.
			competitorTime.time = _competitorOriginalTime + _malusTime * Mathf.Min(animationTime / countDownDuration, 1f);

			bool result = animationTime > countDownDuration;

			if (result) {
				calculationSound.Stop();
			}
			
			return result;
		}
		
		return true;
	}
	
	private bool BonusCalculationAnimation (float animationTime) {
		if (_bonusTime != 0) {
			if (!_bonusCalculationSoundPlayed) {
				calculationSound.Play();
				_bonusCalculationSoundPlayed = true;
			}

			// Starts from race time plus the whole penalty, so this count continues from where the
			// malus step left the time. With 120, 10 and a bonus of -5, it ends at 125.
			competitorTime.time = _competitorOriginalTime + _malusTime + _bonusTime * Mathf.Min(animationTime / countDownDuration, 1f);

			bool result = animationTime > countDownDuration;

			if (result) {
				calculationSound.Stop();
			}
			
			return result;
		}
		
		return true;
	}
}
