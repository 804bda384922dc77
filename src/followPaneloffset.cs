using UnityEngine;

/// <summary>
/// 자신의 위치를 기준으로 target panel 의 clipOffset 을 갱신
/// 복잡하지 않은  UI 에서 window - panel 1개 방식일 경우 target 이 속한 panel 의 위치를 기준으로 함
/// </summary>
public class followPaneloffset : MonoBehaviour 
{
	public UIPanel targetPanel;

	void Update () 
	{
		Vector3 temp = targetPanel.transform.position;
		// The clip offset is the negated position of the panel in this object's local space, so
		// the clipped area follows this object.
		targetPanel.clipOffset = -transform.InverseTransformPoint( temp );
	}
	
	void OnEnable ()
	{
		// 움직임 이전에 한번 갱신
		Vector3 temp = targetPanel.transform.position;
		targetPanel.clipOffset = -transform.InverseTransformPoint( temp );

		// The panel's active state follows this component, and the offset is set before the panel
		// is shown.
		targetPanel.gameObject.SetActive( true );
	}

	void OnDisable ()
	{
		targetPanel.gameObject.SetActive( false );
    }
}
