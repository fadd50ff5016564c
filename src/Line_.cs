/*
 * Two-mark checkpoint checked by LineValidator. In play mode, Update re-aims both marks every
 * frame so their quadrant axes follow the marks.
 */
using System.Collections.Generic;
using UnityEngine;
using game.race.checkpoint;
using game.race.checkpoint.validation;
using geometry;

//-----------------------------------------------------------------------

public class Line_ : CheckPoint
{
  public Mark leftMark;
  public Mark rightMark;

  // cache
  private List<Mark> _marks;
  private readonly MarkPairOrientationManager _markPairOrientationManager = new MarkPairOrientationManager();

  public override CheckPointValidator CreateValidator()
  {
    return new LineValidator (this);
  }

  public override Winding GetMarkWinding(Mark mark)
  {
    // There is no direction option here: the left mark is always CounterClockwise, and every other
    // mark, including the right one, is Clockwise.
    return mark == leftMark ? Winding.CounterClockwise : Winding.Clockwise;
  }

  public override List<Mark> marks
  {
    get { return _marks ?? (_marks = new List <Mark> { leftMark, rightMark }); }
  }

  void Update()
  {
    _markPairOrientationManager.updateMarksOrientation(leftMark, rightMark, transform.up);
  }
  
  void OnDrawGizmos()
  {
    Gizmos.DrawIcon(utils.GizmoHelper.GetGizmoLocation (gameObject), "lighthouse.png", true);
  }
}
