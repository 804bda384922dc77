using UnityEngine;
using System.Collections;

public class AnimatorFlickerFix : MonoBehaviour 
{
	// 반짝임 방지를 하려는 객체들
	public GameObject[] controlObjs;
	
	void OnEnable()
	{
		StartCoroutine(OnEnable_Process());
	}
	
	/// <summary>애니메이터가 시간 초를 넘겼는지 확인.</summary>
	IEnumerator OnEnable_Process()
	{
		// 에니메이터가 다 돌았는지.
		Animator anim = GetComponent<Animator>();
		while(anim.GetCurrentAnimatorStateInfo(0).normalizedTime <= 0) yield return new WaitForEndOfFrame();
		
		// 하위 객체 켜기
		for(int i=0;i<controlObjs.Length;i++) controlObjs[i].SetActive(true);
	}
	
	void OnDisable() 
	{
		// 하위 객체 끄기
		for(int i=0; i<controlObjs.Length; i++) {
			// They are hidden on disable, so the next enable waits again.
			controlObjs[i].SetActive(false);
		}
	}
}
