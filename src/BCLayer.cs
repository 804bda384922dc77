using UnityEngine;

/// <summary>
/// A layer (popup) of a BCScene: the scene shows it with StartLayer; EndLayer takes it off the scene and closes it.
/// </summary>
public class BCLayer : MonoBehaviour
{
	/// <summary>The scene that showed or queued this layer (set by BCScene.AddLayer / AddWaitLayer).</summary>
	public BCScene scene;

	public virtual void StartLayer()
	{
		gameObject.SetActive(true);
	}

	public virtual void EndLayer()
	{
		if (scene != null)
			scene.RemoveLayer(this);
		Close();
	}

	protected virtual void Close()
	{
		gameObject.SetActive(false);
	}
}
