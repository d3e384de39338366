// Stand-in for the engine's Input: the touches and keys of the current frame, fed by the host (a
// person's taps, hard presses and the device's back key). Each tap begins in one frame and ends
// in the next.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }

        public float pressure { get; set; }

        public float maximumPossiblePressure { get; set; }
    }

    public static class Input
    {
        private static readonly List<Touch> _touches = new List<Touch>();
        private static readonly List<Touch> _queuedTouches = new List<Touch>();
        private static readonly Dictionary<Vector2, GameObject[]> _hits = new Dictionary<Vector2, GameObject[]>();
        private static readonly HashSet<KeyCode> _queuedKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static int _nextFingerId;

        /// <summary>Normal taps press this hard; a hard press (force touch) presses fully.</summary>
        public const float TapPressure = 0.3f;

        public static int touchCount
        {
            get { return _touches.Count; }
        }

        public static Touch[] touches
        {
            get { return _touches.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        /// <summary>Not in the engine's API: the host makes a touch begin next frame over the given
        /// objects (none: empty space); a forced touch is a hard press.</summary>
        public static void QueueTouch(GameObject[] objectsUnderTouch, bool force)
        {
            var position = new Vector2(10 * ++_nextFingerId, 10);
            _hits[position] = objectsUnderTouch ?? new GameObject[0];
            _queuedTouches.Add(new Touch
            {
                fingerId = _nextFingerId,
                position = position,
                phase = TouchPhase.Began,
                pressure = force ? 1f : TapPressure,
                maximumPossiblePressure = 1f
            });
        }

        /// <summary>Not in the engine's API: the host presses a key (the back key is Escape) next frame.</summary>
        public static void QueueKey(KeyCode key)
        {
            _queuedKeys.Add(key);
        }

        /// <summary>The objects the host named for the touch at this position.</summary>
        internal static GameObject[] ObjectsAt(Vector2 position)
        {
            GameObject[] hits;
            return _hits.TryGetValue(position, out hits) ? hits.Where(h => h != null && h.activeInHierarchy).ToArray() : new GameObject[0];
        }

        internal static void BeginFrame()
        {
            for (var i = _touches.Count - 1; i >= 0; i--)
            {
                var touch = _touches[i];
                if (touch.phase == TouchPhase.Ended)
                {
                    _hits.Remove(touch.position);
                    _touches.RemoveAt(i);
                }
                else
                {
                    touch.phase = TouchPhase.Ended;
                    _touches[i] = touch;
                }
            }
            _touches.AddRange(_queuedTouches);
            _queuedTouches.Clear();
            _keysDown.UnionWith(_queuedKeys);
            _queuedKeys.Clear();
        }

        internal static void EndFrame()
        {
            _keysDown.Clear();
        }
    }
}
