// Stand-in for the game engine's 2D physics: colliders, rigidbodies, contacts and queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Bubbles", "Bonus" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger;
        public bool OverlapPoint(Vector2 point) { return false; }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public partial class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool fixedAngle;
        public void AddForce(Vector2 force) { }
        public void AddTorque(float torque) { }
    }

    public partial class Collision2D
    {
        public Transform transform { get; internal set; }
    }

    public partial struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Transform transform { get; internal set; }
    }

    public static partial class Physics2D
    {
        public static bool queriesHitTriggers { get; set; } = true;
        public static Collider2D OverlapPoint(Vector2 point) { return null; }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return new Collider2D[0]; }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D(); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D[0]; }
    }
}
