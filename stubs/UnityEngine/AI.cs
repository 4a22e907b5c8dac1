// Stand-in for UnityEngine.AI: a NavMeshAgent walks in a straight line to its destination; the whole plane is walkable.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
        public bool hit { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // This stub always reports a hit at the source position itself, ignoring maxDistance
            // and areaMask; Unity snaps to the nearest NavMesh point within maxDistance or returns
            // false.
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }

    public class NavMeshObstacle : Behaviour { }

    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasTarget;

        public float speed { get; set; } = 3.5f;
        public float radius { get; set; } = 0.5f;
        public int avoidancePriority { get; set; } = 50;
        public Vector3 velocity { get; set; }

        public bool hasPath => hasTarget;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;

        public Vector3 destination
        {
            get => hasTarget ? target : transform.position;
            set => SetDestination(value);
        }

        public float remainingDistance => hasTarget ? Flat(target - transform.position).magnitude : 0f;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = target;
            hasTarget = true;
            return true;
        }

        public void ResetPath()
        {
            hasTarget = false;
            velocity = Vector3.zero;
        }

        public void Move(Vector3 offset) => transform.position += offset;

        internal override void EngineUpdate()
        {
            Vector3 to = Flat(target - transform.position);
            float dist = to.magnitude;
            float step = Math.Min(dist, speed * Time.deltaTime);
            if (!hasTarget || dist <= 1e-3f || step <= 0)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to / dist;
            // The agent reaches full speed and turns to face its heading at once, without the
            // acceleration and angular speed a Unity agent uses.
            velocity = dir * speed;
            transform.position += dir * step;
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
