// Stand-in for the Unity engine's player loop: the host runs one frame at a time, in which input,
// script messages, coroutines, tweens, physics and pending destroys take their turn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static double time;

        class Routine {
            public MonoBehaviour owner;
            public IEnumerator body;
            public Func<bool> ready;
            public int frame;
        }

        /// <summary>
        /// Runs one frame of the given length in seconds.
        /// </summary>
        public static void Frame(float deltaTime) {
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = (float)time;
            Time.frameCount++;
            Input.Next();
            Wake();
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.started)) {
                Call(b, "Update");
            }
            foreach (Routine r in routines.ToList().Where(r => r.frame < Time.frameCount && r.ready())) {
                Step(r);
            }
            foreach (Tweener t in tweens.ToList().Where(t => !Guard(() => t.Update(deltaTime)))) {
                tweens.Remove(t);
            }
            Wake();
            Move(deltaTime);
            foreach (Object o in destroying.ToList()) {
                Kill(o);
            }
            destroying.Clear();
        }

        /// <summary>
        /// Awakes, then starts, the scripts that have not run yet; every Awake comes before any Start.
        /// </summary>
        static void Wake() {
            List<MonoBehaviour> behaviours = Live<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awake)) {
                b.awake = true;
                Call(b, "Awake");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) {
                b.started = true;
                Call(b, "Start");
            }
        }

        /// <summary>
        /// Sends OnApplicationPause to every script, as when the app goes to the background and back.
        /// </summary>
        public static void ApplicationPause(bool paused) {
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
                Call(b, "OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// Unloads the scene: every object is destroyed and the clock starts again.
        /// </summary>
        public static void Reset() {
            objects.ToList().ForEach(Kill);
            destroying.Clear();
            tweens.Clear();
            routines.Clear();
            contacts.Clear();
            AndroidJavaProxy.passed.Clear();
            time = 0;
            Time.frameCount = 0;
        }

        internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static void After(float seconds, Action action) {
            StartCoroutine(null, Later(seconds, action));
        }

        static IEnumerator Later(float seconds, Action action) {
            yield return new WaitForSeconds(seconds);
            action();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine r) {
            routines.Remove(r);
            bool more = false;
            if (r.owner is object && r.owner.destroyed || !Guard(() => more = r.body.MoveNext()) || !more) {
                return;
            }
            float until = (float)time + (r.body.Current is WaitForSeconds w ? w.seconds : 0) - 1e-4f;
            r.ready = r.body.Current is WWW www ? () => www.isDone : () => time >= until;
            r.frame = Time.frameCount;
            routines.Add(r);
        }

        internal static bool Call(MonoBehaviour b, string message, object arg = null) {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method != null && Guard(() => method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        /// <summary>
        /// Runs a script's code; an exception is logged, as the engine does, and the frame goes on.
        /// </summary>
        static bool Guard(Action action) {
            try {
                action();
                return true;
            } catch (Exception e) {
                Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
                return false;
            }
        }

        /// <summary>
        /// Moves bodies by their velocity, then tells both objects of each pair of circles, one with
        /// a body, that has just begun to overlap.
        /// </summary>
        static void Move(float deltaTime) {
            foreach (Rigidbody2D body in Live<Rigidbody2D>()) {
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            }
            List<Collider2D> colliders = Live<Collider2D>();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.attachedRigidbody || b.attachedRigidbody) && ((Vector2)a.transform.position - (Vector2)b.transform.position).magnitude < a.radius + b.radius) {
                        touching.Add((a, b));
                        if (!contacts.Contains((a, b))) {
                            Collide(a, b);
                            Collide(b, a);
                        }
                    }
                }
            }
            contacts = touching;
        }

        static void Collide(Collider2D receiver, Collider2D other) {
            Vector2 normal = ((Vector2)receiver.transform.position - (Vector2)other.transform.position).normalized;
            var collision = new Collision2D { gameObject = other.gameObject, contacts = new[] { new ContactPoint2D { normal = normal } } };
            foreach (MonoBehaviour b in receiver.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                Call(b, "OnCollisionEnter2D", collision);
            }
        }

        static void Kill(Object o) {
            o.destroyed = true;
            if (o is GameObject go) {
                foreach (GameObject child in go.children) {
                    Kill(child);
                }
                go.components.ForEach(c => c.destroyed = true);
                objects.Remove(go);
            }
        }
    }
}
