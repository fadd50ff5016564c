/*
 * Checks a pass of a single buoy from the last two quadrants its monitor recorded, limited by the
 * buoy's allowedDirection.
 */
using UnityEngine;

//-----------------------------------------------------------------------

namespace game.race.checkpoint.validation
{
  public class PassByBuoyValidator : CheckPointValidator
  {
    private readonly MarkMonitor _markMonitor;
    private readonly PassByBuoy _watchedBuoy;

    public PassByBuoyValidator(PassByBuoy watchedBuoy)
    {
      _watchedBuoy = watchedBuoy;

      _markMonitor = new MarkMonitor(_watchedBuoy.GetComponent <Mark> ());
    }
    
    public CheckPoint watchedCheckPoint
    {
      get { return _watchedBuoy; }
    }

    public void MonitorPosition(Vector3 position)
    {
      _markMonitor.MonitorPosition(position);
    }
    
    public bool IsCheckPointValidated()
    {
      var quadrants = _markMonitor.quadrants;

      // Q1 then Q2 is a move from behind to ahead on the buoy's right side, accepted by Forward
      // and Both. The reverse, Q2 then Q1, is accepted by Backward and Both. The indexes require
      // four entries, which the first MonitorPosition call provides.
      var backwardClosingTest = 
        (_watchedBuoy.allowedDirection != Buoy.AllowedDirection.Backward) && 
        (quadrants[2]  == MarkMonitor.Quadrant.Q1) && (quadrants[3]  == MarkMonitor.Quadrant.Q2);

      var forwardClosingTest  = 
        (_watchedBuoy.allowedDirection != Buoy.AllowedDirection.Forward) && 
        (quadrants[2]  == MarkMonitor.Quadrant.Q2) && (quadrants[3]  == MarkMonitor.Quadrant.Q1);

      return backwardClosingTest || forwardClosingTest;
    }

    public void DrawGizmo()
    {
      _markMonitor.DrawGizmo();
    }
  }
}
