// Stand-in for the game engine's built-in components: renderers, particle systems, the animator,
// audio sources, canvases. Nothing is drawn or heard: what a player would hear is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public partial class LineRenderer : Renderer
    {
        [NonSerialized] internal Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public partial class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;
        public float time { get { return playing ? Math.Min(Time.time - startedAt, duration) : 0f; } }
        public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
    }

    /// <summary>
    /// Keeps triggers, bools and the current state. The player declares each clip's animation events:
    /// which trigger or state leads to which method, with which argument, after how long.
    /// </summary>
    public partial class Animator : Behaviour
    {
        class ClipEvent { public string method; public object arg; public float delay; }
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly List<KeyValuePair<float, ClipEvent>> pending = new List<KeyValuePair<float, ClipEvent>>();
        Dictionary<string, List<ClipEvent>> clips = new Dictionary<string, List<ClipEvent>>();
        Dictionary<string, Vector2> moves = new Dictionary<string, Vector2>();
        [NonSerialized] string state = "";


        /// <summary>Declares a clip reached by a trigger or state name; its event (if any) calls method after delay seconds.</summary>
        public void AddClip(string triggerOrState, string method = null, object arg = null, float delay = 0f)
        {
            if (!clips.TryGetValue(triggerOrState, out List<ClipEvent> l)) clips[triggerOrState] = l = new List<ClipEvent>();
            if (method != null) l.Add(new ClipEvent { method = method, arg = arg, delay = delay });
        }

        /// <summary>Declares that the clip leaves the animator's UI object at this anchored position.</summary>
        public void AddMove(string triggerOrState, Vector2 anchoredPosition) { AddClip(triggerOrState); moves[triggerOrState] = anchoredPosition; }

        /// <summary>
        /// Unity's controller uses up a trigger only through a transition that reads it. Here a
        /// trigger is used up on the animator's next tick only if a clip was declared under that
        /// exact name; otherwise it stays set until ResetTrigger.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); Engine.Animators.Add(this); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        /// <summary>
        /// Unity's SetBool only changes a parameter and leaves the controller's transitions to
        /// decide what follows. Here, setting a bool to true at once enters the clip declared under
        /// the same name, and setting it to false only records the value.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; if (value) Enter(name); }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        /// <summary>
        /// The layer and normalizedTime arguments are ignored here, so the state always starts from
        /// its beginning; Unity would start it at that normalized time on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); }

        void Enter(string name)
        {
            state = name;
            Engine.Print("anim", this.name + " " + name);
            pending.Clear();
            if (moves.TryGetValue(name, out Vector2 to) && transform is RectTransform rt) rt.anchoredPosition = to;
            if (clips.TryGetValue(name, out List<ClipEvent> l))
                foreach (ClipEvent e in l) pending.Add(new KeyValuePair<float, ClipEvent>(Time.time + e.delay, e));
            Engine.Animators.Add(this);
        }

        /// <summary>Runs each frame while the animator's object is active and it is enabled.</summary>
        internal void Tick()
        {
            if (destroyed || go == null || !enabled || !go.activeInHierarchy) return;
            foreach (string t in triggers.ToList())
                if (clips.ContainsKey(t)) { triggers.Remove(t); Enter(t); }
            foreach (var p in pending.ToList())
            {
                if (Time.time + 1e-5f < p.Key || !pending.Contains(p)) continue;
                pending.Remove(p);
                if (!Engine.Message(go, p.Value.method, p.Value.arg, p.Value.arg != null))
                    Debug.LogError("AnimationEvent '" + p.Value.method + "' on animator " + name + " has no receiver!");
            }
        }
    }

    public static partial class Engine
    {
        internal static readonly HashSet<Animator> Animators = new HashSet<Animator>();
        static void TickAnimators()
        {
            foreach (Animator a in Animators.ToList()) { if (a.destroyed) Animators.Remove(a); else a.Tick(); }
        }
    }

    public partial class AudioClip : ScriptableAsset
    {
        public float length;
        public static AudioClip Placeholder(string name, float length) { return new AudioClip { objectName = name, length = length }; }
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float vol = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;
        [NonSerialized] bool heardSilent;
        [NonSerialized] static readonly HashSet<AudioSource> changed = new HashSet<AudioSource>();
        public bool isPlaying { get { return playing && (loop || (clip != null && Time.realtimeSinceStartup - startedAt < clip.length)); } }
        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp01(value); changed.Add(this); }
        }
        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
            heardSilent = vol == 0f;
            Engine.Print("sound", name + " (volume " + Format(vol) + ")");
        }
        public void Stop() { playing = false; }
        static string Format(float v) { return v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture); }

        /// <summary>At the end of a frame: a playing source that went to or from 0 is printed once.</summary>
        internal static void PrintVolumeChanges()
        {
            foreach (AudioSource s in changed)
            {
                if (s.destroyed || !s.isPlaying || (s.vol == 0f) == s.heardSilent) continue;
                s.heardSilent = s.vol == 0f;
                Engine.Print("volume", s.name + " " + Format(s.vol));
            }
            changed.Clear();
        }
    }

    public partial class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
