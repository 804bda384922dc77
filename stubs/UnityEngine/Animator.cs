// Stand-in for the engine's Animator: the host registers each state (clip length, looping, an animation event sent
// like SendMessage when the clip ends, StateMachineBehaviours) and the triggers that lead to states.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => stateName == name || (stateName != null && name.EndsWith("." + stateName));
    }

    public class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public sealed class State
        {
            public string name;
            public float length = 1f;
            public bool loop;
            public string eventMethod;
            public object eventArg;
            public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        readonly Dictionary<string, State> states = new Dictionary<string, State>();
        readonly Dictionary<string, string> triggers = new Dictionary<string, string>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        State current;
        float stateTime;
        int cyclesFired;
        public float speed = 1f;
        /// <summary>The state played whenever the animator is enabled (the controller's default state).</summary>
        public string defaultState;
        /// <summary>Every state played, in order (for the host and tests).</summary>
        public readonly List<string> played = new List<string>();

        public State AddState(string name, float length, string eventMethod = null, object eventArg = null, bool loop = false)
        {
            var s = new State { name = name, length = length, eventMethod = eventMethod, eventArg = eventArg, loop = loop };
            states[name] = s;
            return s;
        }
        public void AddTrigger(string trigger, string toState) => triggers[trigger] = toState;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        State Lookup(string name)
        {
            if (!states.TryGetValue(name, out var s))
            {
                var dot = name.LastIndexOf('.');
                if (dot >= 0 && states.TryGetValue(name.Substring(dot + 1), out s)) return s;
                s = AddState(name, 1f);
            }
            return s;
        }
        /// <summary>
        /// A hash that matches no registered name plays a new state named by the number, unlike
        /// Unity, which warns and does not switch.
        /// </summary>
        State Lookup(int hash) => states.Values.FirstOrDefault(s => StringToHash(s.name) == hash) ?? new State { name = hash.ToString() };

        /// <summary>
        /// The layer and normalized-time arguments are ignored for choosing a state, and an unknown
        /// name creates a one-second state and plays it in this stub, unlike Unity, which logs a
        /// warning and stays in the current state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(Lookup(stateName), normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(Lookup(stateNameHash), normalizedTime);
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            var s = Lookup(stateName);
            Enter(s, float.IsNegativeInfinity(fixedTime) ? fixedTime : (s.length > 0 ? fixedTime / s.length : 0));
        }
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            var s = Lookup(stateNameHash);
            Enter(s, float.IsNegativeInfinity(fixedTime) ? fixedTime : (s.length > 0 ? fixedTime / s.length : 0));
        }

        void Enter(State s, float normalizedTime)
        {
            if (current == s && float.IsNegativeInfinity(normalizedTime)) return;
            var old = current;
            if (old != null) foreach (var b in old.behaviours) b.OnStateExit(this, Info(old), 0);
            current = s;
            stateTime = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime * s.length;
            cyclesFired = s.length > 0 ? (int)Math.Floor(stateTime / s.length) : 0;
            played.Add(s.name);
            foreach (var b in s.behaviours) b.OnStateEnter(this, Info(s), 0);
        }

        AnimatorStateInfo Info(State s) => new AnimatorStateInfo
        {
            stateName = s?.name,
            length = s?.length ?? 0,
            normalizedTime = s == null ? 0 : (s.length > 0 ? stateTime / s.length : 1f),
        };

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(current);
        public string CurrentState => current?.name;

        internal void OnActiveChanged(bool on)
        {
            if (on && defaultState != null && !wasOn) { current = null; Enter(Lookup(defaultState), 0); }
            wasOn = on;
        }
        bool wasOn;

        internal void Tick(float dt)
        {
            if (current == null) return;
            var s = current;
            stateTime += dt * speed;
            if (s.length <= 0) { stateTime = 0; }
            int cycles = s.length > 0 ? (int)Math.Floor(stateTime / s.length) : 1;
            foreach (var b in s.behaviours.ToArray()) b.OnStateUpdate(this, Info(s), 0);
            if (cycles > cyclesFired && (s.loop || cyclesFired == 0))
            {
                cyclesFired = s.loop ? cycles : 1;
                if (s.eventMethod != null && current == s) gameObject.SendMessage(s.eventMethod, s.eventArg);
            }
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            // A registered trigger switches state at once and restarts the target even when it is
            // already playing, while Unity applies the transition on its next update; an
            // unregistered trigger just stays set.
            if (triggers.TryGetValue(name, out var to)) { parameters[name] = false; current = current == Lookup(to) ? null : current; Enter(Lookup(to), 0); }
        }
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
    }
}
