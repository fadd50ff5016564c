/*
 * Tracks which side of one mark a position lies on and keeps the last four distinct quadrants it
 * passed through, oldest first. Quadrants are measured along the mark's right and forward axes.
 * The first position fills the whole history, and the validators read the history to recognise
 * passages and roundings.
 */
using System.Collections.Generic;
using UnityEngine;
using utils;

//-----------------------------------------------------------------------

namespace game.race.checkpoint.validation
{
  public class MarkMonitor
  {
    /// <summary>
    /// Q1 is right and behind the mark, Q2 right and ahead, Q3 left and ahead, Q4 left and behind.
    /// Going from Q1 to Q4 in order sweeps once around the mark.
    /// </summary>
    public enum Quadrant
    {
      Q1,
      Q2,
      Q3,
      Q4
    }

    private readonly Mark _monitoredMark;
    private readonly List <Quadrant> _quadrants = new List<Quadrant>();

    public MarkMonitor(Mark monitoredMark)
    {
      _monitoredMark = monitoredMark;
    }

    public List <Quadrant> quadrants
    {
      // Returns a copy, so callers cannot change the stored history.
      get { return new List <Quadrant>(_quadrants); }
    }

    public void MonitorPosition(Vector3 position)
    {
      var quadrant = GetQuadrant(position);

      // On the first call the list is padded with four copies of the current quadrant, for example
      // [Q4, Q4, Q4, Q4].
      while (_quadrants.Count < 4)
      {
        _quadrants.Add(quadrant);
      }

      var q1 = _quadrants [1];
      var q2 = _quadrants [2];
      var q3 = _quadrants [3];

      var isFullForwardTurnAroundMark = (q1 == Quadrant.Q4) && (q2 == Quadrant.Q3) && (q3 == Quadrant.Q2);
      var isFullBackwardTurnAroundMark = (q1 == Quadrant.Q1) && (q2 == Quadrant.Q2) && (q3 == Quadrant.Q3);

      // Repeating the newest quadrant adds nothing, so the history records changes, not frames.
      // For example, from [Q4, Q4, Q4, Q4], moving into Q3 and then Q2 gives [Q4, Q4, Q3, Q2].
      if (q3 != quadrant)
      {
        var partialForwardTurnArround = isFullForwardTurnAroundMark && quadrant == Quadrant.Q3;
        var partialBackwardTurnAroundMark = isFullBackwardTurnAroundMark && quadrant == Quadrant.Q2;

        var isPartialTurnAroundMark = partialBackwardTurnAroundMark || partialForwardTurnArround;
        // A step back into the middle quadrant right after three steps of a sweep is not recorded.
        // For example, [x, Q4, Q3, Q2] followed by Q3 keeps its last three steps instead of
        // becoming [Q4, Q3, Q2, Q3].
        if (!isPartialTurnAroundMark)
        {
          PushNewQuadrant(quadrant);
        }
      }
    }

    private Quadrant GetQuadrant(Vector3 point)
    {
      var markOrigin = _monitoredMark.transform.position;
      var markRight = _monitoredMark.raceRight;
      var markForward = _monitoredMark.raceForward;

      var toPointVector = point - markOrigin;

      // Points with no component along the right axis count as left. Points level with the mark
      // count as Q2 on the right side and Q4 on the left side.
      if (Vector3.Dot(toPointVector, markRight) > 0)
      {
        return Vector3.Dot(toPointVector, markForward) < 0 ? Quadrant.Q1 : Quadrant.Q2;
      }
      return Vector3.Dot(toPointVector, markForward) > 0 ? Quadrant.Q3 : Quadrant.Q4;
    }

    private void PushNewQuadrant(Quadrant quadrant)
    {
        _quadrants.Add(quadrant);

        // Keeps at most four entries by dropping the oldest.
        if (_quadrants.Count > 4)
        {
          _quadrants.RemoveAt(0);
        }
    }

    public void DrawGizmo()
    {
      var markOrigin  = _monitoredMark.transform.position;
      var markRight   = _monitoredMark.raceRight;
      var markForward = _monitoredMark.raceForward;
      var markUp      = _monitoredMark.raceUp;

      var color = GetQuadrantColor(Quadrant.Q1);
      var vector = markRight - markForward;
      GizmoHelper.DrawGeometry(GeometryHelper.CreateSquare(markOrigin, vector, markUp), color);

      color  = GetQuadrantColor(Quadrant.Q2);
      vector = markRight + markForward;
      GizmoHelper.DrawGeometry(GeometryHelper.CreateSquare(markOrigin, vector, markUp), color);

      color  = GetQuadrantColor(Quadrant.Q3);
      vector = -markRight + markForward;
      GizmoHelper.DrawGeometry(GeometryHelper.CreateSquare(markOrigin, vector, markUp), color);

      color  = GetQuadrantColor(Quadrant.Q4);
      vector = -markRight + -markForward;
      GizmoHelper.DrawGeometry(GeometryHelper.CreateSquare(markOrigin, vector, markUp), color);

      Gizmos.DrawIcon(GizmoHelper.GetGizmoLocation (_monitoredMark.gameObject), "compass.png", true);
    }

    private Color GetQuadrantColor(Quadrant quadrant)
    {
      if (_quadrants.Count == 0)
      {
        return new Color(0,0,0,0);
      }
      
      var quadrantIndex = _quadrants.LastIndexOf(quadrant);
      // Alpha grows with recency, from 0.1 at index 0 to 0.4 at index 3. The newest entry is drawn
      // green and older ones orange. A quadrant not in the history gets index -1, giving alpha 0.
      var alpha = 0.1f * (1 + quadrantIndex);

      return (quadrantIndex == _quadrants.Count - 1) ? new Color(0, 1, 0, alpha) : new Color(1, 0.5f, 0, alpha);
    }
  }
}
