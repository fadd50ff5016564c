/*
 * Gives both marks of a pair one shared rotation. Forward is perpendicular to both the
 * left-to-right vector and upward, so each mark's right axis follows the part of that vector
 * perpendicular to upward, and the quadrants of the two marks line up.
 */
using UnityEngine;

//-----------------------------------------------------------------------

namespace game.race.checkpoint
{
  public class MarkPairOrientationManager
  {
    public void updateMarksOrientation(Mark leftMark, Mark rightMark, Vector3 upward)
    {
      // If either mark is unassigned, neither mark is changed.
      if (leftMark != null && rightMark != null)
      {
        var right = rightMark.transform.position - leftMark.transform.position;
        var forward = Vector3.Cross(right, upward).normalized;
        var lookRotation = Quaternion.LookRotation(forward, upward);

        leftMark.raceOrientation = lookRotation;
        rightMark.raceOrientation = lookRotation;
      }
    }
  }
}
