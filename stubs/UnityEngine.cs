// Stand-in for the Unity engine: only the members that src/ calls, plus the player loop
// (Start, Update, Invoke, coroutines) that the host drives with Engine.Frame and Engine.Press.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode { Tab, Return }

    public class SerializeField : Attribute { }

    public class Sprite { public string name; }

    public class TextAsset { public string text; }

    public struct Vector2 { public float x, y; public Vector2(float x, float y) { this.x = x; this.y = y; } }

    public struct Vector3 { public float x, y, z; public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; } }

    public static class Engine
    {
        internal static List<MonoBehaviour> live = new();
        internal static List<(float due, MonoBehaviour behaviour, string method)> invokes = new();
        internal static List<IEnumerator> coroutines = new();
        internal static HashSet<KeyCode> keys = new();
        internal static float clock;
        static HashSet<MonoBehaviour> started = new();
        public static bool Running = true;

        public static void Reset()
        {
            live.Clear(); started.Clear(); invokes.Clear(); coroutines.Clear(); keys.Clear();
            Running = true;
        }

        public static void Press(KeyCode key) => keys.Add(key);

        public static void Frame(float seconds)
        {
            clock += seconds;
            // Each coroutine steps once per frame whatever it yields, while Unity honours
            // WaitForSeconds and other yield instructions.
            foreach (var c in coroutines.ToList()) if (!c.MoveNext()) coroutines.Remove(c);
            foreach (var b in live.Where(started.Add).ToList()) Call(b, "Start");
            foreach (var b in live.ToList()) Call(b, "Update");
            keys.Clear();
            foreach (var i in invokes.Where(i => i.due <= clock).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(i);
                Call(i.behaviour, i.method);
            }
        }

        static void Call(MonoBehaviour b, string method)
        {
            if (live.Contains(b)) b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
        }
    }

    public class GameObject
    {
        internal List<Component> components = new();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject() { transform = AddComponent<RectTransform>(); }

        /// <summary>
        /// Deactivating only sets the flag; Unity would also stop Start and Update on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) Engine.live.Add(b);
            return c;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new();
        internal Transform parent;
        public Vector3 position;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform { public Vector2 sizeDelta; }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((Engine.clock + time, this, methodName));

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Engine.coroutines.Add(routine);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = new GameObject();
            var map = new Dictionary<object, object> { [original] = copy, [original.transform] = copy.transform };
            // Only the object's own components are copied; Unity also clones the child objects.
            foreach (var c in original.components.Skip(1)) copy.Attach((Component)(map[c] = c.Copy()));
            foreach (var c in copy.components)
                foreach (var f in c.GetType().GetFields())
                    if (f.GetValue(c) is object v && map.TryGetValue(v, out var to)) f.SetValue(c, to);
            copy.transform.parent = parent;
            parent.children.Add(copy.transform);
            return copy;
        }

        /// <summary>
        /// Removal happens at once, while Unity defers Destroy until after the current Update loop.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.transform.parent?.children.Remove(obj.transform);
            Engine.live.RemoveAll(b => b.gameObject == obj);
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new();
        /// <summary>
        /// The result stays below max here, while Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + random.NextSingle() * (max - min);
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.Running = false;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Sprite, new()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            return Directory.EnumerateFiles(dir, name + ".*").Any() ? new T { name = name } : null;
        }
    }
}
