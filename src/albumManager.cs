using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Album scene: three slots per boy (minicut, special date, ending), locked until IsAlbumUnLock
/// unlocks them. An unlocked slot shows its picture; the special date and ending pictures can
/// replay their story.
/// </summary>
public class albumManager : BCScene
{
	public enum AlbumType
	{
		SpecialDate,
		Ending
	}

	// One entry per boy for each slot column.
	public UIButton[] minicutBtns;
	public UIButton[] spDateBtns;
	public UIButton[] endingBtns;
	public GameObject[] minicutLocks;
	public GameObject[] spDateLocks;
	public GameObject[] endingLocks;

	public class ProfileInfo
	{
		public string minicut = string.Empty;
		public string spDateIllust = string.Empty;
		public string endingIllust = string.Empty;
	}

	public class Logic
	{
		const string commonDataPath = "xml/data/album/";

		/// <summary>
		/// The IsAlbumUnLock column of each slot.
		/// </summary>
		public enum AlbumType
		{
			minicut = 0,
			spDate = 1,
			ending = 2
		}

		static List<ProfileInfo> _profileInfo;
		/// <summary>
		/// One row per boy, read on first use.
		/// </summary>
		public static List<ProfileInfo> profileInfo
		{
			get
			{
				if (_profileInfo == null)
				{
					_profileInfo = XmlParser.Read<ProfileInfo>(commonDataPath + "profile_info", false, false);
				}
				return _profileInfo;
			}
		}

		public static bool isUnLock(int bIdx, AlbumType type)
		{
			return Singleton<DataTable>.Instance.IsAlbumUnLock[bIdx, (int)type];
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Singleton<MasterPopUpManager>.Instance.setTopUI(false, false, true, true, true);
		baseManager.ActiveBanner(true);
		Singleton<MasterPopUpManager>.Instance.setTitleTxt("앨범");

		Init();
	}

	void Init()
	{
		for (int i = 0; i < DataTable.TargetBoyCount; i++)
		{
			minicutLocks[i].SetActive(!Logic.isUnLock(i, Logic.AlbumType.minicut));
			spDateLocks[i].SetActive(!Logic.isUnLock(i, Logic.AlbumType.spDate));
			endingLocks[i].SetActive(!Logic.isUnLock(i, Logic.AlbumType.ending));
		}
	}

	public void minicutClick(UIButton from)
	{
		int idx = System.Array.IndexOf(minicutBtns, from);
		if (Logic.isUnLock(idx, Logic.AlbumType.minicut))
		{
			Singleton<MasterPopUpManager>.Instance.openMinicutpopup(Logic.profileInfo[idx].minicut);
		}
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
	}

	public void spDateClick(UIButton from)
	{
		int idx = System.Array.IndexOf(spDateBtns, from);
		if (Logic.isUnLock(idx, Logic.AlbumType.spDate))
		{
			Singleton<MasterPopUpManager>.Instance.openAlbumillustpopup(Logic.profileInfo[idx].spDateIllust, AlbumType.SpecialDate, idx);
		}
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
	}

	public void endingClick(UIButton from)
	{
		int idx = System.Array.IndexOf(endingBtns, from);
		if (Logic.isUnLock(idx, Logic.AlbumType.ending))
		{
			Singleton<MasterPopUpManager>.Instance.openAlbumillustpopup(Logic.profileInfo[idx].endingIllust, AlbumType.Ending, idx);
		}
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
	}
}
