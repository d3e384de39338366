// Stand-in for the engine's 2D physics: there is no physics simulation; bodies move by their
// velocity each frame (no gravity, no ground), and contacts are the ones the host reports
// (Engine.ReportContact), delivered as the trigger or collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        private static readonly List<Rigidbody2D> _all = new List<Rigidbody2D>();

        [SerializeField]
        private Vector2 m_Velocity;

        public Rigidbody2D()
        {
            _all.Add(this);
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public float gravityScale { get; set; } = 1f;

        public bool simulated { get; set; } = true;

        internal static void Simulate(float deltaTime)
        {
            _all.RemoveAll(b => b.IsDestroyed);
            foreach (var body in _all.ToArray())
            {
                if (body.simulated && body.gameObject != null && body.gameObject.activeInHierarchy && body.m_Velocity != Vector2.zero)
                {
                    body.transform.position += (Vector3)(body.m_Velocity * deltaTime);
                }
            }
        }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField]
        private bool m_IsTrigger;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>A collider standing for an object that has none, for a contact message.</summary>
        internal static Collider2D Detached(GameObject owner)
        {
            var collider = new Collider2D();
            collider.Attach(owner);
            return collider;
        }
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Object.FindObjectOfType<Camera>(); }
        }

        public float orthographicSize { get; set; } = 5f;

        public float aspect
        {
            get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; }
        }
    }
}
