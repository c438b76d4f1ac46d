// Stand-in for Unity's UnityEngine core (objects, components, lifecycle, maths, time, prefs): only the
// members that the game's scripts, the host and the tests call, behaving as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string own_name;
        public virtual string name { get => own_name; set => own_name = value; }
        public static implicit operator bool(Object o) => o is not null && !o.destroyed && (o is not Component c || c.gameObject);
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        /// <summary>Active objects only, as Unity's Find.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy && !Engine.loading) wake_component(c);
            return c;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy && !Engine.loading) wake(true);
            if (was && !value) sleep();
        }

        /// <summary>Calls the method on every MonoBehaviour of the object that has it.</summary>
        public void SendMessage(string method)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList()) Engine.Call(mb, method);
        }

        internal void wake(bool children)
        {
            foreach (var c in components.ToList()) wake_component(c);
            if (children)
                foreach (var child in transform.children.Where(t => t.gameObject.activeSelf).ToList()) child.gameObject.wake(true);
        }

        static void wake_component(Component c)
        {
            if (c is not MonoBehaviour mb || !mb.enabled || mb.live) return;
            mb.live = true;
            if (!mb.awoken) { mb.awoken = true; Engine.Call(mb, "Awake"); }
            Engine.Call(mb, "OnEnable");
        }

        void sleep()
        {
            // Marks the scripts as not live but calls no OnDisable, unlike Unity, which calls
            // OnDisable on each enabled script when its object goes inactive.
            foreach (var mb in components.OfType<MonoBehaviour>()) mb.live = false;
            foreach (var child in transform.children) child.gameObject.sleep();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public void SendMessage(string method) => gameObject.SendMessage(method);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public int childCount => children.Count;

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        /// <summary>A direct child by name, inactive ones too.</summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) => start_coroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => start_coroutine((IEnumerator)Engine.Call(this, methodName, true), methodName);

        Coroutine start_coroutine(IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = this, name = method, routine = routine };
            Engine.coroutines.Add(co);
            co.step();
            return co;
        }

        /// <summary>Stops the coroutines that were started by this method name.</summary>
        public void StopCoroutine(string methodName) => Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
    }

    public class Renderer : Component
    {
        internal readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.copy_from(block);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => block.copy_from(properties);
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        public void SetColor(int nameID, Color value) => colors[nameID] = value;
        internal bool colored => colors.Count > 0;
        public Color GetColor(int nameID) => colors.TryGetValue(nameID, out var c) ? c : new Color(0, 0, 0, 0);
        internal void copy_from(MaterialPropertyBlock other)
        {
            colors.Clear();
            foreach (var kv in other.colors) colors[kv.Key] = kv.Value;
        }
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color operator *(Color c, float f) => new Color(c.r * f, c.g * f, c.b * f, c.a * f);
        public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public static class Time
    {
        public static float time, deltaTime;
        public static int frameCount;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        /// <summary>The max is exclusive; an empty range gives min.</summary>
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        /// <summary>
        /// rng.NextDouble is below 1, so the max is never returned here. Unity's float Range can
        /// return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    public static class Application
    {
        /// <summary>
        /// This only sets Engine.Quitted, which the host's input loop checks; Unity closes the
        /// player.
        /// </summary>
        public static void Quit() => Engine.Quitted = true;
        public static void OpenURL(string url)
        {
            Engine.OpenedUrl = url;
            // The address is recorded and printed rather than opened in a browser as Unity does.
            Console.WriteLine("OpenURL " + url);
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        /// <summary>
        /// Does nothing here, unlike Unity, which writes the prefs to storage.
        /// </summary>
        public static void Save() { }
        public static void DeleteAll() => prefs.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.active_scene };
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (var call in listeners.ToList()) call?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
        public bool interactable = true;
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
