/*
 * Exposes a mark's race orientation as its transform rotation. The right and forward axes form the
 * quadrant frame that MarkMonitor measures against.
 */
using UnityEngine;

//-----------------------------------------------------------------------

public class Mark : MonoBehaviour
{
  public Quaternion raceOrientation
  {
    get { return transform.rotation; }
    set { transform.rotation = value; }
  }

  public Vector3 raceRight
  {
    get { return transform.right; }
  }

  public Vector3 raceForward
  {
    get { return transform.forward; }
  }

  public Vector3 raceUp
  {
    get { return transform.up; }
  }
}
