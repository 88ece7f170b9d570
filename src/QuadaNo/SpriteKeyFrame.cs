/*
 * Pairs a time value with a sprite, serializable for Unity inspectors.
 */
using UnityEngine;

namespace QuadaNo
{
    [System.Serializable]
    public class SpriteKeyFrame
    {
        public float time;
        public Sprite sprite;
    }
}
