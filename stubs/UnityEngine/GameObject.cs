// Stand-in for the Unity engine: GameObject and Transform, with parents and children but no rotation or scale.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // The objects of the loaded scene: FindObjectsOfType searches them and LoadScene destroys them.
        internal static readonly List<GameObject> Scene = new List<GameObject>();

        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            Scene.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return (Transform)Components[0]; }
        }

        public bool activeSelf { get; private set; }

        // Components that have not woken yet wake when their object is first set active.
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                foreach (var component in Components.ToArray())
                {
                    Engine.Awake(component);
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        private Component Add(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
            if (activeSelf)
            {
                Engine.Awake(component);
            }

            return component;
        }

        // Field values are copied as they stand, then the clone wakes as the original's state says.
        internal GameObject Clone()
        {
            // The clone keeps the original's name; Unity's Instantiate adds "(Clone)" to the name
            // of the object it creates.
            var clone = new GameObject(name);
            clone.activeSelf = false;
            clone.transform.localPosition = transform.localPosition;
            foreach (var component in Components.Skip(1))
            {
                clone.Add(component.Copy());
            }

            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.Clone().transform.SetParent(clone.transform, false);
            }

            clone.SetActive(activeSelf);
            return clone;
        }

        internal void Destroy()
        {
            if (!Scene.Remove(this))
            {
                return;
            }

            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.Destroy();
            }

            foreach (var component in Components)
            {
                Engine.Destroy(component);
            }
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 localPosition;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get { return parent == null ? localPosition : Offset(parent.position, localPosition, 1f); }
            set { localPosition = parent == null ? value : Offset(value, parent.position, -1f); }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = position;
            if (parent != null)
            {
                parent.Children.Remove(this);
            }

            parent = newParent;
            if (parent != null)
            {
                parent.Children.Add(this);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
            }
        }

        private static Vector3 Offset(Vector3 a, Vector3 b, float sign)
        {
            return new Vector3(a.x + sign * b.x, a.y + sign * b.y, a.z + sign * b.z);
        }
    }
}
