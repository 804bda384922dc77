/*
 * Shows the story cover letter. Init picks the letter text whose xmlFile equals
 * DialogueManager.StoryXml, puts the saved user name in place of "###", and uses the static
 * coverType to choose between playing the shake animation at once and asking for a name first. The
 * three colliders start disabled and are switched on one at a time, so the letter advances in a
 * fixed order: name submit (prologue only), box touch with the letter animation and sound, the
 * animation-end callback, then a letter touch that replaces this scene with the story scene.
 * letterText keeps the raw text so a name typed later can be substituted again.
 */
using UnityEngine;
using System.Collections.Generic;

public class storycoverManager : BCScene
{
    const string DataXmlPath = "xml/data/storycover/storycoverinfo";


    /// <summary>
    /// Static, so a value set before this scene loads is what Init reads; nothing here resets it.
    /// </summary>
    public static CoverType coverType = CoverType.normal;


    public class StoryCoverInfo
    {
        public string xmlFile;
        public string letterText;
    }

    #region unity API

    public UILabel userNameLabel, letterTextLabel;

    public BoxCollider2D InputBox, touchBox, touchLetter;

    public Animator letterAnim; int hashShake = Animator.StringToHash("letter_Shake");
    public GameObject requestName; int hashLetter = Animator.StringToHash("letter");
    string letterText = string.Empty;

    protected override void Awake()
    {
        base.Awake();
        baseManager.ActiveBanner(true);
        Singleton<MasterPopUpManager>.Instance.setTopUI(true, true, true, false, true);

        Init();
    }

    private void Init()
    {
        List<StoryCoverInfo> infoIterater = XmlParser.Read<StoryCoverInfo>(DataXmlPath,false);

        letterText = string.Empty;

        // The first matching row wins; with no match letterText stays empty and only an error is
        // logged.
        for (int i = 0; i < infoIterater.Count; i++)
        {
            if (infoIterater[i].xmlFile == DialogueManager.StoryXml)
            {
                letterText = infoIterater[i].letterText;
                break;
            }
        }
        // Every "###" in the letter becomes the saved user name; a name submitted later is put in
        // by OnSubmitName.
        letterTextLabel.text = letterText.Replace("###", Singleton<DataTable>.Instance.UserName.data);

        if (letterText == string.Empty)
        {
            Debug.LogError("[lego] letterText is empty. check the xml file name.");
        }


        //1-1은 유저네임이 필요없음. 1-2는 유저네임이 필요

        if(Singleton<DataTable>.Instance.UserName.data == string.Empty)
        {
            
            userNameLabel.text = "이름입력";
        }
        else // 이전에 이미 저장한 유저네임이 있으면 굳이 구질구질하게 입력받을 필요가 없다.
        {
            // A saved name pre-fills the input, so in prologue mode the player can submit it
            // unchanged.
            InputBox.GetComponent<UIInput>().value = Singleton<DataTable>.Instance.UserName.data;
        }

        InputBox.enabled = touchBox.enabled = touchLetter.enabled = false;

        switch(coverType)
        {
            case CoverType.normal:
                requestName.SetActive(false);
                InputBox.enabled = false;
                touchBox.enabled = true;

                letterAnim.PlayInFixedTime(hashShake);

                break;
            // touchBox stays disabled in this mode until OnSubmitName receives a non-empty name.
            case CoverType.prologue:
                requestName.SetActive(true);
                InputBox.enabled = true;
                //selected.. 켜져있어야 input에서 글쓰기 가능
                InputBox.GetComponent<UIInput>().isSelected = true;

                
                break;
        }
        
    }
    #endregion

    public enum CoverType // bg와 같은.. 애니메이션만 차이짐
    {
        normal, prologue
    }



    // inputbox에서 호출됨. submit 그러니까 엔터눌렀을때말이야- ㅅ-;;
    public void OnSubmitName(string name)
    {
        // An empty submission changes nothing, leaving the input enabled for another try.
        if(name != string.Empty)
        {
            Debug.Log("input name : " + name);

            Singleton<DataTable>.Instance.UserName.data = name;
            letterTextLabel.text = letterText.Replace("###", name);

            InputBox.enabled = false;
            touchBox.enabled = true;

            letterAnim.PlayInFixedTime(hashShake);
        }
    }

    // veil 터치시 발생
    public void OnBoxTouch()
    {
        // Disabled first so the box is not touched again while the letter animation plays.
        touchBox.enabled = false;

        letterAnim.PlayInFixedTime(hashLetter);
        AudioController.Play("01 letter");
    }

    // 애니메니션 끝나면 엔드레터에서 호출됨..
    public void OnEndLetterAni()
    {
        touchLetter.enabled = true;
    }

    public void OnTouchLetter()
    {
        touchLetter.enabled = false;

        //말그대로 스토리 센터인 scene으로 넘어감.-ㅅ-;;;
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.story.ToString()); 

        //터치사운드
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_touch);
    }
}
