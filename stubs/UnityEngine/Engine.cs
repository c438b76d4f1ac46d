// Stand-in for the Unity engine, which is not rebuilt: the frame loop, scene loading, input and the
// "screen" that the console host and the tests drive. This class is the stand-in's own API, not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Scene builders by scene name; the host fills it, LoadScene calls them.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool Quitted;
        public static string OpenedUrl;
        internal static string active_scene = "";
        internal static bool loading;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();

        /// <summary>Drops the scene's objects (but DontDestroyOnLoad ones), builds the named scene, wakes it.</summary>
        public static void Load(string scene)
        {
            foreach (var go in objects.Where(o => !o.root.kept).ToList())
            {
                go.destroyed = true;
                objects.Remove(go);
            }
            active_scene = scene;
            loading = true;
            try { Scenes[scene](); }
            finally { loading = false; }
            foreach (var go in objects.ToList())
                if (go.activeInHierarchy) go.wake(false);
        }

        /// <summary>Forgets everything, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (var go in objects) go.destroyed = true;
            objects.Clear(); coroutines.Clear(); invokes.Clear();
            Quitted = false; OpenedUrl = null; Time.time = 0; Time.frameCount = 0;
            PlayerPrefs.DeleteAll();
        }

        /// <summary>One frame: Start where due, Update, due Invokes, then the coroutines.</summary>
        public static void Frame(float dt = 0.02f)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToList();
            foreach (var mb in live.Where(m => !m.started))
            {
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (var mb in live.Where(m => m.isActiveAndEnabled)) Call(mb, "Update");
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, inv.method);
            }
            foreach (var co in coroutines.ToList())
            {
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
                else if (co.resume_frame <= Time.frameCount && co.resume_time <= Time.time) co.step();
            }
        }

        /// <summary>Runs frames for the given game seconds.</summary>
        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds - 0.001f && !Quitted; t += 0.02f) Frame();
        }

        /// <summary>A click: the active object's Button onClick, else its OnMouseDown.</summary>
        public static bool Click(string name)
        {
            var go = GameObject.Find(name);
            if (!go) return false;
            var button = go.GetComponent<UI.Button>();
            if (button) { if (button.interactable) button.onClick.Invoke(); }
            else go.SendMessage("OnMouseDown");
            return true;
        }

        /// <summary>What is active on screen: texts, buttons, sliders and renderer colours.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder($"[{active_scene}]\n");
            foreach (var go in objects.Where(o => o.activeInHierarchy))
                foreach (var c in go.components)
                {
                    if (c is UI.Text t && !string.IsNullOrEmpty(t.text)) sb.AppendLine($"  {go.name}: {t.text}");
                    else if (c is UI.Button b) sb.AppendLine($"  <{go.name}>" + (b.interactable ? "" : " (disabled)"));
                    else if (c is UI.Slider s) sb.AppendLine($"  {go.name} = {s.value:0.##}");
                    else if (c is Renderer r && r.block.colored) sb.AppendLine($"  {go.name} colour {r.block.GetColor(Shader.PropertyToID("_Color"))}");
                }
            return sb.ToString();
        }

        internal static object Call(object target, string method, bool must = false)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { return m.Invoke(target, null); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            if (must) throw new MissingMethodException(target.GetType().Name, method);
            return null;
        }
    }

    /// <summary>A running coroutine: null waits one frame, WaitForSeconds its time.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal int resume_frame;
        internal float resume_time;

        internal void step()
        {
            if (!routine.MoveNext()) { Engine.coroutines.Remove(this); return; }
            resume_frame = Time.frameCount + 1;
            resume_time = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }
}
