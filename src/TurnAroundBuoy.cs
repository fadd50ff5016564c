/*
 * Buoy that must be rounded fully, checked by TurnAroundBuoyValidator, with a cached arc arrow
 * mesh for navigation.
 */
using UnityEngine;
using game.race.checkpoint.validation;
using geometry;
using geometry.vector;
using utils;

//-----------------------------------------------------------------------

public class TurnAroundBuoy : Buoy
{
  // cache
  private Mesh _navArrow;
  private Arrow.Location _previousArrowLocation;

  public override CheckPointValidator CreateValidator()
  {
    return new TurnAroundBuoyValidator (this);
  }

  void OnDrawGizmos()
  {
    Gizmos.DrawIcon (GizmoHelper.GetGizmoLocation (gameObject), "buoy.png", true);
  }

  public override Mesh GetNavArrow(Arrow.Location arrowLocation)
  {
    // Rebuilt only on first use or when the arrow location changes; the replaced mesh is destroyed
    // first.
    if (_navArrow == null || _previousArrowLocation != arrowLocation)
    {
        // A half-turn arc with angle π, from the buoy's right to its left, around the up axis.
        var geometry  = GeometryHelper.CreateArcArrow(0.2f, Vector3.right, -Vector3.right, Mathf.PI, Vector3.up, arrowLocation);
        if (_navArrow != null) Destroy(_navArrow);
        _navArrow = MeshHelper.CreateMesh(geometry);

        _previousArrowLocation = arrowLocation;
    }

    return _navArrow;
  }
}
