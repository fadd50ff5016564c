/*
 * Passes while the player's competitor targets this checkpoint. Reset takes it from this object
 * or, failing that, through GameObjectHelper.GetComponentInParents.
 */
using utils;

public class TargetedCheckPointCondition : Condition
{
	public CheckPoint checkPoint;

	private void Reset()
	{
		checkPoint = GetComponent<CheckPoint>();
		if (checkPoint == null)
		{
			checkPoint = GameObjectHelper.GetComponentInParents<CheckPoint>(base.gameObject);
		}
	}

	public override bool Test()
	{
		return GameManager.instance.player.competitor.targetedCheckPoint == checkPoint;
	}
}
