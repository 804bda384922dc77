/*
 * Cycles random tips through a typing label: after typing finishes it waits delay seconds, hides
 * the tip for inActiveTime seconds, then types a new one.
 */
using NAsoft_HTE;
using UnityEngine;
using System.Collections;

public class RandomTip : MonoBehaviour
{
	public string[] Tips;
	public HTE_forInspector typingLabel;
	public GameObject tipGObj;
	private int lastRIdx;

	//타이핑 끝나고 다음 팁이 나오는데 걸리는 시간.
	public float delay = 3;
	//팁이 바뀔 때, 텍스트가 안 보이는 상태로 유지되는 시간.
	public float inActiveTime = 1;

	void Awake()
	{
		typingLabel.OnEndTyping = OnEndTyping;
	}

	void OnEnable()
	{
		NextTip();
	}

	public void OnEndTyping() {
		StartCoroutine( NextTip_Process( delay ) );
	}

	IEnumerator NextTip_Process(float delayTime)
	{
		yield return new WaitForSeconds( delayTime );
		tipGObj.SetActive(false);
		yield return new WaitForSeconds( inActiveTime );
		NextTip();
	}

	private void NextTip()
	{
		tipGObj.SetActive(false);
		typingLabel.originString = getRandomTip();
		// With no tips the object stays hidden.
		if (typingLabel.originString != string.Empty) {
			tipGObj.SetActive(true);
		}
	}

	private string getRandomTip()
	{
		if (Tips.Length < 1) {
			return string.Empty;
		}
		int rand = Random.Range( 0, Tips.Length );
		// Avoids repeating the last tip by stepping to the next index; with three tips and a last
		// index of 2, a roll of 2 becomes 0.
		if (lastRIdx == rand) {
			rand = ( rand + 1 ) % Tips.Length;
		}
		lastRIdx = rand;
		return Tips[rand];
	}
}
