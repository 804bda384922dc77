/*
 * Shows the affection check popup: the player's name, a charisma percentage and one icon per
 * character with its affection percent. When the popup is enabled, a coroutine fires the icon
 * animations in three staggered phases. The buttons either switch the room scene to its first tab
 * and close, or open the answer purchase popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class likecheckpopup : mLayer {
    [SerializeField]
    public UILabel userName;
    [SerializeField]
    public UILabel percentLabel;
    [SerializeField]
    public likecheckManIcon[] mIcon;
    public void setLikecheckpopup()
    {
        userName.text = DataTable.Instance.UserName.data;

        int totalPer = 50;

        // Total charisma is treated as a percent and capped, so 150 becomes 1.5 and then 150,
        // which shows as 100.
        float per = ShopManager.Instance.getTotalCharisma() / 100.0f;
        totalPer = Mathf.Min(100, (int)(per * 100));
        percentLabel.text = string.Format("매력도 {0}%", totalPer);

        for (int i = 0; i < mIcon.Length; i++)
        {
            // Icon i shows character i + 1, for example icon 0 uses sprite "p08_c_1" and character
            // ID 1.
            string imgName = "p08_c_" + (i + 1);

            int charIdx = i + 1;
            string charName = DataTable.Instance.getChName(charIdx);

            int bLikePoint = DataTable.Instance.BoyLikeScores[i];
            Debug.Log(charIdx + "bLikePoint : " + bLikePoint); 
            float maxLikePoint = (float)DataTable.Instance.boyEndingScore[i];

            // Affection is the like score over that character's ending score, so 60 of 120 gives
            // 50 percent; the result is capped at 100.
            float currentPer = (float)bLikePoint / maxLikePoint;
            int percent = Mathf.Min(100, (int)(currentPer * 100));

            mIcon[i].setLikecheckManIcon(imgName, charName, percent);
        }
    }

    public void makeupBtnClick()
    {
        // Only the room scene receives the tab switch; in other scenes the button only closes the
        // popup.
        if (BCSceneManager.Instance.CurrentScene().name == SceneList.myroom.ToString())
        {
            int toggleIdx = 0;
            BCSceneManager.Instance.CurrentScene().scene.SendMessage("setToggle", toggleIdx);
        }
        EndLayer();
    }

    public void answerBtnClick()
    {
        MasterPopUpManager.Instance.openAnswerbuypopup();
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    /// <summary>
    /// Starts the animation again each time the popup is enabled.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(animationStart());
    }

    public IEnumerator animationStart()
    {
        // Each icon needs an Animator on the same object for the triggers below.
        Animator[] anims = new Animator[mIcon.Length];

        for (int i = 0; i < mIcon.Length; i++)
        {
            anims[i] = mIcon[i].GetComponent<Animator>();
        }

        // Arrows start one icon at a time, 0.1 seconds apart, then marks follow after a 0.5-second
        // pause.
        for (int i = 0; i < mIcon.Length; i++)
        {
            anims[i].SetTrigger("arrow");
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < mIcon.Length; i++)
        {
            anims[i].SetTrigger("mark");
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);

        // The tag trigger fires on all icons in the same frame, with no stagger.
        for (int i = 0; i < mIcon.Length; i++)
        {
            anims[i].SetTrigger("tag");
        }
    }
}
