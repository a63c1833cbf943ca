// Stand-in for Unity's 2D physics: Rigidbody2D bodies under gravity, forces and torque, and
// CircleCollider2D triggers that send OnTriggerEnter2D when two circles start to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        [NonSerialized] private Vector2 _force;
        [NonSerialized] private float _torque;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force) => _force += force;

        public void AddRelativeForce(Vector2 force) => AddForce(transform.rotation * (Vector3)force);

        public void AddTorque(float torque) => _torque += torque;

        /// <summary>Forces added since the last step act over one fixed step, as in Unity.</summary>
        internal void Integrate(float dt)
        {
            // A kinematic body never moves here; in Unity it still moves by its velocity.
            if (isKinematic)
            {
                _force = Vector2.zero;
                _torque = 0;
                return;
            }
            velocity += _force * Time.fixedDeltaTime + Physics2D.gravity * gravityScale * dt;
            angularVelocity += _torque * Time.fixedDeltaTime * Mathf.Rad2Deg;
            _force = Vector2.zero;
            _torque = 0;
            transform.position += (Vector3)(velocity * dt);
            transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal Vector2 center => transform.position;
        internal float worldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        private static HashSet<(int, int)> _contacts = new HashSet<(int, int)>();

        internal static void Simulate(float dt)
        {
            List<GameObject> objects = Engine.AllLiveObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (Rigidbody2D rb in objects.SelectMany(g => g.GetComponents<Rigidbody2D>())) rb.Integrate(dt);

            CircleCollider2D[] colliders = objects.SelectMany(g => g.GetComponents<CircleCollider2D>()).Where(c => c.enabled).ToArray();
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    float r = a.worldRadius + b.worldRadius;
                    if ((a.center - b.center).sqrMagnitude > r * r) continue;
                    (int, int) key = (a.GetInstanceID(), b.GetInstanceID());
                    now.Add(key);
                    if (_contacts.Contains(key)) continue;
                    // Only enter messages: unlike Unity, this stub never sends OnTriggerStay2D or
                    // OnTriggerExit2D.
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
            }
            _contacts = now;
        }

        internal static void ResetContacts() => _contacts.Clear();
    }
}
