/*
 * Plays the effect at Path on this transform after startTime seconds. StopBoom deletes the effect
 * if it was created and cancels a start that is still pending.
 */
using UnityEngine;
using System.Collections;

public class OpeningBoom : MonoBehaviour
{
	public float startTime = 1f;

	/// <summary>
	/// -1 means no effect has been created yet.
	/// </summary>
	long vfxid = -1;
	public string Path = "Prefab/VFX/SkillEffect/fx_catapult_hit_2";

	public void BeginBoom()
	{
		StartCoroutine(Boom());
	}

	public void StopBoom()
	{
		if (vfxid != -1)
			VfxManager.Instance.Delete(vfxid);
		StopAllCoroutines();
	}

	public IEnumerator Boom()
	{
		yield return new WaitForSeconds(startTime);
		vfxid = VfxManager.Instance.CreateAndPlay(Path, transform);
	}
}
