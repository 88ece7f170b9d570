/*
 * Replays its animator state loopTime times, then plays the next numbered state ("State" plus the
 * next number) on that layer, wrapping to State1 if that state is missing; Stop is called only for
 * states outside State1 to State29.
 */
using UnityEngine;

public class AnimationLoop : StateMachineBehaviour
{
	//动画循环播放的次数
	public int loopTime;

	private int curLoopTime = 0;

	private float backTime = 0.9999f;
	//每帧回调
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		float curTime = stateInfo.normalizedTime;

		// Each pass beyond 0.9999 counts once: with loopTime 3 the state restarts after passes 1
		// and 2 and advances after pass 3.
		if (curTime>backTime)
		{
			curLoopTime++;

			if (curLoopTime<=loopTime-1)
			{
				animator.Play(stateInfo.nameHash,layerIndex,0);
			}	
			else
			{
				curLoopTime = 0;

				string stateName = GetNextStateName(animator,stateInfo,layerIndex);

				if(stateName!=null)
				{
					animator.Play(stateName,layerIndex,0);
				}
				else
				{
					animator.Stop();
				}
			}
		}
	}
	//获得下一个动画的名字
	//如果存在下一个动画返回动画名字，否则返回null
	string GetNextStateName(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		string stateName = null;

		string nextStateName;

		for (int i = 1; i < 30; i++)
        {
        	string numberedStateName = "State"+i;

            if(stateInfo.IsName(numberedStateName))
            {
            	nextStateName = "State"+(i+1).ToString();

            	int nextStateNameHash = Animator.StringToHash(nextStateName);

            	bool hasNextState = animator.HasState(layerIndex,nextStateNameHash);

            	if (hasNextState)
            		return nextStateName;
            	else 
            		return "State1";
            }
        }
		return stateName;
	}
}
