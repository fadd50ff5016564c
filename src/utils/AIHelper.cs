/*
 * Computes steering offsets and clearances that let AI skippers go around or past course marks. A
 * clearance adds the mark's horizontal radius, the boat's half-width and the skipper's
 * minimum-distance skill. An offset scales the mark's local right axis by a distance.
 */
using geometry;
using UnityEngine;

namespace utils {

	public static class AIHelper {
		
		public static Vector3 GetOffsetToTurnAroundMark(Mark mark, Winding winding, float maneuveringDistance) {
			// For PORT the offset points along the mark's left side (-right). Any other winding
			// uses its right side.
			return maneuveringDistance * ((winding == Winding.PORT) ? -mark.transform.right : mark.transform.right);
		}
		
		public static Vector3 GetOffsetToPassByMark(Mark mark, float maneuveringDistance) {
			return maneuveringDistance * mark.transform.right;
		}
		
		public static Vector3 GetMinimalOffsetToTurnAroundBuoy(AISkipper skipper, Buoy buoy) {
			float minDistanceToBuoy = GetMinimalDistanceToBuoy(skipper, buoy.mark);
			return GetOffsetToTurnAroundMark(buoy.mark, buoy.GetMarkWinding(buoy.mark), minDistanceToBuoy);
		}
		
		public static Vector3 GetMinimalOffsetToPassByBuoy(AISkipper skipper, Buoy buoy) {
			float minDistanceToBuoy = GetMinimalDistanceToBuoy(skipper, buoy.mark);
			return GetOffsetToPassByMark(buoy.mark, minDistanceToBuoy);
		}
		
		public static Mark GetNearestMark(Vector3 position, Gate gate) {
			return GetNearestMark(position, gate.leftMark, gate.rightMark);
		}
		
		public static Mark GetNearestMark(Vector3 position, Line_ line) {
			return GetNearestMark(position, line.leftMark, line.rightMark);
		}
		
		private static Mark GetNearestMark(Vector3 position, Mark leftMark, Mark rightMark) {
			float leftMarkDistance = Vector3.Distance(position, leftMark.transform.position);
			float rightMarkDistance = Vector3.Distance(position, rightMark.transform.position);
			// When the two distances are equal, the right mark is chosen.
			return leftMarkDistance < rightMarkDistance ? leftMark : rightMark;
		}
		
		public static float GetMinimalDistanceToBuoy(AISkipper skipper, Mark mark) {
			Vector3 extents = mark.GetDeepColliderBounds().extents;
			// The radius uses only the x and z extents, so the mark's height is ignored. For
			// example, extents (3, 10, 4) give a radius of 5.
			float radius = new Vector2(extents.x, extents.z).magnitude;
			float skipperRadius = skipper.sailBoat.bounds.extents.x;
			// For example, a boat half-width of 1, a mark radius of 5 and a skill distance of 2
			// give a clearance of 8.
			return skipperRadius + radius + skipper.skills.minDistanceToMark;
		}
	}
}
