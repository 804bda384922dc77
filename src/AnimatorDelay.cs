using UnityEngine;
using System.Collections;

// ParticleAnimation 하단의 Animator들의 시작시간을 조금씩 늦춰 보여지는 구도를 개선하기 위해 활용됨.
public class AnimatorDelay : MonoBehaviour {
	public float delayTime = 0.0f;

	void OnEnable() {
		StartCoroutine(enable_process(delayTime));
	}

	IEnumerator enable_process(float time) {
		// The Animator is frozen at speed 0 for the delay and restarts on every enable.
		if(delayTime > 0) {
			Animator anim = GetComponent<Animator>();
			anim.speed = 0;
			yield return new WaitForSeconds(time);
			anim.speed = 1;
		}
	}
}
