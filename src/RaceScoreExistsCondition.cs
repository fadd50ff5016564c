/*
 * Passes when a score exists for the race of the referenced opponent team item. Reset looks for
 * the reference on this object first, then through GameObjectHelper.GetComponentInParents.
 */
using game.services;
using utils;
using UnityEngine;

public class RaceScoreExistsCondition : Condition
{
	public OpponentTeamItemReference opponentTeamItemReference;

	private bool _raceScoreExists;

	private void Reset()
	{
		opponentTeamItemReference = GetComponent<OpponentTeamItemReference>();
		if (opponentTeamItemReference == null)
		{
			opponentTeamItemReference = GameObjectHelper.GetComponentInParents<OpponentTeamItemReference>(base.gameObject);
		}
	}

	private void Awake()
	{
		OpponentTeamItem opponentTeamItem = opponentTeamItemReference.opponentTeamItem;
		// This is checked only once in Awake, so a score saved later is not seen by this
		// component.
		_raceScoreExists = ServiceRepository.GetService<ScoreService>().DoesScoreExist(opponentTeamItem.raceId);
	}

	public override bool Test()
	{
		return _raceScoreExists;
	}
}
