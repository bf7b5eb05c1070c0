// Stand-in of the game engine's host loop (UnityEngine): frames, input, time, coroutines,
// deferred Destroy and the screen, which prints the texts the game shows. Not the engine: only
// the members that the game's scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum KeyCode { W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow, E, R, F, T, I, M, LeftShift, Escape, Mouse0, Mouse1 }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Engine.held.Contains(key) && !Engine.heldBefore.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => Engine.mouse;

        /// <summary>
        /// Unlike Unity, whose default axes ease toward their value with sensitivity and gravity,
        /// this stub jumps straight to -1, 0 or 1. For example, D held gives 1 at once, and A and D
        /// held together give 0.
        /// </summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow),
            _ => throw new ArgumentException("Input Axis " + axisName + " is not setup"),
        };

        static float Axis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02 here, unlike Unity, where it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => Engine.DeltaTime;
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public sealed class Coroutine { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The host's part: one call of Frame runs one frame of 0.02 s.</summary>
    public static class Engine
    {
        internal const float DeltaTime = 0.02f;
        public static TextWriter Out = Console.Out;
        public static TextWriter Error = Console.Error;
        public static bool QuitRequested { get; internal set; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        internal static Vector3 mouse;
        static int frame;
        static Collider hovered;
        static List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        static List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static Dictionary<Component, string> shown = new Dictionary<Component, string>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static double Now => frame * (double)DeltaTime;

        /// <summary>Unloads the scene: every object and all state of the loop.</summary>
        public static void Clear()
        {
            objects = new List<GameObject>();
            components = new List<Component>();
            held = new HashSet<KeyCode>();
            heldBefore = new HashSet<KeyCode>();
            mouse = Vector3.zero;
            frame = 0;
            hovered = null;
            pendingDestroy.Clear();
            routines.Clear();
            shown.Clear();
            QuitRequested = false;
        }

        /// <summary>Runs one frame with these keys held; the pointer stays where it was put last.</summary>
        public static void Frame(IEnumerable<KeyCode> keys, Vector3? mousePosition = null, Button click = null)
        {
            frame++;
            heldBefore = held;
            held = new HashSet<KeyCode>(keys);
            if (mousePosition.HasValue) mouse = mousePosition.Value;
            if (click != null && click.isActiveAndEnabled && click.onClickTarget != null) Send(click.onClickTarget, click.onClickMethod);
            Hover();

            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            foreach (Animator a in Live<Animator>())
                if (a.isActiveAndEnabled) a.Advance(DeltaTime);
            foreach (var r in routines.ToList())
            {
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (Now >= r.at - 1e-9)
                {
                    routines.Remove(r);
                    Resume(r.owner, r.routine);
                }
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");

            foreach (var d in pendingDestroy.Where(d => d.at <= Now + 1e-9).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
            Draw();
        }

        static List<T> Live<T>() => components.Where(c => !c.destroyed).OfType<T>().ToList();

        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Send(b, "Awake");
        }

        internal static void AwakeTree(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Awake(b);
            foreach (Transform child in g.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        /// <summary>Calls a message by name, private ones included; an exception goes to the
        /// error output and the frame goes on.</summary>
        internal static void Send(Component target, string message)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Error.WriteLine(e.InnerException);
            }
        }

        internal static void SendToObject(GameObject g, string message)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                if (b.isActiveAndEnabled) Send(b, message);
        }

        static void Hover()
        {
            Camera camera = Camera.main;
            Collider now = null;
            if (camera != null && Physics.Cast(camera.ScreenPointToRay(mouse), float.PositiveInfinity, ~0, out RaycastHit hit)) now = hit.collider;
            if (ReferenceEquals(now, hovered)) return;
            if (hovered != null) SendToObject(hovered.gameObject, "OnMouseExit");
            if (now != null) SendToObject(now.gameObject, "OnMouseEnter");
            hovered = now;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Resume(owner, routine);
            return new Coroutine();
        }

        static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (!routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Error.WriteLine(e);
                return;
            }
            // Only WaitForSeconds waits its time here. Any other yielded value resumes after one
            // frame, unlike Unity, where a yielded Coroutine or IEnumerator waits until that
            // routine finishes.
            double wait = routine.Current is WaitForSeconds w ? w.seconds : DeltaTime;
            routines.Add((owner, routine, Now + wait));
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is not null) pendingDestroy.Add((obj, Now + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                g.transform.SetParentRaw(null);
                MarkDestroyed(g);
            }
            else if (obj is Component c && obj is not Transform)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform child in g.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>The screen: a line for each text shown that was not shown so in the previous frame.</summary>
        static void Draw()
        {
            var now = new Dictionary<Component, string>();
            foreach (Behaviour c in Live<Behaviour>())
            {
                string text = c is Text t ? t.text : c is TMPro.TMP_Text m ? m.text : null;
                if (string.IsNullOrEmpty(text) || !c.isActiveAndEnabled) continue;
                now[c] = text;
                if (!shown.TryGetValue(c, out string before) || before != text)
                    Out.WriteLine($"[{frame}] {PathOf(c.transform)}: {text}");
            }
            shown = now;
        }

        static string PathOf(Transform t) => t.parent is null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
