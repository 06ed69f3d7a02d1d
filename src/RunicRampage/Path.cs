/*
 * Builds movement paths from lists of grid nodes. SmoothPartOfPath drops in-between nodes wherever
 * a straight line between two nodes passes the owner's footprint check. CreatePath turns both the
 * raw and the smoothed node lists into world points at tile centres, raised to terrain height.
 * drawPath draws both lists as gizmo lines for inspection.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RunicRampage
{
    public class Path
    {
        public bool targetFound;

        public List<Vector3> smoothedWaypoints;
        public List<Vector3> originalWaypoints;

        public Path()
        {
            smoothedWaypoints = new List<Vector3>();
            originalWaypoints = new List<Vector3>();
        }

        public void drawPath()
        {
            Gizmos.color = Color.red;
            for (int i = 0; i < smoothedWaypoints.Count - 1; i++)
            {
                Vector3 start = smoothedWaypoints[i];
                // Each line is lifted slightly above the terrain height so it stays visible; the
                // smoothed (red) path sits at 0.1 and the original (blue) at 0.2 so the two can be
                // told apart where they overlap.
                start.y += 0.1f;
                Vector3 end = smoothedWaypoints[i + 1];
                end.y += 0.1f;
                Gizmos.DrawLine(start, end);
            }

            Gizmos.color = Color.blue;
            for (int i = 0; i < originalWaypoints.Count - 1; i++)
            {
                Vector3 start = originalWaypoints[i];
                start.y += 0.2f;
                Vector3 end = originalWaypoints[i + 1];
                end.y += 0.2f;
                Gizmos.DrawLine(start, end);
            }
        }

        public static Path CreatePath(List<Node> waypoints, bool targetFound, StandingObject owner)
        {
            Path path = new Path();
            path.targetFound = targetFound;
            List<Node> smoothedPath = path.SmoothPartOfPath(waypoints, owner);

            float height = 0;
            // Walking backwards while inserting at index 0 keeps the world points in the same
            // order as the input nodes.
            for (int i = waypoints.Count - 1; i >= 0; i--)
            {
                height = TerrainManager.Instance.HeightAt(waypoints[i].tile.Center);
                path.originalWaypoints.Insert(0, new Vector3(waypoints[i].tile.Center.x, height, waypoints[i].tile.Center.z));
            }

            for (int i = smoothedPath.Count - 1; i >= 0; i--)
            {
                height = TerrainManager.Instance.HeightAt(smoothedPath[i].tile.Center);
                path.smoothedWaypoints.Insert(0, new Vector3(smoothedPath[i].tile.Center.x, height, smoothedPath[i].tile.Center.z));
            }

            return path;
        }

        /// <summary>
        /// Keeps the first node, then repeatedly jumps to the farthest later node reachable in a
        /// straight line. For example, with five nodes where node 0 can see node 4, the result is
        /// [0, 4].
        /// </summary>
        public List<Node> SmoothPartOfPath(List<Node> waypoints, StandingObject owner)
        {
            if (waypoints.Count == 0)
            {
                return new List<Node>();
            }

            List<Node> result = new List<Node>();
            result.Add(waypoints[0]);
            // Writing i = j - 1 below, followed by the loop's i++, continues the search from the
            // node just added.
            for (int i = 0; i < waypoints.Count; i++)
            {
                for (int j = waypoints.Count - 1; j > i; j--)
                {
                    Vector2 start = waypoints[i].tile.GridPos;
                    Vector2 target = waypoints[j].tile.GridPos;

                    // The next node is accepted without a check, so each pass always moves forward
                    // and the outer loop ends.
                    if (j == i + 1 || isFreeSpace(start, target, owner))
                    {
                        result.Add(waypoints[j]);
                        i = j - 1;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Samples the line once per grid unit along its longer axis, starting at start and
        /// stopping before target. For example, direction (4, 2) gives yPerX 0.5 and checks (0,0),
        /// (1,0.5), (2,1) and (3,1.5) relative to start.
        /// </summary>
        private bool isFreeSpace(Vector2 start, Vector2 target, StandingObject owner)
        {
            Vector2 direction = (target - start);
            if (direction.x != 0 || direction.y != 0)
            {
                float xAbs = Mathf.Abs(direction.x);
                float yAbs = Mathf.Abs(direction.y);
                // When both axes have the same length, the y-axis branch below is used.
                if (xAbs > yAbs)
                {
                    float yPerX = direction.y / direction.x;
                    for (int i = 0; i < xAbs; i++)
                    {
                        float x = Mathf.Sign(direction.x) * i;
                        if (!Game.GridManager.CheckEachTileInRadius(new Vector2(start.x + x, start.y + x * yPerX), owner.gridRadius, owner.gridRect, Game.GridManager.Grid.IsFreeTile, owner))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    float xPerY = direction.x / direction.y;
                    for (int i = 0; i < yAbs; i++)
                    {
                        float y = Mathf.Sign(direction.y) * i;
                        if (!Game.GridManager.CheckEachTileInRadius(new Vector2(start.x + y * xPerY, start.y + y), owner.gridRadius, owner.gridRect, Game.GridManager.Grid.IsFreeTile, owner))
                        {
                            return false;
                        }
                    }
                }
            }
            // A zero-length line, with start equal to target, counts as free.
            return true;
        }
    }
}
