/*
 * Reveals the collection's puzzle pieces from saved ending flags. For each index i, a reached
 * ending hides veils[i] and shows puzzles[i], and the first time it is seen IsUnlockPuzzle[i] is
 * saved as true and puzzleItemAnims[i] is enabled. The big-picture button appears only when every
 * veil is lifted. Clicking a piece finds its position in puzzles and opens the info popup with the
 * detail at the same position in the puzzle_info XML, while the big-picture button opens the share
 * popup with a fixed illustration.
 */
using UnityEngine;
using System.Collections.Generic;

public class xcollection : BCScene
{   
    const string commonXmlPath = "xml/data/xcollection/";
    public Animator[] puzzleItemAnims;
    public GameObject[] veils;

    //퍼즐 버튼
    public List<UIButton> puzzles;

    //빅픽쳐로 넘어가는 버튼
    public GameObject bigPictureBtn;

    //퍼즐 인포 팝업창
    public PuzzleInfoPopup PuzzlePopup;

    //퍼즐 셰어 팝업창
    public IllustSharePopUp IllustPop;

    //퍼즐 설명
    private List<PuzzleInfo> pzInfo;

    [System.Serializable]
    public class PuzzleInfo
    {
        public string detail;
    }

    protected override void Awake()
    {
        base.Awake();
        Singleton<MasterPopUpManager>.Instance.setTopUI(false, false, true, true, true);
        baseManager.ActiveBanner(true);
        Singleton<MasterPopUpManager>.Instance.setTitleTxt("괴도 X의 초상");

        Init();
    }

    void Init()
    {
        method memethod = new method();
        bool isAllReveal = true;
        // The loop bound is veils.Length, so puzzles, puzzleItemAnims and the two DataTable flag
        // lists need at least that many entries.
        for(int i = 0; i < veils.Length; i++)
        {
            memethod.setBtnEvent(puzzles[i], this, "OnPuzzleClick", puzzles[i], typeof(UIButton));
            bool isReveal = Singleton<DataTable>.Instance.IsEnding[i];
            if(!isReveal)
            {
                isAllReveal = false;
            }
            veils[i].SetActive(!isReveal);
			puzzles[i].gameObject.SetActive(isReveal);
            if(isReveal && !Singleton<DataTable>.Instance.IsUnlockPuzzle[i])
            {
                Singleton<DataTable>.Instance.IsUnlockPuzzle[i] = true;
                puzzleItemAnims[i].enabled = true;
            }

        }
        bigPictureBtn.SetActive(isAllReveal);

        pzInfo = XmlParser.Read<PuzzleInfo>(commonXmlPath + "puzzle_info");
    }

    //각 퍼즐을 클릭하면 퍼즐 정보창이 떠오른다
    public void OnPuzzleClick(UIButton from)
    {
        int idx = puzzles.IndexOf(from);
        PuzzlePopup.setPuzzleInfoPopup(pzInfo[idx].detail);
        AddLayer(PuzzlePopup);

        //버튼 사운드
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void bigPictureBtnClick()
    {
        string sprName = "illust_puzzle";
        IllustPop.setIllustSharePopUp(sprName, null, Illust.ResType.illust);
        AddLayer(IllustPop);
        //버튼 사운드
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }
}
