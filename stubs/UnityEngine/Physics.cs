// Stand-in for Unity's collider physics, kept plain: Collider, BoxCollider, CharacterController (Move against
// axis-aligned bounds: a solid collider stops the move, triggers raise OnTriggerEnter/Exit on both sides),
// CollisionFlags and ControllerColliderHit. No gravity, no rigid bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // world bounds: transform.position + center, extents scaled by lossyScale
        internal void GetBounds(Vector3 position, out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 size = LocalSize();
            Vector3 half = new Vector3(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f, Math.Abs(size.z * s.z) / 2f);
            Vector3 c = position + LocalCenter();
            min = c - half;
            max = c + half;
        }

        internal virtual Vector3 LocalSize()
        {
            return new Vector3(0f, 0f, 0f);
        }

        internal virtual Vector3 LocalCenter()
        {
            return new Vector3(0f, 0f, 0f);
        }

        internal bool Live()
        {
            return !destroyed && enabled && gameObject.activeInHierarchy && gameObject.inScene;
        }

        internal static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y
                && amin.z < bmax.z && bmin.z < amax.z;
        }

        internal bool Overlaps(Vector3 min, Vector3 max)
        {
            Vector3 omin;
            Vector3 omax;
            GetBounds(transform.position, out omin, out omax);
            return Overlap(min, max, omin, omax);
        }

        // sends a physics message to every MonoBehaviour of this collider's object
        internal void Message(string method, object arg)
        {
            foreach (Component c in gameObject.ComponentList.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed)
                    Engine.Call(mb, method, arg);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = new Vector3(0f, 0f, 0f);
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override Vector3 LocalSize()
        {
            return size;
        }

        internal override Vector3 LocalCenter()
        {
            return center;
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = new Vector3(0f, 0f, 0f);
        public float radius = 0.5f;
        public float height = 2f;

        [NonSerialized]
        private List<Collider> touching = new List<Collider>();

        internal override Vector3 LocalSize()
        {
            return new Vector3(radius * 2f, height, radius * 2f);
        }

        internal override Vector3 LocalCenter()
        {
            return center;
        }

        // the stand-in has no vertical physics: a controller always stands on the ground
        public bool isGrounded
        {
            get { return true; }
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!Live())
            {
                Debug.LogError("CharacterController.Move called on inactive controller");
                return CollisionFlags.None;
            }
            Vector3 start = transform.position;
            Vector3 oldMin;
            Vector3 oldMax;
            Vector3 newMin;
            Vector3 newMax;
            GetBounds(start, out oldMin, out oldMax);
            GetBounds(start + motion, out newMin, out newMax);

            List<Collider> others = new List<Collider>();
            foreach (Collider col in Engine.SceneColliders())
            {
                if (col.gameObjectField != gameObjectField && col.Live())
                    others.Add(col);
            }

            // solid colliders newly overlapped refuse the move (one already overlapped does not hold it)
            List<Collider> hits = new List<Collider>();
            foreach (Collider col in others)
            {
                if (!col.isTrigger && col.Overlaps(newMin, newMax) && !col.Overlaps(oldMin, oldMax))
                    hits.Add(col);
            }
            CollisionFlags result = hits.Count > 0 ? CollisionFlags.Sides : CollisionFlags.None;
            if (hits.Count == 0)
                transform.position = start + motion;

            foreach (Collider col in hits)
            {
                ControllerColliderHit hit = new ControllerColliderHit();
                hit.controller = this;
                hit.collider = col;
                if (!destroyed)
                    Message("OnControllerColliderHit", hit);
            }
            if (destroyed || !Live())
                return result;

            // triggers: overlaps begun and ended by this move
            Vector3 min;
            Vector3 max;
            GetBounds(transform.position, out min, out max);
            List<Collider> now = new List<Collider>();
            foreach (Collider col in others)
            {
                if (col.isTrigger && col.Live() && col.Overlaps(min, max))
                    now.Add(col);
            }
            List<Collider> before = touching;
            touching = now;
            foreach (Collider col in before)
            {
                if (now.Contains(col) || !col.Live())
                    continue;
                col.Message("OnTriggerExit", this);
                if (!destroyed)
                    Message("OnTriggerExit", col);
            }
            foreach (Collider col in now)
            {
                if (before.Contains(col))
                    continue;
                if (!col.destroyed)
                    col.Message("OnTriggerEnter", this);
                if (!destroyed && !col.destroyed)
                    Message("OnTriggerEnter", col);
            }
            return result;
        }
    }
}
