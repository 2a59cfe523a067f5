using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLua
{
    /// <summary>
    /// Runs timers each frame: a scheduled callback is called with the time elapsed since its last
    /// call every interval seconds after its delay, until it is unscheduled.
    /// </summary>
    public class LuaLooper : MonoBehaviour
    {
        class Timer
        {
            public Action<float> callback;
            public float interval;
            public float remaining;
            public float elapsed;
            public bool paused;
        }

        static LuaLooper s_instance;
        Dictionary<int, Timer> m_timers = new Dictionary<int, Timer>();
        int m_lastKey;

        public static LuaLooper GetInstance()
        {
            if (!s_instance)
                s_instance = new GameObject("LuaLooper").AddComponent<LuaLooper>();
            return s_instance;
        }

        public int ScheduleAlways(Action<float> callback, float interval, float delay, bool paused)
        {
            Timer timer = new Timer();
            timer.callback = callback;
            timer.interval = interval;
            timer.remaining = delay + interval;
            timer.paused = paused;
            m_timers.Add(++m_lastKey, timer);
            return m_lastKey;
        }

        public void StopSchedule(int key)
        {
            Timer timer;
            if (m_timers.TryGetValue(key, out timer))
                timer.paused = true;
        }

        public void StartSchedule(int key)
        {
            Timer timer;
            if (m_timers.TryGetValue(key, out timer))
                timer.paused = false;
        }

        public void UnSchedule(int key)
        {
            m_timers.Remove(key);
        }

        void Update()
        {
            foreach (int key in new List<int>(m_timers.Keys))
            {
                Timer timer;
                // A callback may have unscheduled this timer.
                if (!m_timers.TryGetValue(key, out timer) || timer.paused)
                    continue;
                timer.elapsed += Time.deltaTime;
                timer.remaining -= Time.deltaTime;
                // Frame times add up with float error, so a hair above zero counts as due.
                if (timer.remaining > 0.0001f)
                    continue;
                timer.remaining += timer.interval;
                float elapsed = timer.elapsed;
                timer.elapsed = 0f;
                timer.callback(elapsed);
            }
        }
    }
}
