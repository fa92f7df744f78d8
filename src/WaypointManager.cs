/*
 * Draws the NavMesh route through waypointList as a closed loop when the object is selected in the
 * editor. Each waypoint is path-found to the next one, with the last waypoint linked back to the
 * first, and all path corners are joined in order with magenta lines.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointManager : MonoBehaviour {

    public GameObject[] waypointList;
    void OnDrawGizmosSelected()
    {
        DrawLinesWithNavigation();
    }
    void DrawLinesWithNavigation()
    {
        int start = 0;
        int end = 1;
        List<Vector3> path = new  List<Vector3>();
        while (start < waypointList.Length)
        {
            if (end >= waypointList.Length)
            {
                end = 0;
            }
            NavMeshPath p = new NavMeshPath();
            NavMesh.CalculatePath(waypointList[start].transform.position, waypointList[end].transform.position, NavMesh.AllAreas, p);
            for (int i = 0; i < p.corners.Length; i++)
            {
                path.Add(p.corners[i]);
            }
            start++;
            end++;
        }

        // The final line runs from the last corner back to the first. Corners shared by
        // consecutive paths produce zero-length lines.
        int s = 0;
        int e = 1;
        while (s < path.Count)
        {
           
            if (e >= path.Count)
            {
                e = 0;
            }
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(path[s], path[e]);
            s++;
            e++;
        }
    }
}
