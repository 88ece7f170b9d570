/*
 * Plays a list of sprites on a SpriteRenderer at a fixed frame rate, looping or holding the last
 * frame. Start picks the first animation in the list and shows its first sprite; each Update
 * accumulates time and advances one frame once a full frame delay has built up.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleSpriteAnimator : MonoBehaviour
{
    [System.Serializable]
    public class Animation
    {
        public string name;
        public int fps;
        public bool loop;
        public List<Sprite> frames = new List<Sprite>();
    }

    public int currentFrame { get; private set; }

    public SpriteRenderer spriteRenderer;
    public List<Animation> animations = new List<Animation>();
    private float timer;
    private bool needUpdateDelay;
    private Animation currentAnimation;
    private float delay;

    void Start()
    {
        // Needs at least one animation holding at least one sprite to start.
        currentAnimation = animations[0];
        UpdateDelay(currentAnimation);

        // A renderer not set in the inspector is found here; either way the first frame shows.
        if (!spriteRenderer)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        spriteRenderer.sprite = currentAnimation.frames[0];
    }

    void Update()
    {
        if (needUpdateDelay)
        {
            UpdateDelay(currentAnimation);
        }

        // At 10 fps the delay is 0.1 s; once the timer reaches it, one delay is subtracted and one
        // frame advances, keeping the leftover for the next frame.
        if (timer < delay)
        {
            timer += Time.deltaTime;
            return;
        }
        else
        {
            timer -= delay;
        }

        NextFrame(currentAnimation);
        spriteRenderer.sprite = currentAnimation.frames[currentFrame];
    }

    private void UpdateDelay(Animation animation)
    {
        delay = 1.0f / (float)animation.fps;
        needUpdateDelay = false;
    }

    private void NextFrame(Animation animation)
    {
        currentFrame++;
        if (currentFrame >= animation.frames.Count)
        {
            if (animation.loop)
            {
                currentFrame = 0;
            }
            else
            {
                currentFrame = animation.frames.Count - 1;
            }
        }
    }
}
