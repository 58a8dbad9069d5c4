// Stand-in for the Unity engine, not the engine: the frame step that the host runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// One frame: Awake and Start what is new, Update the rest, then the trigger checks
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            bool woke = true;
            while (woke)
            {
                woke = false;
                foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(behaviour => !behaviour.awoken))
                    woke |= Call(behaviour, "Awake", () => behaviour.awoken = true);
                foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(behaviour => behaviour.awoken && !behaviour.started && behaviour.enabled))
                    woke |= Call(behaviour, "Start", () => behaviour.started = true);
            }
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(behaviour => behaviour.started && behaviour.enabled))
                Call(behaviour, "Update", () => { });
            // Runs after Update and needs only two enabled overlapping colliders, unlike Unity,
            // which sends trigger messages from its physics step and only when one collider is a
            // trigger and one side has a Rigidbody2D.
            CheckTriggers();
        }

        /// <summary>
        /// Sends a message to a behaviour still alive and active, whatever the method's access
        /// </summary>
        private static bool Call(MonoBehaviour behaviour, string message, Action mark, params object[] args)
        {
            if (!behaviour || !behaviour.gameObject.activeInHierarchy)
                return false;
            mark();
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }

        /// <summary>
        /// OnTriggerEnter2D on both objects when two enabled colliders start to overlap
        /// </summary>
        private static void CheckTriggers()
        {
            List<Collider2D> colliders = Object.FindObjectsOfType<Collider2D>().Where(collider => collider.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Overlap(colliders[i], colliders[j]))
                        overlapping.Add((colliders[i], colliders[j]));
            List<(Collider2D, Collider2D)> entered = overlapping.Except(touching).ToList();
            touching = overlapping;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            // Axis-aligned boxes that ignore rotation and scale, unlike Unity's box colliders,
            // which follow both.
            return Math.Abs(pa.x - pb.x) < (a.size.x + b.size.x) / 2 && Math.Abs(pa.y - pb.y) < (a.size.y + b.size.y) / 2;
        }

        private static void Enter(Collider2D self, Collider2D other)
        {
            if (!self || !other || !self.enabled || !other.enabled)
                return;
            foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, "OnTriggerEnter2D", () => { }, other);
        }
    }
}
