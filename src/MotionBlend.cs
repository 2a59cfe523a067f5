/*
 * Maps integer performance states to legacy Animation clip names and default cross-fade lengths,
 * read from a JSON TextAsset in Awake. It then plays, cross-fades, queues, samples or retimes the
 * clip for a state. Each public method first looks the state up in motionBlends; an unknown state
 * or an absent Animation gives false or does nothing. The queued methods, given a positive
 * interval, start repeating LuaLooper timers whose keys are kept in m_motionTimerKeys.
 * StopMotionTimer and Stop pause or resume those timers, and OnDestroy removes them.
 */
using System.Collections.Generic;
using SLua;
using UnityEngine;

/// <summary>
/// 表演混合类
/// </summary>
[SLua.CustomLuaClass]
public class MotionBlend : MonoBehaviour
{
    /// <summary>
    /// One JSON entry. JsonUtility needs the Serializable attribute and public fields, and reads
    /// text shaped like {"list":[{"state":1,"action":"clip","blendValue":0.2}]}.
    /// </summary>
    [System.Serializable]
    public class StateBlendInfo
    {
        public int state;
        public string action = string.Empty;
        public float blendValue;
    }
    [System.Serializable]
    public class StateBlendInfos
    {
        public List<StateBlendInfo> list = new List<StateBlendInfo>();
    }

    /// <summary>
    /// Runtime form of an entry: the Animation clip name and its default cross-fade length in
    /// seconds.
    /// </summary>
    public class BlendInfo
    {
        public string action;
        public float value;

        public BlendInfo(string a, float v)
        {
            action = a;
            value = v;
        }
    }

    Animation m_animation;
    public TextAsset textAsset;
    /// <summary>
    /// Keyed by state. It is public, so entries can also be added or changed after Awake.
    /// </summary>
    public Dictionary<int, BlendInfo> motionBlends = new Dictionary<int, BlendInfo>();
    /// <summary>
    /// Keys of the repeating timers started by the queued methods.
    /// </summary>
    List<int> m_motionTimerKeys = new List<int>();

    private void Awake()
    {
        // Without an Animation on this object, every play method returns false or does nothing.
        m_animation = GetComponent<Animation>();

        if (textAsset != null)
        {
            // A repeated state in the JSON makes Dictionary.Add throw, leaving the later entries
            // unloaded.
            StateBlendInfos infos = JsonUtility.FromJson<StateBlendInfos>(textAsset.text);
            StateBlendInfo info;
            for (int i = 0, count = infos.list.Count; i < count; i++)
            {
                info = infos.list[i];
                motionBlends.Add(info.state, new BlendInfo(info.action, info.blendValue));
            }
        }
    }

    /// <summary>
    /// Removes every repeating timer for good and forgets its key. The queued methods also call
    /// this to drop the previous loop.
    /// </summary>
    void OnDestroy()
    {
        LuaLooper looper = LuaLooper.GetInstance();
        for (int i = 0, count = m_motionTimerKeys.Count; i < count; i++)
        {
            looper.UnSchedule(m_motionTimerKeys[i]);
        }
        m_motionTimerKeys.Clear();
    }

    /// <summary>
    /// 表演新动作
    /// </summary>
    /// <param name="state">表演状态</param>
    /// <returns></returns>
    public bool PlayNewAction(int state)
    {
        // Starts from the beginning at normal speed.
        return PlayNewAction(state, 0f, 1f);
    }

    /// <summary>
    /// 表演新动作
    /// </summary>
    /// <param name="state">表演状态</param>
    /// <param name="normalizedTime">开始位置 0~1</param>
    /// <returns></returns>
    public bool PlayNewAction(int state, float normalizedTime)
    {
        return PlayNewAction(state, normalizedTime, 1f);
    }

