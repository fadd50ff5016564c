/*
 * Draws a gate's navigation hints: a curved arrow at each mark that is present, and a dashed line
 * between the two marks when both exist. Render hands each mesh, transform and material to the
 * caller's renderMethod rather than drawing directly. The meshes are cached in fields and rebuilt
 * only when their inputs change, and each old mesh is destroyed when it is replaced.
 */
using geometry.vector;
using UnityEngine;
using utils;

[RequireComponent(typeof(Gate))]
public class GateNavigationInstructionsRenderer : NavigationInstructionsRenderer
{
  public Material arrowsMaterial;
  public Material lineMaterial;

  private Mesh _leftArrow;
  /// <summary>
  /// These position fields store the dashed line's last endpoints, not the arrows' positions. Only
  /// GetLine reads them.
  /// </summary>
  private Vector3 _previousLeftPosition;
  private Arrow.Location _previousLeftArrowLocation;

  private Mesh _rightArrow;
  private Vector3 _previousRightPosition;
  private Arrow.Location _previousRightArrowLocation;

  private Mesh _line;
  private float _previousScale;

  private Gate _gate;

  public override void Render(
    Vector3 scale,
    System.Action<Mesh, Matrix4x4, Material> renderMethod
  )
  {
    // The Gate is looked up on the first Render call and then reused.
    if (_gate == null)
    {
      _gate = GetComponent<Gate>();
    }

    if (_gate.leftMark != null)
    {
      var leftMesh = GetLeftNavArrow(GetArrowLocation(_gate.allowedDirection));
      var leftMatrix = Matrix4x4.TRS(
        _gate.leftMark.transform.position,
        _gate.leftMark.raceOrientation,
        scale
      );
      renderMethod(leftMesh, leftMatrix, arrowsMaterial);
    }

    if (_gate.rightMark != null)
    {
      var rightMesh = GetRightNavArrow(GetArrowLocation(_gate.allowedDirection));
      var rightMatrix = Matrix4x4.TRS(
        _gate.rightMark.transform.position,
        _gate.rightMark.raceOrientation,
        scale
      );
      renderMethod(rightMesh, rightMatrix, arrowsMaterial);
    }

    if (_gate.leftMark != null && _gate.rightMark != null)
    {
      var heightOffset = new Vector3(0, 0.1f, 0);
      var lineMesh = GetLine(
        _gate.leftMark.transform.position + heightOffset,
        _gate.rightMark.transform.position + heightOffset,
        scale.x
      );
      // The line geometry is already built at world positions, so it needs no further transform.
      renderMethod(lineMesh, Matrix4x4.identity, lineMaterial);
    }
  }

  private Mesh GetLeftNavArrow(Arrow.Location arrowLocation)
  {
    // The arrow mesh is rebuilt only when it is missing or the arrow location changes. Scale is
    // applied through the TRS matrix, so a scale change does not trigger a rebuild.
    if (_leftArrow == null || _previousLeftArrowLocation != arrowLocation)
    {
      var geometry = GeometryHelper.CreateArcArrow(
        radius: 0.2f,
        localStart: Vector3.right,
        localEnd: -Vector3.right,
        arcAngle: Mathf.PI,
        worldAxisOfRotation: Vector3.up,
        arrowLocation: arrowLocation
      );

      // The replaced mesh is destroyed before the new one is stored.
      if (_leftArrow != null) Destroy(_leftArrow);
      _leftArrow = MeshHelper.CreateMesh(geometry);
      _previousLeftArrowLocation = arrowLocation;
    }
    return _leftArrow;
  }

  private Mesh GetRightNavArrow(Arrow.Location arrowLocation)
  {
    if (_rightArrow == null || _previousRightArrowLocation != arrowLocation)
    {
      // This mirrors the left arrow: the start and end points are swapped and the arc angle is
      // negated.
      var geometry = GeometryHelper.CreateArcArrow(
        radius: 0.2f,
        localStart: -Vector3.right,
        localEnd: Vector3.right,
        arcAngle: -Mathf.PI,
        worldAxisOfRotation: Vector3.up,
        arrowLocation: arrowLocation
      );

      if (_rightArrow != null) Destroy(_rightArrow);
      _rightArrow = MeshHelper.CreateMesh(geometry);
      _previousRightArrowLocation = arrowLocation;
    }
    return _rightArrow;
  }

  private Mesh GetLine(Vector3 start, Vector3 end, float scale)
  {
    // Width is baked into the geometry, so a change in scale.x also forces a rebuild. For example,
    // scale.x 2 gives width 0.4.
    if (_line == null || start != _previousLeftPosition || end != _previousRightPosition || scale != _previousScale)
    {
      var geometry = GeometryHelper.CreateDashedLine(
        width: 0.2f * scale,
        dashSize: 3.0f,
        lengthRatio: 0.6f,
        start: start,
        end: end,
        up: Vector3.up
      );

      if (_line != null) Destroy(_line);
      _line = MeshHelper.CreateMesh(geometry);

      _previousLeftPosition = start;
      _previousRightPosition = end;
      _previousScale = scale;
    }

    return _line;
  }

  /// <summary>
  /// ExitFrom puts the head at the arc end, EnterIn at the start, and any other value puts heads at
  /// both ends.
  /// </summary>
  private Arrow.Location GetArrowLocation(Gate.AllowedDirection direction)
  {
    switch (direction)
    {
      case Gate.AllowedDirection.ExitFrom:
        return Arrow.Location.End;
      case Gate.AllowedDirection.EnterIn:
        return Arrow.Location.Start;
      default:
        return Arrow.Location.Both;
    }
  }
}
