using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The main component of a scene (on its root object): registers with BCSceneManager when it wakes and
/// keeps the scene's layers, the showing ones and the ones waiting for no layer to show.
/// </summary>
public class BCScene : MonoBehaviour
{
	public UIPanel[] otherLayerPanels;

	readonly List<BCLayer> layers = new List<BCLayer>();
	readonly List<BCLayer> waitLayers = new List<BCLayer>();

	/// <summary>The showing layers, oldest first (the last one is on top).</summary>
	public IEnumerable<BCLayer> Layers { get { return layers; } }

	protected virtual void Awake()
	{
		BCSceneManager.Instance.RegisterScene(this);
		MasterPopUpManager.Instance.nowScene = this;
	}

	/// <summary>Shows the layer now.</summary>
	public virtual void AddLayer(BCLayer layer)
	{
		if (layer == null)
			return;
		waitLayers.Remove(layer);
		layers.Remove(layer);
		layers.Add(layer);
		layer.scene = this;
		layer.StartLayer();
	}

	/// <summary>Queues the layer until no layer shows.</summary>
	public void AddWaitLayer(BCLayer layer)
	{
		if (layer == null)
			return;
		if (layers.Count == 0 && waitLayers.Count == 0)
		{
			AddLayer(layer);
			return;
		}
		if (layers.Contains(layer) || waitLayers.Contains(layer))
			return;
		layer.scene = this;
		layer.gameObject.SetActive(false);
		waitLayers.Add(layer);
	}

	/// <summary>Drops the layer and, when no layer shows, shows the next waiting one.</summary>
	public virtual void RemoveLayer(BCLayer layer)
	{
		layers.Remove(layer);
		waitLayers.Remove(layer);
		layers.RemoveAll(l => l == null);
		waitLayers.RemoveAll(l => l == null);
		if (layers.Count == 0 && waitLayers.Count > 0)
		{
			BCLayer next = waitLayers[0];
			AddLayer(next);
		}
	}

	/// <summary>The showing and waiting layers.</summary>
	public int GetLayerCount()
	{
		layers.RemoveAll(l => l == null);
		waitLayers.RemoveAll(l => l == null);
		return layers.Count + waitLayers.Count;
	}

	/// <summary>The top showing layer, or null.</summary>
	public BCLayer TopLayer()
	{
		layers.RemoveAll(l => l == null);
		return layers.Count > 0 ? layers[layers.Count - 1] : null;
	}

	/// <summary>Leaves the scene (pops it).</summary>
	public virtual void EndScene()
	{
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
	}
}
