/*
 * Swaps the popup's sprite by name, then plays its open animation state.
 */
using UnityEngine;

public class miniPopUp : MonoBehaviour {

	public Animator anim;
	public UISprite imageSprite;
	int openState = Animator.StringToHash("mini_popup_open");

	public void OpenMinipopUp(string spriteName){
		imageSprite.spriteName = spriteName;
		anim.PlayInFixedTime (openState);
	}
}
