using UnityEngine;
using System;

/// <summary>
/// Small helpers: button events with one parameter, and setting the layer of an object tree.
/// </summary>
public class method
{
	/// <summary>Adds to btn.onClick a delegate that calls target's method with param (as paramType), and returns it.</summary>
	public EventDelegate setBtnEvent(UIButton btn, MonoBehaviour target, string method, object param, Type paramType)
	{
		EventDelegate del = new EventDelegate(target, method);
		EventDelegate.Parameter p = new EventDelegate.Parameter();
		if (param is UnityEngine.Object)
			p.obj = (UnityEngine.Object)param;
		else
			p.value = param;
		p.expectedType = paramType;
		if (del.parameters == null || del.parameters.Length < 1)
			del.parameters = new EventDelegate.Parameter[1];
		del.parameters[0] = p;

		btn.onClick.Add(del);
		return del;
	}

	/// <summary>Puts obj and all its children on the named layer.</summary>
	public static void ChangeLayersRecursively(Transform obj, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		obj.gameObject.layer = layer;
		foreach (Transform child in obj)
			ChangeLayersRecursively(child, layerName);
	}
}
