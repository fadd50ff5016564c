/*
 * Applies the race rules each frame. It keeps a CompetitorData per competitor and feeds each
 * competitor's stem position to the validator of its targeted checkpoint; when that validator
 * reports a passage, the competitor moves on to the next checkpoint. Passing the first checkpoint
 * starts the competitor's chronometer and the race, passing the last stops it, and once every
 * chronometer is stopped the race ends. Start reads the course, competitors and player from
 * GameManager and resets all state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using game.race;
using game.race.checkpoint.validation;
using game.race.gameplay;
using game.services;

namespace game.race {

//-----------------------------------------------------------------------

public partial class Referee : MonoBehaviour
{
  public PenaltySettings penaltySettings;
  public float raceEndDelayAfterPlayerFinished;

  private Course _course;
  private List<Competitor> _competitors;
  private Player _player;
  private RaceService _raceService;
  private PenaltyManager _penaltyManager;

  /// <summary>
  /// Keyed by competitor and filled by StartArbitration. Until then, GetCompetitorData and
  /// NotifyHitObjectFault throw KeyNotFoundException.
  /// </summary>
  private Dictionary <Competitor, CompetitorData> _competitorsData = new Dictionary<Competitor, CompetitorData>();


#region method - Gizmos

  void OnDrawGizmosSelected()
  {
      var competitorsDataEnumerator = _competitorsData.Values.GetEnumerator();

      while (competitorsDataEnumerator.MoveNext())
      {
          var checkPointValidator = competitorsDataEnumerator.Current.checkPointValidator;
          if (checkPointValidator != null)
          {
              checkPointValidator.DrawGizmo();
          }
      }

      competitorsDataEnumerator.Dispose();
  }

#endregion

#region method - Unity Events

  void Awake()
  {
    _raceService = ServiceRepository.GetService<RaceService>();

    _penaltyManager = new PenaltyManager(penaltySettings);
  }

  void Start()
  {
    _course      = GameManager.instance.race.course;
    _competitors = GameManager.instance.race.competitors;
    _player      = GameManager.instance.player;

    StartArbitration();
  }

  void Update()
  {
    Arbitrate();
  }
#endregion

#region method - Gameplay

  /// <summary>
  /// Every competitor is retargeted to the first checkpoint with no passed checkpoint, so neither
  /// chronometer branch in UpdateCheckPoint fires. The course must contain at least one checkpoint.
  /// </summary>
  public void StartArbitration()
  {
    _raceService.PrepareRace();

    _competitorsData.Clear();
    for (var i = 0; i < _course.checkPoints.Count; i++)
    {
      _course.checkPoints[i].showNavigationInstructions = false;
    }
    for (var i = 0; i < _competitors.Count; i++)
    {
      var competitorData = new CompetitorData();
      _competitorsData[_competitors[i]] = competitorData;
          
      UpdateCheckPoint(_competitors[i], competitorData, null, _course.checkPoints[0]);
    }
  }
  
  public void Arbitrate()
  {
    var deltaTime = Time.deltaTime;

    // The race chronometer advances first. The end check runs only after every competitor has been
    // updated in this frame.
    _raceService.raceChronometer.Update(deltaTime);

    var competitors = _competitorsData.Keys.GetEnumerator();
    while (competitors.MoveNext()) 
    {
        UpdateCompetitorState(competitors.Current, deltaTime);   
    }
    competitors.Dispose();

    UpdateRaceState();
  }
  
  private void UpdateRaceState()
  {
    if (!_raceService.raceFinished)
    {
      var competitorEnumerator = _competitorsData.Values.GetEnumerator ();

      // Starts true and is ANDed with each chronometer's state. With no competitors it stays true,
      // so the race ends at once.
      var allCompetitorsStopped = true;
      while (competitorEnumerator.MoveNext())
      {
        allCompetitorsStopped &= competitorEnumerator.Current.chronometer.stopped;
      }
      competitorEnumerator.Dispose();

      if (allCompetitorsStopped)
      {
        _raceService.EndRace();	
      }
    }
  }

  public CompetitorData GetCompetitorData(Competitor competitor) 
  {
      return _competitorsData [competitor];
  }
  
  public void NotifyHitObjectFault(Competitor faultyCompetitor, GameObject hitObject)
  {
    _penaltyManager.NotifyHitObjectFault(faultyCompetitor, _competitorsData[faultyCompetitor], hitObject);
  }

  private bool HasReachedTargetedCheckPoint(CompetitorData competitorData)
  {
    var checkPointValidator = competitorData.checkPointValidator;

    // A null validator, as when no checkpoint is targeted, never counts as reached.
    return (checkPointValidator != null) && checkPointValidator.IsCheckPointValidated();
  }

  private void UpdateCompetitorState(Competitor competitor, float dt)
  {
    var competitorData = _competitorsData [competitor];

    competitorData.chronometer.Update(dt);

    var checkPointValidator = competitorData.checkPointValidator;
    if (checkPointValidator != null)
    {
      // The position is fed before the validation check, so a passage completed in this frame is
      // detected in this frame.
      checkPointValidator.MonitorPosition(competitor.stem.transform.position);
    }

    if (HasReachedTargetedCheckPoint(competitorData))
    {
      var reachedCheckPoint = competitor.targetedCheckPoint;
      var nextTargetedCheckPoint = _course.GetNextCheckPoint(reachedCheckPoint);
      UpdateCheckPoint(competitor, competitorData, reachedCheckPoint, nextTargetedCheckPoint);
            
      // Runs after UpdateCheckPoint, so it comes after the chronometer has been started on the
      // first checkpoint or stopped on the last.
      competitorData.chronometer.SaveIntermediateTime();
    }

    _penaltyManager.UpdatePenalties(competitorData);
  }
  
  private void UpdateCheckPoint(Competitor competitor, CompetitorData competitorData,
                                CheckPoint passedCheckPoint, CheckPoint targetedCheckPoint)
  {
    var isPlayer = competitor == _player.competitor;
    if (isPlayer)
    {
      if (passedCheckPoint != null)
      {
        passedCheckPoint.showNavigationInstructions = false;
      }
      if (targetedCheckPoint != null)
      {
        targetedCheckPoint.showNavigationInstructions = true;
      }
    }

    var checkPoints = _course.checkPoints;
    // On a course with one checkpoint, the first and last are the same, so both branches run: the
    // chronometer starts and then stops immediately.
    if (passedCheckPoint == checkPoints[0])
    {
      competitorData.chronometer.Start ();
      // Only the first competitor to pass the first checkpoint starts the race.
      if (!_raceService.raceStarted)
      {
        _raceService.StartRace();
      }
    }
    if (passedCheckPoint == checkPoints[checkPoints.Count - 1])
    {
      competitorData.chronometer.Stop();
      _raceService.CompetitorFinishRace(competitor);

      // delay the race end for the player to enjoy the race ending
      if (!_raceService.raceFinished && isPlayer)
      {
        StartCoroutine(EnforceRaceEnd());
      }
    }

    competitor.targetedCheckPoint = targetedCheckPoint;

    if (targetedCheckPoint != null)
    {
      competitorData.checkPointValidator = targetedCheckPoint.CreateValidator();
      // Seeding the new validator with the current position fills its mark histories with the
      // competitor's present quadrant. The passage must therefore be made from this point on, and
      // the history indexes read by IsCheckPointValidated exist.
      competitorData.checkPointValidator.MonitorPosition(competitor.stem.transform.position);
    }
    else
    {
      competitorData.checkPointValidator = null;
    }
  }

  IEnumerator EnforceRaceEnd()
  {
    // WaitForSeconds uses scaled time. After the wait, all competitor data, the course and the
    // race service are handed to RaceEndEnforcer.
    yield return new WaitForSeconds(raceEndDelayAfterPlayerFinished);

    new RaceEndEnforcer().EnforceRaceEnd(_competitorsData, _course, _raceService);
  }

#endregion

}
}
