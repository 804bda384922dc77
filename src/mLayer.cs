using UnityEngine;

/// <summary>
/// The game's popup layer: dontClose leaves it as it is on Close; isCloseSound plays the button sound on Close.
/// </summary>
public class mLayer : BCLayer
{
	public bool dontClose = false;
	public bool isCloseSound = true;

	protected override void Close()
	{
		if (dontClose)
			return;
		if (isCloseSound)
			AudioController.Play("02 button");
		base.Close();
	}
}
