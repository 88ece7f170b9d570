/*
 * Passes an animation event's integer parameter on to onFinished.
 */
using UnityEngine;
using System;


public class OpeningCinematic : MonoBehaviour
{
	public System.Action<int> onFinished;

	void OnClipFinished(AnimationEvent obj)
	{
		if (onFinished != null)
			onFinished(obj.intParameter);
	}
	
}
