using UnityEngine;
using System.Collections;

/// <summary>
/// A short message that hides itself after showTime seconds.
/// </summary>
public class toastpopup : MonoBehaviour {
	public UILabel messageLabel;
	public float showTime = 2f;

	public void setToast(string message) {
		messageLabel.text = message;
		if (gameObject.activeInHierarchy) {
			StopCoroutine("hideToast");
			StartCoroutine("hideToast");
		} else {
			// OnEnable starts the timer.
			gameObject.SetActive(true);
		}
	}

	void OnEnable() {
		StartCoroutine("hideToast");
	}

	IEnumerator hideToast() {
		yield return new WaitForSeconds(showTime);
		gameObject.SetActive(false);
	}
}
