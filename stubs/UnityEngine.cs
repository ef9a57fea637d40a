// Stand-in for the Unity engine (UnityEngine): objects, components and their hierarchy, Awake,
// Resources and PlayerPrefs, with only the members the game's scripts call. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Copies the whole object tree with its components, as Unity does, and wakes the copy.
        public static T Instantiate<T>(T original) where T : Object
        {
            Component c = original as Component;
            GameObject copy = (c == null ? original as GameObject : c.gameObject).Copy();
            copy.Wake();
            return c == null ? copy as T : copy.components[c.gameObject.components.IndexOf(c)] as T;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        bool active = true;

        /// <summary>
        /// Every object here gets a RectTransform, whereas Unity gives a new GameObject a plain
        /// Transform.
        /// </summary>
        public GameObject(string name) { this.name = name; Attach(new RectTransform()); roots.Add(this); }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { active = value; Wake(); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T AddComponent<T>() where T : Component, new() { T c = new T(); Attach(c); Wake(); return c; }
        void Attach(Component c) { c.gameObject = this; components.Add(c); }

        // Runs Awake once on each script of an active object, then on its children's.
        internal void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.awake) continue;
                c.awake = true;
                MethodInfo awake = c.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (awake != null) awake.Invoke(c, null);
            }
            foreach (Transform t in transform.children.ToArray()) t.gameObject.Wake();
        }

        internal GameObject Copy()
        {
            GameObject g = new GameObject(name);
            g.active = active;
            g.components.Clear();
            foreach (Component c in components) g.Attach(c.Clone());
            foreach (Transform t in transform.children) t.gameObject.Copy().transform.SetParent(g.transform, false);
            return g;
        }

        // Finds an active object by name.
        public static GameObject Find(string name)
        {
            return roots.Select(r => r.Search(name)).FirstOrDefault(g => g != null);
        }

        GameObject Search(string n)
        {
            if (!active) return null;
            return name == n ? this : transform.children.Select(t => t.gameObject.Search(n)).FirstOrDefault(g => g != null);
        }
    }

    public class Component : Object
    {
        internal bool awake;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        internal virtual Component Clone() { Component c = (Component)MemberwiseClone(); c.awake = false; return c; }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Transform parent { get; private set; }
        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }

        // Takes a slash path and finds inactive children too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/'))
            {
                t = t.children.Find(c => c.name == n);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// worldPositionStays is ignored because the stub keeps no world positions, and a null
        /// parent throws here, whereas Unity moves the object to the scene root.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (parent == null) GameObject.roots.Remove(gameObject); else parent.children.Remove(this);
            parent = p;
            p.children.Add(this);
        }

        internal override Component Clone() { Transform t = (Transform)base.Clone(); t.children = new List<Transform>(); t.parent = null; return t; }
    }

    public class RectTransform : Transform { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object { public string text { get; internal set; } }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) { } // no sound device here
    }

    public class SerializeFieldAttribute : Attribute { }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string bundleIdentifier = "jp.example.shop";
        /// <summary>
        /// A writable field here so that tests can go offline; in Unity it is a read-only property
        /// that reports the device's state.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Resources
    {
        // Reads from the Resources folder beside the built game; null where there is no file.
        public static T Load<T>(string path) where T : Object, new()
        {
            // Matches a file on disk by name with any extension, whereas Unity loads assets that
            // are packed into the build.
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            T asset = new T();
            asset.name = Path.GetFileName(path);
            TextAsset text = asset as TextAsset;
            if (text != null) text.text = File.ReadAllText(file);
            return asset;
        }
    }

    // Keeps its keys in PlayerPrefs.txt in the working folder, one key=value a line.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";

        static Dictionary<string, string> Read()
        {
            return (File.Exists(file) ? File.ReadAllLines(file) : new string[0]).Where(l => l.Contains('='))
                .ToDictionary(l => l.Split('=')[0].Trim(), l => l.Split('=')[1].Trim());
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            return Read().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        /// <summary>
        /// Rewrites the whole file on every call, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> keys = Read();
            keys[key] = value.ToString();
            File.WriteAllLines(file, keys.Select(k => k.Key + "=" + k.Value));
        }
    }
}

namespace UnityEngine.Serialization
{
    // Only so that the game's using directive resolves.
    public class FormerlySerializedAsAttribute : Attribute { }
}

namespace UnityEngine.Networking
{
    // Only so that the game's using directive resolves.
    public class NetworkBehaviour : MonoBehaviour { }
}
