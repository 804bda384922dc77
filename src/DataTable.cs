/*
 * Keeps the game's character tables and all saved player progress on one singleton. Each saved
 * field is a wrapper built from its own string key. Init, called from Awake, runs load on each
 * wrapper with a value given per field. Two nested classes add indexers over other fields:
 * BoyLikeScores adds the shop's total charisma on read, and IsEnding forwards to the ending column
 * of the album grid.
 */
using UnityEngine;

using System.Collections.Generic;
using static DialogueManager;
using mClass;
using SaveDataType;

/// <summary>
/// Members, including Init, go through Instance, so calls on any DataTable act on the singleton's
/// data.
/// </summary>
public class DataTable : Singleton<DataTable> 
{
	public const string chStandImgCommonPath = "character/stand/";
	public const string chPrefabCommonPath = "character/prefab/";

	// 공략 후보 캐릭터 숫자
	public const int TargetBoyCount = 5;
	
	// 캐릭터 이름 목록
	List<string> CharactersName = new List<string>{	"###","나온","새안","월터","랑쉐","괴도 X", "마틴" };

	/// <summary>
	/// Seven entries, matching the counts in CharactersName and chPrefabName.
	/// </summary>
	public static readonly string[] chStandName 
		= { "stand_g1", "stand_b1", "stand_b2", "stand_b3", "stand_b4", "stand_b5" , "character/look/b6/b5_body_1" };

	// 결말관련
	public int[] boyEndingScore = {180, 210, 240, 260, 220 };

	public static readonly string[] chPrefabName 
		= { "char_0", "char_1", "char_2", "char_3","char_4","char_5", "char_6" };

	/// <summary>
	/// Init uses it as the starting entry of ItemBuyList and of the first ItemEquipData slot.
	/// </summary>
	public const string DefaultLookID = "110001";

	// Story state stored in FlowState: 2 is the value myroomManager reads as FlowState.Play
	public enum STORY_GameState
	{
		Date = 2,
	}

	public enum FLOW_STATE
	{
		HALLOWEEN = 2,
	}

	// Character index flags
	public enum CHARACTERFLAG
	{
		ONETEN = 5,
	}

	/// <summary>
	/// An empty name returns -1 before the search. An unknown or null name also yields -1 from
	/// IndexOf. The second name in the list yields 1, because index 0 holds the ### entry.
	/// </summary>
	public int getChIndexByName( string name)
	{
		if( name == string.Empty )
			return -1;

		return Instance.CharactersName.IndexOf( name );
	}

	public string getChName( int chIdx )
	{
		// There is no range check, so a chIdx outside 0 to 6 throws ArgumentOutOfRangeException.
		return Instance.CharactersName[chIdx];
	}



	/// SaveData 관련 목록



	// 프롤로그 진행중인가에 대한 Flag
	const string PlPrf_Data_IsPrologue = "PlPrf_Data_IsPrologue";
	public mBool IsPrologue = new mBool(PlPrf_Data_IsPrologue);
	
	// 튜토리얼중인가에 대한 Flag
	const string PlPrf_Data_IsTutorial = "PlPrf_Data_IsTutorial";
	public mBool IsTutorial = new mBool(PlPrf_Data_IsTutorial);
	
	// User Name
	const string PlPrf_Data_UserName = "PlPrf_Data_UserName";
	public mString UserName = new mString(PlPrf_Data_UserName);
	
	// Gold
	const string PlPrf_Data_Gold = "PlPrf_Data_Gold";
	public mInt Gold = new mInt(PlPrf_Data_Gold);
	
	// 읽은 xml 파일 이름 목록
	const string PlPrf_Data_ReadXmlList = "PlPrf_Data_ReadXmlList";
	public stringSingleList ReadXmlList = new stringSingleList(PlPrf_Data_ReadXmlList);
	
	// 계산된 선택지 결과 목록
	const string PlPrf_Data_RestoreList = "PlPrf_Data_RestoreList";
	public mClassTable<RestoreChoice> RestoreList = new mClassTable<RestoreChoice>(PlPrf_Data_RestoreList);

	// BGM Volume
	const string PlPrf_Data_BGMVolume = "PlPrf_Data_BGMVolume";
	public mFloat BGMVolume = new mFloat(PlPrf_Data_BGMVolume);

	// SFX Volume
	const string PlPrf_Data_SFXVolume = "PlPrf_Data_SFXVolume";
	public mFloat SFXVolume = new mFloat(PlPrf_Data_SFXVolume);

	// Video 횟수
	const string PlPrf_Data_VideoCount = "PlPrf_Data_VideoCount";
	public mInt VideoCount = new mInt(PlPrf_Data_VideoCount);

