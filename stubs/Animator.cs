// Stand-in for Unity written for this project, not Unity's code: an Animator that plays the states
// of a controller the host describes (length, the state that follows when the clip ends, animation
// events), keeps its parameters and sends the events as messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimatorState
    {
        public string name;
        public float length = 1;
        /// <summary>The state that follows when the clip ends; null holds the state.</summary>
        public string next;
        public List<(float time, string method)> events = new List<(float, string)>();
    }

    public class RuntimeAnimatorController : Object
    {
        public readonly Dictionary<string, AnimatorState> states = new Dictionary<string, AnimatorState>();
        public string defaultState;

        /// <summary>Host: adds a state; events are (seconds into the clip, method name).</summary>
        public RuntimeAnimatorController State(string name, float length, string next = null, params (float, string)[] events)
        {
            states[name] = new AnimatorState { name = name, length = length, next = next, events = new List<(float, string)>(events) };
            defaultState ??= name;
            return this;
        }

        internal AnimatorState Get(string name) =>
            name != null && states.TryGetValue(name, out var s) ? s : new AnimatorState { name = name };
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string stateName) => name == stateName;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] private string state;
        [NonSerialized] private float time;
        [NonSerialized] private int plays;
        [NonSerialized] private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        private AnimatorState Current
        {
            get
            {
                if (state == null) state = runtimeAnimatorController?.defaultState;
                return runtimeAnimatorController?.Get(state) ?? new AnimatorState { name = state };
            }
        }

        public void Play(string stateName) => PlayInFixedTime(stateName, 0, 0);

        public void PlayInFixedTime(string stateName, int layer, float fixedTime)
        {
            state = stateName;
            time = fixedTime;
            plays++;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            var s = Current;
            return new AnimatorStateInfo { name = s.name, length = s.length, normalizedTime = time / s.length };
        }

        /// <summary>Host: the current state's name.</summary>
        public string GetCurrentStateName() => Current.name;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;

        /// <summary>Host: a parameter's value, or null when never set.</summary>
        public object GetParameter(string name) => parameters.TryGetValue(name, out var v) ? v : null;

        internal void Step(float dt)
        {
            var s = Current;
            float from = time, to = time + dt;
            int played = plays;
            while (true)
            {
                foreach (var (at, method) in s.events)
                    for (float t = at; t < to; t += s.next == null ? s.length : float.PositiveInfinity)
                        if (t >= from && played == plays)
                        {
                            gameObject.SendMessage(method);
                            if (played != plays) return;
                        }
                if (s.next == null || to < s.length)
                {
                    time = to;
                    return;
                }
                to -= s.length;
                from = 0;
                state = s.next;
                s = Current;
            }
        }
    }
}
