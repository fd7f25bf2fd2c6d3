// Stand-in for UnityEngine.AI: there is no baked NavMesh, so every path is the straight line and an agent walks
// straight to its destination at its speed.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid,
    }

    public sealed class NavMeshPath
    {
        internal Vector3 end;

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.end = targetPosition;
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        /// <summary>
        /// Always true, with the point itself as the hit and maxDistance unused, where Unity
        /// returns false when no NavMesh point lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour, ITicked
    {
        [SerializeField] private float _speed = 3.5f;
        private bool _hasPath;
        private Vector3 _destination;

        public float speed { get => _speed; set => _speed = value; }
        public bool isStopped { get; set; }
        /// <summary>
        /// Stored only: the agent never turns here, while Unity turns it to face its movement when
        /// this is true.
        /// </summary>
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; private set; }
        public Vector3 destination => _destination;
        public Vector3 steeringTarget => _hasPath ? _destination : transform.position;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (path.status == NavMeshPathStatus.PathInvalid) return false;
            return SetDestination(path.end);
        }

        void ITicked.Tick()
        {
            velocity = Vector3.zero;
            if (!_hasPath || isStopped || Time.deltaTime <= 0) return;
            var offset = _destination - transform.position;
            var step = _speed * Time.deltaTime;
            if (offset.magnitude <= step)
            {
                transform.position = _destination;
                _hasPath = false;
                return;
            }
            velocity = offset.normalized * _speed;
            transform.position += offset.normalized * step;
        }
    }
}
