/*
 * Plays a SpriteAnimationClip on this object's SpriteRenderer by advancing its own clock each
 * Update and picking the latest keyframe whose time has been reached. SetAnimation swaps the clip
 * and shows its current frame, Play and Stop toggle the clock, and Stop also rewinds. Enabling
 * starts playback and disabling stops it. The sprite is set, and onSpriteChanged raised, only when
 * the frame index changes.
 */
using System;
using UnityEngine;

namespace QuadaNo
{
    public class SpriteAnimationEmulator : MonoBehaviour
    {
        [SerializeField]
        private SpriteAnimationClip _animation;
        private int _currentFrameIndex;
        private float _currentTime;
        private float _deltaTime;
        /// <summary>
        /// -1 matches no real index, so the next UpdateFrame that runs its frame logic pushes a
        /// sprite even for frame 0.
        /// </summary>
        private int _lastFrameIndex = -1;
        private bool _playing;

        public Action<Sprite> onSpriteChanged;

        public void SetAnimation(SpriteAnimationClip animation, bool rewind)
        {
            _lastFrameIndex = -1;
            _currentFrameIndex = 0;

            _animation = animation;
            if (_animation != null)
            {
                if (rewind)
                {
                    _currentTime = _animation.StartTime;
                }

                // One frame's length, used as grace time past EndTime before a looping clip wraps;
                // at 10 fps it is 0.1 s.
                _deltaTime = 1.0f / _animation.fps;
            }

            UpdateFrame();
        }

        public SpriteAnimationClip GetAnimation()
        {
            return _animation;
        }

        void OnEnable()
        {
            Play();
        }

        void OnDisable()
        {
            Stop();
        }

        public void Play()
        {
            _playing = true;
        }

        public bool Playing
        {
            get
            {
                return _playing;
            }
        }

        public float NormalizedTime
        {
            get
            {
                if (_animation != null)
                {
                    float startTime = _animation.StartTime;
                    float endTime = _animation.EndTime;
                    float duration = endTime - startTime;
                    // Fraction of the span from first to last keyframe that has elapsed; start 0,
                    // end 2 and clock 0.5 give 0.25. It can pass 1 while a loop waits out its
                    // grace time.
                    return (_currentTime - startTime) / duration;
                }

                return 0.0f;
            }
        }
        public void Stop()
        {
            _playing = false;
            // Rewinds to StartTime and resets the frame index, so the first keyframe's sprite is
            // shown again.
            SetAnimation(_animation, true);
        }

        void Update()
        {
            if (!_playing)
            {
                return;
            }

            _currentTime += Time.deltaTime;

            UpdateFrame();
        }

        private void UpdateFrame()
        {
            if (_animation != null)
            {
                float startTime = _animation.StartTime;
                float endTime = _animation.EndTime;
                float duration = endTime - startTime;

                if (duration > 0.0f)
                {
                    int lastFrameIndex = _animation.frames.Count - 1;

                    if (_currentTime > endTime)
                    {
                        if (_animation.loop)
                        {
                            // Example at 10 fps with end 1.0: at 1.05 the last frame stays up; at
                            // 1.12 the clock jumps back to StartTime, dropping the 0.12 s
                            // overshoot, and frame 0 is picked.
                            if (_currentTime > endTime + _deltaTime)
                            {
                                _currentTime = _animation.StartTime;
                                _currentFrameIndex = 0;
                            }
                            else
                            {
                                // Stay. This avoid time overflow on last frame.
                                _currentFrameIndex = lastFrameIndex;
                            }
                        }
                        else
                        {
                            _currentTime = endTime;
                            _currentFrameIndex = lastFrameIndex;
                        }
                    }

                    // Steps forward past every keyframe already reached, possibly several in one
                    // long frame; it never moves back, which is why a wrap resets the index to 0
                    // first.
                    while (_currentFrameIndex < lastFrameIndex)
                    {
                        int nextFrameIndex = _currentFrameIndex + 1;
                        SpriteKeyFrame next = _animation.frames[nextFrameIndex];
                        if (_currentTime < next.time)
                        {
                            break;
                        }
                        else
                        {
                            _currentFrameIndex = nextFrameIndex;
                        }
                    }

                    if (_lastFrameIndex != _currentFrameIndex)
                    {
                        SpriteKeyFrame keyframe = _animation.frames[_currentFrameIndex];
                        SetSprite(keyframe.sprite);
                    }

                    _lastFrameIndex = _currentFrameIndex;
                }
            }
        }

        private void SetSprite(Sprite sprite)
        {
            this.GetComponent<SpriteRenderer>().sprite = sprite;

            if (onSpriteChanged != null)
            {
                onSpriteChanged(sprite);
            }
        }
    }
}
