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
        public float acceleration { get; set; } = 8f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public int avoidancePriority { get; set; } = 50;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }

        public bool hasPath => hasTarget;
        public bool pathPending => false;
        public bool isOnNavMesh => isActiveAndEnabled;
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

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasTarget = false;
            return true;
        }

        internal override void EngineUpdate()
        {
            if (!hasTarget || isStopped)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 to = Flat(target - transform.position);
            float dist = to.magnitude;
            if (dist <= Math.Max(stoppingDistance, 1e-3f))
            {
                velocity = Vector3.zero;
                return;
            }
            float step = Math.Min(dist - stoppingDistance, speed * Time.deltaTime);
            if (step <= 0)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to / dist;
            velocity = Time.deltaTime > 0 ? dir * speed : Vector3.zero;
            transform.position += dir * step;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
