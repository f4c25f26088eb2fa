// Stand-in for the Unity engine: scene loading, UI, text, events and navigation. Only the members
// that the game and its start call.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loading a scene here only records its index in Engine.pendingScene, and the UI parts are
    /// plain fields.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new();
        public void AddListener(UnityAction call) => _calls.Add(call);

        public void Invoke()
        {
            foreach (var call in _calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.AI
{
    // Every point is walkable: an agent walks straight to its destination.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        private Vector3 _destination;
        private bool _hasPath;

        public bool SetDestination(Vector3 target)
        {
            (_destination, _hasPath) = (target, true);
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            (transform.position, _hasPath) = (newPosition, false);
            return true;
        }

        private void Update()
        {
            var way = _destination - transform.position;
            float step = System.MathF.Min(speed * Time.deltaTime, way.magnitude - stoppingDistance);
            if (_hasPath && step > 0f) transform.position += way.normalized * step;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Always succeeds at the source point and ignores maxDistance and areaMask. Unity fails
        /// when no mesh point lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
