// Stand-in for the Unity engine's frame loop, not the engine: the host (the example match, the tests)
// builds a scene of GameObjects, then calls Engine.Step() once a frame; Engine.Clear() empties the scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        // Duración fija de un frame, en segundos
        public const float FIXED_FRAME = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour script)
            {
                toAwake.Add(script);
                toStart.Add(script);
            }
        }

        public static void Step()
        {
            // Unlike Unity, which runs Awake as soon as a component is added, this stub leaves
            // Awake until the next Step, just before Start.
            Call(toAwake, "Awake");
            Call(toStart, "Start");
            Physics.Simulate();
            Broadcast("Update");
            foreach (Animation animation in All<Animation>())
                animation.Advance(Time.deltaTime);
            Broadcast("LateUpdate");
            GUI.drawn.Clear();
            Broadcast("OnGUI");
            Input.EndFrame();
        }

        public static void Clear()
        {
            objects.Clear();
            toAwake.Clear();
            toStart.Clear();
            Physics.touching.Clear();
            PlayerPrefs.values.Clear();
            Input.held.Clear();
            Input.EndFrame();
        }

        internal static List<T> All<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in objects.ToArray())
                foreach (Component component in gameObject.components)
                    if (component is T t) found.Add(t);
            return found;
        }

        // Como SendMessage: llama al método (también privado) en cada script del GameObject
        internal static void SendMessage(GameObject gameObject, string method, params object[] args)
        {
            // A method that no script defines is skipped silently here. Unity's SendMessage by
            // default reports an error when nothing receives it.
            foreach (Component component in gameObject.components.ToArray())
                if (component is MonoBehaviour script) Invoke(script, method, args);
        }

        static void Call(List<MonoBehaviour> pending, string method)
        {
            MonoBehaviour[] scripts = pending.ToArray();
            pending.Clear();
            foreach (MonoBehaviour script in scripts) Invoke(script, method);
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour script in All<MonoBehaviour>()) Invoke(script, method);
        }

        static void Invoke(MonoBehaviour script, string method, params object[] args)
        {
            (Type, string) key = (script.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
                methods[key] = info = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null) return;
            try
            {
                info.Invoke(script, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