    /// <summary>
    /// 表演新动作
    /// </summary>
    /// <param name="state">表演状态</param>
    /// <param name="normalizedTime">开始位置 0~1</param>
    /// <param name="speed">播放速度</param>
    /// <returns></returns>
    public bool PlayNewAction(int state, float normalizedTime, float speed)
    {
        if (m_animation == null)
            return false;

        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            // An action name with no clip on the Animation gives a null state: nothing to play.
            AnimationState animState = m_animation[info.action];
            if (animState == null)
                return false;
            // Time and speed are written to the clip's state before it starts; a time of 0.5 is
            // halfway through the clip.
            animState.normalizedTime = normalizedTime;
            animState.speed = speed;
            m_animation.Play(info.action);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 表演新动作
    /// </summary>
    /// <param name="state">状态</param>
    /// <returns></returns>
    public bool CrossFadeNewAction(int state)
    {
        return CrossFadeNewAction(state, 0f, 1f);
    }

    /// <summary>
    /// 表演新动作
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="normalizedTime">开始位置 0~1</param>
    /// <returns></returns>
    public bool CrossFadeNewAction(int state, float normalizedTime)
    {
        return CrossFadeNewAction(state, normalizedTime, 1f);
    }

    /// <summary>
    /// 表演新动作
    /// </summary>
    /// <param name="state">表演状态</param>
    /// <param name="normalizedTime">开始位置 0~1</param>
    /// <param name="speed">播放速度</param>
    /// <returns></returns>
    public bool CrossFadeNewAction(int state, float normalizedTime, float speed)
    {
        if (m_animation == null)
            return false;

        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            AnimationState animState = m_animation[info.action];
            if (animState == null)
                return false;
            animState.normalizedTime = normalizedTime;
            animState.speed = speed;
            // Fades over the state's default length from the JSON.
            m_animation.CrossFade(info.action, info.value);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 表演新动作
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="blendValue">混合时长</param>
    /// <returns></returns>
    public bool CrossFadeNewActionWithBlend(int state, float blendValue)
    {
        return CrossFadeNewActionWithBlend(state, blendValue, 0f, 1f);
    }

    /// <summary>
    /// 表演新动作
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="blendValue">混合时长</param>
    /// <param name="normalizedTime">开始位置 0~1</param>
    /// <returns></returns>
    public bool CrossFadeNewActionWithBlend(int state, float blendValue, float normalizedTime)
    {
        return CrossFadeNewActionWithBlend(state, blendValue, normalizedTime, 1f);
    }

    /// <summary>
    /// 表演新动作
    /// </summary>
    /// <param name="state">表演状态</param>
    /// <param name="blendValue">混合时长</param>
    /// <param name="normalizedTime">开始位置 0~1</param>
    /// <param name="speed">播放速度</param>
    /// <returns></returns>
    public bool CrossFadeNewActionWithBlend(int state, float blendValue, float normalizedTime, float speed)
    {
        if (m_animation == null)
            return false;

        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            AnimationState animState = m_animation[info.action];
            if (animState == null)
                return false;
            animState.normalizedTime = normalizedTime;
            animState.speed = speed;
            // Fades over the caller's blendValue instead of the state's default.
            m_animation.CrossFade(info.action, blendValue);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 播放表演
    /// </summary>
    /// <param name="state">表演状态</param>
    /// <returns></returns>
    public bool Play(int state)
    {
        if (m_animation == null)
            return false;

        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            m_animation.Play(info.action);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 播放混合（混合上一个动作，动作仍保持自己原有的混合时长值）
    /// </summary>
    /// <param name="state">表演状态</param>
    /// <returns></returns>
    public bool CrossFade(int state)
    {
        return CrossFade(state, -1f);
    }

    /// <summary>
    /// 播放混合（混合上一个动作，自己设置混合时长值）
    /// </summary>
    /// <param name="state">表演状态</param>
    /// <param name="blendValue">混动时长，不使用动作自己本身的混合值</param>
    /// <returns></returns>
    public bool CrossFade(int state, float blendValue)
    {
        if (m_animation == null)
            return false;

        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            // A negative value selects the default: CrossFade(s) passes -1 and fades over
            // info.value, while 0 switches at once.
            blendValue = blendValue < 0f ? info.value : blendValue;
            m_animation.CrossFade(info.action, blendValue);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 修改动作播放速度
    /// </summary>
    /// <param name="state">表演状态</param>
    /// <param name="speed">播放速度</param>
    /// <returns></returns>
    public bool SetActionSpeed(int state, float speed)
    {
        if (m_animation == null)
            return false;

        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            // A clip name with no state on the Animation returns false instead of dereferencing
            // the null indexer result.
            if (m_animation[info.action] == null)
                return false;
            m_animation[info.action].speed = speed;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 设置动画的归一化时间
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="normalizedTime">归一化时间</param>
    /// <returns></returns>
    public bool SetActionNormalizedTime(int state, float normalizedTime)
    {
        if (m_animation == null)
            return false;

        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            if (m_animation[info.action] == null)
                return false;
            m_animation[info.action].normalizedTime = normalizedTime;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 执行转换并设置新的速度
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="speed">速度</param>
    /// <returns></returns>
    private bool CrossFadeWithSpeed_Internal(int state, float speed, bool canTransitionToSelf = true)
    {
        // With canTransitionToSelf, the speed is set and the fade always restarts, even onto the
        // clip already playing; if SetActionSpeed fails, the fade is skipped. Without it, a clip
        // already playing is left running and only its speed changes, and the result reports only
        // whether the speed was set.
        if (canTransitionToSelf)
        {
            if (SetActionSpeed(state, speed) && CrossFade(state))
            {
                return true;
            }
        }
        else
        {
            if (!IsPlaying(state)) CrossFade(state);
            if (SetActionSpeed(state, speed))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 执行转换并设置新的速度
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="speed">速度</param>
    /// <returns></returns>
    public bool CrossFadeWithSpeed(int state, float speed)
    {
        return CrossFadeWithSpeed_Internal(state, speed);
    }

    /// <summary>
    /// 执行转换并设置新的速度
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="speed">速度</param>
    /// <returns></returns>
    public bool CrossFadeWithSpeed(int state, float speed, bool canTransitionToSelf)
    {
        return CrossFadeWithSpeed_Internal(state, speed, canTransitionToSelf);
    }

    /// <summary>
    /// 执行转换并设置新的归一化时间
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="normalizedTime">归一化时间</param>
    /// <returns></returns>
    public bool CrossFadeWithNormalizedTime(int state, float normalizedTime)
    {
        // The time is set first. For an unknown state or clip, && skips the fade and false is
        // returned.
        if (SetActionNormalizedTime(state, normalizedTime) && CrossFade(state))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="state">动作状态</param>
    /// <param name="normalizedTime">播放进度</param>
    public void SampleAnimation(int state, float normalizedTime)
    {
        if (m_animation == null)
            return;

        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            if (m_animation[info.action] == null)
                return;
            // Clamped to 0..1, so 1.3 samples the last frame.
            if (normalizedTime > 1f) normalizedTime = 1f;
            else if (normalizedTime < 0f) normalizedTime = 0f;

            // Every playing clip is stopped so playback does not replace the sampled pose.
            m_animation.Stop();

            AnimationClip clip = m_animation[info.action].clip;
            // The normalized time is turned into seconds: 0.5 on a 2-second clip samples at 1
            // second.
            clip.SampleAnimation(gameObject, normalizedTime * clip.length);
        }
    }

    /// <summary>
    /// 排队前摇
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="queueMode">结束当前动作和队列中的动作</param>
    /// <param name="checkSame">是否检测动作重复</param>
    /// <param name="interval">执行间隔，用于循环播放，小于0则不循环</param>
    /// <returns></returns>
    public bool CrossFadeQueued(int state, QueueMode queueMode, bool checkSame, float interval)
    {
        if (m_animation == null)
            return false;

        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            // Runs once per call or once per timer tick. With checkSame, a run is skipped while
            // the clip is already playing.
            System.Action doAction = () =>
            {
                if (checkSame && m_animation.IsPlaying(info.action))
                    return;
                // Queues a fade over the state's default length. queueMode decides whether it
                // waits for the other clips or starts now.
                m_animation.CrossFadeQueued(info.action, info.value, queueMode);
            };
            if (interval > 0.0f)
            {
                // Repeats every interval seconds until the next queued loop, StopMotionTimer or
                // OnDestroy; an interval of zero or less runs once, right away. The timers of the
                // last loop are removed first, or each call would add one more beside them.
                OnDestroy();
                // The key is kept so that StopMotionTimer and OnDestroy can reach this timer.
                int key = LuaLooper.GetInstance().ScheduleAlways((float del) =>
                {
                    doAction();
                }, interval, 0f, false);
                m_motionTimerKeys.Add(key);
            }
            else
            {
                doAction();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 动作队列
    /// </summary>
    /// <param name="state">状态</param>
    /// <param name="queueMode">结束当前动作和队列中的动作</param>
    /// <param name="checkSame">是否检测动作重复</param>
    /// <param name="interval">执行间隔，用于循环播放，小于0则不循环</param>
    /// <returns></returns>
    public bool PlayQueued(int state, QueueMode queueMode, bool checkSame, float interval)
    {
        if (m_animation == null)
            return false;

        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            // Same as in CrossFadeQueued, but queues a plain play without fading.
            System.Action doAction = () =>
            {
                if (checkSame && m_animation.IsPlaying(info.action))
                    return;
                m_animation.PlayQueued(info.action, queueMode);
            };
            if (interval > 0.0f)
            {
                // Both queued methods share m_motionTimerKeys, so starting a loop here also
                // removes a loop started by CrossFadeQueued, and the reverse.
                OnDestroy();
                int key = LuaLooper.GetInstance().ScheduleAlways((float del) =>
                {
                    doAction();
                }, interval, 0f, false);
                m_motionTimerKeys.Add(key);
            }
            else
            {
                doAction();
            }
            return true;
        }
        return false;
    }

    public void Stop()
    {
        // The timers are stopped but stay scheduled, keeping their keys so StopMotionTimer(false)
        // can start them again; then every clip stops.
        StopMotionTimer(true);
        if (m_animation != null)
        {
            m_animation.Stop();
        }
    }

    /// <summary>
    /// 检查动画是否正在播放
    /// </summary>
    bool IsPlaying(string action)
    {
        if (m_animation == null)
            return false;

        return m_animation.IsPlaying(action);
    }

    /// <summary>
    /// 检查动画是否正在播放
    /// </summary>
    bool IsPlaying(int state)
    {
        if (m_animation == null)
            return false;

        // An unknown state counts as not playing.
        BlendInfo info = null;
        if (motionBlends.TryGetValue(state, out info))
        {
            return m_animation.IsPlaying(info.action);
        }
        return false;
    }

    public void StopMotionTimer(bool stop)
    {
        // true stops each timer and false starts it again; the keys stay in the list either way.
        LuaLooper looper = LuaLooper.GetInstance();
        for (int i = 0, count = m_motionTimerKeys.Count; i < count; i++)
        {
            if (stop)
                looper.StopSchedule(m_motionTimerKeys[i]);
            else
                looper.StartSchedule(m_motionTimerKeys[i]);
        }
    }
}
