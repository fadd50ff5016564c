/*
 * Links this object to an OpponentTeamItem, filled from this object on Reset.
 */
using UnityEngine;


public class OpponentTeamItemReference : MonoBehaviour
{
	public OpponentTeamItem opponentTeamItem;

	private void Reset()
	{
		opponentTeamItem = GetComponent<OpponentTeamItem>();
	}
}
