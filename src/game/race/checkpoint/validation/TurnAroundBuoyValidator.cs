/*
 * Checks a full rounding of a single buoy: all four recorded quadrants must sweep around it in
 * order, in a sense the buoy's allowedDirection allows.
 */
using UnityEngine;

//-----------------------------------------------------------------------

namespace game.race.checkpoint.validation
{
  public class TurnAroundBuoyValidator : CheckPointValidator
  {
    private readonly MarkMonitor _markMonitor;
    private readonly TurnAroundBuoy _watchedBuoy;

    public TurnAroundBuoyValidator(TurnAroundBuoy watchedBuoy)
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
    
    /// <summary>
    /// MarkMonitor does not record a step back into the middle quadrant after three steps of either
    /// sweep, so both patterns checked here survive such a step.
    /// </summary>
    public bool IsCheckPointValidated()
    {
      var quadrants = _markMonitor.quadrants;

      // Forward and Both accept the history [Q1, Q2, Q3, Q4]: right-behind, right-ahead,
      // left-ahead, then left-behind.
      var backwardClosingTest = 
        (_watchedBuoy.allowedDirection != Buoy.AllowedDirection.Backward) && 
        (quadrants[0]  == MarkMonitor.Quadrant.Q1) && (quadrants[1]  == MarkMonitor.Quadrant.Q2) &&
        (quadrants[2]  == MarkMonitor.Quadrant.Q3) && (quadrants[3]  == MarkMonitor.Quadrant.Q4);

      // Backward and Both accept the opposite sweep, [Q4, Q3, Q2, Q1].
      var forwardClosingTest  = 
        (_watchedBuoy.allowedDirection != Buoy.AllowedDirection.Forward) && 
        (quadrants[0]  == MarkMonitor.Quadrant.Q4) && (quadrants[1]  == MarkMonitor.Quadrant.Q3) &&
        (quadrants[2]  == MarkMonitor.Quadrant.Q2) && (quadrants[3]  == MarkMonitor.Quadrant.Q1);

      return backwardClosingTest || forwardClosingTest;
    }

    public void DrawGizmo()
    {
      _markMonitor.DrawGizmo();
    }
  }
}
