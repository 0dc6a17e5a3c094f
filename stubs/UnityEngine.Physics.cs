// Stand-in for the Unity engine's 2D physics and camera: circle colliders, bodies moved by their
// velocity, raycasts, and an orthographic camera over a fixed screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode2D {
        Impulse
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float angularVelocity;

        /// <summary>
        /// In this stub the mode is ignored and the force is added to the velocity as it is; Unity
        /// divides an impulse by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) {
            velocity += force;
        }
    }

    public class Collider2D : Component {
        public float radius = 0.5f;
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }

    public struct ContactPoint2D {
        public Vector2 normal;
    }

    public class Collision2D {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public Vector2 point;
    }

    public struct Ray {
        public Vector3 origin, direction;
    }

    public static class Physics2D {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
            var hits = new RaycastHit2D[1];
            RaycastNonAlloc(origin, direction, hits);
            return hits[0];
        }

        /// <summary>
        /// Fills results with the colliders the ray crosses, nearest first; a zero direction tests
        /// the origin point only.
        /// </summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results) {
            Vector2 d = direction.normalized;
            var hits = new List<(float, RaycastHit2D)>();
            foreach (Collider2D c in Engine.Live<Collider2D>()) {
                Vector2 to = (Vector2)c.transform.position - origin;
                float along = to.x * d.x + to.y * d.y;
                float aside = (to - d * along).magnitude;
                float distance = to.magnitude <= c.radius ? 0 : along - (float)Math.Sqrt(c.radius * c.radius - aside * aside);
                if (to.magnitude <= c.radius || along > 0 && aside <= c.radius) {
                    hits.Add((distance, new RaycastHit2D { collider = c, rigidbody = c.attachedRigidbody, point = origin + d * distance }));
                }
            }
            int count = Math.Min(hits.Count, results.Length);
            hits.OrderBy(h => h.Item1).Take(count).Select(h => h.Item2).ToArray().CopyTo(results, 0);
            return count;
        }
    }

    public class Camera : Component {
        public float orthographicSize = 5f;
        public int pixelWidth = 720;
        public int pixelHeight = 1280;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        float pixelsPerUnit => pixelHeight / (2 * orthographicSize);

        public Ray ScreenPointToRay(Vector3 position) {
            Vector3 offset = new Vector3(position.x - pixelWidth / 2f, position.y - pixelHeight / 2f, 0) / pixelsPerUnit;
            return new Ray { origin = transform.position + offset, direction = Vector3.forward };
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 offset = (position - transform.position) * pixelsPerUnit;
            return new Vector3(offset.x + pixelWidth / 2f, offset.y + pixelHeight / 2f, position.z - transform.position.z);
        }
    }
}