	// Last Video 처리 시간 ( 1시간 이 지나갈 때마다 1씩 추가 )
	const string PlPrf_Data_VideoTime = "PlPrf_Data_VideoTime";
	public mString VideoTime = new mString(PlPrf_Data_VideoTime);

	const string PlPrf_Data_DailyGoldTime = "PlPrf_Data_DailyGoldTime";
	public mString DailyGoldTime = new mString(PlPrf_Data_DailyGoldTime);

	// 현재 게임 진행 화
	const string PlPrf_Data_Episode = "PlPrf_Data_Episode";
	public mInt Episode = new mInt(PlPrf_Data_Episode);

	// 게임 진행 Process  ( Section ) state ( outer )
	const string PlPrf_Data_GameState = "PlPrf_Data_GameState";
	public mInt GameState = new mInt(PlPrf_Data_GameState);

	// 게임 Flow state (inner)
	const string PlPrf_Data_FlowState = "PlPrf_Data_FlowState";
	public mInt FlowState = new mInt(PlPrf_Data_FlowState);

	// 스토리 시작 시 선택한 것
	const string PlPrf_Data_StorySelect = "PlPrf_Data_StorySelect";
	public mInt StorySelect = new mInt(PlPrf_Data_StorySelect);

	// 각 미니게임 총 3개
	const string PlPrf_Data_IsDateDone = "PlPrf_Data_IsDateDone";
	public mBool IsDateDone = new mBool( PlPrf_Data_IsDateDone );
	const string PlPrf_Data_IsSpDateDone = "PlPrf_Data_IsSpDateDone";
	public mBool IsSpDateDone = new mBool( PlPrf_Data_IsSpDateDone );
	const string PlPrf_Data_IsFestivalDone = "PlPrf_Data_IsFestivalDone";
	public mBool IsFestivalDone = new mBool( PlPrf_Data_IsFestivalDone );
	
	// 캐릭터별 무료기간 종료 여부
	const string PlPrf_Data_IsCharacterLock = "PlPrf_Data_IsCharacterLock";
	/// <summary>
	/// Five flags, one per target boy index, sized by TargetBoyCount.
	/// </summary>
	public boolArray IsCharacterLock = new boolArray( PlPrf_Data_IsCharacterLock, DataTable.TargetBoyCount);

	const string PlPrf_Data_IsAlbumUnLock = "PlPrf_Data_IsAlbumUnLock";
	/// <summary>
	/// Five rows by three columns; IsEnding reads and writes the column picked by the album ending
	/// type.
	/// </summary>
	public boolMatrix IsAlbumUnLock = new boolMatrix(PlPrf_Data_IsAlbumUnLock, DataTable.TargetBoyCount, 3 );



	// 해금된 특별 미니 컷 인덱스 목록
	const string PlPrf_Data_UnlockMinicutList = "PlPrf_Data_UnlockMinicutList";
	public stringSingleList UnlockMinicutList = new stringSingleList(PlPrf_Data_UnlockMinicutList);

	// 구매한 룩 아이템 목록
	const string PlPrf_Data_ItemBuyList = "PlPrf_Data_ItemBuyList";
	public stringSingleList ItemBuyList = new stringSingleList(PlPrf_Data_ItemBuyList);

	// 장비하고 있는 목록
	const string PlPrf_Data_ItemEquipData = "PlPrf_Data_ItemEquipData";
	/// <summary>
	/// Seven slots, matching the seven values Init passes to load.
	/// </summary>
	public stringArray ItemEquipData = new stringArray( PlPrf_Data_ItemEquipData, 7 );



	// 공유된 일러스트 번호 목록
	const string PlPrf_Data_SharedIllust = "PlPrf_Data_SharedIllust";
	public stringSingleList SharedIllust = new stringSingleList(PlPrf_Data_SharedIllust);



	// 남주인공 애정도 점수
	const string PlPrf_Data_BoyLikeScores = "PlPrf_Data_BoyLikeScores";
	/// <summary>
	/// Private raw score store; other classes reach it only through BoyLikeScores, which adds the
	/// charisma bonus.
	/// </summary>
	intArray _BoyLikeScores = new intArray(PlPrf_Data_BoyLikeScores, DataTable.TargetBoyCount);
	public class BoyLikeScoresClass
	{
		public int this[int idx]
		{
			// The shop total is added on every read and never written back: a raw score of 30 with
			// total charisma 15 reads as 45.
			get { return DataTable.Instance._BoyLikeScores[idx]+ShopManager.Instance.getTotalCharisma(); }
		}

		public void addPoint( int idx, int value )
		{
			intArray arr = DataTable.Instance._BoyLikeScores;
			// Changes the raw score, not the charisma-adjusted value returned by the indexer, so
			// the bonus is not folded into storage.
			arr[idx] += value;
		}

