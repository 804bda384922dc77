using UnityEngine;

/// <summary>
/// 상태가 진입했을 때 모든 갱신을 중단하고 설정된 시간이 흐른 후 다시 갱신을 허용한다.
/// 빠져나가면 설정된 행동을 한다.
/// </summary>
public class WaitAndActive : StateMachineBehaviour 
{
	// 게임 시작 후 모션 시작
	public float startWait = 3f;
	// 대기 후 모션 시작
	public float loopWait = 10f;

	// 최초로 진행하는 것
	bool isStart = true;

	/// <summary>
	/// isStart belongs to this behaviour instance, so only the first entry uses startWait.
	/// </summary>
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		float wait;
		if( isStart )
		{
			wait = startWait;
			isStart = false;
		}
		else
		{
			wait = loopWait;
		}

		// The Animator's speed is scaled so a 1-second clip lasts wait seconds; with the default
		// 3, speed is about 0.33. A wait of 0 divides by zero.
		animator.speed = 1f/wait;
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// speed applies to the whole Animator, so it is reset here or other states would keep
		// running slowly.
		animator.speed = 1f;
	}
}
