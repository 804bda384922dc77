/*
 * Runs the character-selection scene: Init decides which portraits are shown unlocked and which
 * title to show from the saved game state, the selectscroll reports the chosen index through
 * OnSelectChange, and goBtnClick opens a confirm or lock popup whose confirm callback starts a
 * story. In Normal state the episode number picks the title and popup rows; in Ending state the
 * last row is used and only characters whose like score reached their ending score can be chosen.
 * The nested Logic class sets DialogueManager's static category, story file, next scene and
 * end-of-dialogue callback, then moves to the story scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Split_Unicode;

public class boyselectManager : BCScene
{
	public class TitleInfo
	{
		public string title;
	}
	
	public class SelectPopupInfo
	{
		public string text;
		public string ment;
	}
	
	const string commonXmlPath = "xml/data/boyselect/";
	const string commonResPath = "boyselect/";
	const string commonCharacterName = "p11_c_";
	
	public int bIDx = 0;
	public UILabel titleLabel;
	public selectscroll scroll;
	public UILabel namelabel;
	public boySelectItem[] selectItems;
	
	Logic logic;
	/// <summary>
	/// Sized to TargetBoyCount; its indices line up with selectItems, IsCharacterLock and
	/// BoyLikeScores.
	/// </summary>
	bool[] isPossibleEnding = new bool[DataTable.TargetBoyCount];
	myroomManager.GameState type;
	
	protected override void Awake()
	{
		base.Awake();
	
		logic = new Logic();

        MasterPopUpManager.Instance.setTopUI(true, true, true, false, true);
        baseManager.ActiveBanner(true);
	}
	
	void Start()
	{
		Init();
		
	}
	
	void OnEnable()
	{
		scroll.Onselected += OnSelectChange;
	}
	
	void OnDisable()
	{
		scroll.Onselected -= OnSelectChange;
	}
	
	void Init()
	{
		for(int i = 0; i < isPossibleEnding.Length; i++)
		{
			// The comparison is inclusive: a score of 80 against a threshold of 80 makes the
			// ending reachable.
			isPossibleEnding[i] = (DataTable.Instance.BoyLikeScores[i] >= DataTable.Instance.boyEndingScore[i]);
		}
		
		List<TitleInfo> list;
		
			list = XmlParser.Read<TitleInfo>(string.Format("{0}boyselecttitle", commonXmlPath), false);
		
		int titleIdx = 0;
		
		type = (myroomManager.GameState)DataTable.Instance.GameState.data;
		switch(type)
		{
		case myroomManager.GameState.Normal:
			// Episode is 1-based, so episode 3 shows title row 2.
			titleIdx = DataTable.Instance.Episode.data - 1;
			
			for(int i = 0; i < selectItems.Length; i++)
			{
				selectItems[i].setItem(commonCharacterName+(i+1), !DataTable.Instance.IsCharacterLock[i]);
			}
			break;
		case myroomManager.GameState.Ending:
			Debug.Log("is Ending");
			// The last row of the title XML is the ending-phase title.
			titleIdx = list.Count -1;
			
			bool isSaying = false;
			for(int i = 0; i < isPossibleEnding.Length; i++)
			{
				if(isPossibleEnding[i])
				{
					// In Ending state the portrait's lock look depends only on ending eligibility,
					// not on IsCharacterLock.
					selectItems[i].setItem(commonCharacterName+(i+1), true);
					
					isSaying = true;
					
				}
				else
				{
					selectItems[i].setItem(commonCharacterName+(i+1), false);
				}
			}
			
			
			// When no character qualifies, the solo ending popup opens and its button starts the
			// solo ending story.
			if(!isSaying)
			{
				Debug.Log("is normalEnding");
				MasterPopUpManager.Instance.openOkPopup("누구의 마음도 얻지 못했습니다.\n솔로 엔딩으로 이동합니다.", goNmEndingStory, "읽기");
			}
				
			break;
		default:
			Debug.LogError(string.Format("boyselectManager Init : not supported category ({0})", type.ToString()));
			break;
		}
		
		
		
		
		// A GameState outside both cases leaves titleIdx at 0.
		setTitle(list[titleIdx].title);
		
		// Reports the initial selection so the name label is filled before any scroll.
		OnSelectChange(bIDx);

        baseObj.Instance.playMusic("main");
	}
	
	void setTitle(string title)
	{
		titleLabel.text = string.Format("[5F3212]{0}[-]", title);
	}
	
	void OnSelectChange(int idx)
	{
		
		bIDx = idx;
		// Indices are 0-based while character numbers are 1-based, so index 2 is character 3.
		int characterNum = idx + 1;
		namelabel.text = DataTable.Instance.getChName(characterNum);
	}
	
	public void goBtnClick()
	{
		
		// Each character has its own popup file: bIDx 2 reads popupdata3.
		List<SelectPopupInfo> list = XmlParser.Read<SelectPopupInfo>(string.Format("{0}popupdata{1}", commonXmlPath, (bIDx+1)), false);
		int popupDataRow = 0;
		string popupName = "popup_c_picture" + (bIDx + 1);
		
		bool isAbleToOpen;
		switch(type)
		{
		case myroomManager.GameState.Normal:
			popupDataRow = DataTable.Instance.Episode.data - 1;
		
			if(DataTable.Instance.IsCharacterLock[bIDx] == true)
			{
				MasterPopUpManager.Instance.openBoyselectlockpopup(popupName, "아직 열람 불가 입니다.\n모든 캐릭터의 엔딩을 보면 열람이 가능합니다.");
			}
			else
			{
				MasterPopUpManager.Instance.openBoyselectpopup(
					list[popupDataRow].ment, 
					popupName, 
					list[popupDataRow].text, 
					goStory);
			}
			
			
			
			break;
		case myroomManager.GameState.Ending:
			popupDataRow = list.Count -1;
			
			
			// Both conditions must hold here, so a character shown unlocked in Init can still get
			// the lock popup if IsCharacterLock is set.
			isAbleToOpen = isPossibleEnding[bIDx]
							&& !DataTable.Instance.IsCharacterLock[bIDx];
			if(isAbleToOpen)
			{
				MasterPopUpManager.Instance.openBoyselectpopup(
					list[popupDataRow].ment, 
					popupName, 
					list[popupDataRow].text, 
					goEndingStory);
			}
			else 
			{
				MasterPopUpManager.Instance.openBoyselectlockpopup(popupName, "엔딩을 볼 수 없습니다.");
			}
			break;
		default:
			Debug.LogError(string.Format("boyselectManager goBtnClick : not supported category ({0})", type.ToString()));
			break;
		}
		
		
		
		baseObj.Instance.playBtnSound();
    	
	}
	
	
	
	void goStory()
	{
		DataTable.Instance.StorySelect.data = bIDx;
		DataTable.Instance.FlowState.data = (int)DataTable.STORY_GameState.Date; 
		
		logic.goNormalStory(bIDx);
	}
	
	void goEndingStory()
	{
		DataTable.Instance.StorySelect.data = bIDx;
		DataTable.Instance.FlowState.data = (int)DataTable.STORY_GameState.Date; 
		
		logic.goEndingStory(bIDx);
	}
	
	void goNmEndingStory()
	{
		// The solo ending has no chosen character, so the stored selection is cleared instead of
		// set.
		DataTable.Instance.StorySelect.delete();
		DataTable.Instance.FlowState.data = (int)DataTable.STORY_GameState.Date; 
		
		logic.goNmEndingStory();
	}
	
	/// <summary>
	/// Prepares DialogueManager for a normal, character-ending or solo-ending story and switches to
	/// the story scene. When the dialogue finishes, the OnEndDialogue handler added here updates
	/// the saved progress.
	/// </summary>
	public class Logic
	{
		
		

		public bool isAlbum;
		
		/// <summary>
		/// Read once at construction, so it holds the episode current when the scene loaded.
		/// </summary>
		int episode;

		public Logic()
		{
			episode = DataTable.Instance.Episode.data;
		}
		
		public void goNormalStory(int idx)
		{
			// delegateChain set
			DialogueManager.category = DialogueManager.FolderCategory.normal;
			
				DialogueManager.StoryXml = string.Format("episode{0}_{1}", episode, idx+1);
				// When the dialogue ends the episode advances and the per-episode flow and
				// selection are cleared.
				DialogueManager.OnEndDialogue += delegate 
				{ 
					DataTable.Instance.Episode.data += 1;
					DataTable.Instance.FlowState.delete();
					DataTable.Instance.StorySelect.delete();
	
				};
			// change scene
			if(BCSceneManager.Instance.CurrentScene().name == SceneList.boyselect.ToString())
			{
				// From boyselect the story replaces this scene on the scene stack; from anywhere
				// else it is pushed on top.
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.story.ToString());
			}
			else
			{
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
			}
		}
		
		public void goEndingStory(int idx)
		{
			// delegateChain set
			DialogueManager.category = DialogueManager.FolderCategory.ending;
			DialogueManager.StoryXml = string.Format("ending{0}", idx+1);
			
			
			// With isAlbum set, the ending plays without recording it, resetting progress or
			// showing reward popups.
			if(!isAlbum)
			{
				DialogueManager.nextScene = SceneList.main;
				DialogueManager.OnEndDialogue += delegate 
				{
					// Read before being set so the puzzle reward popup appears only the first time
					// this ending is seen.
					bool isAlreadySeen = DataTable.Instance.IsEnding[idx];
					DataTable.Instance.IsEnding[idx] = true;
					
					// 초기화 하고
					reset();
					// The album unlock comes after reset, which does not touch IsEnding or
					// IsAlbumUnLock, so both survive into the new playthrough.
					DataTable.Instance.IsAlbumUnLock[idx, (int)albumManager.Logic.AlbumType.ending] = true;
					
					
					MasterPopUpManager.Instance.openIllustSharePopUp(albumManager.Logic.profileInfo[idx].endingIllust, null, Illust.ResType.illust);
					
					BecomeOfferwallAds.Instance.sendFirstTimeExperience(string.Format("{0} 엔딩", DataTable.Instance.getChName(idx + 1)));
	
					if(!isAlreadySeen)
					{
						// e.g. idx 0 gives "p20_puzzle_1_o".
						string imgName = string.Format("p20_puzzle_{0}_o", idx+1);
						int characterNum = idx + 1;
						
						string description = 
							string.Format(
							"{0}의 엔딩 보상으로\n" +
							"괴도 X의 초상 일부를 얻었습니다.\n\n" +
							"탐정 수첩에서 확인할 수 있습니다.", 
							DataTable.Instance.getChName(characterNum));
						
						MasterPopUpManager.Instance.openXcollection_unlockpopup(imgName, description);
						
					}
					
					
					
				};
			}
			
			
			// change scene
			if(BCSceneManager.Instance.CurrentScene().name == SceneList.boyselect.ToString())
			{
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.story.ToString());
			}
			else
			{
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
			}
		}
		
		public void goNmEndingStory()
		{
			// delegateChain set
			DialogueManager.category = DialogueManager.FolderCategory.ending;
			DialogueManager.StoryXml = string.Format("nm_ending");
			
			// change scene
			DialogueManager.nextScene = SceneList.main;
			DialogueManager.OnEndDialogue += delegate 
			{
				reset();
			};
			
			if(BCSceneManager.Instance.CurrentScene().name == SceneList.boyselect.ToString())
			{
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.story.ToString());
			}
			else
			{
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
			}
		}
		
		/// <summary>
		/// Starts a new playthrough: clears the stage flags and deletes scores, episode, flow state
		/// and selection, leaving endings and album unlocks intact.
		/// </summary>
		public void reset()
		{
			DataTable.Instance.IsPrologue.data = false;
			DataTable.Instance.IsDateDone.data = false;
			DataTable.Instance.IsSpDateDone.data = false;
			DataTable.Instance.IsFestivalDone.data = false;
			
			DataTable.Instance.BoyLikeScores.delete();
			DataTable.Instance.Episode.delete();
			DataTable.Instance.FlowState.delete();
			DataTable.Instance.StorySelect.delete();
		}
		
	}
}
