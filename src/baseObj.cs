/*
 * Singleton holding scene-independent UI references (camera, banner, fade panel, free-charge
 * buttons) plus shared fade and music helpers. The fade length is kept as the fade Animator's
 * speed, and both fadeInOut and baseManager's scene-change handlers play the same fade_out and
 * fade_in states while toggling UICamera.ignoreControllerInput.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class baseObj : Singleton<baseObj>
{
	public bool IsResourceFromBundle = false;
	public UICamera baseUiCamera;
	public GameObject bannerObj;
    public GameObject fadePanel;
    public List<UIButton> freeChargeBtns;
    /// <summary>
    /// Getter and setter are inverses: setting 0.5 seconds sets speed 2, which reads back as 0.5.
    /// </summary>
    public float fadeDuration
    {
        get { return 1.0f / baseObj.Instance.fadePanel.GetComponent<Animator>().speed; }
        set { baseObj.Instance.fadePanel.GetComponent<Animator>().speed = 1.0f / value; }
    }
    
    public void fadeInOut(EventDelegate.Callback OnFadeOut)
    {
        StartCoroutine(fadeInOutRoutine(OnFadeOut));
    }
    
    IEnumerator fadeInOutRoutine(EventDelegate.Callback OnFadeOut)
    {
        UICamera.ignoreControllerInput = true;
        baseObj.Instance.fadePanel.GetComponent<Animator>().Play("fade_out");
        // Waits one fade length so the callback runs while the panel fully covers the screen,
        // before input is restored and the fade_in plays.
        yield return new WaitForSeconds(baseObj.Instance.fadeDuration);
        if(OnFadeOut != null) OnFadeOut();
        UICamera.ignoreControllerInput = false;
        baseObj.Instance.fadePanel.GetComponent<Animator>().Play("fade_in");
    }
    
    public void playBtnSound(BtnSoundType type = BtnSoundType.e_button)
    {
		AudioController.Play("02 button");
    }

    public void playMusic(string id)
    {
        // Music restarts only when a different id is requested; asking for the track already
        // playing leaves it running.
        AudioObject currentBGM = AudioController.GetCurrentMusic();
        if(currentBGM != null)
        {
            if(currentBGM.audioID != id)
            {
                AudioController.PlayMusic(id);
            }
        }
        else
        {
            AudioController.PlayMusic(id);
        }
    }  
}
