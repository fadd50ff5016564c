/*
 * Shows the stored score for an opponent team's race as chronometer text in the sibling UILabel.
 * The team reference is looked up in the editor on this object first, then up the parent chain.
 * Awake reads the score once, so the label does not follow later score changes.
 */
using UnityEngine;
using utils;
using game.services;

[RequireComponent (typeof(UILabel))]
public class RaceScoreLabel : MonoBehaviour
{
	public OpponentTeamItemReference opponentTeamItemReference;
	
	private void Reset()
	{
		opponentTeamItemReference = GetComponent<OpponentTeamItemReference>();

		if (opponentTeamItemReference == null)
		{
			// Only runs when the reference is not on this game object itself.
			opponentTeamItemReference = GameObjectHelper.GetComponentInParents<OpponentTeamItemReference>(gameObject);
		}
	}
	
	private void Awake()
	{
		var opponentTeam = opponentTeamItemReference.opponentTeamItem;
		var scoreService = ServiceRepository.GetService<ScoreService>();
		// Scores are keyed by the team's race id; the loaded value is passed straight to the time
		// formatter.
		var score = scoreService.LoadScore(opponentTeam.raceId);
		
		GetComponent<UILabel>().text = TimeHelper.GetChronometerFormatedTime(score);
	}
}
