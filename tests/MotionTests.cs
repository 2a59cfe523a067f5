/*
 * Checks MotionBlend, which reads a state table from a JSON text asset and drives an Animation by
 * state number. The constructor builds the character while inactive, adds three clips and the
 * table, then activates it, so the table is read on activation as in a loaded scene. Clip i moves
 * localPosition.y from 0 to 1 over 2/(i+1) s, so idle lasts 2 s, run 1 s and attack 2/3 s; with
 * frames of 0.05 s these lengths give the expected times and weights.
 */
using UnityEngine;
using Xunit;

public class MotionTests
{
    readonly GameObject m_character = new GameObject("character");
    readonly Animation m_animation;
    readonly MotionBlend m_motion;

    /// <summary>A character loaded as a scene would: inactive while set up, then turned active.</summary>
    public MotionTests()
    {
        m_character.SetActive(false);
        m_animation = m_character.AddComponent<Animation>();
        string[] actions = { "idle", "run", "attack" };
        for (int i = 0; i < 3; i++)
        {
            AnimationClip clip = new AnimationClip();
            clip.SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, 0f, 2f / (i + 1), 1f));
            m_animation.AddClip(clip, actions[i]);
        }
        m_motion = m_character.AddComponent<MotionBlend>();
        m_motion.textAsset = new TextAsset("{\"list\":[{\"state\":1,\"action\":\"idle\",\"blendValue\":0.2},{\"state\":2,\"action\":\"run\",\"blendValue\":0.4},{\"state\":3,\"action\":\"attack\",\"blendValue\":0.1}]}");
        m_character.SetActive(true);
    }

    [Fact]
    public void AwakeReadsTheTable()
    {
        // motionBlends[2] gives run, the entry for state 2, rather than attack, the third list
        // entry, so the table is indexed by state.
        Assert.Equal(3, m_motion.motionBlends.Count);
        Assert.Equal("run", m_motion.motionBlends[2].action);
        Assert.Equal(0.4f, m_motion.motionBlends[2].value);
    }

    [Fact]
    public void PlayStartsTheStatesActionAtItsTimeAndSpeed()
    {
        Assert.True(m_motion.PlayNewAction(1, 0.25f, 2f));
        Scene.Frames(2);
        // Started at 0.25 with speed 2, two frames add 0.1 s × 2 = 0.2 s of the 2 s idle clip,
        // which is 0.1 normalized, giving 0.35.
        Assert.Equal(0.35f, m_animation["idle"].normalizedTime, 3);
        Assert.True(m_motion.Play(2));
        Assert.True(m_animation.IsPlaying("run") && !m_animation.IsPlaying("idle"));
    }

    [Fact]
    public void UnknownStateOrNoAnimationAnswersFalse()
    {
        // State 9 is not in the table, so every call must return false.
        Assert.False(m_motion.PlayNewAction(9) || m_motion.Play(9) || m_motion.CrossFade(9) || m_motion.CrossFadeNewAction(9)
            || m_motion.SetActionSpeed(9, 1f) || m_motion.CrossFadeWithNormalizedTime(9, 0f) || m_motion.PlayQueued(9, QueueMode.PlayNow, false, 0f));
        // A MotionBlend on an object with no Animation and no table must also return false, even
        // for state 1.
        MotionBlend still = new GameObject("statue").AddComponent<MotionBlend>();
        Assert.False(still.PlayNewAction(1) || still.CrossFade(1) || still.CrossFadeNewActionWithBlend(1, 0f) || still.CrossFadeQueued(1, QueueMode.PlayNow, false, 0f));
    }

    [Fact]
    public void CrossFadeBlendsOverTheTablesTimeOrTheGivenOne()
    {
        m_motion.Play(2);
        m_motion.CrossFade(1);
        Scene.Frames(2);
        // With no time given, CrossFade(1) fades over state 1's table value of 0.2 s: after 0.1 s
        // idle and run both weigh 0.5, and after 0.2 s run has stopped.
        Assert.Equal(0.5f, m_animation["idle"].weight, 3);
        Assert.Equal(0.5f, m_animation["run"].weight, 3);
        Scene.Frames(2);
        Assert.False(m_animation.IsPlaying("run"));
        m_motion.CrossFade(2, 1f);
        Scene.Frames(5);
        // With an explicit 1 s fade, 0.25 s in gives run a weight of 0.25.
        Assert.Equal(0.25f, m_animation["run"].weight, 3);
        m_motion.CrossFadeNewAction(3, 0.5f, 0.5f);
        m_motion.CrossFadeNewActionWithBlend(1, 0.5f, 0.1f, 1.5f);
        // Attack's speed must already be 0.5 before any frame runs.
        Assert.Equal(0.5f, m_animation["attack"].speed);
        Scene.Frames(1);
        // Idle restarts at 0.1 with speed 1.5: one frame adds 0.05 × 1.5 / 2 = 0.0375 of the 2 s
        // clip, so 0.1375.
        Assert.Equal(0.1f + 0.05f * 1.5f / 2f, m_animation["idle"].normalizedTime, 3);
        Assert.Equal(0.85f, m_animation["idle"].weight, 3);
    }

    [Fact]
    public void SpeedAndTimeChanges()
    {
        m_motion.Play(1);
        Assert.True(m_motion.SetActionSpeed(1, 0.5f) && m_motion.SetActionNormalizedTime(1, 0.2f));
        // Full weight and speed 3 are read right away, before any frame.
        Assert.True(m_motion.CrossFadeWithSpeed(1, 3f, false));
        Assert.Equal(1f, m_animation["idle"].weight);
        Assert.Equal(3f, m_animation["idle"].speed);
        Assert.True(m_motion.CrossFadeWithSpeed(2, 2f));
        Assert.True(m_motion.CrossFadeWithNormalizedTime(3, 0.4f));
        Scene.Frames(2);
        Assert.Equal(2f, m_animation["run"].speed);
        // Attack starts at 0.4 and two frames add 0.1 s of a 2/3 s clip, 0.15 normalized, so 0.55;
        // by then attack alone is playing.
        Assert.Equal(0.4f + 0.1f * 1.5f, m_animation["attack"].normalizedTime, 3);
        Assert.True(m_animation.IsPlaying("attack") && !m_animation.IsPlaying("run") && !m_animation.IsPlaying("idle"));
    }

    [Fact]
    public void QueuedOnceWaitsForTheOthers()
    {
        m_motion.Play(3);
        Assert.True(m_motion.PlayQueued(2, QueueMode.CompleteOthers, false, 0f));
        // Attack lasts 2/3 s, about 13.3 frames, so run is still waiting after 13 frames (0.65 s)
        // and has started by 15 (0.75 s).
        Scene.Frames(13);
        Assert.False(m_animation.IsPlaying("run"));
        Scene.Frames(2);
        Assert.True(m_animation.IsPlaying("run") && !m_animation.IsPlaying("attack"));
        // A PlayNow cross-fade with no delay must start idle at once.
        Assert.True(m_motion.CrossFadeQueued(1, QueueMode.PlayNow, false, 0f));
        Assert.True(m_animation.IsPlaying("idle"));
    }

    [Fact]
    public void QueuedOnATimerSkipsWhilePlayingPausesAndDiesWithTheObject()
    {
        m_motion.Play(3);
        // At the 0.5 s mark the first attack, 2/3 s long, is still running; the repeat is expected
        // between 18 and 22 frames, 0.9 s to 1.1 s.
        m_motion.PlayQueued(3, QueueMode.CompleteOthers, true, 0.5f);
        Scene.Frames(18);
        Assert.False(m_animation.IsPlaying("attack"));
        Scene.Frames(4);
        Assert.True(m_animation.IsPlaying("attack"));

        // After Stop the queued action stays off for 30 frames, and StopMotionTimer(false) lets it
        // start again within 10.
        m_motion.Stop();
        Scene.Frames(30);
        Assert.False(m_animation.IsPlaying("attack"));
        m_motion.StopMotionTimer(false);
        Scene.Frames(10);
        Assert.True(m_animation.IsPlaying("attack"));

        m_motion.Stop();
        m_motion.CrossFadeQueued(1, QueueMode.PlayNow, false, 0.5f);
        m_motion.StopMotionTimer(false);
        // Destroying the character while a delayed cross-fade is pending must keep anything from
        // playing afterwards.
        Object.Destroy(m_character);
        Scene.Frames(20);
        Assert.False(m_animation.IsPlaying("idle") || m_animation.IsPlaying("attack"));
    }

    [Fact]
    public void ANewTimerReplacesTheLastOne()
    {
        m_motion.PlayQueued(2, QueueMode.PlayNow, false, 0.5f);
        Scene.Frames(5);
        // The second call, 0.25 s after the first, must replace it: at 1 s in total idle plays and
        // run does not, though run's delay ran out at 0.5 s.
        m_motion.PlayQueued(1, QueueMode.PlayNow, false, 0.5f);
        Scene.Frames(15);
        Assert.True(m_animation.IsPlaying("idle") && !m_animation.IsPlaying("run"));
    }

    [Fact]
    public void SampleStopsAndPosesAtTheClampedTime()
    {
        m_motion.Play(3);
        // Sampling stops attack and poses the character: 0.5 is read as normalized time, so y is
        // 0.5 on the 0-to-1 curve, and 2 is clamped to the clip's end, so y is 1.
        m_motion.SampleAnimation(3, 0.5f);
        Assert.False(m_animation.IsPlaying("attack"));
        Assert.Equal(0.5f, m_character.transform.localPosition.y, 3);
        m_motion.SampleAnimation(3, 2f);
        Assert.Equal(1f, m_character.transform.localPosition.y);
    }
}
