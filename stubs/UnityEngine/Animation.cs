// Stand-in for UnityEngine's legacy Animation (Animation, AnimationState, AnimationClip,
// AnimationCurve, QueueMode): plays, blends and queues states by time and weight, and poses a
// Transform's localPosition from linear curves; it is not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float normalizedTime;
        public float weight;
        internal bool enabled;
        internal float targetWeight;
        internal float fadeRate;
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        /// <summary>Queued actions; a fade length below 0 means Play rather than CrossFade.</summary>
        readonly List<KeyValuePair<string, float>> m_queue = new List<KeyValuePair<string, float>>();

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState state = new AnimationState();
            state.name = newName;
            state.clip = clip;
            m_states.Add(state);
        }

        public AnimationState this[string name]
        {
            get { return m_states.Find(s => s.name == name); }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        /// <summary>Plays the state from its time now, stopping the others.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
                return false;
            foreach (AnimationState other in m_states)
            {
                if (other != state)
                    Halt(other);
            }
            state.enabled = true;
            state.weight = state.targetWeight = 1f;
            return true;
        }

        /// <summary>Raises the state's weight to 1 over fadeLength and lowers the others to 0, stopping them there.</summary>
        public void CrossFade(string animation, float fadeLength)
        {
            AnimationState state = this[animation];
            if (state == null)
                return;
            float rate = fadeLength > 0f ? 1f / fadeLength : float.MaxValue;
            foreach (AnimationState other in m_states)
            {
                other.targetWeight = other == state ? 1f : 0f;
                other.fadeRate = rate;
            }
            state.enabled = true;
        }

        /// <summary>
        /// This returns nothing and queues the name itself, unlike Unity, whose queued calls return
        /// a new duplicate AnimationState that plays from the queue.
        /// </summary>
        public void CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
            if (queue == QueueMode.PlayNow)
                CrossFade(animation, fadeLength);
            else
                m_queue.Add(new KeyValuePair<string, float>(animation, fadeLength));
        }

        public void PlayQueued(string animation, QueueMode queue)
        {
            if (queue == QueueMode.PlayNow)
                Play(animation);
            else
                m_queue.Add(new KeyValuePair<string, float>(animation, -1f));
        }

        public void Stop()
        {
            foreach (AnimationState state in m_states)
                Halt(state);
        }

        static void Halt(AnimationState state)
        {
            state.enabled = false;
            state.weight = state.targetWeight = state.normalizedTime = 0f;
        }

        /// <summary>
        /// Only times and weights advance here, and nothing calls SampleAnimation, so no curve
        /// moves the Transform on its own, unlike Unity, which applies the playing clips to the
        /// object each frame.
        /// </summary>
        void Update()
        {
            float dt = Time.deltaTime;
            foreach (AnimationState state in m_states)
            {
                if (!state.enabled)
                    continue;
                state.normalizedTime += dt * state.speed / state.clip.length;
                float step = dt * state.fadeRate;
                state.weight = state.weight < state.targetWeight ? Math.Min(state.targetWeight, state.weight + step) : Math.Max(state.targetWeight, state.weight - step);
                // Frame times add up with float error, so a faded-out weight a hair above zero counts as 0.
                if (state.normalizedTime >= 1f || (state.targetWeight == 0f && state.weight < 0.0001f))
                    Halt(state);
            }
            // CompleteOthers: a queued action starts once nothing plays.
            if (m_queue.Count > 0 && !m_states.Exists(s => s.enabled))
            {
                KeyValuePair<string, float> next = m_queue[0];
                m_queue.RemoveAt(0);
                if (next.Value < 0f)
                    Play(next.Key);
                else
                    CrossFade(next.Key, next.Value);
            }
        }
    }

    public class AnimationClip : Object
    {
        readonly List<Tuple<string, string, AnimationCurve>> m_curves = new List<Tuple<string, string, AnimationCurve>>();

        /// <summary>The end of the longest curve.</summary>
        public float length { get; private set; }

        /// <summary>Only a Transform's "localPosition.x", ".y" or ".z" is animated.</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // The type argument is dropped and the property is read by its last letter alone,
            // unlike Unity, which animates the named property of a component of that type.
            m_curves.Add(Tuple.Create(relativePath, propertyName, curve));
            length = Math.Max(length, curve.timeEnd);
        }

        public void SampleAnimation(GameObject go, float time)
        {
            foreach (Tuple<string, string, AnimationCurve> curve in m_curves)
            {
                Transform target = curve.Item1.Length == 0 ? go.transform : go.transform.Find(curve.Item1);
                float value = curve.Item3.Evaluate(time);
                char axis = curve.Item2[curve.Item2.Length - 1];
                if (axis == 'x')
                    target.localPosition.x = value;
                else if (axis == 'y')
                    target.localPosition.y = value;
                else
                    target.localPosition.z = value;
            }
        }
    }

    public class AnimationCurve
    {
        float m_timeStart, m_valueStart, m_valueEnd;
        internal float timeEnd;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            AnimationCurve curve = new AnimationCurve();
            curve.m_timeStart = timeStart;
            curve.m_valueStart = valueStart;
            curve.timeEnd = timeEnd;
            curve.m_valueEnd = valueEnd;
            return curve;
        }

        public float Evaluate(float time)
        {
            if (time <= m_timeStart)
                return m_valueStart;
            if (time >= timeEnd)
                return m_valueEnd;
            return m_valueStart + (m_valueEnd - m_valueStart) * (time - m_timeStart) / (timeEnd - m_timeStart);
        }
    }
}
