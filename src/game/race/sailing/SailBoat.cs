/*
 * Gives race code a read-only view of a competitor boat. The rudder, stem transform and collider
 * bounds are looked up once at construction, while stem position, velocity and transform are read
 * live on each access.
 */
using UnityEngine;
using utils;

namespace game.race.sailing
{
    public class SailBoat
    {
        public readonly Rudder rudder;
        /// <summary>
        /// Computed once in the constructor, so it doesn't follow later changes to the colliders.
        /// </summary>
        public readonly Bounds bounds;

        private readonly Competitor _competitor;
        private readonly Transform _stemTransform;

        public SailBoat(Competitor competitor)
        {
            _competitor = competitor;
            _stemTransform = _competitor.stem.transform;
            rudder = _competitor.GetComponent<Rudder>();
            bounds = GameObjectHelper.GetDeepColliderBounds(_competitor);
        }

        public Vector3 stemPosition
        {
            get { return _stemTransform.position; }
        }

        public Vector3 velocity
        {
            get { return _competitor.rigidbody.velocity; }
        }

        public Transform transform
        {
            get { return _competitor.transform; }
        }
    }
}
