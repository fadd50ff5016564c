/*
 * Carries a leaderboard title, row limit and message to the LeaderboardMenu loaded next.
 */
using UnityEngine;

public class LeaderboardOptions : MonoBehaviour
{
	public string title;
	public int maxEntryCount;
	public string message;
}
