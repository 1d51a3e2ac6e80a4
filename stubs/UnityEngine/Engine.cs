// A stand-in for the Unity engine: the frame loop that runs a scene's scripts, and the clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's frame loop over every component of the scene, in the order they were added.
    /// </summary>
    public static class Engine
    {
        // Leaves room for the rounding of float seconds added up frame by frame.
        private const float Tolerance = 1e-4f;

        private static readonly List<Component> scene = new List<Component>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static float fixedTimeLeft;

        internal static IEnumerable<Component> Scene => scene;

        internal static void Add(Component component)
        {
            scene.Add(component);
        }

        /// <summary>
        /// Wakes what was added since the last step, then runs one frame that lasts the given time.
        /// </summary>
        public static void Step(float seconds)
        {
            // Every Awake comes before any Start, as when the engine loads a scene.
            Component[] asleep;
            while ((asleep = Alive((component) => !component.awake)).Length > 0)
            {
                foreach (var component in asleep)
                {
                    component.awake = true;
                    Call(component, "Awake");
                }
            }

            Time.time += seconds;
            Time.deltaTime = seconds;
            // Marked first, so a Start that throws is not called again on the next step.
            foreach (var component in Alive((component) => component.awake && !component.started))
            {
                component.started = true;
                Call(component, "Start");
            }

            fixedTimeLeft += seconds;
            while (fixedTimeLeft > Time.fixedDeltaTime - Tolerance)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                CallStarted("FixedUpdate");
            }
            CallStarted("Update");

            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.owner.dying)
                {
                    coroutines.Remove(coroutine);
                }
                else if (Time.time > coroutine.resumeAt - Tolerance)
                {
                    Resume(coroutine);
                }
            }

            var destroyed = toDestroy.ToList();
            toDestroy.Clear();
            destroyed.OfType<Component>().Where((component) => component.awake).ToList().ForEach((component) => Call(component, "OnDestroy"));
            foreach (var obj in destroyed)
            {
                obj.destroyed = true;
                if (obj is Component component)
                {
                    scene.Remove(component);
                    component.gameObject.components.Remove(component);
                }
                else if (obj is GameObject gameObject)
                {
                    gameObject.transform.parent = null;
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.dying)
            {
                return;
            }
            obj.dying = true;
            if (obj is GameObject gameObject)
            {
                gameObject.transform.children.ToList().ForEach((child) => Destroy(child.gameObject));
                gameObject.components.ToList().ForEach(Destroy);
            }
            toDestroy.Add(obj);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
        }

        private static void Resume(Coroutine coroutine)
        {
            if (coroutine.routine.MoveNext())
            {
                var wait = coroutine.routine.Current as WaitForSeconds;
                coroutine.resumeAt = Time.time + (wait != null ? wait.seconds : 0);
            }
            else
            {
                coroutines.Remove(coroutine);
            }
        }

        private static Component[] Alive(Func<Component, bool> predicate)
        {
            return scene.Where((component) => !component.dying && predicate(component)).ToArray();
        }

        private static void CallStarted(string method)
        {
            Array.ForEach(Alive((component) => component.started), (component) => Call(component, method));
        }

        /// <summary>
        /// Lifecycle methods are private in the scripts, so they are found by name. What they throw
        /// goes to the caller of Step.
        /// </summary>
        private static void Call(Component component, string method)
        {
            component.GetType()
                .GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        private class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float resumeAt;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float fixedDeltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Yielded by a coroutine to be resumed once the time has passed.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
