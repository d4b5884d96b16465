// A plain stand-in for Unity's engine: the host's side, holding the scene and the resources and
// running frames. Nothing is simulated or rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every object of the scene, children too; prefabs stored as resources are not in it.
        /// </summary>
        public static List<GameObject> scene = new List<GameObject>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static List<Object> toDestroy = new List<Object>();
        const float step = 1f / 60f;

        /// <summary>
        /// Empties the scene and the resources before a new scene is built.
        /// </summary>
        public static void reset()
        {
            scene.Clear();
            resources.Clear();
            toDestroy.Clear();
            Input.touches = new Touch[0];
            Time.time = 0;
        }

        /// <summary>
        /// Stores a prefab for Resources.Load, taking its hierarchy out of the scene.
        /// </summary>
        public static void store(string path, GameObject prefab)
        {
            foreach (GameObject go in tree(prefab)) scene.Remove(go);
            resources[path] = prefab;
        }

        /// <summary>
        /// One frame: Start for components not started yet, Update, the events (animation events,
        /// triggers, collisions), OnGUI, then the frame's destroys.
        /// </summary>
        public static void frame(Action events = null)
        {
            foreach (MonoBehaviour b in behaviours().Where(b => !b.started))
            {
                b.started = true;
                call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours().Where(b => b.started)) call(b, "Update");
            if (events != null) events();
            foreach (MonoBehaviour b in behaviours().Where(b => b.started)) call(b, "OnGUI");
            foreach (Object obj in toDestroy) destroy(obj);
            toDestroy.Clear();
            Time.unscaledDeltaTime = step;
            Time.time += step;
        }

        static List<MonoBehaviour> behaviours()
        {
            return scene.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        static void call(MonoBehaviour b, string name)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            MethodInfo method = receiver(b, name, 0);
            if (method != null) method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>
        /// The method of that name, public or private, that takes that many arguments, or null.
        /// </summary>
        public static MethodInfo receiver(Component c, string name, int argCount)
        {
            return c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
        }

        static IEnumerable<GameObject> tree(GameObject go)
        {
            return new[] { go }.Concat(go.transform.children.SelectMany(c => tree(c.gameObject)));
        }

        static void destroy(Object obj)
        {
            if (obj.destroyed) return;
            GameObject root = obj as GameObject;
            if ((object)root == null)
            {
                obj.destroyed = true;
                ((Component)obj).gameObject.components.Remove((Component)obj);
                return;
            }
            if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
            foreach (GameObject go in tree(root).ToList())
            {
                go.destroyed = go.transform.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
                scene.Remove(go);
            }
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Object found;
            return Engine.resources.TryGetValue(path, out found) ? found as T : null;
        }
    }
}
