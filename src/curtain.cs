/*
 * Picks a random loop count on state entry, then sets the strong trigger on each update once
 * playback reaches that count.
 */
using UnityEngine;

public class curtain : StateMachineBehaviour 
{
	public int minLoopCnt=1;
	public int maxLoopCnt=5;
	int loopCount = 1;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The +1 is needed because integer Random.Range excludes its max: the defaults give 1 to
		// 5.
		loopCount = Random.Range(minLoopCnt, maxLoopCnt+1);
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if( stateInfo.normalizedTime >= loopCount )
		{
			animator.SetTrigger( "strong" );
		}
	}
}
