using UnityEngine;

//-----------------------------------------------------------------------

namespace game.race.checkpoint.validation
{
  /// <summary>
  /// Follows one competitor's positions around a checkpoint and tells when the competitor has
  /// passed it the way it must be passed.
  /// </summary>
  public interface CheckPointValidator
  {
    CheckPoint watchedCheckPoint { get; }

    void MonitorPosition(Vector3 position);

    bool IsCheckPointValidated();

    void DrawGizmo();
  }
}
