/*
 * Holds a soldier's patrol points and the transforms used to cast for random move points. In the
 * editor it draws the patrol route as a closed loop.
 */
using UnityEngine;

public class Soldier_Waypoints : MonoBehaviour {
	public Transform[] Waypoints;

	public Transform[] RandomCasts;

	public Vector3[] WayPoints;

	#region Gizmo
	
	void OnDrawGizmos() {
		if(WayPoints.Length > 0) {
			for(int i = 0; i < WayPoints.Length; i++) {
				// The last point connects back to the first, which matches the index wrap in
				// patrolling.
				if(WayPoints.Length - 1 == i) {
					Gizmos.DrawLine(WayPoints[0], WayPoints[i]);
				}
				else {
					Gizmos.DrawLine(WayPoints[i], WayPoints[i + 1]);
				}
			}
		}
	}

	#endregion
}
