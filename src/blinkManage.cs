using UnityEngine;

public class blinkManage : StateMachineBehaviour 
{
	public float min=0.1f;
	public float max=5f;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// With min 0.1 and max 5, speed falls between 0.2 and 10; min must stay above 0.
		animator.speed = 1f / Random.Range(min, max  );
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Restores full speed for the whole Animator when leaving this state.
		animator.speed = 1f;
	}
}
