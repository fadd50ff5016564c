/*
 * Checkpoint made of a left and a right mark, checked by GateValidator, which reads
 * allowedDirection. Because of ExecuteInEditMode, Update re-aims both marks every frame in the
 * editor as well as in play, so their quadrant axes follow the marks when they are moved.
 */
using System.Collections.Generic;
using UnityEngine;
using game.race.checkpoint;
using game.race.checkpoint.validation;
using geometry;

//-----------------------------------------------------------------------

[ExecuteInEditMode]
public class Gate : CheckPoint
{
  public enum AllowedDirection
  {
    ExitFrom,
    EnterIn,
    Both
  }

  public AllowedDirection allowedDirection;
  public Mark leftMark;
  public Mark rightMark;

  // cache
  private List <Mark> _marks;
  private readonly MarkPairOrientationManager _markPairOrientationManager = new MarkPairOrientationManager();

  public override CheckPointValidator CreateValidator()
  {
    return new GateValidator (this);
  }

  public override Winding GetMarkWinding(Mark mark)
  {
    switch (allowedDirection)
    {
      // EnterIn gives the left mark Clockwise and any other mark CounterClockwise. ExitFrom swaps
      // them. Both reports Both for every mark.
      case AllowedDirection.EnterIn  : return (mark == leftMark) ? Winding.Clockwise : Winding.CounterClockwise;
      case AllowedDirection.ExitFrom : return (mark == leftMark) ? Winding.CounterClockwise : Winding.Clockwise;
      default                        : return Winding.Both;
    }
  }

  public override List<Mark> marks
  {
    // Built on first access, so reassigning leftMark or rightMark afterwards does not change this
    // list.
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
