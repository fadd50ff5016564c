/*
 * Scene root of a race. It links its child course, competitors and referee, plays the start sound
 * when RaceService reports a start, and loads the race report scene once the first competitor
 * finishes. Awake subscribes to RaceService events and loads the HUD and the Logo scene; OnDestroy
 * unsubscribes and removes those UI objects.
 */
using System.Collections.Generic;
using UnityEngine;
using game.race;
using game.services;

//-----------------------------------------------------------------------

public class Race : MonoBehaviour
{
#region properties - UI

  [HideInInspector]
  public string raceId;
  [HideInInspector]
  public string className;
  
#endregion
#region properties - Code

  public Course course;
  public List<Competitor> competitors;
  public Referee referee;
  public AudioSource startSound;

#endregion
#region fields

  private bool _raceReportLoaded;

#endregion

#region method - Gizmos

  void OnDrawGizmos()
  {
    Gizmos.DrawIcon (utils.GizmoHelper.GetGizmoLocation (gameObject), "ernie.png", true);
  }

#endregion

#region method - Unity Events

  /// <summary>
  /// Reset runs in the editor and fills these references from child components, so a new Race picks
  /// up its course, competitors and referee without manual assignment.
  /// </summary>
  void Reset()
  {
    course = GetComponentInChildren<Course>();
    competitors = new List<Competitor>(GetComponentsInChildren<Competitor>());
    referee = GetComponentInChildren<Referee>();
  }

  void Awake()
  {
    ServiceRepository.GetService<RaceService>().raceStartedEvent += OnRaceStarted;
    ServiceRepository.GetService<RaceService>().competitorFinishedEvent += onCompetitorFinished;

    ServiceRepository.GetService<HUDService>().LoadHUD();

    ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Logo");
  }

  private void Start()
  {
    _raceReportLoaded = false;
  }

  void OnDestroy()
  {
    ServiceRepository.GetService<RaceService>().raceStartedEvent -= OnRaceStarted;
    ServiceRepository.GetService<RaceService>().competitorFinishedEvent -= onCompetitorFinished;

    // The HUD and logo were loaded through services in Awake rather than created by this object,
    // so they are looked up by type and name and destroyed here.
    HUD hud = FindObjectOfType(typeof(HUD)) as HUD;
    if (hud != null)
    {
      Destroy(hud.gameObject);
    }

    GameObject logo = GameObject.Find("LogoUIRoot");
    if (logo != null)
    {
        Destroy(logo);
    }
  }

#endregion
#region method - Race Events Handler

  public void OnRaceStarted()
  {
    startSound.Play();
  }

  public void onCompetitorFinished(Competitor comp)
  {
    // Only the first finish loads the report; later finishes find the flag already set.
    if (!_raceReportLoaded)
    {
      ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Race Report");
      _raceReportLoaded = true;
    }
  }

#endregion
}
