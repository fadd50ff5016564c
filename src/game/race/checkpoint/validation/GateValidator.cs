/*
 * Decides a gate passage from the quadrant histories of its two marks, both fed the same position.
 * One mark must show a full four-quadrant rounding in a sense allowed by the gate. The other
 * mark's middle entries must show a crossing from behind to ahead on its side facing the first
 * mark.
 */
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------------------

namespace game.race.checkpoint.validation
{
  public class GateValidator : CheckPointValidator
  {
    private readonly MarkMonitor _leftMarkMonitor;
    private readonly MarkMonitor _rightMarkMonitor;
    private readonly Gate _watchedGate;

    public GateValidator(Gate watchedGate)
    {
      _watchedGate = watchedGate;

      _leftMarkMonitor  = new MarkMonitor(_watchedGate.leftMark);
      _rightMarkMonitor = new MarkMonitor(_watchedGate.rightMark);
    }

    public CheckPoint watchedCheckPoint
    {
      get { return _watchedGate; }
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

      // Reading indexes 0 to 3 requires four entries in both histories; the first MonitorPosition
      // call provides them.
      return  (IsTurnArroundMarkValidated(leftQuadrants, true)   &&
               rightQuadrants[1] == MarkMonitor.Quadrant.Q4      &&
               rightQuadrants[2] == MarkMonitor.Quadrant.Q3) 
                   ||
              (IsTurnArroundMarkValidated(rightQuadrants, false)  &&
               leftQuadrants[1] == MarkMonitor.Quadrant.Q1        &&
               leftQuadrants[2] == MarkMonitor.Quadrant.Q2);
    }

    private bool IsTurnArroundMarkValidated(List<MarkMonitor.Quadrant> q, bool leftSide)
    {
      // ExitFrom asks the left mark for the backward pattern and the right mark for the forward
      // one. EnterIn does the reverse. Both accepts either pattern on either mark.
      switch (_watchedGate.allowedDirection)
      {
        case Gate.AllowedDirection.ExitFrom : return 
                                                HasTurnArroundMark(q, !leftSide);

        case Gate.AllowedDirection.EnterIn :  return 
                                                HasTurnArroundMark(q, leftSide);

        default :                             return 
                                                HasTurnArroundMark(q, true) || HasTurnArroundMark(q, false);
      }
    }

    private bool HasTurnArroundMark(List<MarkMonitor.Quadrant> q, bool forward)
    {
      // With forward, q[0] to q[3] must be Q4, Q3, Q2, Q1. With backward, offset 3 and step -1
      // check q[3], q[2], q[1], q[0] against Q4, Q3, Q2, Q1, so the history reads Q1, Q2, Q3, Q4.
      var offset = forward ? 0 : 3;
      var sens   = forward ? 1 : -1;

      return
        q[offset + 0 * sens] == MarkMonitor.Quadrant.Q4 &&
        q[offset + 1 * sens] == MarkMonitor.Quadrant.Q3 &&
        q[offset + 2 * sens] == MarkMonitor.Quadrant.Q2 &&
        q[offset + 3 * sens] == MarkMonitor.Quadrant.Q1;
    }

    public void DrawGizmo()
    {
      _leftMarkMonitor .DrawGizmo();
      _rightMarkMonitor.DrawGizmo();
    }
  }
}
