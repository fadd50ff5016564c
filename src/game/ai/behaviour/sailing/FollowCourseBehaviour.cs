/*
 * Guides the AI boat around the course. It builds its step list on the first Update rather than in
 * the constructor, so the list reflects the race state when following actually begins. The list
 * holds an optional wait for the start signal, one pass for each checkpoint from the current
 * target to the end of the chain, and a final stop. The list is built once, so progress survives
 * interruptions by avoidance.
 */
using System.Collections.Generic;
using UnityEngine;
using game.ai;
using game.race.sailing;
using game.ai.behaviour.sailing.checkpoint;
using game.services;

namespace game.ai.behaviour.sailing
{
    public class FollowCourseBehaviour : AIBehaviour
    {
        private readonly AISkipper _skipper;
        private readonly Course _course;
        private readonly RaceStartMode _raceStartMode;

        private AIBehaviour _delegateBehaviour;
        private bool _initialized;

        public FollowCourseBehaviour(AISkipper skipper, Course course, RaceStartMode raceStartMode)
        {
            _skipper = skipper;
            _course = course;
            _raceStartMode = raceStartMode;
        }

        private void Initialize()
        {
            List<AIBehaviour> behaviours = new List<AIBehaviour>();

            bool raceStarted = ServiceRepository.GetService<RaceService>().raceStarted;
            bool waitForRaceStartSignal = _raceStartMode == RaceStartMode.WaitForSignal;

            // The wait is added only when the race has not started and the start mode waits for
            // the signal.
            if (!raceStarted && waitForRaceStartSignal)
            {
                behaviours.Add(new WaitForRaceStartBehaviour(_skipper, 30.0f));
            }

            CheckPoint checkpoint = _skipper.competitor.targetedCheckPoint;
            // With no targeted checkpoint before the start, the course's first checkpoint is used.
            // After the start, a null target adds no pass steps, only the stop.
            if (checkpoint == null && !raceStarted)
            {
                checkpoint = _course.checkPoints[0];
            }

            while (checkpoint != null)
            {
                behaviours.Add(new PassCheckPointBehaviour(_skipper, checkpoint));
                checkpoint = _course.GetNextCheckPoint(checkpoint);
            }

            behaviours.Add(new StopBoatBehaviour(_skipper));
            // Runs one pass (loopCount 0) and returns true once the stop step finishes.
            _delegateBehaviour = new BehaviourSequence(behaviours);
            _initialized = true;
        }

        public bool Update()
        {
            if (!_initialized)
            {
                Initialize();
            }
            return _delegateBehaviour.Update();
        }

        public void DrawDebug()
        {
            if (_initialized)
            {
                _delegateBehaviour.DrawDebug();
            }
        }
    }
}
