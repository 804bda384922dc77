/*
 * Runs the intro scene and its guided walkthrough. Awake loads tips and two message lists from XML
 * and shows the first list only on the first visit. Starting the walkthrough narrows both cameras'
 * event masks to the "tutorial" layer; each step moves one button from tutorialBtns onto that
 * layer, binds stepClick to it and parks the marker on it, so only that button can be pressed.
 * After the last button, a coroutine waits a second, restores layers and masks, hides the marker
 * and shows the second message list, whose callback tries on the first look item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework.Helpers;

public class tutorialManager : BCScene {

	private const string commonDataPath = "xml/data/tutorial/";

	
	List <mClass.SingleString> tipData;		//팁 텍스트 불러오기
	string[] tutorial_1, tutorial_2;		//튜토리얼 멘트 1,2
	public RandomTip tip;
	public tutorialLookList lookList;
	/// <summary>
	/// With three buttons maxStep is 2: steps 0 to 2 each bind a button, and the fourth nextStep
	/// call ends the walkthrough.
	/// </summary>
	private int maxStep {get{return tutorialBtns.Count - 1;}}
	public UICamera sceneCamera;
	public List<UIButton> tutorialBtns;
	private EventDelegate tempEvDel;
	public Transform markObj;

	bool isTutorial = false;
	/// <summary>
	/// -1 so the first nextStep lands on index 0.
	/// </summary>
	int step = -1;

	protected override void Awake(){
		base.Awake();
		Singleton<MasterPopUpManager>.Instance.setTopUI(true, true, true, false, true);
		baseManager.ActiveBanner(true);
		lookList.Init();
		tip.gameObject.SetActive(false);

		tipData = XmlParser.Read<mClass.SingleString>( commonDataPath + "tip_ment" );
		tip.Tips = new string[tipData.Count];
		for( int i = 0; i < tipData.Count; i++ ){
			tip.Tips[i] = tipData[i].ment;
		}

		List <mClass.SingleString> data1 = XmlParser.Read<mClass.SingleString>( commonDataPath + "tutorial_1" );
		tutorial_1 = new string[data1.Count];
		for (int i = 0; i < data1.Count; i++) {
			tutorial_1[i] = data1[i].ment;
		}
		List <mClass.SingleString> data2 = XmlParser.Read<mClass.SingleString>( commonDataPath + "tutorial_2" );
		tutorial_2 = new string[data2.Count];
		for( int i = 0; i < data2.Count; i++ ){
			tutorial_2[i] = data2[i].ment;
		}

		tip.gameObject.SetActive(true);


		// The flag is saved before the popup opens, so the first message list is shown only once.
		if( !Singleton<DataTable>.Instance.IsTutorial.data ){
			Singleton<DataTable>.Instance.IsTutorial.data = true;
			Singleton<MasterPopUpManager>.Instance.openAnnouncepopup(tutorial_1,null).GetComponent<UIPanel>().sortingOrder = 2;
		}
	}

	public override void EndScene ()
	{
		// While the walkthrough runs, leaving is ignored; otherwise a confirm popup is opened with
		// base.EndScene as its callback.
		if( !isTutorial ){
			Singleton<MasterPopUpManager>.Instance.openOkCancelPopUp("잠깐, 탐정님!\n인트로 페이지를\n완료하지 않으셨어요.\n정말 나가시려고요?", base.EndScene, "응", "아니");
		}
	}

	public void StartBtnClick() {
		myroomManager.IsfromTutorial = true;
		//버튼 사운드
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.myroom.ToString());
	}

	public void likeCheckClick() {
		StartTutorial();
	}

	private void StartTutorial(){
		isTutorial = true;
		int tLayer = LayerMask.GetMask ("tutorial");
		Debug.Log (tLayer);
		Debug.Log (sceneCamera.eventReceiverMask.value);
		sceneCamera.eventReceiverMask = tLayer;
		Singleton<baseObj>.Instance.baseUiCamera.eventReceiverMask = tLayer;
		nextStep();
	}

	private void nextStep(){

		step++;
		if( step > maxStep ){
			step = maxStep;
			EndTutorial();

		}else{	//클릭해야할 버튼이 남았을때	
			method me = new method();
			// The delegate is kept so stepClick removes only the handler added for this step.
			tempEvDel = me.setBtnEvent (tutorialBtns [step], this, "stepClick",tutorialBtns [step],typeof(UIButton));

			method.ChangeLayersRecursively(tutorialBtns[step].transform, "tutorial");
			markObj.gameObject.SetActive(true);
			markObj.parent = tutorialBtns[step].transform;
			markObj.localPosition = new Vector3 (0, 0, 0);
		}
	}

	public void stepClick(UIButton from){
		from.onClick.Remove(tempEvDel);
		method.ChangeLayersRecursively (from.transform, "scene");
		nextStep();
	}

	private void EndTutorial(){
		StartCoroutine(endtutorial_prcess());
	}

	private IEnumerator endtutorial_prcess(){

		yield return new WaitForSeconds(1);
		step = -1;
		for (int i = tutorialBtns.Count - 1; i >= 0; i--) {
			method.ChangeLayersRecursively (tutorialBtns [i].transform, "scene");
		}
		int sLayer = LayerMask.GetMask ("scene");
		sceneCamera.eventReceiverMask = sLayer;
		int uiLayer = LayerMask.GetMask ("UI");
		// The base UI camera goes back to the UI layer, not the scene layer.
		Singleton<baseObj>.Instance.baseUiCamera.eventReceiverMask = uiLayer;

		markObj.parent = transform;
		markObj.localPosition = new Vector3 (0, 0, 0);
		markObj.gameObject.SetActive(false);

		Singleton<MasterPopUpManager>.Instance.openAnnouncepopup(tutorial_2,endtutorial2).GetComponent<UIPanel>().sortingOrder = 2;

		// Cleared only after the one-second wait, so EndScene still ignores leaving until then.
		isTutorial = false;
	}

	private void endtutorial2(){
		lookList.OnTutorialEquipClick(lookList.items[0]);
	}
}
