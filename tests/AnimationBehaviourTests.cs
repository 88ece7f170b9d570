/*
 * Drives sprite, animator and transform helper components through a simulated engine loop. Each
 * test builds GameObjects, adds the component under test, advances time with Host.Frames (by frame
 * count) or Host.Wait (by seconds), then asserts on sprites, state names or transforms. Sprites
 * are told apart only by the names that Frame gives them.
 */
using System.Collections.Generic;
using Player;
using QuadaNo;
using UnityEngine;
using Xunit;

public class AnimationBehaviourTests
{
    /// <summary>
    /// Builds a throwaway 2x2 sprite whose only meaningful property is its name, since every
    /// assertion compares renderer.sprite.name.
    /// </summary>
    static Sprite Frame(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        s.name = name;
        return s;
    }

    [Fact]
    public void SimpleSpriteAnimatorStepsAtItsFpsAndLoopsOrHolds()
    {
        Host host = new Host();
        GameObject go = new GameObject("anim");
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        SimpleSpriteAnimator animator = go.AddComponent<SimpleSpriteAnimator>();
        SimpleSpriteAnimator.Animation clip = new SimpleSpriteAnimator.Animation { fps = 8, loop = true };
        clip.frames.AddRange(new[] { Frame("a"), Frame("b"), Frame("c") });
        animator.animations.Add(clip);
        // The expected names tie the animator's stepping to the host's frame clock: a after the
        // first frame, b after nine, c after ten, and a again after fifteen as the three-sprite
        // clip wraps. Changing fps or the host's frame rate shifts these counts.
        host.Frames(1);
        Assert.Equal("a", renderer.sprite.name);
        host.Frames(8);
        Assert.Equal("b", renderer.sprite.name);
        host.Frames(1);
        Assert.Equal("c", renderer.sprite.name);
        host.Frames(5);
        Assert.Equal("a", renderer.sprite.name);
        // With loop switched off during play, the animator must hold the last sprite, c, instead
        // of wrapping.
        clip.loop = false;
        host.Frames(20);
        Assert.Equal("c", renderer.sprite.name);
    }

    [Fact]
    public void SpriteAnimationEmulatorShowsTheKeyFrameReachedAndLoops()
    {
        Host host = new Host();
        GameObject go = new GameObject("emu");
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        SpriteAnimationEmulator emulator = go.AddComponent<SpriteAnimationEmulator>();
        SpriteAnimationClip clip = new SpriteAnimationClip { fps = 4, loop = true };
        clip.frames.Add(new SpriteKeyFrame { time = 0f, sprite = Frame("a") });
        clip.frames.Add(new SpriteKeyFrame { time = 0.5f, sprite = Frame("b") });
        clip.frames.Add(new SpriteKeyFrame { time = 1f, sprite = Frame("c") });
        List<string> shown = new List<string>();
        // Records every change, so the final list proves the callback fires for the first sprite
        // and again on wrap-around, with no extra calls.
        emulator.onSpriteChanged = s => shown.Add(s.name);
        emulator.SetAnimation(clip, true);
        Assert.Equal("a", renderer.sprite.name);
        // Half a second lands exactly on the 0.5 key frame, where the test expects NormalizedTime
        // to read 0.5.
        host.Wait(0.5f);
        Assert.Equal("b", renderer.sprite.name);
        Assert.Equal(0.5f, emulator.NormalizedTime, 3);
        host.Wait(0.5f);
        Assert.Equal("c", renderer.sprite.name);
        // At 1.3 seconds the looping clip has wrapped past its last key frame and is back on a.
        host.Wait(0.3f);
        Assert.Equal("a", renderer.sprite.name);
        Assert.Equal(new[] { "a", "b", "c", "a" }, shown);
        // Deactivating the GameObject must stop playback.
        go.SetActive(false);
        Assert.False(emulator.Playing);
    }

    [Fact]
    public void AnimationLoopPlaysTheNextStateAfterItsLoops()
    {
        Host host = new Host();
        Animator animator = new GameObject("npc").AddComponent<Animator>();
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.animationClips = new[] { new AnimationClip { name = "State1", length = 0.5f }, new AnimationClip { name = "State2", length = 0.5f } };
        AnimationLoop loop = ScriptableObject.CreateInstance<AnimationLoop>();
        loop.loopTime = 2;
        controller.behaviours.Add(loop);
        animator.runtimeAnimatorController = controller;
        // Each state lasts 0.5 s and loopTime is 2, so State1 runs until 1.0 s. At 0.75 s it is in
        // its second loop, at 1.25 s State2 has taken over, and at 2.25 s State2 has finished its
        // own two loops and play has cycled back to State1.
        animator.Play("State1");
        host.Wait(0.75f);
        Assert.Equal("State1", animator.currentStateName);
        host.Wait(0.5f);
        Assert.Equal("State2", animator.currentStateName);
        host.Wait(1f);
        Assert.Equal("State1", animator.currentStateName);
    }

    [Fact]
    public void SetRotationForcesItsAxesEachFrame()
    {
        Host host = new Host();
        GameObject go = new GameObject("flag");
        // Only X and Z are forced, so Y keeps its 20. The check uses a tolerance because
        // eulerAngles are read back from a quaternion.
        go.transform.eulerAngles = new Vector3(10, 20, 30);
        SetRotation set = go.AddComponent<SetRotation>();
        set.SetX = true;
        set.X = 0;
        set.SetZ = true;
        set.Z = 90;
        host.Frames(1);
        Assert.True((new Vector3(0, 20, 90) - go.transform.eulerAngles).magnitude < 1e-3f);
    }

    [Fact]
    public void ShooterFliesToItsEndAfterTheDelayAndReportsIt()
    {
        Host host = new Host();
        GameObject go = new GameObject("coin");
        Shooter shooter = go.AddComponent<Shooter>();
        bool finished = false;
        shooter.Shoot(new Shooter.ShooterPara
        {
            go = go,
            end = new Vector3(100, 0, 0),
            initspeed = Vector3.up,
            absorbBaseSpeed = 50,
            absorbAcceleration = 400,
            onFinished = () => finished = true
        }, 0.5f);
        // The 0.5 s delay holds the object at its start until then. By 0.6 s it must have moved,
        // and within 3.6 s in total onFinished must have run.
        host.Wait(0.4f);
        Assert.Equal(Vector3.zero, go.transform.localPosition);
        host.Wait(0.2f);
        Assert.NotEqual(Vector3.zero, go.transform.localPosition);
        host.Wait(3f);
        Assert.True(finished);
        Assert.Equal(Vector3.zero, go.transform.localPosition);
    }

    [Fact]
    public void SceneAutoLoaderLoadsItsSceneAndAnimationSyncMovesTheParent()
    {
        Host host = new Host();
        GameObject root = new GameObject("root");
        root.AddComponent<SceneAutoLoader>().sceneName = "City";
        GameObject child = new GameObject("body");
        child.transform.SetParent(root.transform, false);
        child.transform.localPosition = new Vector3(3, 4, 0);
        child.AddComponent<SpriteRenderer>().sprite = Frame("walk");
        // One frame is enough for SceneAutoLoader to load City.
        host.Frames(1);
        Assert.Equal("City", Application.loadedLevelName);
        // Sync must move root to the child's world position (3,4,0) while the child also stays at
        // (3,4,0), so the parent absorbs the child's local offset.
        child.AddComponent<AnimationSync>().Sync();
        Assert.Equal(new Vector3(3, 4, 0), root.transform.position);
        Assert.Equal(new Vector3(3, 4, 0), child.transform.position);
    }
}
