// Stand-in for the Unity engine: Object, Component and MonoBehaviour, the base of what a scene holds.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Clones the component's GameObject with its components and children, and returns the clone's
        // component.
        public static T Instantiate<T>(T original) where T : Object
        {
            // A GameObject gives null at this cast, so only components can be cloned here; Unity's
            // Instantiate also takes a GameObject.
            var component = original as Component;
            var clone = component.gameObject.Clone();
            return (T)(Object)clone.Components[component.gameObject.Components.IndexOf(component)];
        }

        public static void Destroy(Object obj)
        {
            // Destruction happens at the call here; Unity waits until after the current update
            // loop before actually destroying the object.
            var gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.Destroy();
            }
            else
            {
                var component = (Component)obj;
                component.gameObject.Components.Remove(component);
                Engine.Destroy(component);
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only activeSelf is checked, so a component under an inactive parent is still found;
            // Unity leaves out objects inactive in the hierarchy.
            return GameObject.Scene.Where(o => o.activeSelf).SelectMany(o => o.Components.OfType<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        internal bool Awoken;
        internal bool Destroyed;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            copy.Awoken = false;
            return copy;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // This object first, then its children, depth first.
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            foreach (var child in transform.Children)
            {
                if (found == null)
                {
                    found = child.GetComponentInChildren<T>();
                }
            }

            return found;
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return new Coroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.Stop();
        }
    }

    public sealed class Coroutine
    {
        private static readonly List<Coroutine> Running = new List<Coroutine>();

        private readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private float _wait;

        // A coroutine runs to its first yield at once.
        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
            Running.Add(this);
            Resume();
        }

        internal void Stop()
        {
            Running.Remove(this);
        }

        private void Resume()
        {
            if (!_routine.MoveNext())
            {
                Running.Remove(this);
                return;
            }

            var waitForSeconds = _routine.Current as WaitForSeconds;
            _wait = waitForSeconds != null ? waitForSeconds.Seconds : 0f;
        }

        // Resumes each coroutine whose wait is over. One started during this frame waits for the next.
        internal static void Step(float deltaTime)
        {
            foreach (var coroutine in Running.ToArray())
            {
                // One stopped by another earlier in this frame does not resume.
                if (!Running.Contains(coroutine) || coroutine._owner.Destroyed)
                {
                    Running.Remove(coroutine);
                    continue;
                }

                coroutine._wait -= deltaTime;
                if (coroutine._wait <= 0f)
                {
                    coroutine.Resume();
                }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }
}
