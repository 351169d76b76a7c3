/*
 * A best-first raycast pathfinder that runs as a coroutine. From a start node at the object's
 * position, it repeatedly expands the open node with the lowest complexity plus straight-line
 * distance to the target. Each expansion casts a fan of rays and adds a node per ray, either at a
 * hit pushed off the wall or at the bounced endpoint, until some node lies within
 * nodeCompleteDistance. The route is then built back through the parents and capped by
 * maxRouteComplexity, and desiredVelocity points at its first node. Work is spread across frames
 * by a 0.05-second budget and a static cast counter shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

public class Pathfinder : MonoBehaviour
{
    public float rayDistance;
    public float wallAvoidanceDistance;
    public float nodeCompleteDistance;

    public float refreshPathDelay;

    public int equatorRayCount;

    public int maxRouteComplexity;

    public bool _pathfinding = false;

    public bool pathfinding
    {
        get { return _pathfinding; }
        set {
            // Only a change from off to on starts a search; turning it off does not stop a running
            // routine.
            if (_pathfinding != value)
            {
                _pathfinding = value;
                if (value)
                    StartPathfinding();
            }
        }
    }

    public Vector3 _target;
    public Vector3 target
    {
        get { return _target; }
        set
        {
            // Changing the target does not restart the search; Update starts a new one only once
            // the route is empty.
            if (target != value)
            {
                _target = value;
            }
        }
    }

    /// <summary>
    /// Stays null whenever no search is running; Update and StartPathfinding rely on that.
    /// </summary>
    public System.Collections.IEnumerator currentRoutine = null;

    public List<PathfinderNode> currentNodes = new List<PathfinderNode>();

    public List<PathfinderNode> currentRoute = new List<PathfinderNode>();


    
    public bool pathPending = false;

    public float lastFoundRoute;
    public const int MaxCastsPerFrame = 64;
    public static int castsThisFrame = 0;
    public void Update()
    {

        // if pathfinding and we dont have a route but there is no routine running
        if (pathfinding && currentRoute.Count == 0 && currentRoutine == null && (Time.time - lastFoundRoute > refreshPathDelay))
        {
            // Restarts only once refreshPathDelay has passed since the last route was found.
            StartPathfinding();
        }

        if (pathfinding)
        {
            DrawRoute();
        }
    }

    public Vector3 GetCurrentTarget()
    {
        // With no route, it heads straight for the target.
        if (currentRoute == null || currentRoute.Count == 0)
            return target;

        return currentRoute[0].position;
    }

    public Vector3 desiredVelocity
    {
        get
        {
            // A unit direction while pathfinding, otherwise zero.
            return pathfinding ? (GetCurrentTarget() - transform.position).normalized : Vector3.zero;
        }
    }

    [Button("Start Pathfinding", EButtonEnableMode.Always)]
    public void StartPathfinding()
    {

        // Any running search is replaced, and the open list is reset to a single start node at the
        // current position with complexity 0.
        if (currentRoutine != null)
            StopCoroutine(currentRoutine);

        currentNodes = new List<PathfinderNode>() { new PathfinderNode() { position = transform.position } };

        currentRoute.Clear();
        pathPending = true;
        currentRoutine = FindPathRoutine();

        StartCoroutine(currentRoutine);
    }


    public IEnumerator FindPathRoutine()
    {
        // Real time is used so the budget holds even if time is scaled; after 0.05 seconds the
        // loop yields a frame and resets the budget.
        float pathfindStartTime = Time.realtimeSinceStartup;

        while (FindCompletedNode() == null)
        {
            if (Time.realtimeSinceStartup - pathfindStartTime > 0.05f)
            {
                pathfindStartTime = Time.realtimeSinceStartup;
                yield return null;
            }

            // Extend best incomplete route

            PathfinderNode bestNode = currentNodes[0];

            //this chooses best node
            foreach (PathfinderNode node in currentNodes)
            {
                // Example: a node of complexity 2 at distance 10 scores 12 and beats a node of
                // complexity 0 at distance 13, which scores 13.
                if (node.complexity + Vector3.Distance(node.position, target) < bestNode.complexity + Vector3.Distance(bestNode.position, target))
                {
                    bestNode = node;
                }
            }

            Vector3 toTarget = target - bestNode.position;

            float equatorAngle = Vector3.SignedAngle(toTarget, Vector3.up, Vector3.forward);


            Vector3 startOutwardDirection = Quaternion.AngleAxis(equatorAngle - 90, Vector3.forward) * Vector3.up;

            // Starts half a rayDistance toward the target and bounce-casts back by rayDistance.
            // With rayDistance 4 and no wall, the origin lands 2 units behind the node.
            Vector3 newRayOrigin = GetCastedPoint(bestNode.position + toTarget.normalized * (rayDistance / 2), -toTarget.normalized * rayDistance);

            // An equatorRayCount of at least 2 keeps the divisor nonzero; the shift's length also
            // grows with the unnormalized toTarget.
            Vector3 equatorShift = Vector3.Cross(toTarget, startOutwardDirection) * rayDistance / (equatorRayCount - 1);

            List<Vector3> rays = new List<Vector3>();

            // Each step adds a mirrored pair, so equatorRayCount 5 produces 10 ray endpoints.
            for (int i = 0; i < equatorRayCount; i++)
            {
                Vector3 rayVector = startOutwardDirection + equatorShift * i;

                rays.Add(rayVector + newRayOrigin);
                rays.Add(-rayVector + newRayOrigin);

            }

            // Example: 10 rays with 58 casts already used leaves 6 in the budget; 10 - 6 = 4 is
            // positive, so 10 - 4 = 6 rays are cast.
            int limitCasts = rays.Count - (MaxCastsPerFrame - castsThisFrame);

            if (limitCasts > 0)
            {
                limitCasts = rays.Count - limitCasts;
            }
            else
            {
                limitCasts = rays.Count;
            }

            for (int i = 0; i < limitCasts; i++)
            {
                Vector3 rayVector = rays[i];

                // Counts toward the shared per-frame budget; GetCastedPoint counts its own casts
                // as well.
                castsThisFrame++;

                Debug.DrawLine(bestNode.position, rayVector, Color.green, 10, false);


                // Casts against the Level layer, from the node to the ray endpoint, over exactly
                // their distance.
                if (Physics.Raycast(bestNode.position, (rayVector - bestNode.position).normalized, out RaycastHit hit, Vector3.Distance(bestNode.position, rayVector), Layers.Level))
                {

                    // A hit spawns a node pushed off the surface by wallAvoidanceDistance along
                    // the normal plus 0.3 along the ray, bounce-cast so that it stays out of
                    // walls.
                    Vector3 newCastPoint = GetCastedPoint(hit.point, hit.normal * wallAvoidanceDistance + (hit.point - bestNode.position).normalized * 0.3f);


                    // Complexity grows by round(distance / 4); RoundToInt rounds halves to even,
                    // so a 10-unit step adds 2 and steps under 2 units add nothing.
                    PathfinderNode newNode = new PathfinderNode() { position = newCastPoint, parent = bestNode, complexity = bestNode.complexity + Mathf.RoundToInt((Vector3.Distance(bestNode.position, newCastPoint) / 4f)) };
                    bestNode.childNodes.Add(newNode);
                    currentNodes.Add(newNode);
                }
                else
                {
                    // A miss places the node past the endpoint by wallAvoidanceDistance, moving
                    // away from the fan origin.
                    Vector3 newLocation = GetCastedPoint(rayVector, (rayVector - newRayOrigin).normalized * wallAvoidanceDistance);


                    PathfinderNode newNode = new PathfinderNode() { position = newLocation, parent = bestNode, complexity = bestNode.complexity + Mathf.RoundToInt(Vector3.Distance(bestNode.position, newLocation) / 4f) };
                    bestNode.childNodes.Add(newNode);
                    currentNodes.Add(newNode);
                }
            }

            // The expanded node leaves the open list but stays reachable as its children's parent.
            currentNodes.Remove(bestNode);
        }

        // This is the first open node in list order within range, not necessarily the nearest one.
        PathfinderNode route = FindCompletedNode();


        ConfirmRoute(route);

        // Clearing these lets Update start the next search once the delay has passed.
        currentRoutine = null;
        pathPending = false;
        lastFoundRoute = Time.time;
    }

    private PathfinderNode FindCompletedNode()
    {
        foreach (PathfinderNode node in currentNodes)
        {
            if (Vector3.Distance(node.position, target) <= nodeCompleteDistance)
                return node;
        }
        return null;
    }

    public void ConfirmRoute(PathfinderNode node)
    {
        currentRoute.Clear();
        currentRoute.Capacity = node.complexity + 1;

        currentRoute.Add(node);

        while (node.parent != null)
        {
            // Walking up the parents and inserting each at the front puts the start node first and
            // the completed node last.
            currentRoute.Insert(0, node.parent);

            node = node.parent;
        }

        // Leading nodes are dropped while the route's second node lies within nodeCompleteDistance
        // of the first open node; at least one node always stays.
        while (currentRoute.Count > 1 && Vector3.Distance(currentNodes[0].position, currentRoute[1].position) <= nodeCompleteDistance)
            currentRoute.RemoveAt(0);


        // Complexity never decreases from parent to child, so the last node holds the route's
        // highest complexity.
        int complexness = currentRoute[currentRoute.Count - 1].complexity;

        if (complexness > maxRouteComplexity)
        {

            // Walking from the end, nodes over the cap are moved onto the target, and everything
            // after the first node within the cap is removed. For complexities [0,1,3,5] with a
            // cap of 2, the route is cut to [0,1].
            for (int i = currentRoute.Count - 1; i >= 0; i--)
            {
                if (currentRoute[i].complexity > maxRouteComplexity)
                    currentRoute[i].position = target;
                else
                {
                    currentRoute.RemoveRange(i + 1, currentRoute.Count - 1 - i);
                    break;
                }
            }

            // When only one node survives, a node at the target is appended so the route still has
            // a destination.
            if (currentRoute.Count == 1)
            {
                currentRoute.Add(new PathfinderNode() { parent = currentRoute[0], position = target });
            }
        }
    }

    public void DrawRoute()
    {
        // Yellow while a search is pending, green once the route is confirmed.
        Color color = pathPending ? Color.yellow : Color.green;
        for (int i = 0; i < currentRoute.Count - 1; i++)
        {
            Debug.DrawLine(currentRoute[i].position, currentRoute[i + 1].position, color);
        }
    }

    public Vector3 directionToTarget
    {
        get { return (target - transform.position).normalized; }
    }

    /// <summary>
    /// Bounces along the direction, reflecting off Level surfaces, until the remaining length is
    /// used up. A 5-unit cast hitting a wall at 2 continues 3 units along the reflection. The whole
    /// call counts as one cast, and once the budget is reached it returns the origin unmoved.
    /// </summary>
    public Vector3 GetCastedPoint(Vector3 origin, Vector3 direction)
    {
        float currentDistance = direction.magnitude;
        Vector3 currentDirection = direction.normalized;

        castsThisFrame++;

        if (castsThisFrame >= MaxCastsPerFrame)
        {
            Debug.LogWarning("Skipped an improper raycast due to cast over-use. (MaxCastsPerFrame = " + MaxCastsPerFrame + ")");
            return origin;
        }

        while (Physics.Raycast(origin, currentDirection, out RaycastHit hit, currentDistance, Layers.Level))
        {
            currentDistance -= hit.distance;
            origin = hit.point;
            currentDirection = Vector3.Reflect(currentDirection, hit.normal);
        }

        return origin + currentDirection * currentDistance;
    }

    /// <summary>
    /// A search node; parent is null only for the start node, and complexity is the summed rounded
    /// step length divided by 4 from the start.
    /// </summary>
    public class PathfinderNode
    {
        public Vector3 position;
        public List<PathfinderNode> childNodes = new List<PathfinderNode>();
        public PathfinderNode parent = null;
        public int complexity = 0;
    }

}
