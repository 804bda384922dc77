using UnityEngine;

/// <summary>
/// While enabled and shake (seconds) is left, moves its transform randomly around where it was;
/// then puts it back and disables itself.
/// </summary>
public class CameraShake : MonoBehaviour {
	public float shake = 0f;
	public float shakeAmount = 10f;	// UI units (pixels under the UI root)

	Vector3 originalPos;

	void OnEnable() {
		originalPos = transform.localPosition;
	}

	void Update() {
		if (shake > 0f) {
			transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			shake -= Time.deltaTime;
		} else {
			shake = 0f;
			transform.localPosition = originalPos;
			enabled = false;
		}
	}
}
