using UnityEngine;

// 괴도 X: 가면을 쓰고 벗는 캐릭터
public class b5character : EquipCharacter {

	public GameObject mask;

	public void setMask(bool isMask) {
		mask.SetActive(isMask);
	}
}
