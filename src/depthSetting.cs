using UnityEngine;

/// <summary>
/// UiPanel - UiWidget Depth 간의 차이를 맞춰 줘야 한다.
/// 자식 개체들의 Depth 도 같이 변경해 준다.
/// </summary>
public class depthSetting : MonoBehaviour 
{
	public int StartDepth;

	public void setDepthP( int p )
	{
		StartDepth = p;
		setDepth();

	}

	public void setDepth()
	{

		// The shift is chosen so the root widget ends exactly at StartDepth. With StartDepth 10
		// and root depth 4, every widget below gains 6.
		int mount = StartDepth;

		UIWidget rootWidget = GetComponent<UIWidget>();

		// UiPanel - UiWidget Depth 간의 차이를 맞춰 줘야 한다.
		if( rootWidget != null )		mount = StartDepth - rootWidget.depth;

		addDepth( transform, mount );
	}

	/// <summary>
	/// root 의 자식 개체들의 Depth 를 변화량만큼 증감 시킴
	/// </summary>
	/// <param name="root"></param>
	/// <param name="mount"></param>
	void addDepth( Transform root, int mount  )
	{
		UIWidget widget = root.GetComponent<UIWidget>();
		if( widget != null )
			widget.depth += mount;

		// GetChild includes inactive children, so hidden widgets are shifted too.
		for( int i=0;i<root.childCount;i++)
		{
			addDepth( root.GetChild(i), mount );
		}
	}

}
