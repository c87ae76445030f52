// Stand-in for Unity's UnityEngine.Animator (and AnimatorStateInfo, AnimationEvent, RuntimeAnimatorController...): keeps parameters and the state it
// was told to play, advances the state's time, and sends the host's animation events (DESIGN.md rule 4), since art carries none here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    /// <summary>One event of the host's table: the message sent to the animator's object, at a time (seconds) of the state, with its parameters.</summary>
    public sealed class AnimationEventEntry
    {
        public string method;
        public float time;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
        public AnimationEventEntry(string method, float time, int intParameter = 0, float floatParameter = 0f, string stringParameter = null)
        {
            this.method = method; this.time = time; this.intParameter = intParameter; this.floatParameter = floatParameter; this.stringParameter = stringParameter;
        }
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public string stringParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        public AnimatorClipInfo animatorClipInfo { get; internal set; }
        public bool isFiredByAnimator { get; internal set; }
        public bool isFiredByLegacy { get { return false; } }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get { return null; } }
        public float weight { get { return 1f; } }
    }

    public struct AnimatorStateInfo
    {
        internal int fullHash, shortHash;
        internal float normalized, lengthValue, speedValue;

        public int fullPathHash { get { return fullHash; } }
        public int shortNameHash { get { return shortHash; } }
        [Obsolete] public int nameHash { get { return fullHash; } }
        public float normalizedTime { get { return normalized; } }
        public float length { get { return lengthValue; } }
        public float speed { get { return speedValue; } }
        public float speedMultiplier { get { return 1f; } }
        /// <summary>
        /// These are fixed here whatever the state: tagHash is 0, loop is false and IsTag is false.
        /// Unity reads them from the controller's state.
        /// </summary>
        public int tagHash { get { return 0; } }
        public bool loop { get { return false; } }
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == shortHash || h == fullHash;
        }
        public bool IsTag(string tag) { return false; }
    }

    public class Motion : Object { }

    public class AnimationClip : Motion
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 30f;
        public bool isLooping { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        /// <summary>Host table (rule 4): animator state name -> the events its clip would carry (method and time in seconds).
        /// While a state plays, each event is sent with SendMessage (an AnimationEvent argument when the method takes one) once its time is passed.</summary>
        public static readonly Dictionary<string, List<AnimationEventEntry>> AnimationEvents = new Dictionary<string, List<AnimationEventEntry>>();

        /// <summary>Host table standing in for the controller's transitions: a condition -> the state it enters.
        /// Condition "Param" = trigger Param set; "Param=Value" = int/float/bool Param set to Value (bools as true/false).
        /// Setting a parameter that meets a condition plays its state (restarting it once it has played through).</summary>
        public static readonly Dictionary<string, string> StateEntries = new Dictionary<string, string>();

        /// <summary>Host table standing in for the controller's exit-time transitions: a state -> the state it enters once it has
        /// played through (itself: it loops).</summary>
        public static readonly Dictionary<string, string> StateExits = new Dictionary<string, string>();

        /// <summary>Length in seconds of a state (default 1 s).</summary>
        public static readonly Dictionary<string, float> StateLengths = new Dictionary<string, float>();

        class LayerState
        {
            public string name = "";
            public float time;
            public readonly HashSet<AnimationEventEntry> fired = new HashSet<AnimationEventEntry>();
        }

        static readonly List<Animator> animators = new List<Animator>();
        static Animator() { World.AfterUpdate += TickAll; }

        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();

        public Animator() { animators.Add(this); }

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        /// <summary>
        /// This is fixed at 1 here, whatever the controller. Unity reports the number of layers of
        /// the assigned controller.
        /// </summary>
        public int layerCount { get { return 1; } }
        public bool isInitialized { get { return true; } }
        /// <summary>
        /// Root motion is not computed here: the deltas are always zero and identity. Unity gives
        /// the motion of the last evaluated frame.
        /// </summary>
        public Vector3 deltaPosition { get { return new Vector3(0f, 0f, 0f); } }
        public Quaternion deltaRotation { get { return new Quaternion(0f, 0f, 0f, 1f); } }
        public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }

        // ---- hashes ----
        static readonly uint[] crcTable = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();
        /// <summary>CRC32 of the name, as Unity's.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        // ---- parameters ----
        public void SetBool(string name, bool value) { SetParam(name, value); }
        public void SetBool(int id, bool value) { SetParam(id, value); }
        public void SetFloat(string name, float value) { SetParam(name, value); }
        public void SetFloat(int id, float value) { SetParam(id, value); }
        /// <summary>
        /// dampTime and deltaTime are ignored here and the value is set at once. Unity moves the
        /// parameter gradually toward it over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetParam(name, value); }
        public void SetInteger(string name, int value) { SetParam(name, value); }
        public void SetInteger(int id, int value) { SetParam(id, value); }
        public void SetTrigger(string name) { SetParam(name, true, true); }
        public void SetTrigger(int id) { SetParam(id, true, true); }
        public void ResetTrigger(string name) { parameters.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { parameters.Remove(id); }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { object v; return parameters.TryGetValue(id, out v) && v is bool && (bool)v; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { object v; return parameters.TryGetValue(id, out v) && v is float ? (float)v : 0f; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { object v; return parameters.TryGetValue(id, out v) && v is int ? (int)v : 0; }

        void SetParam(string name, object value, bool trigger = false) { SetParam(StringToHash(name), value, trigger); }
        void SetParam(int id, object value, bool trigger = false)
        {
            // Any id is accepted and stored here, whatever type it held before. Unity warns that
            // the parameter does not exist when the controller lacks it.
            parameters[id] = value;
            foreach (var kv in StateEntries)
            {
                var cond = kv.Key;
                int eq = cond.IndexOf('=');
                string param = eq < 0 ? cond : cond.Substring(0, eq);
                if (StringToHash(param) != id) continue;
                bool match = eq < 0 ? trigger : string.Equals(Format(value), cond.Substring(eq + 1).Trim(), StringComparison.OrdinalIgnoreCase);
                if (!match) continue;
                if (trigger) parameters.Remove(id);
                var layer = Layer(0);
                if (layer.name != kv.Value || layer.time >= Length(layer.name)) Play(kv.Value, 0, 0f);
                return;
            }
        }
        static string Format(object v)
        {
            if (v is float) return ((float)v).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        // ---- states ----
        LayerState Layer(int layer)
        {
            if (layer < 0) layer = 0;
            LayerState s;
            if (!layers.TryGetValue(layer, out s)) layers[layer] = s = new LayerState();
            return s;
        }
        static float Length(string state)
        {
            float l;
            return StateLengths.TryGetValue(state, out l) && l > 0f ? l : 1f;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var s = Layer(layer);
            if (float.IsNegativeInfinity(normalizedTime) && s.name == stateName) return;
            s.name = stateName ?? "";
            s.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * Length(s.name);
            s.fired.Clear();
            FireEvents(s, s.time);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(NameOf(stateNameHash), layer, normalizedTime);
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, float.IsNegativeInfinity(fixedTime) ? fixedTime : fixedTime / Length(stateName));
        }
        /// <summary>
        /// Every CrossFade overload ignores transitionDuration here: the state starts at once with
        /// no blend, and IsInTransition stays false. Unity blends the two states over that
        /// duration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = 0f) { Play(NameOf(stateNameHash), layer, normalizedTime); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1) { Play(stateName, layer, 0f); }

        static string NameOf(int hash)
        {
            foreach (var n in AnimationEvents.Keys.Concat(StateEntries.Values).Concat(StateLengths.Keys).Concat(StateExits.Keys))
                if (StringToHash(n) == hash) return n;
            return "#" + hash;
        }

        /// <summary>
        /// This is always true here. Unity returns false for a state that the layer does not
        /// contain.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) { return true; }
        public void Stop() { foreach (var s in layers.Values) { s.name = ""; s.time = 0f; s.fired.Clear(); } }
        public void Rebind() { parameters.Clear(); layers.Clear(); }
        public void Update(float deltaTime) { Advance(deltaTime); }

        AnimatorStateInfo Info(LayerState s)
        {
            float len = Length(s.name);
            int shortHash = s.name.StartsWith("#") ? int.Parse(s.name.Substring(1)) : StringToHash(s.name);
            return new AnimatorStateInfo
            {
                shortHash = shortHash,
                fullHash = s.name.StartsWith("#") ? shortHash : StringToHash("Base Layer." + s.name),
                normalized = s.time / len,
                lengthValue = len,
                speedValue = speed
            };
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(Layer(layerIndex)); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }
        /// <summary>
        /// This is always empty here. Unity lists the clips that the layer's current state plays.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

        // ---- time and events ----
        void Advance(float dt)
        {
            foreach (var kv in layers.ToList())
            {
                var s = kv.Value;
                float before = s.time;
                s.time += dt * speed;
                FireEvents(s, before);
                if (destroyed) return;
                string next;
                if (s.time >= Length(s.name) && StateExits.TryGetValue(s.name, out next)) Play(next, kv.Key, 0f);
            }
        }

        void FireEvents(LayerState s, float from)
        {
            List<AnimationEventEntry> events;
            if (gameObjectInternal == null || !AnimationEvents.TryGetValue(s.name, out events)) return;
            foreach (var e in events.OrderBy(x => x.time).ToList())
            {
                if (s.fired.Contains(e) || e.time > s.time + 1e-5f || e.time < from - 1e-5f) continue;
                s.fired.Add(e);
                var ev = new AnimationEvent
                {
                    functionName = e.method,
                    time = e.time,
                    intParameter = e.intParameter,
                    floatParameter = e.floatParameter,
                    stringParameter = e.stringParameter,
                    animatorStateInfo = Info(s),
                    isFiredByAnimator = true
                };
                // With DontRequireReceiver, an event whose method is not on the object passes
                // silently. Unity logs an error that the AnimationEvent has no receiver.
                gameObjectInternal.SendMessage(e.method, ev, SendMessageOptions.DontRequireReceiver);
                if (destroyed || !gameObjectInternal.activeInHierarchy) return;
            }
        }

        static void TickAll()
        {
            animators.RemoveAll(a => a.destroyed);
            foreach (var a in animators.ToArray())
            {
                if (a.destroyed || !a.enabled || a.gameObjectInternal == null || !a.gameObjectInternal.activeInHierarchy) continue;
                a.Advance(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }
}