		public void delete()
		{
			DataTable.Instance._BoyLikeScores.delete();
		}
	}
	
	public BoyLikeScoresClass BoyLikeScores = new BoyLikeScoresClass();



	// 맨 앞 > SNS이벤트 완료 여부
	const string PlPrf_Data_IsCompleteSNSEvent = "PlPrf_Data_IsCompleteSNSEvent";
	public boolArray IsCompleteSNSEvent = new boolArray( PlPrf_Data_IsCompleteSNSEvent, DataTable.TargetBoyCount);
	
	
	// 쿠폰번호
	const string PlPrf_Data_CouponID = "PlPrf_Data_CouponID";
	public mString CouponID = new mString(PlPrf_Data_CouponID);



	// 남주인공 NormalEnding 해금 여부
	public class IsEndingClass
	{
		public bool this[int idx]
		{
			// Shares storage with IsAlbumUnLock, so setting an ending here and unlocking that
			// album cell are the same write.
			get	{ return DataTable.Instance.IsAlbumUnLock[idx,(int)albumManager.Logic.AlbumType.ending]; }
			set	{ DataTable.Instance.IsAlbumUnLock[idx,(int)albumManager.Logic.AlbumType.ending] = value ; }
		}
	}
	public IsEndingClass IsEnding = new IsEndingClass();



	// 퍼즐 잠금 풀기
	const string PlPrf_Data_IsUnlockPuzzle = "PlPrf_Data_IsUnlockPuzzle";
	public boolArray IsUnlockPuzzle = new boolArray( PlPrf_Data_IsUnlockPuzzle, DataTable.TargetBoyCount );



	// 캐릭터 선택화면에서 최초로 선택한 것인가
	const string PlPrf_Data_IsFirstSeletScroll = "PlPrf_Data_IsFirstSeletScroll";
	public mBool IsFirstSeletScroll = new mBool( PlPrf_Data_IsFirstSeletScroll );
	// 결과를 보시겠습니까 화면에서 미리 보기 버튼을 눌렀는가
	const string PlPrf_Data_IsFirstPreviewBtn = "PlPrf_Data_IsFirstPreviewBtn";
	public mBool IsFirstPreviewBtn = new mBool( PlPrf_Data_IsFirstPreviewBtn );



	// 출석체크의 획득 목록
	const string PlPrf_Data_DailyCheckBoxs = "PlPrf_Data_DailyCheckBoxs";
	public stringSingleList DailyCheckBoxs = new stringSingleList(PlPrf_Data_DailyCheckBoxs);
	
	// 리뷰 여부
	const string PlPrf_Data_IsReview = "PlPrf_Data_IsReview";
	public mBool IsReview = new mBool(PlPrf_Data_IsReview);
	
	
	
	
	
	
	
	
	
	
	void Awake()
	{
		Init();
	}
	/// <summary>
	/// Calls load on every saved field, including the private score store behind BoyLikeScores.
	/// Each argument is the value passed for that field, such as 1 for Episode, -1 for StorySelect
	/// and 0.5 for both volumes.
	/// </summary>
	public void Init()
	{
		Instance.IsPrologue.load(false);
		Instance.IsTutorial.load(false);
		Instance.UserName.load(string.Empty);
		Instance.Gold.load(0);
		Instance.ReadXmlList.load();
		Instance.RestoreList.load();
		Instance.BGMVolume.load(0.5f);
		Instance.SFXVolume.load(0.5f);
		Instance.VideoCount.load(0);
		Instance.VideoTime.load(string.Empty);
		Instance.DailyGoldTime.load(string.Empty);
		Instance.Episode.load(1);
		Instance.GameState.load(0);	// default 게임 시작
		Instance.FlowState.load(0);
		Instance.StorySelect.load(-1);

		Instance.IsDateDone.load(false);
		Instance.IsSpDateDone.load(false);
		Instance.IsFestivalDone.load(false);
		
		// Five values for the five flags; only the last starts true.
		Instance.IsCharacterLock.load( false, false, false, false, true );

		Instance.IsAlbumUnLock.load();

		Instance.UnlockMinicutList.load();
		Instance.ItemBuyList.load( DefaultLookID );
		// Seven values for the seven slots: the default look first, then empty strings.
		Instance.ItemEquipData.load(DefaultLookID, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		Instance.SharedIllust.load();

		Instance._BoyLikeScores.load();

		Instance.IsCompleteSNSEvent.load();

		Instance.CouponID.load(string.Empty);
		
		Instance.IsUnlockPuzzle.load();

		// Both start true, unlike the other single mBool flags loaded here.
		Instance.IsFirstSeletScroll.load( true );
		Instance.IsFirstPreviewBtn.load( true);

		Instance.DailyCheckBoxs.load();
		Instance.IsReview.load(false);
	}
}
