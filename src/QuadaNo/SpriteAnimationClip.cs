/*
 * Serializable clip data: a loop flag, a frame rate and a list of keyframes read in list order.
 * GetKeyframe returns null for any index outside the list, and StartTime and EndTime read the
 * first and last keyframe's time, giving 0 for an empty clip.
 */
using UnityEngine;
using System.Collections.Generic;

namespace QuadaNo
{
    [System.Serializable]
    public class SpriteAnimationClip
    {
        public bool loop;
        public float fps;
        public List<SpriteKeyFrame> frames = new List<SpriteKeyFrame>();

        public SpriteKeyFrame GetKeyframe(int index)
        {
            if (0 <= index && index < frames.Count)
            {
                return frames[index];
            }

            return null;
        }

        public float StartTime
        {
            get
            {
                if (frames.Count == 0)
                {
                    return 0.0f;
                }

                return frames[0].time;
            }
        }

        public float EndTime
        {
            get
            {
                if (frames.Count == 0)
                {
                    return 0.0f;
                }

                // The last entry counts as the end even if an earlier entry has a larger time.
                return frames[frames.Count - 1].time;
            }
        }
    }
}
