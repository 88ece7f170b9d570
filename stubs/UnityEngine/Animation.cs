// Stand-in for Unity's animation types. An Animator holds the state it was told to play, advances that
// state's normalized time each frame by its clip's length, and calls the StateMachineBehaviours it holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public bool isLooping { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public List<StateMachineBehaviour> behaviours { get; } = new List<StateMachineBehaviour>();
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }

        public int nameHash
        {
            get { return fullPathHash; }
        }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == fullPathHash || hash == shortNameHash;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        AnimatorStateInfo current;
        string currentName;

        [SerializeField] RuntimeAnimatorController controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; }
        }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }

        public string currentStateName
        {
            get { return currentName; }
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return (int)~crc;
        }

        AnimationClip Clip(int hash)
        {
            return runtimeAnimatorController == null ? null
                : runtimeAnimatorController.animationClips.FirstOrDefault(c => StringToHash(c.name) == hash);
        }

        /// <summary>
        /// The layer is ignored, and a state counts as present only when the controller holds a
        /// clip whose name hashes to stateID, whereas Unity checks the states of the given layer.
        /// </summary>
        public bool HasState(int layerIndex, int stateID)
        {
            return Clip(stateID) != null;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            currentName = stateName;
            PlayHash(StringToHash(stateName), normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            AnimationClip clip = Clip(stateNameHash);
            currentName = clip == null ? currentName : clip.name;
            PlayHash(stateNameHash, normalizedTime);
        }

        void PlayHash(int hash, float normalizedTime)
        {
            AnimationClip clip = Clip(hash);
            current = new AnimatorStateInfo
            {
                fullPathHash = hash,
                shortNameHash = hash,
                normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime,
                length = clip == null ? 1f : clip.length,
                loop = clip != null && clip.isLooping
            };
            EngineLoop.TrackAnimator(this);
        }

        /// <summary>
        /// The transition duration and layer are ignored, so the state starts at once with no
        /// blend, unlike Unity, which fades over transitionDuration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = 0f)
        {
            Play(stateName, layer, normalizedTime);
        }

        public void Stop()
        {
            currentName = null;
            current = new AnimatorStateInfo();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return current;
        }

        internal void Tick(float deltaTime)
        {
            if (currentName == null || !isActiveAndEnabled)
            {
                return;
            }
            AnimatorStateInfo info = current;
            float before = info.normalizedTime;
            info.normalizedTime += deltaTime * speed / Math.Max(info.length, 1e-4f);
            current = info;
            AnimationClip clip = Clip(info.fullPathHash);
            if (clip != null)
            {
                // An event fires only when time / length falls in (before, normalizedTime]. For
                // example, with length 2 an event at 1 fires as normalizedTime passes 0.5.
                // normalizedTime keeps growing past 1, so a looping clip fires its events on the
                // first pass only, while Unity fires them on every loop.
                foreach (AnimationEvent e in clip.events.Where(e => e.time / info.length > before && e.time / info.length <= info.normalizedTime).ToList())
                {
                    gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
                }
            }
            // Only OnStateUpdate is ever called, always with layer 0. Unity also calls
            // OnStateEnter and OnStateExit when a state starts and ends, but they never run here.
            if (runtimeAnimatorController != null)
            {
                foreach (StateMachineBehaviour b in runtimeAnimatorController.behaviours.ToList())
                {
                    b.OnStateUpdate(this, current, 0);
                }
            }
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return runtimeAnimatorController == null ? null : runtimeAnimatorController.behaviours.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A trigger stays set until ResetTrigger is called, since no transition consumes it as one
        /// does in Unity.
        /// </summary>
        public void SetTrigger(string name)
        {
            parameters[StringToHash(name)] = true;
        }

        public void ResetTrigger(string name)
        {
            parameters.Remove(StringToHash(name));
        }

        public void Update(float deltaTime)
        {
            Tick(deltaTime);
        }

        public void SetBool(string name, bool value)
        {
            parameters[StringToHash(name)] = value;
        }

        public bool GetBool(string name)
        {
            object v;
            return parameters.TryGetValue(StringToHash(name), out v) && (bool)v;
        }

        public void SetInteger(string name, int value)
        {
            parameters[StringToHash(name)] = value;
        }

        public int GetInteger(string name)
        {
            object v;
            return parameters.TryGetValue(StringToHash(name), out v) ? (int)v : 0;
        }

        public void SetFloat(string name, float value)
        {
            parameters[StringToHash(name)] = value;
        }

        public float GetFloat(string name)
        {
            object v;
            return parameters.TryGetValue(StringToHash(name), out v) ? (float)v : 0f;
        }
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate,
        CullUpdateTransforms,
        CullCompletely
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public string playing { get; private set; }

        public bool isPlaying
        {
            get { return playing != null; }
        }

        /// <summary>
        /// This always returns true, and isPlaying stays true until Stop because nothing ends the
        /// clip. Unity returns false when there is no clip and clears isPlaying when a clip
        /// finishes.
        /// </summary>
        public bool Play()
        {
            playing = clip == null ? "" : clip.name;
            return true;
        }

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public void Stop()
        {
            playing = null;
        }

        public bool IsPlaying(string name)
        {
            return playing == name;
        }
    }
}
