// Stand-in for the Unity engine's 2D physics: bodies, colliders, joints and queries.
// (Skeleton: holds values only; the simulation is added by the physics work.)
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness, friction = 0.4f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag, angularDrag = 0.05f;
        public bool useAutoMass;
        public Vector2 centerOfMass;
        public RigidbodyType2D bodyType;
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { }
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent(transform); } }

        static Rigidbody2D GetComponentInParent(Transform t)
        {
            for (; t != null; t = t.parent) { Rigidbody2D b = t.gameObject.GetComponent<Rigidbody2D>(); if (b != null) return b; }
            return null;
        }
    }

    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
    public class EdgeCollider2D : Collider2D { public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) }; }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        public int pathCount = 1;
        public void SetPath(int index, Vector2[] path) { points = (Vector2[])path.Clone(); }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
    }
    public class FixedJoint2D : Joint2D { }
    public class SpringJoint2D : Joint2D { public float distance = 1f, frequency = 1f; }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) { }

        internal static void Step(float dt) { }
    }
}
