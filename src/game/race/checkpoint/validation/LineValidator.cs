/*
 * Checks a crossing of the line between two marks, using one quadrant monitor per mark, both fed
 * the same position.
 */
using UnityEngine;

//-----------------------------------------------------------------------

namespace game.race.checkpoint.validation
{
  public class LineValidator : CheckPointValidator
  {
    private readonly MarkMonitor _leftMarkMonitor;
    private readonly MarkMonitor _rightMarkMonitor;
    private readonly Line_ _watchedLine;

    public LineValidator(Line_ watchedLine)
    {
      _watchedLine = watchedLine;

      _leftMarkMonitor  = new MarkMonitor(_watchedLine.leftMark);
      _rightMarkMonitor = new MarkMonitor(_watchedLine.rightMark);
    }

    public CheckPoint watchedCheckPoint
    {
      get { return _watchedLine; }
    }

    public void MonitorPosition(Vector3 position)
    {
      _leftMarkMonitor .MonitorPosition(position);
      _rightMarkMonitor.MonitorPosition(position);
    }
    
    public bool IsCheckPointValidated()
    {
      var leftQuadrants  = _leftMarkMonitor.quadrants;
      var rightQuadrants = _rightMarkMonitor.quadrants;

      // The last two entries must show the left mark going from Q1 to Q2 and the right mark from
      // Q4 to Q3. Both are moves from behind to ahead on the sides the marks face each other,
      // meaning forward between them. There is no reverse option.
      return leftQuadrants[2]  == MarkMonitor.Quadrant.Q1 && leftQuadrants[3]  == MarkMonitor.Quadrant.Q2 &&
             rightQuadrants[2] == MarkMonitor.Quadrant.Q4 && rightQuadrants[3] == MarkMonitor.Quadrant.Q3;
    }

    public void DrawGizmo()
    {
      _leftMarkMonitor .DrawGizmo();
      _rightMarkMonitor.DrawGizmo();
    }
  }
}
