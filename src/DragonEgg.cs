/*
 * Plays a staged egg animation over a countdown, pairing each Animator "step" state with its own
 * light effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DragonEgg : MonoBehaviour
{
    private const string vfxpath = "Prefab/VFX/DragonEgg/";
    private const string vfxprefix = "fx_dragon_light_";
    private long vfxhandle = 0;

    public GameObject brokenDragonEgg;
    public GameObject repaireDragonEgg;
    public GameObject completeDragonEgg;
    public GameObject updateingObj;

    public int stepnum = 3;

    /// <summary>
    /// The last step is scheduled after lefttime seconds, each earlier step i for when the
    /// remaining time reaches (1 - i/stepnum) * duration, and the step already passed is shown at
    /// once. Example: stepnum 3, duration 300, lefttime 150: step 2 fires after 50 s, step 1's
    /// delay of -50 is skipped, step 3 fires after 150 s, and step1 shows immediately at 0.99 of
    /// its clip.
    /// </summary>
    public void UpdateStates(int lefttime, int duration)
    {
        StartCoroutine(PlayState(lefttime, stepnum));

        float progress = (float)lefttime / (float)duration;
        int playedBase = 0;
        for (int i = stepnum - 1; i > 0; i--)
        {
            float stepFraction = (float)i / (float)stepnum;
            if (progress < stepFraction)
                playedBase = stepnum - i;
            float delay = lefttime - (1 - stepFraction) * duration;
            if (delay > 0)
                StartCoroutine(PlayState(delay, i));
        }
        if(playedBase != 0)
        {
            GetComponent<Animator>().Play("step" + playedBase.ToString(), -1, 0.99f);
            PlayEffect(playedBase);
        }
    }

    public IEnumerator PlayState(float time, int index)
    {
        yield return new WaitForSeconds(time);
        GetComponent<Animator>().Play("step" + index.ToString());
        PlayEffect(index);
    }

    /// <summary>
    /// Deletes the previous effect before creating the next, so only one handle is tracked at a
    /// time.
    /// </summary>
    private void PlayEffect(int index)
    {
        if(vfxhandle != 0)
        {
            VfxManager.Instance.Delete(vfxhandle);
        }
        vfxhandle = VfxManager.Instance.CreateAndPlay(vfxpath + vfxprefix + index.ToString(), transform.parent);
    }

    public void DisposeEffect()
    {
        if (vfxhandle != 0)
        {
            VfxManager.Instance.Delete(vfxhandle);
        }
    }
}
