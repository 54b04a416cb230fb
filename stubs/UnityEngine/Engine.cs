// Stand-in for the Unity engine: the host's own part. It runs the frames, sends Awake and OnDestroy, and plays the
// serializer that fills a prefab's serialized fields before Awake.
using System;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // One frame of the given length: sets Time.deltaTime and resumes each coroutine whose wait is over.
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Coroutine.Step(deltaTime);
        }

        // What the serializer does for a scene or prefab: sets a serialized field by its name.
        public static void SetSerializedField(Object target, string fieldName, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(fieldName, Declared);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }

            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        // As the serializer does, a serialized array that is null is given an empty one before Awake.
        internal static void Awake(Component component)
        {
            if (component.Awoken)
            {
                return;
            }

            component.Awoken = true;
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Declared))
                {
                    if (field.FieldType.IsArray && field.GetValue(component) == null &&
                        (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                    {
                        field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                    }
                }
            }

            Send(component, "Awake");
        }

        internal static void Destroy(Component component)
        {
            component.Destroyed = true;
            Send(component, "OnDestroy");
        }

        // Calls the most derived method of that name, private or not, as the engine's messages do.
        private static void Send(Component component, string message)
        {
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, Declared);
                if (method != null)
                {
                    method.Invoke(component, null);
                    return;
                }
            }
        }
    }
}
