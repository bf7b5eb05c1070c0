// Stand-in of the game engine's rendering and animation data (UnityEngine): materials, sprites,
// animators that play one clip and call its events, and editor gizmos that draw nothing. Not the
// engine: only the members that the game's scripts, the example and the tests call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            color = source.color;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetColor(string propertyName, Color value) => properties[propertyName] = value;
        public void SetFloat(string propertyName, float value) => properties[propertyName] = value;
        public void SetTexture(string propertyName, Texture value) => properties[propertyName] = value;
        public Color GetColor(string propertyName) => properties.TryGetValue(propertyName, out object v) ? (Color)v : default;
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>Plays its one clip in a loop while enabled, calling each event's method on every
    /// behaviour of its object.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        float time;

        public AnimationClip clip;

        public void SetBool(string name, bool value) => bools[name] = value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { normalizedTime = clip == null || clip.length <= 0f ? 0f : time / clip.length };

        internal override void TurnedOn() => time = 0f;

        internal void Advance(float deltaTime)
        {
            if (clip == null || clip.length <= 0f) return;
            float from = time, to = time + deltaTime;
            if (!Fire(from, System.Math.Min(to, clip.length))) return;
            if (to >= clip.length)
            {
                to -= clip.length;
                if (!Fire(-1f, to)) return;
            }
            time = to;
        }

        bool Fire(float from, float to)
        {
            foreach (AnimationEvent e in clip.events.Where(e => e.time > from && e.time <= to).OrderBy(e => e.time))
            {
                Engine.SendToObject(gameObject, e.functionName);
                if (!isActiveAndEnabled) return false;
            }
            return true;
        }
    }

    /// <summary>Editor drawing: never called in a run.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
