/*
 * Base class for checkpoints that have a single mark. The buoy's own Mark component is its only
 * mark, and its allowedDirection chooses the winding it reports. Subclasses supply the validator
 * and the navigation arrow mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using game.race.checkpoint.validation;
using geometry;
using geometry.vector;

//-----------------------------------------------------------------------

[RequireComponent(typeof(Mark))]
public abstract class Buoy : CheckPoint
{
  public enum AllowedDirection
  {
    Forward,
    Backward,
    Both
  }

  public AllowedDirection allowedDirection = AllowedDirection.Both;

  // cache
  private Mark _mark;
  private List <Mark> _marks;

#region method - CheckPoint

  /// <summary>
  /// The mark argument is ignored because a buoy has only one mark. Forward maps to
  /// CounterClockwise, Backward to Clockwise, and Both to Both.
  /// </summary>
  public override Winding GetMarkWinding(Mark mark)
  {
    switch (allowedDirection)
    {
      case AllowedDirection.Forward :  return Winding.CounterClockwise;
      case AllowedDirection.Backward : return Winding.Clockwise;
      default :                        return Winding.Both;
    }
  }

  public abstract Mesh GetNavArrow(Arrow.Location arrowLocation);

#endregion

#region accessors
  
  public Mark mark
  {
    get
    {
      if (_mark == null)
      {
        _mark = GetComponent<Mark> ();
      }
      return _mark;
    }
  }

  public override List<Mark> marks
  {
    get { return _marks ?? (_marks = new List <Mark> { mark }); }
  }

#endregion

}
